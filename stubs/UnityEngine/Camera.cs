// Stands in for Unity's engine API: UnityEngine.Camera (an orthographic view for the viewport maths; nothing is rendered).
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }

		float halfWidth { get { return orthographicSize * Screen.width * rect.width / (Screen.height * rect.height); } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3(d.x / (2 * halfWidth) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return transform.position + new Vector3((position.x - 0.5f) * 2 * halfWidth, (position.y - 0.5f) * 2 * orthographicSize, position.z);
		}

		/// <summary>
		/// This stub only logs the camera's name, while Unity's Render draws the camera's view.
		/// </summary>
		public void Render() { Debug.Log("Camera.Render " + name); }
	}
}
