/*
 * Delegates relic setup entirely to gameMgr.relicInit and finishes the state action in the same
 * frame.
 */
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class relicInitialize : FsmStateAction
	{
		public relicInitialize ()
		{
		}

		public override void OnEnter ()
		{
			gameMgr.instance.relicInit();

			Finish();
		}
	}
}
