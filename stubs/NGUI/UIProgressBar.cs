// Stands in for NGUI's UIProgressBar: holds a value clamped to 0..1; nothing is drawn.
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	private float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	public void ForceUpdate()
	{
	}
}
