/*
 * Finds the world-space offset that would move fromObject to where toObject appears on screen
 * through toCamera, as seen through fromCamera. OnEnter caches both cameras and both transforms,
 * and DoGetDistance reuses them once or every frame. It keeps toObject's viewport position from
 * toCamera and replaces the depth with fromObject's depth along fromCamera's forward axis. That
 * point is projected back into the world, and fromObject's position is subtracted.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Camera)]
	[Tooltip("Sets Field of View used by the Camera.")]
	public class GetDistanceFromCameras : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Camera))]
		public FsmOwnerDefault fromCamera;
		[RequiredField]
		public FsmGameObject fromObject;

		[RequiredField]
		[CheckForComponent(typeof(Camera))]
		public FsmOwnerDefault toCamera;
		[RequiredField]
		public FsmGameObject toObject;

		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmVector3 store;

		public bool everyFrame;

		Camera toViewport, fromViewport;
		Transform toTm, fromTm;

		public override void Reset()
		{
			fromCamera = null;
			fromObject = null;
			toCamera = null;
			toObject = null;
			store = null;

			everyFrame = false;
		}

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(fromCamera);
			// Returns early without finishing; OnUpdate then relies on the null check in
			// DoGetDistance.
			if (!go)
			{
				return;
			}

			fromViewport = go.GetComponent<Camera> ();

			go = Fsm.GetOwnerDefaultTarget(toCamera);
			if (!go)
			{
				return;
			}

			toViewport = go.GetComponent<Camera> ();

			toTm = toObject.Value.transform;
			fromTm = fromObject.Value.transform;

			DoGetDistance();

			if (!everyFrame)
			{
				Finish ();
			}
		}

		public override void OnUpdate()
		{
			DoGetDistance();
		}

		private void DoGetDistance()
		{
			if (toViewport == null || fromViewport == null)
			{
				return;
			}
				
			Vector3 pt = toViewport.WorldToViewportPoint (toTm.position);

			// Using fromObject's depth keeps the result on the plane through fromObject facing
			// fromCamera, so the offset moves it only across the view.
			pt.z = Vector3.Dot (fromViewport.transform.forward, fromTm.position - fromViewport.transform.position);

			Vector3 vp = fromViewport.ViewportToWorldPoint (pt);

			store.Value = vp - fromTm.position;
		}
	}
}
