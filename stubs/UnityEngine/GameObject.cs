// Stands in for Unity's engine API: UnityEngine.GameObject (components, activation, Find with placeholders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool placeholder, asset, dontDestroyOnLoad;
		Transform m_transform;

		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; internal set; }

		public GameObject(string name) : this(name, false)
		{
			StandInLoop.roots.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			activeSelf = true;
			m_transform = new Transform();
			Attach(m_transform);
		}

		internal static GameObject MakePlaceholder(string name, Transform parent, bool asset = false)
		{
			asset |= (object)parent != null && parent.gameObject.asset;
			var go = new GameObject(name, true);
			go.placeholder = true;
			go.asset = asset;
			go.transform.Attach(parent);
			return go;
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeInHierarchy
		{
			get { return activeSelf && ((object)m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool live { get { return !asset && !destroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (value == activeSelf)
				return;
			bool wasLive = live;
			activeSelf = value;
			if (!wasLive && live)
				Activate();
			else if (wasLive && !live)
				Deactivate();
		}

		internal void Activate()
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && live)
				{
					mb.Wake();
					if (mb.m_enabled && live)
						StandInLoop.Send(mb, "OnEnable");
				}
			foreach (Transform child in m_transform.children.ToArray())
				if (child.gameObject.activeSelf && live)
					child.gameObject.Activate();
		}

		internal void Deactivate()
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb)
				{
					StandInLoop.StopCoroutines(mb, null);
					if (mb.m_enabled && mb.awoken)
						StandInLoop.Send(mb, "OnDisable");
				}
			foreach (Transform child in m_transform.children.ToArray())
				if (child.gameObject.activeSelf)
					child.gameObject.Deactivate();
		}

		internal void SetAssetTree(bool value)
		{
			asset = value;
			foreach (Transform child in m_transform.children)
				child.gameObject.SetAssetTree(value);
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb)
				StandInLoop.behaviours.Add(mb);
			else if (c is Collider2D box)
				StandInLoop.colliders.Add(box);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (c is MonoBehaviour mb && live)
			{
				mb.Wake();
				if (mb.m_enabled && live)
					StandInLoop.Send(mb, "OnEnable");
			}
			return c;
		}

		static bool CanAdd(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Component) && t != typeof(Behaviour)
				&& t != typeof(MonoBehaviour) && t != typeof(Transform);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			// A placeholder adds and returns a missing concrete component here, while Unity's
			// GetComponent returns null when none is attached.
			if (placeholder && CanAdd(type))
				return AddComponent(type);
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type)
		{
			var list = new List<Component>();
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					list.Add(c);
			return list.ToArray();
		}

		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			Collect(type, includeInactive, list);
			return list.ToArray();
		}

		void Collect(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			list.AddRange(GetComponents(type));
			foreach (Transform child in m_transform.children)
				child.gameObject.Collect(type, includeInactive, list);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
		}

		public T GetComponentInChildren<T>()
		{
			Component[] found = GetComponentsInChildren(typeof(T), false);
			if (found.Length > 0)
				return (T)(object)found[0];
			// This follows the same placeholder rule as GetComponent, while Unity's
			// GetComponentInChildren gives null when nothing matches.
			return placeholder && CanAdd(typeof(T)) ? (T)(object)AddComponent(typeof(T)) : default(T);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject root in StandInLoop.roots.ToArray())
				{
					GameObject found = FindActive(root, name);
					if (found != null)
						return found;
				}
				return null;
			}
			bool rooted = name.StartsWith("/");
			string[] parts = name.Substring(rooted ? 1 : 0).Split('/');
			GameObject cur = null;
			foreach (GameObject root in StandInLoop.roots)
				if (root.name == parts[0] && !root.destroyed)
				{
					cur = root;
					break;
				}
			if (cur == null && !rooted)
				foreach (GameObject root in StandInLoop.roots)
					if ((cur = FindAny(root, parts[0])) != null)
						break;
			// If the first part of a slashed path matches nothing, this stub makes a new
			// placeholder root, where Unity's Find returns null.
			if (cur == null)
				cur = MakePlaceholder(parts[0], null);
			GameObject first = cur;
			for (int i = 1; i < parts.Length; i++)
				cur = (cur.transform.FindDirect(parts[i]) ?? MakePlaceholder(parts[i], cur.transform).transform).gameObject;
			return first.activeInHierarchy ? cur : null;
		}

		static GameObject FindActive(GameObject go, string name)
		{
			if (!go.activeSelf || go.destroyed)
				return null;
			if (go.name == name)
				return go;
			foreach (Transform child in go.m_transform.children)
			{
				GameObject found = FindActive(child.gameObject, name);
				if (found != null)
					return found;
			}
			return null;
		}

		static GameObject FindAny(GameObject go, string name)
		{
			if (go.name == name && !go.destroyed)
				return go;
			foreach (Transform child in go.m_transform.children)
			{
				GameObject found = FindAny(child.gameObject, name);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
