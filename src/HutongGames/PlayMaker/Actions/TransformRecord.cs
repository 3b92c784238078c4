using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions {
	
	[ActionCategoryAttribute("FB2")]
	public class TransformRecord : FsmStateAction
	{	
		[RequiredField]
		public FsmOwnerDefault gameObject;
		
		public FsmBool worldPosition;
		public FsmBool worldRotation;
		public FsmBool clear;
		public FsmString key;

		Transform	goTm;
		List<DMData.TransformState> array;
		
		public override void Reset()
		{
			worldPosition = true;
			worldRotation = true;
			gameObject = null; 
			clear = true;
			key = "KeyName";
		}
		
		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if(!go) {
				Finish();
				return;
			}
			goTm = go.transform;

			if(clear.Value) {
				array = new List<DMData.TransformState>();
			} else {
				array = DMSceneStore.instance.keyStore.ContainsKey(key.Value) ? DMSceneStore.instance.keyStore[key.Value] as List<DMData.TransformState> : new List<DMData.TransformState>();
			}
			DMSceneStore.instance.keyStore[key.Value] = array;

			OnUpdate();
		}
		
		public override void OnUpdate()
		{
			array.Add(new DMData.TransformState(Time.realtimeSinceStartup, goTm, worldPosition.Value, worldRotation.Value));	
		}
		
	}

}
