using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class fellowInitialize : FsmStateAction  {
		// Called when the state becomes active
		public override void OnEnter() {
			// All setup happens in gameMgr; the action finishes in the same frame.
			gameMgr.instance.fellowListInitialize ();
			Finish ();	
		}	
	}
}
