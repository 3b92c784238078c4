// Stands in for NGUI's UISprite: holds the atlas and sprite name; nothing is drawn.
public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}
