// Stands in for PlayMaker's UIHint attribute (the hint; the host reads which fields are variables).
using System;

namespace HutongGames.PlayMaker
{
	public class UIHintAttribute : Attribute
	{
		public UIHintAttribute(UIHint hint) { Hint = hint; }

		public UIHint Hint { get; private set; }
	}
}
