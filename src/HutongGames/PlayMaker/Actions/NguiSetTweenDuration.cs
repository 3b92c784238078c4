/*
 * Sets the duration of every UITweener in the chosen tween group on the target object, or also on
 * its children, then finishes. The searched type comes from the behaviour string through
 * Type.GetType.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	public class NguiSetTweenDuration : FsmStateAction
	{
		#region Fields
		[RequiredField]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		[UIHint(UIHint.Script)]
		public FsmString behaviour;

		public FsmInt tweenGroup;
		public FsmBool includeChild;
		public FsmFloat duration;
		#endregion Fields

		#region Methods
		public override void Reset()
		{
			tweenGroup = 0;
			behaviour = "UITweener";
			gameObject = null;
			includeChild = false;
		}

		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null)
			{
				Finish();
				return;
			}
			UITweener tweenBase = null;
			var bc = includeChild.Value ? go.GetComponentsInChildren(Type.GetType(behaviour.Value)) : go.GetComponents(Type.GetType(behaviour.Value));
			foreach (var b in bc)
			{
				// Non-tweeners and tweens in other groups are skipped, and every match gets the
				// same duration.
				if (!(b is UITweener) || tweenGroup.Value != (b as UITweener).tweenGroup) continue;
				tweenBase = b as UITweener;
				tweenBase.duration = duration.Value;
			}
			Finish();
		}
		#endregion Methods
	}
}
