// Stands in for PlayMaker's FsmStateAction: the base of the actions a state runs (see Fsm.EnterState).
using System.Collections;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmStateAction
	{
		public Fsm Fsm { get; set; }
		public GameObject Owner { get; set; }
		public bool Finished { get; set; }

		public virtual void Reset() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		public virtual void OnExit() { }

		public void Finish()
		{
			Finished = true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Fsm.Owner.StartCoroutine(routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Fsm.Owner.StopCoroutine(routine);
		}

		public void LogWarning(string text)
		{
			Debug.LogWarning(GetType().Name + ": " + text);
		}

		public void LogError(string text)
		{
			Debug.LogError(GetType().Name + ": " + text);
		}
	}
}
