// Stands in for spine-csharp's Skeleton: holds the flip; there is no skeleton data.
namespace Spine
{
	public class Skeleton
	{
		public bool FlipX { get; set; }
	}
}
