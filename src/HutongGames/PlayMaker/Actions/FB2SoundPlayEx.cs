/*
 * Plays a sound whose name is built from soundFormat and a string read from valueJs, with the
 * given volume and delay, then finishes.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Audio)]
	public class FB2SoundPlayEx : FsmStateAction
	{
		[RequiredField]
		public FsmString soundFormat;
		public FsmString valueJs;
		public FsmFloat soundVolume;
		public FsmFloat delay;

		public override void Reset()
		{
			soundFormat = "{0}";
			valueJs = "/DB/";
			soundVolume = 1;
			delay = 0;
		}

		public override void OnEnter()
		{
			// The value fills the {0} slot, so format "hit_{0}" and value "3" play "hit_3".
			string soundName = string.Format(soundFormat.Value, JsonPlaymaker.GetStringFromKey(valueJs.Value, Fsm));

			soundMgr.instance.PlaySound(soundName, soundVolume.Value, delay.Value);

			Finish();
		}
	}
}
