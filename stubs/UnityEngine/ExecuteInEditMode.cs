// Stands in for Unity's engine API: UnityEngine.ExecuteInEditMode (an editor hint; nothing to do here).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : System.Attribute
	{
	}
}
