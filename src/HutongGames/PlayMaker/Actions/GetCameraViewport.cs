/*
 * Copies a camera's viewport rect into FSM variables, both as a whole Rect and as separate x, y,
 * width and height floats. It reads once on entry and, when everyFrame is set, again on every
 * update without finishing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory(ActionCategory.Camera)]
	[Tooltip("Sets Field of View used by the Camera.")]
	public class GetCameraViewport : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Camera))]
		public FsmOwnerDefault gameObject;
		
		[UIHint(UIHint.Variable)]
		public FsmRect viewport;
		
		[UIHint(UIHint.Variable)]
		public FsmFloat viewportX;
		
		[UIHint(UIHint.Variable)]
		public FsmFloat viewportY;
		
		[UIHint(UIHint.Variable)]
		public FsmFloat viewportW;
		
		[UIHint(UIHint.Variable)]
		public FsmFloat viewportH;
		
		public bool everyFrame;

		public override void Reset()
		{
			gameObject = null;
			// UseVariable = true makes each output start as None, so any output left unbound is
			// skipped instead of written.
			viewport = new FsmRect { UseVariable = true };
			viewportX = new FsmFloat { UseVariable = true };
			viewportY = new FsmFloat { UseVariable = true };
			viewportW = new FsmFloat { UseVariable = true };
			viewportH = new FsmFloat { UseVariable = true };
			everyFrame = false;
		}

		public override void OnEnter()
		{
			DoGetCameraViewport();
			
			if (!everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			DoGetCameraViewport();
		}

		void DoGetCameraViewport()
		{
			// The target is either the FSM owner or the object held in the FsmOwnerDefault; a null
			// target makes this call a silent no-op.
			var go = gameObject.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : gameObject.GameObject.Value;
			if(go == null) {
				return;
			}

			var camera = go.GetComponent<Camera>();
			if (camera == null)
			{
				LogError("Missing Camera Component!");
				return;
			}
		
			var rect = camera.rect;

			// Each output is written only when it is bound to a variable, so any subset of the
			// five can be used.
			if (!viewport.IsNone) 			viewport.Value  = rect;
			if (!viewportX.IsNone) 			viewportX.Value = rect.x;
			if (!viewportY.IsNone) 			viewportY.Value = rect.y;
			if (!viewportW.IsNone) 			viewportW.Value = rect.width;
			if (!viewportH.IsNone) 			viewportH.Value = rect.height;
		}
	}
}
