/*
 * Fills the saint dungeon result popup when the state is entered. The top panel shows the relic at
 * dungeonManager.saintRelicIndex with its translated name. The bottom panel lists each nonzero
 * reward from the run. The action finishes whether or not the popup object was found.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class saintDungeonResultPopup : FsmStateAction
	{
		public saintDungeonResultPopup()
		{
		}//function
		public override void OnEnter()
		{
			GameObject resultPopupObj = GameObject.Find("saintDungeonResultPopup");
			if(resultPopupObj)
			{
				//relicPanel
				Transform panelTr = resultPopupObj.transform.FindChild("panel/topBg/pay");
				string path = "/DB/relicInfo/relicArray";;
				// Substring(4) drops the leading "/DB/", so GetData receives
				// "relicInfo/relicArray". The user relic path below is trimmed the same way.
				JSONNode jsonRelicInfo = CDTables.instance.GetData(path.Substring(4));
				JSONArray jsonArray = jsonRelicInfo.AsArray;
				int index = dungeonManager.instance.saintRelicIndex;

				string icon = jsonArray[index]["icon"].Value;
				string name = CDTables.rootJson["language"]["arrayTranslation"][jsonArray[index]["name"].Value][globalGameData.getLanguage()].Value;
				string languageStr = string.Empty;
				
				path = "/DB/tables/user/relic";
				JSONNode jsonUserRelic = CDTables.instance.GetData(path.Substring(4));
				JSONClass jsonUserRelicClass = jsonUserRelic as JSONClass;
				// When the user's relic level equals the table's maxLevel, only the name is shown;
				// otherwise the relicMaxLevelComment text, formatted with 1, is appended after a
				// space.
				if(jsonUserRelicClass[index.ToString()]["maxLevel"].AsInt == jsonArray[index]["maxLevel"].AsInt)
				{
					languageStr = name;
				}
				else
				{
					string maxLevelText = string.Format(stringMgr.instance.getJsonToStringData("relicMaxLevelComment"), 1);
					languageStr = string.Format("{0} {1}", name, maxLevelText);
				}
				Transform relicTr = panelTr.FindChild("relic");
				UISprite iconSprite = relicTr.FindChild("icon").GetComponent<UISprite>();
				iconSprite.spriteName = icon;
				UILabel nameLabel = relicTr.FindChild("label").GetComponent<UILabel>();
				nameLabel.text = languageStr;

				//rewardPanel
				Transform bottomPanelTr = resultPopupObj.transform.FindChild("panel/bottomBg/pay");
				if(bottomPanelTr)
				{
					Transform tr = null;
					int numberType = 0;
					int reward = 0;
					long mileageReward = 0;
					int payCount = 0;
					// Five reward kinds are checked in a fixed order, each paired with a type code
					// for getPayIcon. Zero amounts are skipped and shown ones fill slots "0", "1",
					// ... in turn, so if only cash and soul stones are nonzero, cash lands in slot
					// "0" and soul stones in slot "1".
					for(int i = 0 ; i < 5 ; i++)
					{
						reward = 0;
						switch(i)
						{
							case 0:
								reward = dungeonManager.instance.takeJungsu;
								numberType = 5;
							break;
							case 1:
								reward = dungeonManager.instance.takeCash;
								numberType = 1;
							break;
							case 2:
								// takeMileage is read as a long and cast to int so it can share
								// the display code below.
								mileageReward = dungeonManager.instance.takeMileage;
								reward = (int)mileageReward;
								numberType = 3;
							break;
							case 3:
								reward = dungeonManager.instance.takeMapae;
								numberType = 2;
							break;
							case 4:
								reward = dungeonManager.instance.takeSoulStone;
																numberType = 4;
							break;
						}
						if(reward == 0)
							continue;
						tr = bottomPanelTr.FindChild(payCount.ToString());
						tr.gameObject.SetActive(true);
						payCount++;
						iconSprite = tr.FindChild("icon").GetComponent<UISprite>();
						iconSprite.spriteName = gameMgr.instance.getPayIcon(numberType);
						nameLabel = tr.FindChild("label").GetComponent<UILabel>();
						nameLabel.text = reward.ToString();
					}
				}	
			}	
			Finish();
		}//func
	}//class
}//namespace
