// Stands in for Unity's engine API: UnityEngine.Random (seedable with InitState).
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// int: max is exclusive (min when max <= min); float: both ends inclusive.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}
}
