// Stands in for PlayMaker's FsmTime.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public static class FsmTime
	{
		public static float RealtimeSinceStartup { get { return Time.realtimeSinceStartup; } }
	}
}
