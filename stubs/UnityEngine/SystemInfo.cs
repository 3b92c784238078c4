// Stands in for Unity's engine API: UnityEngine.SystemInfo (this machine's memory and id).
namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static int systemMemorySize
		{
			get { return (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(System.Environment.MachineName + "/" + System.Environment.UserName));
				return System.Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}
}
