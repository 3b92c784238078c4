// Stands in for Unity's engine API: UnityEngine.Collider2D (no physics is simulated, so no trigger messages are sent).
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
	}
}
