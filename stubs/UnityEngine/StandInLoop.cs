// Stands in for Unity's engine API: the player loop (frames, Start, trigger contacts, Update/LateUpdate, coroutines, end-of-frame destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class StandInLoop
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		internal static double time, realtime;
		internal static int frame;
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		public static void Tick(float seconds)
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			realtime += seconds;
			for (int round = 0; round < 100; round++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (!mb.started && mb.awoken && mb.m_enabled && !mb.destroyed && mb.gameObject.live)
					{
						any = mb.started = true;
						Send(mb, "OnApplicationPause", false);
						Send(mb, "Start");
					}
				if (!any)
					break;
			}
			Contacts();
			Each("Update");
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.lastFrame != frame && (co.waitFor == null || co.waitFor.done) && time + 1e-5 >= co.resumeAt)
					Step(co);
			Each("LateUpdate");
			while (destroyQueue.Count > 0)
			{
				Object[] list = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
		}

		public static void Run(float seconds)
		{
			double left = seconds;
			while (left > 1e-6)
			{
				float step = (float)Math.Min(1.0 / 30, left);
				Tick(step);
				left -= step;
			}
		}

		public static void Reset()
		{
			for (int round = 0; round < 10 && roots.Count > 0; round++)
				foreach (GameObject go in roots.ToArray())
					DestroyNow(go);
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			colliders.Clear();
			touching.Clear();
			time = realtime = 0;
			frame = 0;
			Time.timeScale = 1;
			Time.deltaTime = 0;
			Resources.cache.Clear();
			PlayerPrefs.values = null;
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.m_enabled && !mb.destroyed && mb.gameObject.live)
					Send(mb, message);
		}

		// OnTriggerEnter2D to both objects of each pair of active, enabled boxes that overlap now and did not the frame before
		static void Contacts()
		{
			colliders.RemoveAll(c => c.destroyed);
			Collider2D[] boxes = colliders.FindAll(c => c.m_enabled && c.gameObject.live).ToArray();
			Vector3[] at = Array.ConvertAll(boxes, c => c.transform.position);
			var now = new HashSet<(Collider2D, Collider2D)>();
			var entered = new List<(Collider2D, Collider2D)>();
			// Overlap here is a plain centred box test on transform positions and size, with no
			// collider offset, scale, rotation, isTrigger or Rigidbody2D check, and only entries
			// are reported. Unity's 2D physics applies all of those, sends trigger messages only
			// when the pair has a trigger and a Rigidbody2D, and also sends OnTriggerStay2D and
			// OnTriggerExit2D.
			for (int i = 0; i < boxes.Length; i++)
				for (int j = i + 1; j < boxes.Length; j++)
					if (boxes[i].gameObject != boxes[j].gameObject && Math.Abs(at[i].x - at[j].x) * 2 < boxes[i].size.x + boxes[j].size.x
						&& Math.Abs(at[i].y - at[j].y) * 2 < boxes[i].size.y + boxes[j].size.y)
					{
						now.Add((boxes[i], boxes[j]));
						if (!touching.Contains((boxes[i], boxes[j])))
							entered.Add((boxes[i], boxes[j]));
					}
			touching = now;
			foreach (var pair in entered)
			{
				Enter(pair.Item1.gameObject, pair.Item2);
				Enter(pair.Item2.gameObject, pair.Item1);
			}
		}

		// trigger messages reach disabled scripts too, as in Unity
		static void Enter(GameObject go, Collider2D other)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && go.live)
					Send(mb, "OnTriggerEnter2D", other);
		}

		internal static void Send(MonoBehaviour mb, string message, params object[] args)
		{
			Type type = mb.GetType();
			string key = type.FullName + ":" + message;
			if (!messages.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo cand in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (cand.Name == message && cand.GetParameters().Length == args.Length)
							m = cand;
				messages[key] = m;
			}
			if (m == null)
				return;
			try
			{
				if (m.Invoke(mb, args.Length == 0 ? null : args) is IEnumerator routine)
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		internal static void Step(Coroutine co)
		{
			co.lastFrame = frame;
			co.waitFor = null;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					moved = false;
					co.stack.Clear();
				}
				if (co.done)
					return;
				if (!moved)
				{
					if (co.stack.Count > 0)
						co.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator inner)
				{
					co.stack.Push(inner);
					continue;
				}
				if (y is Coroutine other && !other.done)
					co.waitFor = other;
				else if (y is WaitForSeconds wait)
					co.resumeAt = time + wait.seconds;
				if (!(y is Coroutine) || co.waitFor != null)
					return;
			}
			co.done = true;
			coroutines.Remove(co);
			foreach (Coroutine waiting in coroutines.ToArray())
				if (waiting.waitFor == co && !waiting.done)
					Step(waiting);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (ReferenceEquals(co.owner, owner) && (match == null || match(co)))
				{
					co.done = true;
					coroutines.Remove(co);
				}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject go)
			{
				if (go.live)
					go.Deactivate();
				DestroyTree(go);
				go.transform.Detach();
			}
			else if (o is Transform)
				Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.m_enabled && mb.awoken && mb.gameObject.live)
						Send(mb, "OnDisable");
					EndBehaviour(mb);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
				o.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb)
					EndBehaviour(mb);
				c.destroyed = true;
			}
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject);
			go.destroyed = true;
		}

		static void EndBehaviour(MonoBehaviour mb)
		{
			StopCoroutines(mb, null);
			if (mb.awoken)
				Send(mb, "OnDestroy");
			behaviours.Remove(mb);
		}
	}
}
