// Stands in for Unity's engine API: UnityEngine.SkinnedMeshRenderer (mesh and bones; nothing is drawn).
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
	}
}
