/*
 * Points the static UIButton.blockWidget at the UIWidgetContainer on the target object, or clears
 * it when there is none, and finishes at once.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("NguiSetEventTarget.")]
	public class NguiSetEventBlock : FsmStateAction
	{
		#region Fields

		public FsmOwnerDefault targetObject;

		public bool resetOnExit;

		private UIWidgetContainer backup;
		#endregion

		#region Methods
		public override void Reset()
		{
			targetObject = null;
			resetOnExit = true;
		}

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(targetObject);
			// The previous value is kept so that OnExit can restore it when resetOnExit is set.
			backup = UIButton.blockWidget;
			UIButton.blockWidget = go == null ? null : go.GetComponent<UIWidgetContainer>();
			Finish();
		}

		public override void OnExit()
		{
			if (resetOnExit) UIButton.blockWidget = backup;
		}
		#endregion

	}
}
