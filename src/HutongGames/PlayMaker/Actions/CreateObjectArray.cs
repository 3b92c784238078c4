/*
 * Spawns createCount copies of a prefab laid out in rows, each row holding up to maxLine objects,
 * and then finishes the state. OnEnter first works out a base position and rotation from the spawn
 * point or from the position and rotation fields. It then places objects row by row, starting at
 * slot startPos: each object steps by localOffset within its row, and each new row steps by
 * lineOffset. Objects are named by their running index, or by the key at that index when
 * nameMatchKeyJS resolves to a JSON object.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GameObject)]
	[Tooltip("Creates a Game Object, usually from a Prefab.")]
	public class CreateObjectArray : FsmStateAction
	{
		[RequiredField]
		[Tooltip("GameObject to create. Usually a Prefab.")]
		public FsmGameObject gameObject;

		[Tooltip("Optional Spawn Point.")]
		public FsmGameObject spawnPoint;

		[Tooltip("Position. If a Spawn Point is defined, this is used as a local offset from the Spawn Point position.")]
		public FsmVector3 position;

		[Tooltip("Rotation. NOTE: Overrides the rotation of the Spawn Point.")]
		public FsmVector3 rotation;
		public FsmInt createCount;
		public FsmInt maxLine;
		public FsmGameObject parent;
		public FsmVector3 lineOffset;
		public FsmVector3 localOffset;
		public FsmInt startPos;
		public FsmString nameMatchKeyJS;

		public override void Reset()
		{
			createCount = 1;
			maxLine = 1;
			gameObject = null;
			spawnPoint = null;
			parent = null;
			nameMatchKeyJS = null;
			position = new FsmVector3 { UseVariable = true };
			rotation = new FsmVector3 { UseVariable = true };
			startPos = 0;
			localOffset = Vector3.zero;
			lineOffset = Vector3.zero;
		}

		public override void OnEnter()
		{
			GameObject prefab = gameObject.Value;
			if (prefab == null)
			{
				return;
			}

			Vector3 pos = Vector3.zero;
			Vector3 rot = Vector3.up;

			// update position & rotation

			if (spawnPoint.Value != null)
			{
				// With a spawn point, its local position is the base and position is added as an
				// offset. Rotation falls back to the spawn point's world Euler angles only when no
				// rotation is set.
				pos = spawnPoint.Value.transform.localPosition;
				if (!position.IsNone)
				{
					pos += position.Value;
				}

				rot = rotation.IsNone ? spawnPoint.Value.transform.eulerAngles : rotation.Value;
			}
			else
			{
				if (!position.IsNone)
				{
					pos = position.Value;
				}

				if (!rotation.IsNone)
				{
					rot = rotation.Value;
				}
			}

			// A missing parent field or value leaves the clones at the scene root.
			Transform parent = (this.parent == null || this.parent.Value == null)?null:(this.parent.Value.transform);
			JSONNode nameMatch = JsonPlaymaker.GetJsonFromKey (nameMatchKeyJS.Value, Fsm);
			JSONClass ary = nameMatch as JSONClass;
			int count = createCount.Value;

			if (count == 0)
			{
				Finish ();
				return;
			}

			// maxLine 0 puts every object in one row.
			int lineMax = (maxLine.Value==0)?count:maxLine.Value;
			
			int i = 0;//lineMaxの計算が正式なインデックス
			
			//startPosから進める
			int spLine = startPos.Value / lineMax;
			// startPos is split into a row and a slot. With maxLine 2 and startPos 3, the first
			// object goes in row 1, slot 1, at lineOffset*1 + localOffset*1.
			int spPosition = startPos.Value % lineMax;
			Vector3 baseLine = lineOffset.Value * spLine;

			Vector3 setPos = baseLine + localOffset.Value * spPosition;
			while (i < count)
			{
				// q runs from spPosition to lineMax-1. Only the first row starts mid-row, because
				// spPosition is reset to 0 after it. For example, createCount 5, maxLine 2 and
				// startPos 3 give rows of 1, 2 and 2 objects.
				for (int q = spPosition-1 ;++q < lineMax;)			
				{
					Transform child = DMScene.InstantiateOnScene(prefab,pos,Quaternion.Euler(rot)).transform;
					child.parent = parent;
					// The clone's local position is the base pos plus its grid offset, set after
					// parenting so it is relative to parent.
					child.localPosition = pos + setPos;
					child.localScale = prefab.transform.localScale;
					if (nameMatch != null)
					{
						// A JSON object gives the name from its i-th key; any other JSON node
						// falls back to the index.
						child.name = (ary != null)?ary.GetKey(i):i.ToString();
					}
					else
					{
						child.name = i.ToString();
					}
					// Reaching count breaks the row loop, and the outer while then ends as well,
					// since i >= count.
					if (++i >= count)
					{
						break;
					}
					else
					{
						setPos += localOffset.Value;
					}
				} 
				spPosition = 0;

				baseLine  += lineOffset.Value;
				setPos = baseLine;
			}
			Finish();
		}
	}
}
