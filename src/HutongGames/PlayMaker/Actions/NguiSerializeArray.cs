/*
 * Fills the children of a target object from one JSON node fetched by key, using each top-level
 * child's name as its key into that node, and finishes in the same frame. Deeper down, objects
 * with children descend by name into JSON objects, and childless objects receive their node's
 * string through NguiSerialize.SerialzeWiget.
 */
using DMSimpleJSON;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("NguiSerializeList.")]
	public class NguiSerializeArray : FsmStateAction
	{
		public NguiSerializeArray() { }

		#region Fields

		[RequiredField]
		public FsmGameObject gameObject;
		[RequiredField]
		public FsmString jsName;

		#endregion

		#region Methods

		public override void Reset()
		{
			gameObject = null;
			jsName = "/JS/";
		}

		public override void OnEnter()
		{
			JSONNode json = JsonPlaymaker.GetJsonFromKey(jsName.Value, Fsm);
			if (json == null)
			{
				Finish();
				return;
			}

			foreach (Transform child in gameObject.Value.transform)
			{
				Serialize(child, json[child.name]);
			}
			Finish();
		}

		void Serialize(Transform tm, JSONNode json)
		{
			if (json == null)
			{
				return;
			}

			// Here the hierarchy decides the case: a transform with children needs a JSON object,
			// and only a childless transform is written.
			if (tm.childCount > 0)
			{
				var c = json.AsObject;
				if (c == null) return;

				foreach (Transform child in tm)
				{
					if (c.ContainsKey(child.name))
					{
						Serialize(child, c[child.name]);
					}
				}
			}
			else
			{
				NguiSerialize.SerialzeWiget(tm.gameObject, json.Value);
			}
		}
		#endregion
	}
}
