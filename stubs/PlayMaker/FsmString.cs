// Stands in for PlayMaker's FsmString variable.
namespace HutongGames.PlayMaker
{
	public class FsmString : NamedVariable
	{
		public string Value { get; set; } = "";

		public static implicit operator FsmString(string value)
		{
			return new FsmString { Value = value };
		}
	}
}
