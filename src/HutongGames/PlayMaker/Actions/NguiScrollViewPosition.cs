/*
 * Sets the position of a UIScrollView through its vertical and horizontal scroll bars, then asks
 * the view to update its position. Either axis can be left as None to keep it unchanged. OnEnter
 * caches the view and applies the values once; with everyFrame, OnUpdate keeps reapplying them.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("Store Type : Float,Int,Vector2,Vector3")]
	public class NguiScrollViewPosition : FsmStateAction
	{
		#region Fields
		[RequiredField]
		[CheckForComponent(typeof(UIScrollView))]
		[Tooltip("The GameObject on which there is a UILabel")]
		public FsmOwnerDefault gameObject;

		public FsmFloat horizontalValue;
		public FsmFloat verticalValue;

		public bool everyFrame;

		private UIScrollView uiScrollView;
		#endregion Fields

		#region Methods
		public override void Reset()
		{
			gameObject = null;
			// Starting both axes as variables lets an unassigned axis count as None, which
			// OnUpdate skips.
			horizontalValue = new FsmFloat { UseVariable = true };
			verticalValue = new FsmFloat { UseVariable = true };
		}

		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);

			if (go == null)
			{
				LogWarning("no gameObject");
				Finish();
				return;
			}

			uiScrollView = go.GetComponent<UIScrollView>();
			if (uiScrollView == null)
			{
				LogWarning("no UILabel");
				Finish();
				return;
			}

			OnUpdate();

			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			if (!verticalValue.IsNone)
			{
				uiScrollView.verticalScrollBar.value = verticalValue.Value;
			}
			if (!horizontalValue.IsNone)
			{
				uiScrollView.horizontalScrollBar.value = horizontalValue.Value;
			}

			// The view is refreshed even when both axes are None.
			uiScrollView.UpdatePosition();
		}
		#endregion Methods
	}
}
