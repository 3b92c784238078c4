// Stands in for PlayMaker's OwnerDefaultOption enum.
namespace HutongGames.PlayMaker
{
	public enum OwnerDefaultOption
	{
		UseOwner,
		SpecifyGameObject
	}
}
