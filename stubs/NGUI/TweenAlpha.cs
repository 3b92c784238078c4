// Stands in for NGUI's TweenAlpha: tweens the alpha value (held, nothing is drawn).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	public float value;

	protected override void Sample(float factor)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}
