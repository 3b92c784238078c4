// Stands in for PlayMaker's ActionCategory attribute (editor grouping only).
using System;

namespace HutongGames.PlayMaker
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute(string category) { }
		public ActionCategoryAttribute(ActionCategory category) { }
	}
}
