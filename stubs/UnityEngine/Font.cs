// Stands in for Unity's engine API: UnityEngine.Font (a font and its material; nothing is drawn).
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Material material { get; set; }
	}
}
