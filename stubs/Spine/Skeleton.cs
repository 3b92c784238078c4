// Stands in for spine-csharp's Skeleton: holds the flip; there is no skeleton data to attach to.
namespace Spine
{
	public class Skeleton
	{
		public bool FlipX { get; set; }

		public void SetAttachment(string slotName, string attachmentName)
		{
		}
	}
}
