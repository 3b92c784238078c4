// Stands in for PlayMaker's ActionCategory enum (the values the actions use).
namespace HutongGames.PlayMaker
{
	public enum ActionCategory
	{
		Application,
		Audio,
		Camera,
		GameObject,
		Physics
	}
}
