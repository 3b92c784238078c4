// Stands in for Unity's engine API: UnityEngine.Random (numbers from System.Random).
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random rng = new System.Random();

		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// max is never returned, though Unity's float Range includes it.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}
}
