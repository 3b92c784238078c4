// Stands in for PlayMaker's CompoundArray attribute (editor layout only).
using System;

namespace HutongGames.PlayMaker
{
	public class CompoundArrayAttribute : Attribute
	{
		public CompoundArrayAttribute(string name, string firstArrayName, string secondArrayName) { }
	}
}
