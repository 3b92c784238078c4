// Stands in for PlayMaker's FsmEvent: an event named by a string.
namespace HutongGames.PlayMaker
{
	public class FsmEvent
	{
		public string Name { get; set; }

		public FsmEvent(string name)
		{
			Name = name;
		}
	}
}
