// Stands in for PlayMaker's FsmRect variable.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmRect : NamedVariable
	{
		public Rect Value { get; set; }
	}
}
