/*
 * Records a transform state every frame into a list stored under key in DMSceneStore, which
 * TransformPlay reads back. With clear set, a new list replaces the stored one; otherwise samples
 * are appended to any existing list. Each sample is stamped with Time.realtimeSinceStartup.
 */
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
		List<DMData.TransformState> states;
		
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
				states = new List<DMData.TransformState>();
			} else {
				states = DMSceneStore.instance.keyStore.ContainsKey(key.Value) ? DMSceneStore.instance.keyStore[key.Value] as List<DMData.TransformState> : new List<DMData.TransformState>();
			}
			// The list is stored before recording starts, so the store holds the same list that
			// OnUpdate keeps growing, and the first sample is taken on entry.
			DMSceneStore.instance.keyStore[key.Value] = states;

			OnUpdate();
		}
		
		public override void OnUpdate()
		{
			states.Add(new DMData.TransformState(Time.realtimeSinceStartup, goTm, worldPosition.Value, worldRotation.Value));	
		}
		
	}

}
