// Stands in for Unity's engine API: UnityEngine.HideInInspector (an editor hint; nothing to do here).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class HideInInspector : System.Attribute
	{
	}
}
