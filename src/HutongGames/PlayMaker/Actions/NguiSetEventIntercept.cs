/*
 * Temporarily redirects the NGuiPlaymakerEvent on a target object so its click event goes to this
 * FSM, naming storeObject as the variable for the object. On entry, the component's earlier
 * settings are copied into a NguiEvent. On exit they are written back, optionally followed by
 * sending the restored event to its original receiver.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("NguiSetEventTarget.")]
	public class NguiSetEventIntercept : FsmStateAction
	{
		#region Fields

		public FsmGameObject targetObject;
		public FsmString storeObject;
		public FsmEvent nguiEvent;

		public FsmBool sendTargetEvent;

		private NGuiPlaymakerEvent ev;
		private NguiSetEventTarget.NguiEvent backup;
		#endregion

		#region Methods

		public override void Reset()
		{
			targetObject = null;
			nguiEvent = null;
			sendTargetEvent = false;
		}

		public override void OnEnter()
		{
            ev = targetObject.Value ? targetObject.Value.GetComponent<NGuiPlaymakerEvent>() : null;
			if (ev != null)
			{
				backup = new NguiSetEventTarget.NguiEvent(ev);
				ev.targetObject = Owner;
				ev.targetFsm = Fsm.Name;
				// A null nguiEvent clears the click event name.
				ev.eventClick = nguiEvent != null ? nguiEvent.Name : null;
				ev.eventChange = null;
				ev.storeObject = storeObject.Value;
				ev.storeValue = null;
			}
			Finish();
		}

		public override void OnExit()
		{
			if (ev == null) return;

	        backup.Set(ev);

		    if (sendTargetEvent.Value)
		    {
		        backup.SendEvent();
		    }
		}
		#endregion

    }
}
