/*
 * Revives the player for cash: it recreates the player, hides the revive popup and increments the
 * stored cashRevive count. It then logs the new count to analytics and saves through fileMgr.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
	public class nowPlayerRevive : FsmStateAction
	{
		public nowPlayerRevive()
		{
		}

        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            gameMgr.instance.createPlayer();
            gameMgr.instance.playerRevivePopupView(false);

			int value = CDTables.rootJson["tables"]["user"]["revive"]["cashRevive"].AsInt;
			// Read, incremented and written back, so the stored count grows by one per revive.
			value++;
			CDTables.rootJson["tables"]["user"]["revive"]["cashRevive"].AsInt = value;
			googleAnalyticsMgr.instance._ga.LogEvent("revive", "cashRevive", value.ToString(), value);
            
            fileMgr.instance.fileSave();

            Finish();
        }
	}
}
