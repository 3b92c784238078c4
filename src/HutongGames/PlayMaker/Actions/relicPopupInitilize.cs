/*
 * Sets up the relic popup's free-open panel from two counts: the free-relic allowance in play data
 * and the number already used in user history. It also marks the free relic view as seen in
 * history.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class relicPopupInitilize:FsmStateAction
	{
		public relicPopupInitilize ()
		{
		}
		public override void OnEnter ()
		{
			JSONNode historyJson = JsonPlaymaker.GetJsonFromKey( "/DB/tables/user/history",Fsm );
			JSONNode freeItemPlayData = JsonPlaymaker.GetJsonFromKey( "/DB/playData/freeItem",Fsm );
			GameObject go = GameObject.Find( "relicPopup" );
			Transform freePanel = go.transform.FindChild("freePanel");
			Transform valueText = freePanel.transform.FindChild("okBtn/value");

			Transform btn1 = go.transform.FindChild("btn1");
			Transform btn2 = go.transform.FindChild("btn2");

			bool checkFreeOpen = historyJson["freeRelicView"].AsBool;
			if(!checkFreeOpen) {
				historyJson["freeRelicView"].AsBool = true;
			}


			int freeMax = freeItemPlayData["freeRelic"].AsInt;
			int freeUsed = historyJson["freeRelic"].AsInt;
			bool freeOpen = true;

			string commonStr = string.Empty;
			// freeOpen is false while free opens remain, which shows the free panel and hides btn1
			// and btn2; freeMax 3 with freeUsed 1 shows 2/3.
			if(freeMax > freeUsed) {
				freeOpen = false;
			}

			commonStr = string.Format("{0}\n{1}/{2}",stringMgr.instance.getJsonToStringData("freeText"),freeMax-freeUsed,freeMax); 


			gameObjectSetMgr.instance.setGameObjectLabel(valueText,commonStr); 

			// 퍼리 오픈
			freePanel.gameObject.SetActive(!freeOpen);

			// 퍼리가 안열려있으면 1,2번 창을 숨겨준다.
			btn1.gameObject.SetActive(freeOpen); 
			btn2.gameObject.SetActive(freeOpen);


			Finish();
		}
	}
}
