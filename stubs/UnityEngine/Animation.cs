// Stands in for Unity's engine API: UnityEngine.Animation (holds its clips by name; nothing is animated).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

		public AnimationClip clip { get; set; }

		public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }

		public IEnumerator GetEnumerator() { return clips.Values.GetEnumerator(); }
	}
}
