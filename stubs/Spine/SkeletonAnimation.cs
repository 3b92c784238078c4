// Stands in for spine-unity's SkeletonAnimation: advances its AnimationState each frame by game time times timeScale.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : SkeletonRenderer
	{
		[System.NonSerialized] public AnimationState state = new AnimationState();
		public float timeScale = 1f;

		public string AnimationName
		{
			get
			{
				TrackEntry entry = state.GetCurrent(0);
				return entry == null ? null : entry.ToString();
			}
		}

		void Update()
		{
			state.Update(Time.deltaTime * timeScale);
		}
	}
}
