// Stands in for Unity's engine API: UnityEngine.GUIContent.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text;

		public GUIContent(string text) { this.text = text; }
	}
}
