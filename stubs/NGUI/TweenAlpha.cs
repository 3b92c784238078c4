// Stands in for NGUI's TweenAlpha: the alpha tween (nothing is drawn).
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float factor)
	{
	}
}
