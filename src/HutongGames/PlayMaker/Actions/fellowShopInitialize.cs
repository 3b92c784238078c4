/*
 * Starts the fellow shop and keeps its refresh countdown label current. OnEnter stops any earlier
 * timer coroutine so only one runs per action. fellowUpdateTime then redraws the remaining seconds
 * once a second. At zero or below, it triggers a shop update and restart, then rereads the end
 * time.
 */
using UnityEngine;
using System.Collections;
using DMSimpleJSON;


namespace HutongGames.PlayMaker.Actions
{	
	/*
	 * 영웅패널에서 사용하는 액션상태
	 * 영웅상점, 동료초기화, 영웅동료리프레시(변화시에 초기화를 하지않기위해) 타이머 
	 */ 

	[ActionCategory("CartoonDungeon")]
	public class fellowShopInitialize : FsmStateAction  {
		private UILabel timeTextLabel;
		private Coroutine updateTime;	
		public override void OnEnter() {
			gameMgr.instance.fellowShopInitStart ();
			//영웅상점창의 0:20:00 같은
			GameObject obj = GameObject.Find ("fellowShopPopup/topUi/timeText");
			timeTextLabel = obj.GetComponent<UILabel> ();


			if (updateTime != null) {
				StopCoroutine (updateTime);
			}		
			updateTime = StartCoroutine(fellowUpdateTime());	
			Finish ();	
		}
		IEnumerator fellowUpdateTime(){	
			string Path = string.Format("/DB/tables/user/fellowInfo");
			// Substring(4) drops the leading "/DB/", leaving "tables/user/fellowInfo".
			DMSimpleJSON.JSONNode jsonInfo = CDTables.instance.GetData (Path.Substring (4)); 
			int endTime = jsonInfo ["shopUpdateEndTime"].AsInt;
			int remainTime = 0;
			while(true){
				remainTime = (endTime - gameMgr.instance.LOCAL_SECOND);
				timeTextLabel.text = global::gameMgr.instance.getStringTime3 (remainTime);
				if (remainTime <= 0) {
					gameMgr.instance.setFellowShopUpdate(remainTime);		
					gameMgr.instance.fellowShopInitStart();
					endTime = jsonInfo ["shopUpdateEndTime"].AsInt;
				}
				yield return new WaitForSeconds(1.0f);
			}
		}		
	}
}
