/*
 * Handles giving up at the revive prompt. Inside a dungeon it ends the dungeon run, otherwise it
 * falls back to the previous stage; both paths hide the revive popup. The giveup count in the user
 * JSON is then incremented and logged.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class nowPrevStage : FsmStateAction
    {
        public nowPrevStage()
        {
        }
        
        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            if (gameMgr.instance.isDungeon == true)
            {
                dungeonManager.instance.dungeonGameOver();

                gameMgr.instance.playerRevivePopupView(false);
            }
            else
            {
                gameMgr.instance.prevStageClear();
                gameMgr.instance.playerRevivePopupView(false);
            }

			// Incremented after either branch and logged as reviveGiveup. Unlike the revive
			// action, it does not save here.
			int value = CDTables.rootJson["tables"]["user"]["revive"]["giveup"].AsInt;
			value++;
			CDTables.rootJson["tables"]["user"]["revive"]["giveup"].AsInt = value;
			googleAnalyticsMgr.instance._ga.LogEvent("revive", "reviveGiveup", value.ToString(), value);

			Finish();
        }
	}
}
