/*
 * Sends peerLeft when DMGooglePlay reports a departed peer, either right away on entry or later
 * through the leftPeer callback, which stays registered only while the state is active.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip ("WaitRoom")]
	[ActionCategory ("FB2")]
	public class FB2WaitRoomState : FsmStateAction
	{

	    public FsmEvent peerLeft;

		public override void Reset ()
		{
		    peerLeft = null;
		}

		public override void OnEnter ()
		{
		    DMGooglePlay.instance.leftPeer = PeerLeft;

		    if (DMGooglePlay.instance.IsLeftPeer)
		    {
		        Fsm.Event(peerLeft);
            }

		}

		public override void OnExit ()
		{
		    DMGooglePlay.instance.leftPeer = null;
		}
		    
        private void PeerLeft()
        {
            Fsm.Event(peerLeft);
        }

    }
}
