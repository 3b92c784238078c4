/*
 * Asks gameMgr to update the fellow shop with argument 0, then finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class fellowShopUpdate : FsmStateAction
    {

        public override void OnEnter()
        {
            gameMgr.instance.setFellowShopUpdate(0);
            Finish();
        }
    }
}
