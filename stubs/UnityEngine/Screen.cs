// Stands in for Unity's engine API: UnityEngine.Screen (a 720x1280 portrait phone unless SetResolution says otherwise).
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}
