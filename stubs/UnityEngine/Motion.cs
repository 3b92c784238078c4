// Stands in for Unity's engine API: UnityEngine.Motion (base of animation clips).
namespace UnityEngine
{
	public class Motion : Object
	{
	}
}
