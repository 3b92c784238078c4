// Stands in for Unity's engine API: UnityEngine.SystemInfo (this machine's memory).
namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static int systemMemorySize
		{
			get { return (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}
	}
}
