// Stands in for Unity's engine API: UnityEngine.WrapMode.
namespace UnityEngine
{
	public enum WrapMode
	{
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}
}
