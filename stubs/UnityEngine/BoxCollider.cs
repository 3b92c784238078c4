// Stands in for Unity's engine API: UnityEngine.BoxCollider (holds its size; no physics is simulated).
namespace UnityEngine
{
	public sealed class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
	}
}
