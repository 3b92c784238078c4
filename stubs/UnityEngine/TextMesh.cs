// Stands in for Unity's engine API: UnityEngine.TextMesh (holds its text and font; nothing is drawn).
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
	}
}
