/*
 * Reads the index of the selected relic and passes it to gameMgr.relicInfoPopupInit, then finishes
 * the action at once.
 */
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class relicInfoPopupInitialize : FsmStateAction
	{
		public relicInfoPopupInitialize ()
		{
		}

		public override void OnEnter ()
		{
			JSONNode selectRelicInfo = JsonPlaymaker.GetJsonFromKey( "/DB/selectRelicInfo",Fsm );

			gameMgr.instance.relicInfoPopupInit(selectRelicInfo["index"].AsInt);

			Finish();
		}
	}
}
