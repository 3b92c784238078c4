// Stands in for PlayMaker's NamedVariable: the base of the Fsm* variables (a value, optionally an FSM variable by name).
namespace HutongGames.PlayMaker
{
	public class NamedVariable
	{
		public string Name { get; set; }
		public bool UseVariable { get; set; }
		public bool IsNone { get { return UseVariable && string.IsNullOrEmpty(Name); } }
	}
}
