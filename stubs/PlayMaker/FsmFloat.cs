// Stands in for PlayMaker's FsmFloat variable.
namespace HutongGames.PlayMaker
{
	public class FsmFloat : NamedVariable
	{
		public float Value { get; set; }

		public static implicit operator FsmFloat(float value)
		{
			return new FsmFloat { Value = value };
		}
	}
}
