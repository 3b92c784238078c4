// Stands in for Unity's engine API: UnityEngine.Collider2D (a trigger box; StandInLoop sends OnTriggerEnter2D when two start to overlap).
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		// the stand-in's own: the box's width and height in world units, centred on its object's position
		public Vector2 size = new Vector2(1, 1);
	}
}
