// Stands in for spine-csharp's Skeleton: holds the flip and the attachment named for each slot; there is no skeleton data.
using System.Collections.Generic;

namespace Spine
{
	public class Skeleton
	{
		private readonly Dictionary<string, string> attachments = new Dictionary<string, string>();

		public bool FlipX { get; set; }

		public void SetAttachment(string slotName, string attachmentName)
		{
			attachments[slotName] = attachmentName;
		}
	}
}
