// Stands in for Unity's engine API: UnityEngine.MonoBehaviour (script messages and coroutines).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal void Wake()
		{
			if (awoken)
				return;
			awoken = true;
			StandInLoop.Send(this, "Awake");
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = null;
			for (System.Type t = GetType(); m == null && t != null; t = t.BaseType)
				m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, null), methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!gameObject.live)
			{
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine, methodName);
			StandInLoop.coroutines.Add(co);
			StandInLoop.Step(co);
			return co;
		}

		public void StopCoroutine(string methodName) { StandInLoop.StopCoroutines(this, co => co.methodName == methodName); }
		public void StopCoroutine(Coroutine routine) { StandInLoop.StopCoroutines(this, co => co == routine); }
	}
}
