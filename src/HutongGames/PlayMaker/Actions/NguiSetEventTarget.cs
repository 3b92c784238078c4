/*
 * Reroutes NGuiPlaymakerEvent components on an object, and optionally on its children, so their
 * events go to a chosen object and FSM. When resetOnExit is set, each component's prior settings
 * are saved as a NguiEvent in a dictionary and written back on exit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("NguiSetEventTarget.")]
	public class NguiSetEventTarget : FsmStateAction
	{
		/// <summary>
		/// A plain copy of the six routing fields of an NGuiPlaymakerEvent; as a struct, each
		/// stored copy stays independent of later changes to the component.
		/// </summary>
		public struct NguiEvent
		{
			public NguiEvent(NGuiPlaymakerEvent ev)
			{
				targetObject = ev.targetObject;
				targetFsm = ev.targetFsm;
				eventClick = ev.eventClick;
				eventChange = ev.eventChange;
				storeObject = ev.storeObject;
				storeValue = ev.storeValue;
			}

			public void Set(NGuiPlaymakerEvent ev)
			{
				ev.targetObject = targetObject;
				ev.targetFsm = targetFsm;
				ev.eventClick = eventClick;
				ev.eventChange = eventChange;
				ev.storeObject = storeObject;
				ev.storeValue = storeValue;
			}

			/// <summary>
			/// Manually send event.
			/// </summary>
			public void SendEvent()
			{
				// Looks up the FSM by name on the target object first, then falls back to any
				// PlayMakerFSM on that object.
				var fsm = PlayMakerFSM.FindFsmOnGameObject(targetObject, targetFsm);
				if (fsm == null) fsm = targetObject ? targetObject.GetComponent<PlayMakerFSM>() : null;
				if (fsm == null) return;

				// storeObject and storeValue are variable names in that FSM. The object goes into
				// a GameObject variable and, when it has a UIToggle, the toggle state goes into a
				// bool variable.
				if (!string.IsNullOrEmpty(storeObject))
				{
					fsm.FsmVariables.FindFsmGameObject(storeObject).Value = targetObject;
				}

				if (!string.IsNullOrEmpty(storeValue))
				{
					var target = targetObject.GetComponent<UIToggle>();
					if (target)
					{
						fsm.FsmVariables.FindFsmBool(storeValue).Value = target.value;
					}
				}

				// The change event is sent when it is set; otherwise the click event is sent.
				fsm.SendEvent(string.IsNullOrEmpty(eventChange) ? eventClick : eventChange);
			}

			GameObject targetObject;
			string targetFsm;

			public string eventClick;
			public string eventChange;

			string storeObject;
			string storeValue;
		}
		#region Fields
		[RequiredField]
		public FsmGameObject eventObject;

		public FsmBool includeChild;
		public FsmOwnerDefault targetObject;
		public FsmString targetFsmName;
		public FsmGameObject storeEventObject;

		public FsmString eventClick;

		public bool resetOnExit;

		/// <summary>
		/// Filled only when resetOnExit is set, and dropped after restoring in OnExit.
		/// </summary>
		private Dictionary<NGuiPlaymakerEvent, NguiEvent> backup;
		#endregion

		#region Methods

		public override void Reset()
		{
			eventObject = null;
			includeChild = true;
		    targetObject = null;
			targetFsmName = string.Empty;
			storeEventObject = null;
			eventClick = new FsmString { UseVariable = true };
			resetOnExit = false;
		}

		private void AddBackup(NGuiPlaymakerEvent ev)
		{
			if (backup == null) backup = new Dictionary<NGuiPlaymakerEvent, NguiEvent>();
			backup[ev] = new NguiEvent(ev);
		}

		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(targetObject);
			// Only the variable's name is stored on the components, and an unset field gives an
			// empty name.
			string storeName = storeEventObject != null ? storeEventObject.Name : string.Empty;
			if (includeChild.Value)
			{
				var widgetcomponents = eventObject.Value.GetComponentsInChildren<NGuiPlaymakerEvent>();
				foreach (var c in widgetcomponents)
				{
					if (resetOnExit) AddBackup(c);
					c.targetObject = go;
					c.targetFsm = targetFsmName.Value;
					// A None click event leaves each component's existing click event in place.
					if (!eventClick.IsNone) c.eventClick = eventClick.Value;
					c.storeObject = storeName;
				}
			}
			else
			{
                var c = eventObject.Value.GetComponent<NGuiPlaymakerEvent>();
				if (c != null)
				{
					if (resetOnExit) AddBackup(c);
					c.targetObject = go;
					c.targetFsm = targetFsmName.Value;
					if (!eventClick.IsNone) c.eventClick = eventClick.Value;
					c.storeObject = storeName;
				}
			}
			Finish();
		}

		public override void OnExit()
		{
			if (backup == null) return;
			foreach (var pair in backup)
			{
				// Components destroyed since OnEnter compare equal to null under Unity's equality
				// and are skipped.
				if (pair.Key == null) continue;
				pair.Value.Set(pair.Key);
			}
		    backup = null;
		}
		#endregion
	}
}
