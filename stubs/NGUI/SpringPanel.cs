// Stands in for NGUI's SpringPanel: springs the panel's local position to target, then disables itself.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	void Update()
	{
		// Game time here; NGUI's spring uses real time.
		Vector3 next = Vector3.Lerp(transform.localPosition, target, strength * Time.deltaTime);
		Vector3 left = target - next;
		if (Vector3.Dot(left, left) < 1e-4f)
		{
			next = target;
			enabled = false;
		}
		transform.localPosition = next;
	}
}
