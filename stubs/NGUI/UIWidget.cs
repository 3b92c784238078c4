// Stands in for NGUI's UIWidget: holds what a widget shows; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f);
	public int width = 100;
	public int height = 100;
}
