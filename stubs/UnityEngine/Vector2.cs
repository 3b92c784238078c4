// Stands in for Unity's engine API: UnityEngine.Vector2.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}
}
