// Stands in for NGUI's UIScrollView: holds its scroll bars; nothing is drawn.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	public void UpdatePosition()
	{
	}
}
