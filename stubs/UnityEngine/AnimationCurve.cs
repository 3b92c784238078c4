// Stands in for Unity's engine API: UnityEngine.AnimationCurve (Hermite curve through its keys).
using System;

namespace UnityEngine
{
	public sealed class AnimationCurve
	{
		/// <summary>
		/// This gives the stored array itself, unlike Unity, which hands out a copy, so editing an
		/// element here changes the curve.
		/// </summary>
		public Keyframe[] keys { get; set; }
		public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public int length { get { return keys.Length; } }

		public float Evaluate(float time)
		{
			if (keys.Length == 0)
				return 0;
			Keyframe first = keys[0], last = keys[keys.Length - 1];
			float span = last.time - first.time;
			if (time > last.time && span > 0 && (postWrapMode == WrapMode.Loop || postWrapMode == WrapMode.PingPong))
			{
				float t = (time - first.time) % (2 * span);
				if (postWrapMode == WrapMode.Loop)
					t %= span;
				else if (t > span)
					t = 2 * span - t;
				time = first.time + t;
			}
			if (time <= first.time)
				return first.value;
			if (time >= last.time)
				return last.value;
			int i = 1;
			while (keys[i].time < time)
				i++;
			Keyframe a = keys[i - 1], b = keys[i];
			float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}
}
