/*
 * A PlayMaker state action that asks the game manager singleton to set up the costume panel, then
 * finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class costumePanelInitalize : FsmStateAction
    {
        public costumePanelInitalize()
        { }

        public override void OnEnter()
        {
            gameMgr.instance.costumePanelInit();
            Finish();
        }
    }
}
