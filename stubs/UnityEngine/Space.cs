// Stands in for Unity's engine API: UnityEngine.Space.
namespace UnityEngine
{
	public enum Space
	{
		/// <summary>
		/// Unity also has Self; this stub has only World.
		/// </summary>
		World = 0
	}
}
