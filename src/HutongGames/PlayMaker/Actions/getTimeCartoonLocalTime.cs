/*
 * Copies gameMgr's LOCAL_SECOND into the localTime FSM variable, then finishes.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class getTimeCartoonLocalTime : FsmStateAction
    {
		public FsmInt localTime;

		public getTimeCartoonLocalTime()
		{
		}

		public override void OnEnter()
		{
            localTime.Value = gameMgr.instance.LOCAL_SECOND;

            Finish();
        }
    }
}
