// Stands in for NGUI's UITexture: holds the texture; nothing is drawn.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
