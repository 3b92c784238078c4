// Stands in for PlayMaker's FsmInt variable.
namespace HutongGames.PlayMaker
{
	public class FsmInt : NamedVariable
	{
		public int Value { get; set; }

		public static implicit operator FsmInt(int value)
		{
			return new FsmInt { Value = value };
		}
	}
}
