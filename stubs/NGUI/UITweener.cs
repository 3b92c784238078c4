// Stands in for NGUI's UITweener: plays from 0 to 1 over duration after delay, in game time, then disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public int tweenGroup;

	private float startTime = -1f;

	public void ResetToBeginning()
	{
		startTime = -1f;
		Sample(0f);
	}

	void Update()
	{
		// Game time here; NGUI's tweener ignores time scale by default.
		if (startTime < 0f) startTime = Time.time + delay;
		if (Time.time < startTime) return;
		float factor = duration > 0f ? Mathf.Clamp01((Time.time - startTime) / duration) : 1f;
		Sample(factor);
		if (factor >= 1f) enabled = false;
	}

	protected abstract void Sample(float factor);
}
