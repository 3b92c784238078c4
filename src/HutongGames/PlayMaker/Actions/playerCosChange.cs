/*
 * Switches the player to costume 0 when a player exists, then refreshes the free costume view for
 * costume 0 and rebuilds the costume panel.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class playerCosChange : FsmStateAction
    {
        public playerCosChange() { }

        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            if (gameMgr.instance.playerCharacterObj)
                gameMgr.instance.playerCharacterObj.playerCos(0);

            gameMgr.instance.playerCosFreeViewUpdate(0);
            gameMgr.instance.costumePanelInit();

            Finish();
        }
    }
}
