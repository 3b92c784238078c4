/*
 * Stores in store how many whole seconds have passed since the time saved under ballTimeCounter in
 * the node at nodeJs; store is left unchanged when that key is absent.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	public class FB2RefreshBallTime : FsmStateAction
	{
		[RequiredField]
		public FsmString nodeJs;
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmInt store;

		public override void Reset()
		{
			nodeJs = null;
			store = null;
		}

		public override void OnEnter()
		{
			JSONClass node = JsonPlaymaker.GetJsonFromKey(nodeJs.Value, Fsm) as JSONClass;

			if (node.ContainsKey("ballTimeCounter"))
			{
				int lastS = node["ballTimeCounter"].AsInt;
				// Ticks are converted to seconds and truncated, so a saved 940 and a current
				// 1000.7 seconds give 60.
				store.Value = (int)(System.TimeSpan.FromTicks(GetTimeForTotalSecond.GetCurrentTimeTick()).TotalSeconds) - lastS;
			}

			Finish();
		}

	}
}
