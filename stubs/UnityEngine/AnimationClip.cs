// Stands in for Unity's engine API: UnityEngine.AnimationClip (a named clip; nothing is animated).
namespace UnityEngine
{
	public sealed class AnimationClip : Motion
	{
	}
}
