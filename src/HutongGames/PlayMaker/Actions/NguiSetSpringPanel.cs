/*
 * Sends a SpringPanel on the target object toward a new position by setting its target and
 * enabling it, then finishes; a missing object or SpringPanel simply ends the action.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("NguiSetSpringPanel.")]
	public class NguiSetSpringPanel : FsmStateAction
	{
		#region Fields
        [Tooltip("The GameObject on which there is one or more NGUI spring panel.")]
		[RequiredField]
		public FsmOwnerDefault springpanelTarget;
		public FsmVector3 target;
		#endregion Fields

		#region Methods
		public override void Reset()
		{
			springpanelTarget = null;
			target = null;
		}

		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(springpanelTarget);
			if (go == null)
			{
				Finish();
				return;
			}
			var sp = go.GetComponent<SpringPanel>();
			if (sp == null)
			{
				Finish();
				return;
			}
			sp.target = target.Value;
			sp.enabled = true;
			Finish();
		}
		#endregion Methods
	}
}
