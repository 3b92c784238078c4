// Stands in for Unity's engine API: UnityEngine.Transform (hierarchy and placement; world position = parent position + local position).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform m_parent;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

		public Transform root { get { return (object)m_parent == null ? this : m_parent.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>
		/// The parent's rotation and scale are ignored here, while Unity rotates and scales
		/// localPosition by them.
		/// </summary>
		public Vector3 position
		{
			get { return (object)m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = (object)m_parent == null ? value : value - m_parent.position; }
		}

		public Quaternion rotation
		{
			get { return (object)m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		internal Vector3 lossyScale
		{
			get
			{
				Vector3 s = (object)m_parent == null ? Vector3.one : m_parent.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}

		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Vector3 s = lossyScale;
				return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1 / s.x, 1 / s.y, 1 / s.z))
					* Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(rotation), Vector3.one)
					* Matrix4x4.TRS(Vector3.zero - position, Quaternion.identity, Vector3.one);
			}
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			bool wasLive = gameObject.live;
			Attach(parent);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				Vector3 ps = (object)parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
			if (!wasLive && gameObject.live)
				gameObject.Activate();
			else if (wasLive && !gameObject.live)
				gameObject.Deactivate();
		}

		internal void Attach(Transform parent)
		{
			Detach();
			m_parent = parent;
			if ((object)parent != null)
				parent.children.Add(this);
			else if (!gameObject.asset)
				StandInLoop.roots.Add(gameObject);
		}

		internal void Detach()
		{
			if ((object)m_parent != null)
				m_parent.children.Remove(this);
			else
				StandInLoop.roots.Remove(gameObject);
		}

		public void SetSiblingIndex(int index)
		{
			List<Transform> list = m_parent != null ? m_parent.children : null;
			// Root objects keep their order here, while Unity reorders them among the scene's
			// roots.
			if (list == null)
				return;
			list.Remove(this);
			list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), this);
		}

		internal Transform FindDirect(string name)
		{
			foreach (Transform child in children)
				if (child.name == name && !child.destroyed)
					return child;
			return null;
		}

		public Transform Find(string name)
		{
			Transform cur = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = cur.FindDirect(part);
				// Under a placeholder a missing child is created here, where Unity's Find returns
				// null.
				if (next == null && cur.gameObject.placeholder)
					next = GameObject.MakePlaceholder(part, cur).transform;
				if (next == null)
					return null;
				cur = next;
			}
			return cur;
		}

		public Transform FindChild(string name) { return Find(name); }
	}
}
