// Stands in for PlayMaker's ActionHelpers.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public static class ActionHelpers
	{
		public static bool IsLoopingWrapMode(WrapMode wrapMode)
		{
			return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
		}
	}
}
