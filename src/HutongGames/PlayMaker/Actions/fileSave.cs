/*
 * Saves through fileMgr when the state is entered, then finishes at once.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
	public class fileSave : FsmStateAction
	{
        public fileSave() { }

        public override void OnEnter()
        {
            fileMgr.instance.fileSave();

            Finish();
        }
    }
}
