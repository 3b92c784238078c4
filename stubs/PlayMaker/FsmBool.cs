// Stands in for PlayMaker's FsmBool variable.
namespace HutongGames.PlayMaker
{
	public class FsmBool : NamedVariable
	{
		public bool Value { get; set; }

		public static implicit operator FsmBool(bool value)
		{
			return new FsmBool { Value = value };
		}
	}
}
