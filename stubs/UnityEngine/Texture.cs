// Stands in for Unity's engine API: UnityEngine.Texture (size only; nothing is drawn).
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_width, m_height;

		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
	}
}
