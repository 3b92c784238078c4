/*
 * Asks the game manager to run its stone summon handler, then finishes the state;
 * gameMgr.stoneSummonBtn is called with no argument.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class stoneSummonBtn : FsmStateAction
    {
        public FsmString objName;

        public stoneSummonBtn()
        { }

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            int type;
            int.TryParse(objName.Value, out type);

            gameMgr.instance.stoneSummonBtn();

            Finish();
        }
    }
}
