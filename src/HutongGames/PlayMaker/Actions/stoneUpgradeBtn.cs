/*
 * Passes the stone type parsed from the objName string to the game manager's stone upgrade
 * handler, then finishes.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class stoneUpgradeBtn : FsmStateAction
    {
        public FsmString objName;

        public stoneUpgradeBtn()
        { }

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            int type;
            // If objName is not a whole number, TryParse leaves type at 0 and 0 is passed on.
            int.TryParse(objName.Value, out type);

            gameMgr.instance.stoneUpgradeBtn(type);

            Finish();
        }
    }
}
