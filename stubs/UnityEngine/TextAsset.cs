// Stands in for Unity's engine API: UnityEngine.TextAsset (a text or binary file under Resources/).
namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		internal TextAsset(byte[] bytes) { m_bytes = bytes; }

		public string text { get { return new System.IO.StreamReader(new System.IO.MemoryStream(m_bytes), true).ReadToEnd(); } }
	}
}
