// Stands in for Unity's engine API: UnityEngine.Mathf.
namespace UnityEngine
{
	public struct Mathf
	{
		public static float Clamp01(float value) { return value < 0 ? 0 : value > 1 ? 1 : value; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}
}
