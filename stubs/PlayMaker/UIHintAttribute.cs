// Stands in for PlayMaker's UIHint attribute (editor hint only).
using System;

namespace HutongGames.PlayMaker
{
	public class UIHintAttribute : Attribute
	{
		public UIHintAttribute(UIHint hint) { }
	}
}
