// Stands in for Unity's engine API: UnityEngine.TextureFormat.
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5
	}
}
