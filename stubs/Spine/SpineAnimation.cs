// Stands in for spine-unity's SpineAnimation attribute (inspector picker only).
using System;

namespace Spine.Unity
{
	public class SpineAnimation : Attribute
	{
		public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false) { }
	}
}
