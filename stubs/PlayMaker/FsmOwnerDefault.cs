// Stands in for PlayMaker's FsmOwnerDefault: the FSM's own GameObject or a given one.
namespace HutongGames.PlayMaker
{
	public class FsmOwnerDefault
	{
		public OwnerDefaultOption OwnerOption { get; set; }
		public FsmGameObject GameObject { get; set; }

		public FsmOwnerDefault()
		{
			GameObject = new FsmGameObject();
		}
	}
}
