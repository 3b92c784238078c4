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
		
		List<DMData.TransformState> array;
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

			array = DMSceneStore.instance.keyStore.ContainsKey(key.Value) ? DMSceneStore.instance.keyStore[key.Value] as List<DMData.TransformState> : null;
			if(array == null || array.Count == 0) {
				Fsm.Event(finish);
				Finish();
				return;
			}
			curIndex = 0;
			goTm = go.transform;
			startTime = array[0].time;
			time = 0;
			UpdateTransform();
		}

		public override  void OnUpdate()
		{
			time += Time.deltaTime * speed.Value;
			
			while((++curIndex) < array.Count) {
				var chkTime = array[curIndex].time - startTime;
				if(time < chkTime) {
					break;
				}
			}
			curIndex--;

			UpdateTransform();
		}

		void UpdateTransform()
		{
			var stCur = array[curIndex];
			if((curIndex+1) == array.Count) {
				stCur.SetTransform(goTm, worldPosition.Value, worldRotation.Value);
				Fsm.Event(finish);
				Finish();
				return;
			}	

			var stNext	= array[curIndex+1];
			var st		= stCur.time - startTime;
			var se		= stNext.time - startTime;
			var len		= ( time - st ) / (se - st);
			
			stCur = DMData.TransformState.Lerp(stCur, stNext, len);
			stCur.SetTransform(goTm, worldPosition.Value, worldRotation.Value);
		}
	}

}
