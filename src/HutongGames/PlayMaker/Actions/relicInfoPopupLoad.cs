/*
 * Loads the relic info popup prefab at objPosition through gameMgr and stores the returned object
 * in storeObject for later FSM actions.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]	//액션을 어느 카테고리로 분류할 것인가
	public class relicInfoPopupLoad : FsmStateAction
	{
		public FsmGameObject storeObject;
		public FsmGameObject objPosition;

		public override void OnEnter()
		{
			storeObject.Value = gameMgr.instance.loadRelicInfoPopupPrefab (objPosition.Value);
			this.Finish ();
		}
	}
}
