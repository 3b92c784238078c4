/*
 * Sends the user data save request through CDnetworkMgr on entering the state, then finishes.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
	public class gameSaveRequest : FsmStateAction
	{
		public gameSaveRequest()
		{
		
		}
		
		public override void Reset()
		{
	
		}

        public override void OnEnter()
        {
            CDnetworkMgr.instance.requsetSetUserData(true);
            Finish();
        }
	}
}
