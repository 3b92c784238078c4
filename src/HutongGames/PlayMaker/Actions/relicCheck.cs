/*
 * Asks gameMgr.checkRelic, fires relicSuccessEvent when it returns true and relicFailEvent
 * otherwise, then finishes; the result is not stored.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]	//액션을 어느 카테고리로 분류할 것인가
	public class relicCheck : FsmStateAction
	{
		public FsmEvent relicSuccessEvent;
		public FsmEvent relicFailEvent;
		
		public override void OnEnter()
		{
			bool relicCheck = gameMgr.instance.checkRelic ();
			
			if(relicCheck)
			{
				this.Fsm.Event (relicSuccessEvent);
			}
			else
			{
				this.Fsm.Event (relicFailEvent);
			}
			
			this.Finish ();
		}
	}
}
