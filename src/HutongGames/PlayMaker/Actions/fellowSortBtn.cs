/*
 * Passes the sort button press straight to gameMgr.fellowSortBtn, then finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class fellowSortBtn : FsmStateAction
    {
        public override void Reset()
        {

        }

        public override void OnEnter()
        {
            gameMgr.instance.fellowSortBtn();
            Finish();
        }
    }
}
