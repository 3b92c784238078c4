/*
 * Passes the isGameShown flag to gameMgr.pauseUnity and finishes the state straight away.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class timeOutBtn : FsmStateAction
    {
        public FsmBool isGameShown;

        public timeOutBtn()
        { }


        // Code that runs on entering the state.
        public override void OnEnter()
        {
            gameMgr.instance.pauseUnity(isGameShown.Value);
            Finish();
        }

    }
}
