// Stands in for spine-csharp's TrackEntry: one animation on a track, with a fixed placeholder length.
namespace Spine
{
	public class TrackEntry
	{
		public const float PlaceholderLength = 1f;

		public float delay, time, endTime = PlaceholderLength;
		internal TrackEntry next;
		private readonly string animationName;

		public TrackEntry(string animationName)
		{
			this.animationName = animationName;
		}

		public float EndTime { get { return endTime; } set { endTime = value; } }

		public override string ToString()
		{
			return animationName;
		}
	}
}
