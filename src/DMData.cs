/*
 * Static helpers for snapshots and data reading. TransformState records a Transform's position,
 * rotation and scale at a time, can blend two snapshots and can write one back. The Read methods
 * fill caller-sized vector arrays from a binary stream. The remaining methods convert text and
 * objects with the invariant culture and search a JSON node for a value.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using DMSimpleJSON;

public static class DMData
{
	public class TransformState
	{
		public float time;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 scale;

		/// <summary>
		/// The flags pick world or local space for position and rotation; scale is always taken as
		/// localScale.
		/// </summary>
		public TransformState(float time, Transform t, bool worldPosition, bool worldRotation)
		{
			this.time = time;
			position = worldPosition ? t.position : t.localPosition;
			rotation = worldRotation ? t.rotation : t.localRotation;
			scale = t.localScale;
		}

		TransformState(float time, Vector3 position, Quaternion rotation, Vector3 scale)
		{
			this.time = time;
			this.position = position;
			this.rotation = rotation;
			this.scale = scale;
		}

		/// <summary>
		/// Pass the same flags used at capture, or a world position gets written as a local one.
		/// </summary>
		public void SetTransform(Transform t, bool worldPosition, bool worldRotation)
		{
			if (worldPosition)
				t.position = position;
			else
				t.localPosition = position;

			if (worldRotation)
				t.rotation = rotation;
			else
				t.localRotation = rotation;

			t.localScale = scale;
		}

		/// <summary>
		/// Each Unity Lerp clamps t to 0..1, so a time 1 and a time 3 blended at t=0.5 give time 2,
		/// and t=2 gives time 3.
		/// </summary>
		public static TransformState Lerp(TransformState a, TransformState b, float t)
		{
			return new TransformState(Mathf.Lerp(a.time, b.time, t), Vector3.Lerp(a.position, b.position, t),
				Quaternion.Lerp(a.rotation, b.rotation, t), Vector3.Lerp(a.scale, b.scale, t));
		}
	}

	/// <summary>
	/// The array's length sets how many vectors are read, three floats each in x, y, z order; a
	/// short stream makes the BinaryReader throw.
	/// </summary>
	public static void ReadVectors(BinaryReader br, Vector3[] vs)
	{
		for (int i = 0; i < vs.Length; i++)
			vs[i] = new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
	}

	public static void ReadVector2s(BinaryReader br, Vector2[] vs)
	{
		for (int i = 0; i < vs.Length; i++)
			vs[i] = new Vector2(br.ReadSingle(), br.ReadSingle());
	}

	public static void ReadVector4s(BinaryReader br, Vector4[] vs)
	{
		for (int i = 0; i < vs.Length; i++)
			vs[i] = new Vector4(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
	}

	/// <summary>
	/// The int parse is tried first, so "3" becomes int 3, "3.5" and "1e3" become floats, and "abc"
	/// stays a string.
	/// </summary>
	public static object String2Object(string str)
	{
		int i;
		if (int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
			return i;
		float f;
		if (float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return f;
		return str;
	}

	public static float toFloat(object obj)
	{
		return System.Convert.ToSingle(obj, CultureInfo.InvariantCulture);
	}

	public static int toInt(object obj)
	{
		return System.Convert.ToInt32(obj, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Matches any direct child's Value, then the node's own Value, so a plain value can be passed
	/// as a one-item set.
	/// </summary>
	public static bool FindValue(string value, JSONNode set)
	{
		foreach (JSONNode node in set.Childs)
		{
			if (node.Value == value)
				return true;
		}
		return set.Value == value;
	}
}
