// Stands in for Unity's engine API: UnityEngine.RuntimeAnimatorController (a named controller; nothing is animated).
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}
}
