/*
 * Fills each stage row of the dungeon reward info popup for the dungeon chosen in
 * /DB/selectDungeonInfo. OnEnter picks the normal or hard stage table through gameMgr and reads
 * the player's reached page for that mode from CDTables. It then walks the table's stageDataArray
 * and hands each entry, with its matching scroll child, to rewardInit. rewardInit labels the row,
 * marks it as current or completed against the reached page, and shows at most one reward block:
 * relic first, then fellow, then currency payout.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class packageDungeonRewardInfoPopupInitalize : FsmStateAction
	{
		public packageDungeonRewardInfoPopupInitalize()
		{
		}

		public override void OnEnter()
		{
			JSONNode selectDungeonInfo = JsonPlaymaker.GetJsonFromKey("/DB/selectDungeonInfo",Fsm);
			bool bHardMode = selectDungeonInfo["hardMode"].AsBool;
			string tableRootPath;

			if(!bHardMode)
			{
				// The hardMode flag chooses both the table read here and the progress key read
				// below, so the two always refer to the same mode.
				tableRootPath = gameMgr.instance.getNormalDungeonTableName(selectDungeonInfo["name"].Value);
			}else
			{
				tableRootPath = gameMgr.instance.getHardNormalDungeonTableName(selectDungeonInfo["name"].Value);
			}

			JSONNode dungeonTable = JsonPlaymaker.GetJsonFromKey(tableRootPath,Fsm);
			JSONNode fellowTable = JsonPlaymaker.GetJsonFromKey("/DB/baseStateFellowList/arrayFellow",Fsm);
			string userDungeonPath = "/DB/tables/user/cartoonNormalDungeon/"+selectDungeonInfo["name"].Value;
			// Substring(4) drops the leading "/DB/", which is four characters, so CDTables
			// receives "tables/user/cartoonNormalDungeon/<name>". The same user entry holds both
			// the normal and the hard progress.
			JSONNode userDungeonInfo = CDTables.instance.GetData(userDungeonPath.Substring(4));
			int currentStage = 0;

			if(bHardMode)
			{
				currentStage = userDungeonInfo["hardCurrentPage"].AsInt;
			}
			else
			{
				currentStage = userDungeonInfo["currentPage"].AsInt;
			}

			JSONArray stageDataArray = dungeonTable["stageDataArray"].AsArray;

			string targetObjPath = string.Empty;
			targetObjPath = string.Format("packageDungeonRewardInfoPopup/panel/scroll");
			GameObject targetObj = GameObject.Find(targetObjPath);

			// Rows are found by a child name equal to the stage index, so the scroll needs
			// children named "0", "1" and so on for every stage in the table.
			for(int i=0; i<stageDataArray.Count; i++)
			{
				Transform itemTr = targetObj.transform.FindChild(i.ToString());

				rewardInit(i,currentStage,itemTr,stageDataArray[i],fellowTable);
			}

			Finish();
		}

		private void rewardInit(int index,int currentPage,Transform Tr,JSONNode node,JSONNode jsonFellowTable)
		{
			string labelText = stringMgr.instance.getJsonToStringData("zzog");
			labelText = string.Format("{0}{1}",index+1,labelText);

			Transform stageLabelTr = Tr.FindChild("stage");
			gameObjectSetMgr.instance.setGameObjectLabel(stageLabelTr,labelText);

			Transform nowIconTr = Tr.FindChild("nowIcon");
			// With currentPage 2, row 2 shows nowIcon, rows 0 and 1 show completeIcon, and later
			// rows show neither.
			nowIconTr.gameObject.SetActive(currentPage == index);

			labelText = stringMgr.instance.getJsonToStringData("rewardComplete");

			Transform completeIconTr = Tr.FindChild("completeIcon");
			Transform completeTr = completeIconTr.FindChild("complete");
			gameObjectSetMgr.instance.setGameObjectLabel(completeTr,labelText);
			completeIconTr.gameObject.SetActive(index<currentPage);

			Transform payTr = Tr.FindChild("pay");

			Transform fellowTr = Tr.FindChild("fellow");

			Transform relicTr = Tr.FindChild("relic");

			long takeRelic = node["takeRelicRatio"].AsInt;

			int takeFellow = node["takeFellowRatio"].AsInt;

			int rewardValue = node["rewardValue"].AsInt;
			

			// All three blocks are hidden first. A row with no positive relic, fellow or reward
			// value then shows none of them, and only the first matching branch below turns one
			// back on.
			payTr.gameObject.SetActive(false);
			fellowTr.gameObject.SetActive(false);
			relicTr.gameObject.SetActive(false);

			if(takeRelic > 0)
			{
				relicTr.gameObject.SetActive(true);

				Transform relicTextTr = relicTr.FindChild("text");
				gameObjectSetMgr.instance.setGameObjectLabel(relicTextTr,stringMgr.instance.getJsonToStringData("rewardPackageDunRelic"));
			}
			else if(takeFellow > 0)
			{
				fellowTr.gameObject.SetActive(true);

				string takeFellowName = node["takeFellowName"].Value;
				
				Transform fellowDropTextTr = fellowTr.FindChild("text");

				Transform fellowIconTr = fellowTr.FindChild("fellowIcon");
				UISprite fellowIconSprite = fellowIconTr.GetComponent<UISprite>();

				fellowIconSprite.spriteName = takeFellowName;

				Transform fellowBgTr = fellowIconTr.transform.FindChild("bg");
				UISprite fellowBgSprite = fellowBgTr.GetComponent<UISprite>();

				Transform fellowEdgeTr = fellowIconTr.transform.FindChild("edge");
				UISprite fellowEdgeSprite = fellowEdgeTr.GetComponent<UISprite>();

				// Grade and charName are looked up in the fellow table under the same name that
				// serves as the icon sprite. charName is then used as the key into the translation
				// table for the current language.
				int grade = jsonFellowTable[takeFellowName]["grade"].AsInt;
				string name = jsonFellowTable[takeFellowName]["charName"].Value;
				name = CDTables.rootJson["language"]["arrayTranslation"][name][globalGameData.getLanguage()].Value;

				gameMgr.instance.setCharacterGradeFrameImg(grade,fellowBgSprite,fellowEdgeSprite);
				string outputText = gameMgr.instance.setCharacterGradeText(null,grade);

				// The shown rate is the ratio minus 10, floored to 1. A ratio of 25 shows 15%,
				// while 8 gives -2 and shows 1%.
				float upPercent = takeFellow-10;

				if(upPercent <=0)
				{
					upPercent = 1;
				}
				
				string dropRateText = stringMgr.instance.getJsonToStringData("fellowDropText");

				string output = string.Format("{0}{1}   {2}{3}%",outputText,name,dropRateText,upPercent);

				gameObjectSetMgr.instance.setGameObjectLabel(fellowDropTextTr,output);

			}
			else if(rewardValue > 0)
			{
				// rewardType only selects the pay icon through getPayIcon, and rewardValue is
				// shown as a plain number.
				int rewardType = node["rewardType"].AsInt;
				Transform rewardIconTr = payTr.FindChild("rewardIcon");
				Transform rewardValueTr = payTr.FindChild("reward");

				gameObjectSetMgr.instance.setGameObjectLabel(rewardValueTr,rewardValue.ToString());
				gameObjectSetMgr.instance.setGameObjectSprite(rewardIconTr,gameMgr.instance.getPayIcon(rewardType));
				payTr.gameObject.SetActive(true);
			}
		}
	}
}
