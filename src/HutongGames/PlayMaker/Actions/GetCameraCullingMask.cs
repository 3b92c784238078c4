/*
 * Copies the culling mask of the Camera on the target GameObject into store, once on entry or
 * every frame when everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Camera)]
	[Tooltip("Sets Field of View used by the Camera.")]
	public class GetCameraCullingMask : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Camera))]
		public FsmOwnerDefault gameObject;

		[UIHint(UIHint.Variable)]
		public FsmInt store;

		public bool everyFrame;

		public override void Reset()
		{
			gameObject = null;
			store = null;
			everyFrame = false;
		}

		public override void OnEnter()
		{
			DoGetCameraCullingMask();

			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoGetCameraCullingMask();
		}

		private void DoGetCameraCullingMask()
		{
			// UseOwner picks the FSM's own GameObject; otherwise the one set in the field is used.
			var go = (gameObject.OwnerOption == OwnerDefaultOption.UseOwner)
				? Owner
				: gameObject.GameObject.Value;
	
			if (go == null)
			{
				return;
			}
	
			var camera = go.GetComponent<Camera>();
	
			if (camera == null)
			{
				LogError("Missing Camera Component!");
				return;
			}

			// The mask has one bit per layer, so a camera rendering layers 0 and 5 stores 1 + 32 =
			// 33.
			store.Value = camera.cullingMask;
		}
	}
}
