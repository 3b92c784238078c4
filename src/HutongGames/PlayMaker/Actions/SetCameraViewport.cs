/*
 * Writes a camera's viewport rect from FSM values, either once on entry or every frame when
 * everyFrame is set. The camera's current rect is the base, a whole Rect replaces it if given, and
 * any of the separate x, y, width and height values then override single fields.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory(ActionCategory.Camera)]
	[Tooltip("Sets Field of View used by the Camera.")]
	public class SetCameraViewport : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Camera))]
		public FsmOwnerDefault gameObject;
		
		public FsmRect viewport;
		
		public FsmFloat viewportX;
		
		public FsmFloat viewportY;
		
		public FsmFloat viewportW;
		
		public FsmFloat viewportH;

		public bool everyFrame;

		public override void Reset()
		{
			gameObject = null;
			// Inputs start as None, so any field left untouched keeps the camera's current value.
			viewport = new FsmRect { UseVariable = true };
			viewportX = new FsmFloat { UseVariable = true };
			viewportY = new FsmFloat { UseVariable = true };
			viewportW = new FsmFloat { UseVariable = true };
			viewportH = new FsmFloat { UseVariable = true };
			everyFrame = false;
		}

		public override void OnEnter()
		{
			DoSetCameraViewport();
			
			if (!everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			DoSetCameraViewport();
		}

		void DoSetCameraViewport()
		{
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

			// Order matters: the whole rect is applied first so that single fields set alongside
			// it win; for example, viewport (0,0,1,1) with viewportW 0.5 yields (0,0,0.5,1).
			if (!viewport.IsNone) 			rect = viewport.Value;
			if (!viewportX.IsNone) 			rect.x = viewportX.Value;
			if (!viewportY.IsNone) 			rect.y = viewportY.Value;
			if (!viewportW.IsNone) 			rect.width = viewportW.Value;
			if (!viewportH.IsNone) 			rect.height = viewportH.Value;

			camera.rect = rect;
		}
	}

}
