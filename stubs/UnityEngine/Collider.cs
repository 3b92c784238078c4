// Stands in for Unity's engine API: UnityEngine.Collider (no physics is simulated).
namespace UnityEngine
{
	public class Collider : Component
	{
	}
}
