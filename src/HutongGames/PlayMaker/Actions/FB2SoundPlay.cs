/*
 * Plays the sound named in soundName through soundMgr with the given volume and delay, then
 * finishes; Reset defaults to full volume and no delay.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Audio)]
	public class FB2SoundPlay : FsmStateAction
	{
		[RequiredField]
		public FsmString soundName;
		public FsmFloat soundVolume;
		public FsmFloat delay;

		public override void Reset()
		{
			soundName = string.Empty;
			soundVolume = 1;
			delay = 0;
		}

		public override void OnEnter()
		{
			soundMgr.instance.PlaySound(soundName.Value, soundVolume.Value, delay.Value);
			Finish();
		}
	}
}
