/*
 * Tells the game manager to update the user's level, then finishes; Reset is empty, so the action
 * has no settings to restore.
 */
using UnityEngine;
using DMSimpleJSON;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class userLevelUpdate : FsmStateAction
    {
        public userLevelUpdate()
        { }


        public override void Reset()
        { }


        public override void OnEnter()
        {
            gameMgr.instance.userLevelUpdate();

            Finish();
        }
    }
}
