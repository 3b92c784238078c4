/*
 * Works out what the player earned while away and shows it in the not-connected result popup. The
 * stored resultTime is capped at dayTime24Hour. It is turned into quest gold, and into a number of
 * stages to skip ahead, bounded by the best stage reached. For the skipped range it sums stage
 * clear gold, exp and soul stones, moves the saved stage and mission forward, and fills five popup
 * labels. It then applies the rewards through payRise and saves to file. With a resultTime of zero
 * or less it only calls Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class notConnectResultPopupInitialize : FsmStateAction
	{
		/// <summary>
		/// Kept as a field but only used inside OnEnter: the number of stages to skip, at one per
		/// 60 units of resultTime and at most 100.
		/// </summary>
		private int addPage;

		public override void OnEnter()
		{
			int resultTime = CDTables.rootJson["tables"]["user"]["resultTime"].AsInt;

			if(resultTime > 0)
			{
				// Caps the elapsed value so that a longer absence pays no more than dayTime24Hour.
				if(resultTime > globalGameData.dayTime24Hour)
				{
					resultTime = globalGameData.dayTime24Hour;
				}

				//计数累计的报酬

				string jsonPath;

				jsonPath = "/DB/tables/user/quest";
				// Substring(4) strips the four-character "/DB/" prefix, so GetData receives
				// "tables/user/quest".
				DMSimpleJSON.JSONNode js = CDTables.instance.GetData(jsonPath.Substring(4));

				jsonPath = "/DB/quest/questArray";
				DMSimpleJSON.JSONNode js_maxValue = CDTables.instance.GetData(jsonPath.Substring(4));
				
				int lv = 0;
				// The user quest list and the quest table are read in parallel by index, so entry
				// i of one must describe the same quest as entry i of the other.
				DMSimpleJSON.JSONArray jsArray = js.AsArray;
				DMSimpleJSON.JSONArray jsArray_maxValue = js_maxValue.AsArray;
				
				string str;
				
				int time = 0;
				int ratio = 0;
				
				numUnitAlphabet goldValue = new numUnitAlphabet();
				numUnitAlphabet goldTotal = new numUnitAlphabet("0");
				//累计金币奖励计算 开始
				for(int i = 0; i < jsArray.Count; i++)
				{
					// Only quests with a level above zero add gold.
					lv = jsArray[i]["lv"].AsInt;

					if(lv > 0)
					{
						str = jsArray[i]["rewardGold"].Value;
						goldValue.setStringToNum(str);

						time = jsArray_maxValue[i]["time"].AsInt;
						// Integer division counts whole cycles. For example, resultTime 3600 and
						// time 600 give ratio 6, so six times rewardGold is added.
						ratio = resultTime / time;

						goldTotal += (goldValue * ratio);
					}
				}
				//累计金币奖励计算 结束


				int currentStage = gameMgr.instance.getCurrentStageStep();

				// For example, resultTime 3600 gives 60 pages, and 7000 gives 116, which is then
				// capped to 100.
				addPage = resultTime / 60;
				//60초당 한페이지


				if(addPage > 100)
				{
					addPage = 100;
				}

				int toStage = currentStage + addPage;

				// Keeps the target 50 stages below bestStage. With bestStage 200, currentStage 120
				// and addPage 100, toStage 220 becomes 150. With currentStage 160, toStage stays
				// at 160 and the loops below add nothing.
				if((gameMgr.instance.bestStage - 50) > 0)
				{
					//가장 많이 도달한 페이지보다 앞에 있을 경우는 그 뒤로...
					if(toStage >= (gameMgr.instance.bestStage - 50))
					{
						toStage = gameMgr.instance.bestStage - 50;

						//최고 기록이 진행중인 단계와 정확히 같을 경우
						if(currentStage >= toStage)
							toStage = currentStage;
					}
				}

				if(addPage > 0)
				{
					// Moves the stored stage by toStage - currentStage - 1. For example, 120 with
					// toStage 150 becomes 149.
					gameMgr.instance.currentStage += (toStage - currentStage - 1);

					// Wraps at most once: maxStageCount is subtracted and the mission is advanced
					// by one.
					if(gameMgr.instance.currentStage >= globalGameData.maxStageCount )
					{
						gameMgr.instance.currentStage -= globalGameData.maxStageCount;
						gameMgr.instance.currentMission ++;
					}

					// Writes the new mission and stage back to the user table so that fileSave at
					// the end stores them.
					jsonPath = "/DB/tables/user";
					DMSimpleJSON.JSONNode js_user = CDTables.instance.GetData(jsonPath.Substring(4));
					js_user["currentMission"].AsInt = gameMgr.instance.currentMission;
					js_user["currentStage"].AsInt = gameMgr.instance.currentStage;

					int totalExp = 0;
					int totalSoulStone = 0;

					//골드 계산
					numUnitAlphabet goldResult = new numUnitAlphabet("0");
					jsonPath = "/DB/stageDataArray/stageDataArray";
					DMSimpleJSON.JSONNode js_stageData = CDTables.instance.GetData(jsonPath.Substring(4));
					DMSimpleJSON.JSONArray stageDataArray = js_stageData.AsArray;
					numUnitAlphabet _tmpValue;

					numUnitAlphabet _tmpPayGold = new numUnitAlphabet(string.Empty);
					// Uses the local currentStage read before the advance, so the stage indices
					// from currentStage up to toStage - 1 are paid. Each stage's clearGold is
					// multiplied by stageClearGoldUpAdd.
					for(int i = currentStage; i < toStage; i++)
					{
						_tmpValue = new numUnitAlphabet(stageDataArray[i]["clearGold"].Value);
						_tmpPayGold = _tmpValue;
						_tmpPayGold *= characterStateDataMgr.instance.stageClearGoldUpAdd;

						goldResult += _tmpPayGold;
					}

					jsonPath = "/DB/tables/user/player/exp";
					DMSimpleJSON.JSONNode curExp = CDTables.instance.GetData(jsonPath.Substring(4));
					
					jsonPath = "/DB/stageDataArray/stageDataArray";
					DMSimpleJSON.JSONNode js_stageExp = CDTables.instance.GetData(jsonPath.Substring(4));
					DMSimpleJSON.JSONArray stageArray = js_stageExp.AsArray;
					
					long tmpCurExp = curExp.AsLong;

					int tmpExp = 0;
					for(int i = currentStage; i < toStage; i++)
					{
						tmpExp = stageArray[i]["clearExp"].AsInt;

						totalExp += tmpExp;
					}

					int tmpSoulStone = 0;
					for(int i = currentStage; i < toStage; i++)
					{
						tmpSoulStone = stageArray[i]["soulStone"].AsInt;

						totalSoulStone += tmpSoulStone;
					}

					//결과 표시
					string payText;
					// Popup slots "0" to "4" receive, in order: stage count with a suffix string,
					// exp, stage gold, quest gold and soul stones.
					GameObject payGo = GameObject.Find("notConnectResultPopup/panel/bg/pay");
					UnityEngine.Transform payItem = payGo.transform.FindChild("0");
					UnityEngine.Transform payLabel = payItem.transform.FindChild("label");
					payText = string.Format("{0}{1}", (toStage - currentStage), stringMgr.instance.getJsonToStringData("zzog"));
					gameObjectSetMgr.instance.setGameObjectLabel(payLabel, payText);

					payItem = payGo.transform.FindChild("1");
					payLabel = payItem.transform.FindChild("label");
					gameObjectSetMgr.instance.setGameObjectLabel(payLabel, totalExp.ToString());

					payItem = payGo.transform.FindChild("2");
					payLabel = payItem.transform.FindChild("label");
					gameObjectSetMgr.instance.setGameObjectLabel(payLabel, goldResult.getAlphabetStr());

					payItem = payGo.transform.FindChild("3");
					payLabel = payItem.transform.FindChild("label");
					gameObjectSetMgr.instance.setGameObjectLabel(payLabel, goldTotal.getAlphabetStr());

					payItem = payGo.transform.FindChild("4");
					payLabel = payItem.transform.FindChild("label");
					gameObjectSetMgr.instance.setGameObjectLabel(payLabel, totalSoulStone.ToString());

					// The level is refreshed before it is read. The achievement check receives
					// that level plus one.
					gameMgr.instance.userLevelUpdate();

					jsonPath = "/DB/tables/user/player/lv";
					DMSimpleJSON.JSONNode js_level = CDTables.instance.GetData(jsonPath.Substring(4));
					int lv_An = js_level.AsInt + 1;
					achievementMgr.instance.levelAchievmentCheck(lv_An);



					//pay 갱신 갱신된 값을 골드 획득칸에 적용 시킨다..
					gameMgr.instance.payRise(globalGameData.payType.gold, 0, goldTotal.getNumToString(), false, 3);
					// Stage gold is granted in a second call, separate from the quest gold in the
					// call before it.
					gameMgr.instance.payRise(globalGameData.payType.gold, 0, goldResult.getNumToString(), false, 3);
					gameMgr.instance.payRise(globalGameData.payType.soulStone, totalSoulStone, string.Empty, false, 3);
					//exp
					gameMgr.instance.payRise(globalGameData.payType.exp, (long)((double)totalExp * relicManager.instance.expPlusPer), string.Empty, false, 3);

					// Saves after every reward has been applied.
					fileMgr.instance.fileSave();
				}
			}

			Finish();
		}
	}
}
