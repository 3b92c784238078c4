/*
 * Drives the fixed charge popup for two subscriptions, one free and one in-app, each with a buy
 * button, a daily reward button and a countdown button. For each subscription, the user history
 * stores an end time in seconds and a reward value encoded as days * 10 plus a flag. A flag of 1
 * means today's reward was taken, and 0 means it can be claimed. OnEnter wires the buttons and
 * init recomputes the labels and which button shows. The reward handlers pay and mark the claim,
 * and timeBtn reruns init every second while the popup exists.
 */
using UnityEngine;
using System.Collections;

namespace HutongGames.PlayMaker.Actions
{
	
	[ActionCategory("CartoonDungeon")]
	public class fixedChargeInitialize : FsmStateAction  {
		
		/// <summary>
		/// Plan data for the free and in-app subscriptions plus the user's history node; init and
		/// the reward handlers read and write through these shared references.
		/// </summary>
		DMSimpleJSON.JSONNode jsonFreeFixedCharge;
		DMSimpleJSON.JSONNode jsonIapFixedCharge;
		DMSimpleJSON.JSONNode jsonUserHistory;
		
		/// <summary>
		/// Label holders for the two countdown buttons, set in init and refreshed by timeBtn.
		/// </summary>
		private Transform freeRemainTimeBtnTextTr;
		private Transform iapRemainTimeBtnTextTr;
		/// <summary>
		/// Handle of the running countdown, so that a re-entry can stop the old one first.
		/// </summary>
		private Coroutine timeBtnCo;
		
		
		public override void OnEnter() {
			
			DMSimpleJSON.JSONNode jsonPlayData = global::JsonPlaymaker.GetJsonFromKey("/DB/playData", Fsm); 
			
			jsonFreeFixedCharge = jsonPlayData ["fixedCharge"] ["free"];
			jsonIapFixedCharge = jsonPlayData ["fixedCharge"] ["iap"];
			jsonUserHistory = global::JsonPlaymaker.GetJsonFromKey("/DB/tables/user/history", Fsm); 
			
			GameObject iapPackageFixedChargePopup = GameObject.Find("fixedChargePopup");
			Transform panelPackageTr = iapPackageFixedChargePopup.transform.FindChild ("panelPackage");
			Transform bg1Tr = panelPackageTr.FindChild ("bg1");//free
			Transform bg2Tr = panelPackageTr.FindChild ("bg2");//IAP
			
			
			Transform buyTr = bg1Tr.FindChild ("buyBtn");
			Transform rewardTr = bg1Tr.FindChild ("rewardBtn");
			
			
			UIButton buyBtn;
			UIButton rewardBtn;
			
			buyBtn = buyTr.GetComponent<UIButton> ();
			// Clearing before adding keeps handlers from piling up when the state is entered
			// again.
			buyBtn.onClick.Clear ();	
			buyBtn.onClick.Add(new EventDelegate(gameMgr.instance.freeFixedChargeBtn));	
			
			rewardBtn = rewardTr.GetComponent<UIButton> ();			
			rewardBtn.onClick.Clear ();	
			rewardBtn.onClick.Add(new EventDelegate(freeRewardBtn));	
			
			
			buyTr = bg2Tr.FindChild ("buyBtn");
			rewardTr = bg2Tr.FindChild ("rewardBtn");
			
			
			
			buyBtn = buyTr.GetComponent<UIButton> ();			
			buyBtn.onClick.Clear ();	
			buyBtn.onClick.Add(new EventDelegate(gameMgr.instance.IAPfixedChargeBtn));	
			
			rewardBtn = rewardTr.GetComponent<UIButton> ();			
			rewardBtn.onClick.Clear ();	
			rewardBtn.onClick.Add(new EventDelegate(iapRewardBtn));	
			
			
			int freeFixedChargeReward = jsonUserHistory ["freeFixedChargeReward"].AsInt;//총받을보석
			int iapFixedChargeReward = jsonUserHistory ["iapFixedChargeReward"].AsInt;
			
			
			
			
			init ();
			
			if (timeBtnCo != null)
				StopCoroutine (timeBtnCo);
			timeBtnCo = StartCoroutine (timeBtn ());
			
			Finish();
			
		}
		
		
		
		void init(){
			

			int freeFixedChargeDayTime = jsonUserHistory ["freeFixedChargeDayTime"].AsInt;//시작일
			int iapFixedChargeDayTime = jsonUserHistory ["iapFixedChargeDayTime"].AsInt;//시작일
			
			int freeFixedChargeReward = jsonUserHistory ["freeFixedChargeReward"].AsInt;//총받을보석
			int iapFixedChargeReward = jsonUserHistory ["iapFixedChargeReward"].AsInt;
			
			
			// Whole days left, floored. When this drops below the day count stored in the reward
			// value, the value is reset to days * 10 with flag 0. For example, a stored 51 with 4
			// days left becomes 40, and the reward button returns.
			int a = (freeFixedChargeDayTime - gameMgr.instance.LOCAL_SECOND) / globalGameData.dayTime24Hour;			
			int a2 = freeFixedChargeReward / 10;
			if(a < a2){	
				jsonUserHistory ["freeFixedChargeReward"].AsInt = a * 10;
				freeFixedChargeReward = jsonUserHistory ["freeFixedChargeReward"].AsInt;
			}
			
			
			a = (iapFixedChargeDayTime - gameMgr.instance.LOCAL_SECOND) / globalGameData.dayTime24Hour;			
			a2 = iapFixedChargeReward / 10;
			if(a < a2){	
				jsonUserHistory ["iapFixedChargeReward"].AsInt = a * 10;
				iapFixedChargeReward = jsonUserHistory ["iapFixedChargeReward"].AsInt;
			}
			
			
			
			
			GameObject iapPackageFixedChargePopup = GameObject.Find("fixedChargePopup");
			Transform panelPackageTr = iapPackageFixedChargePopup.transform.FindChild ("panelPackage");
			Transform bg1Tr = panelPackageTr.FindChild ("bg1");
			Transform bg2Tr = panelPackageTr.FindChild ("bg2");
			
			Transform commentTr = bg1Tr.FindChild ("comment");
			Transform remainDayTr = bg1Tr.FindChild ("remainDay");
			
			string comment = stringMgr.instance.getJsonToStringData ("fixedChargeComment");
			int day = jsonFreeFixedCharge["day"].AsInt;
			int cash = jsonFreeFixedCharge["nowCash"].AsInt;
			int dayCash = jsonFreeFixedCharge["dayCash"].AsInt;
			
			string returnString = string.Format(comment,cash,dayCash,day);
			
			// Shown as remainTime + 1 because the division floors, so 2.5 days left reads as 3
			// days.
			int remainTime = (freeFixedChargeDayTime -  gameMgr.instance.LOCAL_SECOND) / globalGameData.dayTime24Hour;
			
			string remainString = string.Format("{0}{1}",remainTime + 1,stringMgr.instance.getJsonToStringData("day"));
			
			
			
			
			gameObjectSetMgr.instance.setGameObjectLabel (commentTr, returnString);
			gameObjectSetMgr.instance.setGameObjectLabel (remainDayTr, remainString);
			
			
			commentTr = bg2Tr.FindChild ("comment");
			Transform iapRemainDayTr = bg2Tr.FindChild ("remainDay");
			
			day = jsonIapFixedCharge["day"].AsInt;
			cash = jsonIapFixedCharge["nowCash"].AsInt;
			dayCash = jsonIapFixedCharge["dayCash"].AsInt;
			
			
			returnString = string.Format(comment,cash,dayCash,day);
			
			remainTime = (iapFixedChargeDayTime -  gameMgr.instance.LOCAL_SECOND) / globalGameData.dayTime24Hour;
			remainString = string.Format("{0}{1}",remainTime + 1,stringMgr.instance.getJsonToStringData("day"));
			
			gameObjectSetMgr.instance.setGameObjectLabel (commentTr, returnString);
			gameObjectSetMgr.instance.setGameObjectLabel (iapRemainDayTr, remainString);
			
			
			string consumePrice = "1";
			
			Transform buyTr = bg1Tr.FindChild ("buyBtn");
			Transform remainTimeTr = bg1Tr.FindChild ("remainTimeBtn");
			Transform rewardTr = bg1Tr.FindChild ("rewardBtn");
			Transform costTr = buyTr.FindChild ("value");
			
			
			int remainTime2 = freeFixedChargeDayTime - gameMgr.instance.LOCAL_SECOND;
			
			
			// A negative remainder means the subscription has ended: the days label is hidden and
			// only the buy button shows. Otherwise the flag digit picks the countdown button (1)
			// or the reward button (0).
			if(remainTime2 < 0){
				remainDayTr.gameObject.SetActive(false);
			}
			
			buyTr.gameObject.SetActive(remainTime2 < 0);
			remainTimeTr.gameObject.SetActive(remainTime2 >= 0 && (freeFixedChargeReward % 10) == 1);
			rewardTr.gameObject.SetActive(remainTime2 >= 0 && (freeFixedChargeReward % 10) == 0);
			
			
			UIButton buyBtn = buyTr.GetComponent<UIButton> ();
			UIButton rewardBtn = rewardTr.GetComponent<UIButton> ();
			
			freeRemainTimeBtnTextTr = remainTimeTr.FindChild ("value");					
			string remainTimeStr = gameMgr.instance.getStringTime3 (remainTime2);			
			gameObjectSetMgr.instance.setGameObjectLabel (freeRemainTimeBtnTextTr, remainTimeStr);
			
			buyTr = bg2Tr.FindChild ("buyBtn");
			remainTimeTr = bg2Tr.FindChild ("remainTimeBtn");
			rewardTr = bg2Tr.FindChild ("rewardBtn");
			
			
			
			remainTime2 = iapFixedChargeDayTime - gameMgr.instance.LOCAL_SECOND;
			
			
			if(remainTime2 < 0){
				iapRemainDayTr.gameObject.SetActive(false);
			}
			
			buyTr.gameObject.SetActive(remainTime2 < 0);
			remainTimeTr.gameObject.SetActive(remainTime2 >= 0 && (iapFixedChargeReward % 10) == 1);
			rewardTr.gameObject.SetActive(remainTime2 >= 0 && (iapFixedChargeReward % 10) == 0);
			
			costTr = buyTr.FindChild ("value");
			
			consumePrice = "1";
			
			buyBtn = buyTr.GetComponent<UIButton> ();
			
			
			rewardBtn = rewardTr.GetComponent<UIButton> ();
			
			string requestProductID = string.Empty;
			// getIapData fills the displayed price through its out parameter, replacing the "1"
			// set above.
			gameMgr.instance.getIapData ("fixedCharge", out consumePrice, out requestProductID);
			
			
			gameObjectSetMgr.instance.setGameObjectLabel (costTr, consumePrice);
			
			
			iapRemainTimeBtnTextTr = remainTimeTr.FindChild ("value");					
			remainTimeStr = gameMgr.instance.getStringTime3 (remainTime2);			
			gameObjectSetMgr.instance.setGameObjectLabel (iapRemainTimeBtnTextTr, remainTimeStr);
			
		}//end of init
		
		
		
		/// <summary>
		/// Pays dayCash, then stores days left * 10 + 1 to mark today as claimed. It then reruns
		/// init so the countdown replaces the reward button, and saves.
		/// </summary>
		void freeRewardBtn(){
			
			int cash = jsonFreeFixedCharge ["dayCash"].AsInt;
			gameMgr.instance.payRise (globalGameData.payType.cash, cash, string.Empty, true, 3);			
			
			int freeFixedChargeDayTime = jsonUserHistory ["freeFixedChargeDayTime"].AsInt;//시작일
			
			int day = (freeFixedChargeDayTime - gameMgr.instance.LOCAL_SECOND) / globalGameData.dayTime24Hour;			
			
			jsonUserHistory ["freeFixedChargeReward"].AsInt = day * 10 + 1;
			
			init ();
			
			fileMgr.instance.fileSave ();
			
		}//end of freeRewardBtn
		
		
		
		//fixedChargePopup(iap)
		void iapRewardBtn(){
			
			// Same steps as freeRewardBtn, applied to the in-app subscription's dayCash and
			// history keys.
			int cash = jsonIapFixedCharge ["dayCash"].AsInt;
			gameMgr.instance.payRise (globalGameData.payType.cash, cash, string.Empty, true, 3);			
			
			int iapFixedChargeDayTime = jsonUserHistory ["iapFixedChargeDayTime"].AsInt;//시작일
			
			int day = (iapFixedChargeDayTime - gameMgr.instance.LOCAL_SECOND) / globalGameData.dayTime24Hour;			
			
			jsonUserHistory ["iapFixedChargeReward"].AsInt = day * 10 + 1;
			
			init ();
			
			fileMgr.instance.fileSave ();
		
			
		}//end of iapRewardBtn
		
		
		/// <summary>
		/// Runs once a second until no object named fixedChargePopup is found. Each pass reruns
		/// init, rereads both end times and shows the time left until the next day boundary, which
		/// is the remainder modulo dayTime24Hour.
		/// </summary>
		IEnumerator timeBtn(){
			
			int freeFixedChargeDayTime = jsonUserHistory ["freeFixedChargeDayTime"].AsInt;//시작일
			int iapFixedChargeDayTime = jsonUserHistory ["iapFixedChargeDayTime"].AsInt;//시작일
			
			int freeFixedChargeReward = jsonUserHistory ["freeFixedChargeReward"].AsInt;//총받을보석
			int iapFixedChargeReward = jsonUserHistory ["iapFixedChargeReward"].AsInt;
			
			while (GameObject.Find("fixedChargePopup")) {
				
				int remainTime = (freeFixedChargeDayTime -  gameMgr.instance.LOCAL_SECOND) % globalGameData.dayTime24Hour;
				int iapRemainTime = (iapFixedChargeDayTime -  gameMgr.instance.LOCAL_SECOND) % globalGameData.dayTime24Hour;
				
				init ();
				freeFixedChargeDayTime = jsonUserHistory ["freeFixedChargeDayTime"].AsInt;//시작일
				iapFixedChargeDayTime = jsonUserHistory ["iapFixedChargeDayTime"].AsInt;//시작일
				
				
				// For example, with 1.5 days left the modulo leaves half a day of seconds, which
				// getStringTime3 formats for the countdown label.
				remainTime = (freeFixedChargeDayTime -  gameMgr.instance.LOCAL_SECOND) % globalGameData.dayTime24Hour;
				iapRemainTime = (iapFixedChargeDayTime -  gameMgr.instance.LOCAL_SECOND) % globalGameData.dayTime24Hour;
				
				global::gameObjectSetMgr.instance.setGameObjectLabel (freeRemainTimeBtnTextTr, global::gameMgr.instance.getStringTime3 (remainTime));
				global::gameObjectSetMgr.instance.setGameObjectLabel (iapRemainTimeBtnTextTr, global::gameMgr.instance.getStringTime3 (iapRemainTime));
				
				
				
				yield return new WaitForSeconds (1);
				
			}
			
			
		}//end of timeBtn

	}
}
