/*
 * Wraps a MemoryStream in a Unity Object so it can be held as a DMObject under a GUID.
 */
using System.IO;

public class DMGif : DMObject
{
	public class DMStream : UnityEngine.Object
	{
		public MemoryStream stream;
		public DMStream(MemoryStream stream)
		{
			this.stream = stream;
		}
	}
	public DMGif(string guid, DMStream stream)
		:base(guid, stream)
	{
	}
	public DMGif(DMStream stream)
		:base(stream)
	{
	}
	
	/// <summary>
	/// Empty, so calling the virtual Release queues nothing; Dispose and the finalizer use the
	/// private overload.
	/// </summary>
	protected override void Release()
	{
		// do nothing
	}
}
