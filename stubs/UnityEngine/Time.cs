// Stands in for Unity's engine API: UnityEngine.Time (game time, advanced only by StandInLoop).
namespace UnityEngine
{
	public sealed class Time
	{
		public static float time { get { return (float)StandInLoop.time; } }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return (float)StandInLoop.realtime; } }
	}
}
