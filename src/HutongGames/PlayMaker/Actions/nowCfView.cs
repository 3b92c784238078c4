/*
 * Calls gameMgr.cfView on entering the state and finishes immediately.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class nowCfView : FsmStateAction
    {
        public nowCfView()
        {
        }

        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            gameMgr.instance.cfView();

            Finish();
        }
    }
}
