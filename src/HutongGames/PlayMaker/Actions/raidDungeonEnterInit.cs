/*
 * Resets the selected saint dungeon's entry count for cash. OnEnter prices the reset from
 * playData's enterInitCash, doubled once for each reset already done, and then saintEnterInit
 * charges it. On success the user dungeon record gets zero entries, the table HP for its level,
 * one more reset and the current date; the popup's enter button is rebuilt and cashSuccessEvent
 * fires. A failed payment fires no event.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]	//액션을 어느 카테고리로 분류할 것인가
	public class raidDungeonEnterInit : FsmStateAction
	{
		public FsmEvent cashSuccessEvent;
		/// <summary>
		/// OnEnter sets this before it calls saintEnterInit, so saintEnterInit depends on OnEnter
		/// having run first.
		/// </summary>
		private int useCash;

		
		public override void OnEnter()
		{
			//테이블이름열기
			JSONNode dungeonTableJson = JsonPlaymaker.GetJsonFromKey("/DB/selectDungeonInfo", this.Fsm);
			string dungeonName = dungeonTableJson["name"].Value;
			string searchTableName = "/DB/playData/cartoonSaintDungeon/" + dungeonName;
			//테이블에서 데이터 찾기
			JSONNode cartoonSaintDungeonJson = JsonPlaymaker.GetJsonFromKey (searchTableName, this.Fsm);

			int enterInitCount = dungeonTableJson ["enterInitCount"].AsInt;
		
			useCash = cartoonSaintDungeonJson["enterInitCash"].AsInt;
			// The price doubles for each prior reset: enterInitCash 100 with enterInitCount 2
			// costs 400.
			for (int i = 0; i < enterInitCount; i++)
			{
				useCash = useCash * 2;
			}

			saintEnterInit ();
		}

		public void saintEnterInit()
		{
			if (gameMgr.instance.payment (globalGameData.payType.cash, useCash))
			{
				JSONNode dungeonTableJson = JsonPlaymaker.GetJsonFromKey("/DB/selectDungeonInfo", this.Fsm);
				string dungeonName = dungeonTableJson["name"].Value;
				string searchTableName = "/DB/tables/user/cartoonSaintDungeon/" + dungeonName;
				//테이블에서 데이터 찾기
				JSONNode cartoonSaintDungeonJson = JsonPlaymaker.GetJsonFromKey (searchTableName, this.Fsm);
				
				searchTableName = "/DB/playData/cartoonSaintDungeon/" + dungeonName;
				//테이블에서 데이터 찾기
				JSONNode dungeonPlayDataJson = JsonPlaymaker.GetJsonFromKey (searchTableName, this.Fsm);
				
				int dungeonLv = cartoonSaintDungeonJson ["lv"].AsInt;
				
				searchTableName = gameMgr.instance.getSaintTableName (dungeonName);
				JSONNode dungeonTableData = CDTables.instance.GetData (searchTableName.Substring(4));
				
				// The saint table is indexed by dungeon level, so json[dungeonLv] must exist for
				// the record's lv.
				JSONArray json = dungeonTableData.AsArray;
				
				cartoonSaintDungeonJson["currentEnterCount"] = 0.ToString ();
				cartoonSaintDungeonJson["currentHp"] = json[dungeonLv]["hp"].Value;
				cartoonSaintDungeonJson["enterInitCount"].AsInt = cartoonSaintDungeonJson["enterInitCount"].AsInt + 1;
				
				
				// Builds a yyyymmdd integer from the local clock, which is stored as a string.
				int initTimeDay = System.DateTime.Now.Year * 10000
					+ System.DateTime.Now.Month * 100
						+System.DateTime.Now.Day;
				
				cartoonSaintDungeonJson["lastInitTimeDay"] = initTimeDay.ToString ();
				
				//현재 팝업 찾기
				GameObject searchingPopupObj = GameObject.Find ("raidInfoPopup");
				
				gameMgr.instance.dungeonEnterBtnInit (dungeonTableJson, dungeonPlayDataJson, searchingPopupObj.transform, true);
				
				this.Fsm.Event (cashSuccessEvent);
			}
		}
	}
}
