/*
 * PlayMaker action that starts the smuggler shop setup and then keeps the shop popup's countdown
 * label ticking once per second, through a coroutine that goes on running after the action
 * finishes.
 */
using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class smugglerShopPopupInitalize : FsmStateAction {
		
		UILabel timeTextLabel;
		Coroutine updateTime;

		public override void OnEnter()
		{
			gameMgr.instance.smugglerShopInitStart ();
			
			GameObject globalTime = GameObject.Find ("smugglerShopPopup/topUi/timeText");
			timeTextLabel = globalTime.GetComponent<UILabel>();
			
			// Stops a previous countdown before starting another, so re-entering the state leaves
			// one ticker per action.
			if (updateTime != null) {
				StopCoroutine(updateTime);
			}

			updateTime = StartCoroutine (smugglerShopUpdateTime());
			Finish();
		}

		IEnumerator smugglerShopUpdateTime()
		{

			string path = "/DB/tables/user/history/smugglerShop";
			// Substring(4) drops the leading "/DB/", so CDTables receives
			// "tables/user/history/smugglerShop".
			JSONNode jsonSmugglerShop = CDTables.instance.GetData(path.Substring(4));
			
			int endTime = jsonSmugglerShop["shopUpdateEndTime"].AsInt;
			int remainTime = 0;
			
			while(true) {
				remainTime = endTime - gameMgr.instance.LOCAL_SECOND;
				timeTextLabel.text = gameMgr.instance.getStringTime3 (remainTime);
				// Once the end time passes, the shop is refreshed and endTime is read again from
				// the same node for the next countdown.
				if (remainTime <= 0) {
					gameMgr.instance.setSmugglerShopUpdate(remainTime);
					gameMgr.instance.smugglerShopInitStart();
					endTime = jsonSmugglerShop["shopUpdateEndTime"].AsInt;
				}
				yield return new WaitForSeconds(1f);
			}
		}
	}
}
