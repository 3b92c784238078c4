// Stands in for PlayMaker's CheckForComponent attribute (editor check only).
using System;

namespace HutongGames.PlayMaker
{
	public class CheckForComponentAttribute : Attribute
	{
		public CheckForComponentAttribute(Type type0) { }
	}
}
