/*
 * Rebuilds the JSON object at nodeJs so it holds only the keys named by the direct children of
 * gameObject, in child order, each with its value from the old object, and writes it back under
 * the same key.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/Game")]
	[Tooltip("Hit Position Judgment. foul/single/homerun")]
	public class FB2_RefreshJsonKey : FsmStateAction
	{
		[RequiredField]
		public FsmGameObject gameObject;
		[RequiredField]
		public FsmString nodeJs;

		public override void Reset()
		{
			gameObject = null;
            nodeJs = null;
		}

		public override void OnEnter()
		{
            JSONClass refreshdNode = new JSONClass();
            JSONClass node = JsonPlaymaker.GetJsonFromKey(nodeJs.Value, Fsm).AsObject;
            // Only direct children are visited; two children with the same name yield one key.
            foreach(Transform child in gameObject.Value.transform)
            {
                refreshdNode[child.name] = node[child.name];
            }
            JsonPlaymaker.SetJsonFromKey(Fsm, nodeJs.Value, refreshdNode);
			Finish();
		}
	}
}
