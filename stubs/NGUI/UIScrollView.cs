// Stands in for NGUI's UIScrollView: holds its scroll bars; nothing is drawn.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	// A placeholder stands for a prefab's scroll view, which comes with its scroll bars beside it.
	void Awake()
	{
		if (!gameObject.placeholder)
			return;
		horizontalScrollBar = GameObject.MakePlaceholder(name + " horizontalScrollBar", transform.parent).GetComponent<UIScrollBar>();
		verticalScrollBar = GameObject.MakePlaceholder(name + " verticalScrollBar", transform.parent).GetComponent<UIScrollBar>();
	}

	public void UpdatePosition()
	{
	}
}
