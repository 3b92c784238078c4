/*
 * Prepares the saint raid info popup for the dungeon in selectDungeonInfo. It makes sure a boss
 * prefab is set, loads the boss model, and shows name, level and HP against the boss table row for
 * the current level. It then switches between entry buttons and reset buttons depending on whether
 * HP is zero. With zero HP, a coroutine keeps the HP label showing the time until the next daily
 * reset and the reset cost is shown; otherwise gameMgr sets up the entry buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class raidInfoInitilize:FsmStateAction
	{
		/// <summary>
		/// Handle to the running countdown, kept so a later OnEnter can stop it before starting
		/// another.
		/// </summary>
		Coroutine initTimeCo = null;
		public raidInfoInitilize ()
		{
		}
		
		public override void OnEnter ()
		{
			JSONNode userRaidInfo = JsonPlaymaker.GetJsonFromKey( "/DB/selectDungeonInfo",Fsm );
			JSONNode baseStateFellowList = JsonPlaymaker.GetJsonFromKey( "/DB/baseStateFellowList/arrayFellow",Fsm );
			JSONNode userSaintDungeonInfo = JsonPlaymaker.GetJsonFromKey( "/DB/playData/cartoonSaintDungeon",Fsm );
			string tableName = gameMgr.instance.getSaintTableName( userRaidInfo["name"].Value );
			// Per-level boss table for this dungeon, indexed by the zero-based raid level further
			// down.
			JSONNode userBossList = JsonPlaymaker.GetJsonFromKey( tableName,Fsm );
			JSONArray userBossListArray = userBossList.AsArray;


			// A missing or too-short prefab (under 3 characters) is replaced by the first boss in
			// the normal dungeon's bossList, written both to the saved saint entry and to the
			// selected info.
			if(userRaidInfo["prefab"].Value == string.Empty || userRaidInfo["prefab"].Value.Length < 3) {
				string raidName = userRaidInfo["name"].Value;
				string dungeonRoot = "/DB/tables/user/cartoonNormalDungeon";
				// Substring(4) drops the leading /DB/, since CDTables.GetData is given paths
				// without it.
				tableName = dungeonRoot.Substring(4);
				JSONNode userDungeonInfo = CDTables.instance.GetData( tableName );
				dungeonRoot = "/DB/tables/user/cartoonSaintDungeon";
				tableName = dungeonRoot.Substring(4);
				JSONNode userSaintInfo = CDTables.instance.GetData( tableName );

				dungeonRoot = string.Format("/DB/playData/cartoonNormalDungeon/{0}/bossList",raidName);
				tableName = dungeonRoot.Substring(4);
				JSONNode userBossList2 = CDTables.instance.GetData( tableName );
				JSONArray userBossListArray2 = userBossList2.AsArray;
				userSaintInfo[raidName]["prefab"] = userBossListArray2[0].Value;
				userRaidInfo["prefab"] = userBossListArray2[0].Value;
			}

			gameMgr.instance.loadBossModelPrefab( userRaidInfo["prefab"].Value );

			// When the selection asks for the upgrade popup, the saintUpgrade event is sent.
			if(userRaidInfo["upgradePopup"].AsBool) {
				Fsm.Event("saintUpgrade");
			}

			GameObject go = GameObject.Find( "raidInfoPopup" );


			int charLevel = userRaidInfo["lv"].AsInt;
			string playName = userRaidInfo["prefab"].Value;
			string charName = baseStateFellowList[playName]["charName"].Value;
			charName = CDTables.rootJson["language"]["arrayTranslation"][charName][globalGameData.getLanguage()].Value;
			string nameAndLevelText = string.Format("Lv.{0} {1}",charLevel+1,charName);
			Transform titleLabel = go.transform.FindChild("backGround/titleLabel"); 
			gameObjectSetMgr.instance.setGameObjectLabel(titleLabel,nameAndLevelText); 



			numUnitAlphabet currentHp = new numUnitAlphabet(userRaidInfo["currentHp"]);
			// Max HP comes from the table row at the current level, so lv 2 reads
			// userBossListArray[2]; the slider gets the current/max ratio.
			numUnitAlphabet maxHp = new numUnitAlphabet(userBossListArray[charLevel]["hp"]);
			Transform hpObj = go.transform.FindChild("hp");
			UISlider hpSlider = hpObj.GetComponent<UISlider>();
			hpSlider.value = currentHp / maxHp;
			Transform hpText = hpObj.FindChild("text");
			string stringCurrentMaxHp = string.Format("{0} / {1}",currentHp.getAlphabetStr(),maxHp.getAlphabetStr());
			gameObjectSetMgr.instance.setGameObjectLabel(hpText,stringCurrentMaxHp); 

			bool zeroHp = false;
			Transform initButton = go.transform.FindChild("initBtn");
			Transform dieButton = go.transform.FindChild("dieBtn");
			Transform enterButton = go.transform.FindChild("btn");
			Transform enterButton2 = go.transform.FindChild("freeBtn");
			Transform enterLabel = go.transform.FindChild("freeBtn/enterText");

			// Stopped first so reopening the popup does not leave an older countdown writing the
			// same label.
			if(initTimeCo != null) {
				StopCoroutine(initTimeCo);
			}
			if(currentHp.IsZero()) {
				UILabel hpLabel = hpText.GetComponent<UILabel>();
				initTimeCo = StartCoroutine(initTime(hpLabel));
				zeroHp = true;
			}
			// Zero HP shows the reset and die buttons and hides both enter buttons and the
			// free-entry label; otherwise the reverse.
			initButton.gameObject.SetActive(zeroHp);
			dieButton.gameObject.SetActive(zeroHp);
			enterButton.gameObject.SetActive(!zeroHp);
			enterButton2.gameObject.SetActive(!zeroHp);
			enterLabel.gameObject.SetActive(!zeroHp);

			Transform enterLabel2 = go.transform.FindChild("btn/label"); 
			gameObjectSetMgr.instance.setGameObjectLabel(enterLabel2,stringMgr.instance.getJsonToStringData("raidEnter")); 

			if(zeroHp) {
				int saintEnterCount = userRaidInfo["enterInitCount"].AsInt;
				int saintEnterCash = userSaintDungeonInfo[userRaidInfo["name"].Value]["enterInitCash"].AsInt;

				// Reset cost doubles with each reset already used: enterInitCash 100 with
				// enterInitCount 3 shows 800.
				for(int i = 0; i < saintEnterCount; i++) {
					saintEnterCash = saintEnterCash * 2;
				}
				Transform initButtonLabel = go.transform.FindChild("initBtn/value"); 
				gameObjectSetMgr.instance.setGameObjectLabel(initButtonLabel,saintEnterCash.ToString()); 

			}
			else {
				gameMgr.instance.dungeonEnterBtnInit(userRaidInfo,userSaintDungeonInfo[userRaidInfo["name"].Value],go.transform,true,false,false);
			}

			Transform buttonLabel = go.transform.FindChild("initBtn/label"); 
			gameObjectSetMgr.instance.setGameObjectLabel(buttonLabel,stringMgr.instance.getJsonToStringData("enterInit")); 

			Transform buttonLabel2 = go.transform.FindChild("dieBtn/label"); 
			gameObjectSetMgr.instance.setGameObjectLabel(buttonLabel2,stringMgr.instance.getJsonToStringData("saintDie")); 

			Transform buttonLabel3 = go.transform.FindChild("btnUpgrade/label"); 
			gameObjectSetMgr.instance.setGameObjectLabel(buttonLabel3,stringMgr.instance.getJsonToStringData("saintUpgrade")); 

			Transform helpLabel1 = go.transform.FindChild("helpLabel1"); 
			gameObjectSetMgr.instance.setGameObjectLabel(helpLabel1,stringMgr.instance.getJsonToStringData("saintDungeonHelpLabel1")); 
			Transform helpLabel2 = go.transform.FindChild("helpLabel2"); 
			gameObjectSetMgr.instance.setGameObjectLabel(helpLabel2,stringMgr.instance.getJsonToStringData("saintDungeonHelpLabel2")); 
			Transform helpLabel3 = go.transform.FindChild("helpLabel3"); 
			gameObjectSetMgr.instance.setGameObjectLabel(helpLabel3,stringMgr.instance.getJsonToStringData("saintDungeonHelpLabel3")); 
			Finish();
		}


		/// <summary>
		/// Runs until stopped, refreshing once per second the time left until LOCAL_SECOND next
		/// reaches a multiple of dayTime24Hour; with a period of 100 and LOCAL_SECOND 250 it shows
		/// 50.
		/// </summary>
		IEnumerator initTime(UILabel hpLabel) {
			string retryTimeStr = stringMgr.instance.getJsonToStringData("retryTime");
			int remainTime = 0;
			while(true) {
				remainTime = globalGameData.dayTime24Hour - gameMgr.instance.LOCAL_SECOND % globalGameData.dayTime24Hour;
				hpLabel.text = retryTimeStr+gameMgr.instance.getStringTime3(remainTime);
				yield return new WaitForSeconds(1.0f);
			}

		}
	}
}
