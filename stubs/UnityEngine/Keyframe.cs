// Stands in for Unity's engine API: UnityEngine.Keyframe.
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}
}
