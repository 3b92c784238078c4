/*
 * Plays back transform states stored under key in DMSceneStore, interpolating between neighbouring
 * samples as scaled time advances. Sample times are taken relative to the first sample, and speed
 * scales Time.deltaTime. When the last sample is reached, or there is nothing to play, the finish
 * event is sent and the action ends.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategoryAttribute("FB2")]
	[TooltipAttribute("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class TransformPlay : FsmStateAction
	{	
		[RequiredField]
		public FsmOwnerDefault gameObject;

		public FsmBool worldPosition;
		public FsmBool worldRotation;

		public FsmString key;
		public FsmFloat speed;
		public FsmEvent finish;
		
		List<DMData.TransformState> states;
		Transform	goTm;
		float startTime;
		float time;
		int curIndex;
		
		public override void Reset()
		{
			worldPosition = true;
			worldRotation = true;
			gameObject = null; 
			finish	= null;
			speed = 1.0f;
			key = "KeyName";
		}

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if(!go) {
				Finish();
				return;
			}
			if(DMSceneStore.instance.keyStore.Count == 0) {
				Fsm.Event(finish);
				Finish();
				return;
			}

			states = DMSceneStore.instance.keyStore.ContainsKey(key.Value) ? DMSceneStore.instance.keyStore[key.Value] as List<DMData.TransformState> : null;
			if(states == null || states.Count == 0) {
				Fsm.Event(finish);
				Finish();
				return;
			}
			curIndex = 0;
			goTm = go.transform;
			startTime = states[0].time;
			time = 0;
			UpdateTransform();
		}

		public override  void OnUpdate()
		{
			time += Time.deltaTime * speed.Value;
			
			// Moves curIndex forward to the first sample later than time, then the decrement steps
			// back one. For example, with samples at 0, 0.5 and 1.0 and time 0.7, the index stops
			// at 2 and drops to 1; past the end it drops to the last sample.
			while((++curIndex) < states.Count) {
				var chkTime = states[curIndex].time - startTime;
				if(time < chkTime) {
					break;
				}
			}
			curIndex--;

			UpdateTransform();
		}

		void UpdateTransform()
		{
			var stCur = states[curIndex];
			// At the last sample the transform is set exactly and playback ends.
			if((curIndex+1) == states.Count) {
				stCur.SetTransform(goTm, worldPosition.Value, worldRotation.Value);
				Fsm.Event(finish);
				Finish();
				return;
			}	

			var stNext	= states[curIndex+1];
			var st		= stCur.time - startTime;
			var se		= stNext.time - startTime;
			// Fraction of the way from stCur to stNext; for example, time 0.7 between 0.5 and 1.0
			// gives 0.4.
			var len		= ( time - st ) / (se - st);
			
			stCur = DMData.TransformState.Lerp(stCur, stNext, len);
			stCur.SetTransform(goTm, worldPosition.Value, worldRotation.Value);
		}
	}

}
