// Stands in for PlayMaker's UIHint enum (the values the actions use).
namespace HutongGames.PlayMaker
{
	public enum UIHint
	{
		Variable,
		Script
	}
}
