// Stands in for Unity's engine API: UnityEngine.Screen (a 720x1280 portrait phone).
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get; } = 720;
		public static int height { get; } = 1280;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
