/*
 * Rewrites the from and to vectors of TweenPosition components in one tween group on the target
 * object, and on its children when includeChildren is set, then finishes. Only their fields are
 * changed; nothing here plays them.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("Store Type : Float,Int,Vector2,Vector3")]
	public class NguiSetTweenPosition : FsmStateAction
	{
		#region Fields
        [Tooltip("The GameObject on which there is one or more NGUI tween.")]
		[RequiredField]
		public FsmOwnerDefault tweenTarget;

        [Tooltip("If there are multiple tweens, you can choose which ones get activated by changing their group. Default is 0")]
        public FsmInt tweenGroup;
        public FsmVector3 from;

		/// <summary>
		/// Chooses how the to value is applied: None sets it directly, while Add and Subtract
		/// offset it from the tween's from.
		/// </summary>
		public enum Operation
		{
			None,
			Add,
			Subtract
		};
		public Operation operation;

        public FsmVector3 to;

        [Tooltip("Whether the tweens on the child game objects will be considered.")]
        public FsmBool includeChildren;
        #endregion Fields

		#region Methods
		public override void Reset()
		{
			operation = Operation.None;
			tweenTarget = null;
			tweenGroup = null;
            includeChildren = false;
            from = new FsmVector3 { UseVariable = true };
            to = new FsmVector3 { UseVariable = true };
		}

		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(tweenTarget);

			if (go == null)
			{
				Finish();
				return;
			}

			PlayTweeners(go);

			Finish();
		}

		public void PlayTweeners(GameObject _tweenTarget)
		{
			var comps = includeChildren.Value ? _tweenTarget.GetComponentsInChildren<TweenPosition>() : _tweenTarget.GetComponents<TweenPosition>();
			foreach (var tween in comps)
			{
				// Tweens outside the chosen group are left untouched.
				if (tween.tweenGroup != tweenGroup.Value) continue;
				// from is applied first, so Add and Subtract use the new from when both are set,
				// and the tween's existing from when from is None.
				if (!from.IsNone)
				{
					tween.from = from.Value;
				}
				if (!to.IsNone)
				{
					switch (operation)
					{
						case Operation.None:
							tween.to = to.Value;
							break;

						case Operation.Add:
							// Example: with from (10,0,0) and to (5,0,0), Add gives (15,0,0) and
							// Subtract gives (5,0,0).
							tween.to = tween.from + to.Value;
							break;

						case Operation.Subtract:
							tween.to = tween.from - to.Value;
							break;
					}
				}
			}
		}
		#endregion Methods
	}
}
