// Stands in for Unity's engine API: UnityEngine.TextEditor (Copy puts the text on the stand-in clipboard, which is logged).
namespace UnityEngine
{
	public class TextEditor
	{
		bool selected;

		public GUIContent content { get; set; } = new GUIContent("");

		public void OnFocus() { selected = true; }

		public void Copy()
		{
			if (selected)
				Debug.Log("Clipboard: " + content.text);
		}
	}
}
