// Stands in for PlayMaker's FsmAnimationCurve.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmAnimationCurve
	{
		public AnimationCurve curve = new AnimationCurve();
	}
}
