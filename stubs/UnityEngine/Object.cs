// Stands in for Unity's engine API: UnityEngine.Object (names, destroyed-object equality, Destroy, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool Same(Object x, Object y)
		{
			bool xNull = (object)x == null || x.destroyed;
			bool yNull = (object)y == null || y.destroyed;
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator ==(Object x, Object y) { return Same(x, y); }
		public static bool operator !=(Object x, Object y) { return !Same(x, y); }
		public static implicit operator bool(Object exists) { return !Same(exists, null); }

		public static void Destroy(Object obj)
		{
			if ((object)obj != null)
				StandInLoop.destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if ((object)go != null)
				go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if ((object)go == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = CopyTree(go, null, map);
			clone.name = go.name + "(Clone)";
			if (position.HasValue)
			{
				clone.transform.localPosition = position.Value;
				clone.transform.localRotation = rotation.Value;
			}
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			clone.SetAssetTree(false);
			StandInLoop.roots.Add(clone);
			if (clone.activeInHierarchy)
				clone.Activate();
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name, true);
			dst.placeholder = src.placeholder;
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.activeSelf = src.activeSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.Attach(parent);
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
				if (!(c is Transform))
				{
					var copy = (Component)Activator.CreateInstance(c.GetType(), true);
					dst.Attach(copy);
					map[c] = copy;
					if (c is Behaviour)
						((Behaviour)copy).m_enabled = ((Behaviour)c).m_enabled;
				}
			foreach (Transform child in src.transform)
				CopyTree(child.gameObject, dst.transform, map);
			return dst;
		}

		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0)
						continue;
					object v = f.GetValue(src);
					if (v is IDictionary)
						continue;
					f.SetValue(dst, CopyValue(v, map));
				}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if ((object)o != null)
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (v is Array a)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(CopyValue(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l)
					copy.Add(CopyValue(e, map));
				return copy;
			}
			return v;
		}
	}
}
