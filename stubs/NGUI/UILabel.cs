// Stands in for NGUI's UILabel: holds the text and font settings; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public UIFont bitmapFont;
	public Font trueTypeFont;
}
