// Stands in for PlayMaker's Fsm: runs one state of actions and records the events it sends.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		public string Name { get; set; }
		public PlayMakerFSM Owner { get; set; }
		public GameObject GameObject { get { return Owner == null ? null : Owner.gameObject; } }
		public FsmVariables Variables { get; private set; }
		public List<string> SentEvents { get; private set; }
		public FsmStateAction[] ActiveActions { get; private set; }
		public bool IsRunning { get { return ActiveActions != null; } }

		private bool inAction;
		private bool leaving;

		public Fsm()
		{
			Name = "FSM";
			Variables = new FsmVariables();
			SentEvents = new List<string>();
		}

		public void EnterState(params FsmStateAction[] actions)
		{
			if (IsRunning) ExitState();
			ActiveActions = actions;
			leaving = false;
			foreach (var action in actions)
			{
				action.Fsm = this;
				action.Owner = GameObject;
				action.Finished = false;
				FillUnsetFields(action);
			}
			inAction = true;
			foreach (var action in actions)
			{
				action.OnEnter();
				if (leaving) break;
			}
			inAction = false;
			CheckDone();
		}

		public void Update()
		{
			if (!IsRunning) return;
			inAction = true;
			foreach (var action in ActiveActions)
			{
				if (action.Finished) continue;
				action.OnUpdate();
				if (leaving) break;
			}
			inAction = false;
			CheckDone();
		}

		// As PlayMaker's saved actions have them: an unset variable field is an empty variable, an unset array is empty.
		private static void FillUnsetFields(FsmStateAction action)
		{
			foreach (FieldInfo field in action.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
				if (field.GetValue(action) != null || !(typeof(NamedVariable).IsAssignableFrom(type) || type == typeof(FsmOwnerDefault))) continue;
				field.SetValue(action, field.FieldType.IsArray ? Array.CreateInstance(type, 0) : Activator.CreateInstance(type));
			}
		}

		private void CheckDone()
		{
			if (!IsRunning) return;
			if (!leaving)
			{
				foreach (var action in ActiveActions)
				{
					if (!action.Finished) return;
				}
			}
			ExitState();
		}

		private void ExitState()
		{
			var actions = ActiveActions;
			ActiveActions = null;
			foreach (var action in actions)
			{
				action.OnExit();
			}
		}

		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent != null) Event(fsmEvent.Name);
		}

		/// <summary>
		/// Unlike PlayMaker, where an event follows the current state's transition into another
		/// state, this stub only records the name and ends the running state. When the event is
		/// sent from inside an action, ending the state waits for CheckDone.
		/// </summary>
		public void Event(string fsmEventName)
		{
			if (string.IsNullOrEmpty(fsmEventName)) return;
			SentEvents.Add(fsmEventName);
			if (!IsRunning) return;
			leaving = true;
			if (!inAction) ExitState();
		}

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null) return null;
			return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject.Value;
		}
	}
}
