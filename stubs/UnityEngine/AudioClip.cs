// Stands in for Unity's engine API: UnityEngine.AudioClip (a named sound asset; no sample data).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}
}
