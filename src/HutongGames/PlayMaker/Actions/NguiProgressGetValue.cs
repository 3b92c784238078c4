/*
 * Reads the current value of a UIProgressBar on the target object into a float variable, once on
 * entering the state or every frame while everyFrame is set. OnEnter finds and caches the bar, and
 * OnUpdate reuses that cache through GetProgress.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("Store Type : Float,Int,Vector2,Vector3")]
	public class NguiProgressGetValue : FsmStateAction
	{
		#region Fields
		[Tooltip("The GameObject on which there is a UILabel")]
		[RequiredField]
		[CheckForComponent(typeof(UIProgressBar))]
		public FsmOwnerDefault gameObject;

		[UIHint(UIHint.Variable)]
		[RequiredField]
		public FsmFloat value;

		[Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
		public bool everyFrame;

		private UIProgressBar uiProgress;
		#endregion Fields

		#region Methods
		public override void Reset()
		{
			gameObject = null;
			// The literal 0 is converted to an FsmFloat holding 0.
			value = 0;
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

			uiProgress = go.GetComponent<UIProgressBar>();
			if (uiProgress == null)
			{
				LogWarning("no UILabel");
				Finish();
				return;
			}

			GetProgress();
			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			GetProgress();
		}

		private void GetProgress()
		{
			// The variable is overwritten with the bar's value on every call, with no clamping or
			// conversion here.
			value.Value = uiProgress.value;
		}
		#endregion Methods
	}
}
