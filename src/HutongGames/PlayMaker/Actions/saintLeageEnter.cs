/*
 * Checks whether the player may enter the saint league. If so, it shows the loading overlay and
 * sends a user search request through CDnetworkMgr.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class saintLeageEnter : FsmStateAction
	{
		public override void OnEnter()
		{
			JSONNode saintLeageDataJson = JsonPlaymaker.GetJsonFromKey ("/DB/playData/satinLeage", this.Fsm);
			JSONNode satinLeageJson = JsonPlaymaker.GetJsonFromKey ("/DB/tables/user/history/saintLeage", this.Fsm);
			
			JSONNode fellowTableJsonList = JsonPlaymaker.GetJsonFromKey ("/DB/baseStateFellowList/arrayFellow", this.Fsm);
			GameObject _uiObj = GameObject.Find ("saintLeagePopup");
			
			string tempPrefab = gameMgr.instance.getSaintEquipToPrefab();
			// An empty prefab name means no saint is equipped. This failure finishes the action,
			// while the two later failures fire saintDungeonEnterFail instead.
			if (tempPrefab.Length == 0)
			{
				//장착 오류 문구 나오고 실행 안되게 하자!
				gameMgr.instance.systemMessage (stringMgr.instance.getJsonToStringData ("saintNotEquipFail"), 3.0f);
				Finish ();
				return;
			}

			if (gameMgr.instance.isStageClear)
			{
				gameMgr.instance.systemMessage (stringMgr.instance.getJsonToStringData ("dungeonEnterFail"), 1.0f);
				
				Fsm.Event("saintDungeonEnterFail");
			}
			else
			{
				int enterTicket = satinLeageJson ["enterTicket"].AsInt;


				// A zero or negative ticket count both mean no tickets.
				if(enterTicket <= 0)
				{
					gameMgr.instance.systemMessage (stringMgr.instance.getJsonToStringData ("saintLeageEnterFail"), 5.0f);
					Fsm.Event("saintDungeonEnterFail");
				}
				else
				{
					GameObject gameMgrRoot = GameObject.Find ("/root");
					// FindChild takes a path here, so the loading object and its text child must
					// exist under /root.
					gameMgrRoot.transform.FindChild ("loading").gameObject.SetActive (true);
					Transform loadingTrs = gameMgrRoot.transform.FindChild ("loading/text");
					gameObjectSetMgr.instance.setGameObjectLabel (loadingTrs
						, stringMgr.instance.getJsonToStringData ("saintLeageSerching"));
					
					CDnetworkMgr.instance.searchUserListRequest ();

					Finish ();
				}
			}
		}
	}
}
