/*
 * Asks the game manager singleton to run its dungeon setup, then finishes the state right away.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class dungeonInitialize : FsmStateAction
    {
        public dungeonInitialize()
        { }

        public override void OnEnter()
        {

            gameMgr.instance.dungeonInit();
            Finish();
        }

    }
}
