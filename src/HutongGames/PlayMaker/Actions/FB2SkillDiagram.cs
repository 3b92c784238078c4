/*
 * Finishes as soon as its state is entered and does nothing else.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Character Stat")]
	public class FB2SkillDiagram : FsmStateAction
	{
		[RequiredField]
		public FsmString skillJs;

		public override void Reset()
		{
			skillJs = "/JS/";
		}

		public override void OnEnter()
		{
			Finish();
		}
	}
}
