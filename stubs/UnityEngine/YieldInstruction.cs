// Stands in for Unity's engine API: UnityEngine.YieldInstruction (base of what a coroutine may yield).
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
