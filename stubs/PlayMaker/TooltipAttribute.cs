// Stands in for PlayMaker's Tooltip attribute (editor help text only).
using System;

namespace HutongGames.PlayMaker
{
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string text) { }
	}
}
