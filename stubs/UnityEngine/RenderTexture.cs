// Stands in for Unity's engine API: UnityEngine.RenderTexture (a render target; nothing renders into it).
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		/// <summary>
		/// depth is dropped; Unity keeps it in the depth property.
		/// </summary>
		public RenderTexture(int width, int height, int depth)
		{
			m_width = width;
			m_height = height;
		}
	}
}
