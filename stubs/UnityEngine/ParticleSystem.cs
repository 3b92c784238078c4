// Stands in for Unity's engine API: UnityEngine.ParticleSystem (Unity's default settings; nothing is emitted).
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool loop { get; set; } = true;
		public float duration { get; } = 5f;
	}
}
