// Stands in for spine-csharp's AnimationState: tracks of TrackEntry, queued entries start when the previous one's time reaches their delay.
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		private readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		/// <summary>
		/// The loop flag is ignored here; in spine-csharp it decides whether the animation repeats
		/// past its end.
		/// </summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			var entry = new TrackEntry(animationName);
			while (tracks.Count <= trackIndex) tracks.Add(null);
			tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null) return SetAnimation(trackIndex, animationName, loop);
			while (last.next != null) last = last.next;
			var entry = new TrackEntry(animationName);
			entry.delay = delay <= 0 ? delay + last.endTime : delay;
			last.next = entry;
			return entry;
		}

		public void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks[i];
				if (current == null) continue;
				current.time += delta;
				while (current.next != null && current.time >= current.next.delay)
				{
					current.next.time = current.time - current.next.delay;
					current = current.next;
				}
				tracks[i] = current;
			}
		}
	}
}
