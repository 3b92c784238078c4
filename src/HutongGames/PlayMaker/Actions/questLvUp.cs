/*
 * Buys quest levels with gold, one level or ten at once depending on levelPlus. It reads the
 * quest's base values from /DB/quest/questArray and the player's current level from
 * /DB/tables/user/quest, then prices the purchase. Only if gameMgr.payment succeeds does it write
 * back the new level, reward gold and paid cost, and then save to file. A failed payment leaves
 * the tables untouched.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]	//액션을 어느 카테고리로 분류할 것인가
	public class questLvUp : FsmStateAction
	{
		public FsmString questObjName;	// 셀렉트된 퀘스트이름
		public FsmBool levelPlus;
		
		public override void OnEnter()
		{
			//소드의 유저데이터 골드
			string tableName = "/DB/tables/user/gold";
			JSONNode userGoldJson = JsonPlaymaker.GetJsonFromKey (tableName, this.Fsm);

			// questObjName must hold a numeric quest index, because int.Parse throws on any other
			// text.
			int questIndex = int.Parse (questObjName.Value);

			//퀘스트소드
			tableName = string.Format ("/DB/quest/questArray/{0}", questObjName.Value);
			JSONNode questTableJson = JsonPlaymaker.GetJsonFromKey (tableName, this.Fsm);
			
			//테이블이름
			string userQuestLv = string.Format("/DB/tables/user/quest/{0}/lv", questObjName.Value);
			// These paths keep the "/DB/" prefix for JsonPlaymaker, and the SetData calls below
			// pass Substring(4) to drop those four characters.
			string userQuestRewardGold = string.Format ("/DB/tables/user/quest/{0}/rewardGold", questObjName.Value);
			string userQuestUpgradeGold = string.Format ("/DB/tables/user/quest/{0}/upgradeGold", questObjName.Value);
			string userQuestRemainTime = string.Format ("/DB/tables/user/quest/{0}/remainTime", questObjName.Value);

			//퀘스트테이블
			JSONNode questLvTableJson = JsonPlaymaker.GetJsonFromKey (userQuestLv, this.Fsm);
			
			int userQuestLvValue = 0;
			string questValueGold = string.Empty;
			string questValue = string.Empty;
			float addPercent = 0;
			
			questValueGold = questTableJson["setGold"].Value;
			questValue = questTableJson["valueGold"].Value;
			addPercent = questTableJson["addValuePercent"].AsFloat;

			userQuestLvValue = questLvTableJson.AsInt;

			string goldValue = string.Empty;
			string upgradeValue = string.Empty;

			numUnitAlphabet questValueGoldNum = new numUnitAlphabet (questValueGold);
			numUnitAlphabet questValueNum = new numUnitAlphabet (questValue);

			if (!levelPlus.Value)
			{
				// One level costs valueGold * (1 + lv * addPercent / 100); with valueGold 100, lv
				// 3 and addPercent 10 that is 100 + 100 * 0.3 = 130.
				numUnitAlphabet upgradeNum = questValueNum + questValueNum * (userQuestLvValue * (addPercent / 100));
				upgradeValue = upgradeNum.getNumToString ();

				if (gameMgr.instance.payment (globalGameData.payType.gold, 0, upgradeValue))
				{
					// The quest's time is written only when buying from level 0, so later upgrades
					// leave remainTime as it is.
					if (userQuestLvValue == 0)
					{
						CDTables.instance.SetData (userQuestRemainTime.Substring(4), questTableJson["time"].Value);
					}
					userQuestLvValue++;
					
					numUnitAlphabet nextGoldValue = questValueNum * userQuestLvValue;
					
					// Reward gold uses the new level: (setGold + valueGold * newLv), scaled by the
					// relic quest gold multiplier.
					upgradeNum = (questValueGoldNum + nextGoldValue) * relicManager.instance.questGoldPlusPer;
					goldValue = upgradeNum.getNumToString ();
					
					CDTables.instance.SetData (userQuestLv.Substring(4), userQuestLvValue.ToString());
					CDTables.instance.SetData (userQuestRewardGold.Substring(4), goldValue);
					CDTables.instance.SetData (userQuestUpgradeGold.Substring(4), upgradeValue);

					string searchingPopupName = string.Format ("/root/UI Root/uiCamera/main/ui/questPanel/questScroll/{0}", questObjName.Value);
					GameObject questObj = GameObject.Find (searchingPopupName);

					fileMgr.instance.fileSave ();
				}
			}
			else
			{
				numUnitAlphabet tempNum = new numUnitAlphabet ("0");
				for (int i=0; i<10; i++)
				{
					// Sums the single-level formula for the current level and the nine after it;
					// from lv 0 with valueGold 100 and addPercent 10 that is 1000 + 100 * 0.1 * 45
					// = 1450.
					tempNum += questValueNum + questValueNum * ((userQuestLvValue + i) * (addPercent / 100));
				}
				upgradeValue = tempNum.getNumToString ();
				
				if (gameMgr.instance.payment (globalGameData.payType.gold, 0, upgradeValue))
				{
					if (userQuestLvValue == 0)
					{
						CDTables.instance.SetData (userQuestRemainTime.Substring(4), questTableJson["time"].Value);
					}
					userQuestLvValue += 10;
					
					tempNum = questValueNum * userQuestLvValue;
					
					numUnitAlphabet upgradeNum = (questValueGoldNum + tempNum) * relicManager.instance.questGoldPlusPer;
					goldValue = upgradeNum.getNumToString ();
					
					CDTables.instance.SetData (userQuestLv.Substring(4), userQuestLvValue.ToString());
					CDTables.instance.SetData (userQuestRewardGold.Substring(4), goldValue);
					CDTables.instance.SetData (userQuestUpgradeGold.Substring(4), upgradeValue);

					string searchingPopupName = string.Format ("/root/UI Root/uiCamera/main/ui/questPanel/questScroll/{0}", questObjName.Value);
					GameObject questObj = GameObject.Find (searchingPopupName);

					fileMgr.instance.fileSave ();
				}
			}
			this.Finish ();
		}
	}
}
