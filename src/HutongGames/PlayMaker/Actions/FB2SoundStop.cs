/*
 * Asks soundMgr to stop the sound named in soundName after the given delay, then finishes at once.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Audio)]
	public class FB2SoundStop : FsmStateAction
	{
		[RequiredField]
		public FsmString soundName;
		public FsmFloat delay;

		public override void Reset()
		{
			soundName = string.Empty;
			delay  = 0;
		}

		public override void OnEnter()
		{
			soundMgr.instance.StopSound(soundName.Value, delay.Value);
			Finish();
		}
	}
}
