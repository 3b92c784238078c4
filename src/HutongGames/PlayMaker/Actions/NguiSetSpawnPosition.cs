/*
 * Moves targetObject to where spawnObject appears on screen, converting through viewport
 * coordinates between the cameras found under each object's root, and finishes at once.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("NguiSetEventTarget.")]
	public class NguiSetSpawnPosition : FsmStateAction
	{
		#region Fields
		public FsmGameObject targetObject;
		public FsmGameObject spawnObject;
		#endregion

		#region Methods

		public override void Reset()
		{
			targetObject = null;
			spawnObject = null;
		}

		public override void OnEnter()
		{
			var localT = targetObject.Value.transform;
			var targetT = spawnObject.Value.transform;
			var localC = localT.root.GetComponentInChildren<Camera>();
			var targetC = targetT.root.GetComponentInChildren<Camera>();

			var normalPos = targetC.WorldToViewportPoint(targetT.position);
			var transPos = localC.ViewportToWorldPoint(normalPos);
			// Keeping the target's own z keeps its depth; only x and y come from the converted
			// point.
			transPos.z = localT.position.z;
            localT.position = transPos;

			Finish();
		}
		#endregion



	}
}
