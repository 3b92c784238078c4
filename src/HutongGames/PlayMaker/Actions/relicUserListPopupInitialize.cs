/*
 * Hands the user relic list popup setup entirely to gameMgr and finishes in the same frame.
 */
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class relicUserListPopupInitialize : FsmStateAction
	{
		public relicUserListPopupInitialize ()
		{
		}

		public override void OnEnter ()
		{
			gameMgr.instance.relicUserListPopupInitializeInit();

			Finish();
		}
	}
}
