/*
 * Moves a UIScrollBar by a rate rather than setting it. Each call adds setValue times the frame
 * time to the bar's value, then forces the bar to refresh.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("Store Type : Float,Int,Vector2,Vector3")]
	public class NguiScrollBarPosition : FsmStateAction
	{
		#region Fields
		[Tooltip("The GameObject on which there is a UIScrollBar")]
		[RequiredField]
		[CheckForComponent(typeof(UIScrollBar))]
		public FsmOwnerDefault gameObject;

		public FsmFloat setValue;
		public bool everyFrame;

		private UIScrollBar uiBar;
		#endregion Fields

		#region Methods
		public override void Reset()
		{
			gameObject = null;
			setValue = new FsmFloat { UseVariable = true };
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
			uiBar = go.GetComponent<UIScrollBar>();
			if (uiBar == null)
			{
				LogWarning("no UILabel");
				Finish();
				return;
			}

			// The first step runs at once on entry, using the current frame's deltaTime.
			OnUpdate();

			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			// setValue acts as change per second: with 0.5 and a 0.02 s frame, the bar moves by
			// 0.01.
			uiBar.value += setValue.Value*Time.deltaTime;
			uiBar.ForceUpdate();
		}
		#endregion Methods
	}
}
