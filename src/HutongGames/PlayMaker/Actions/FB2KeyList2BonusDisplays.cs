/*
 * Enriches every entry of the list at valueJs in place. Each child's key and count go through
 * FB2Key2BonusDisplay.Key2Bonus, and the returned fields are copied onto the child, so the result
 * stays at the source path.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	public class FB2KeyList2BonusDisplays : FsmStateAction
	{
		public FsmString valueJs;
		public FsmString cardFormat;
		public FsmString titleFormat;
		public FsmString storeTitleKey;

		public override void Reset()
		{
			valueJs = "/JS/bonus/key";
			cardFormat = "{0} +{1}";
			titleFormat = "{0} +{1}";
			storeTitleKey = "text";
		}

		public override void OnEnter()
		{
			JSONNode originalJson = JsonPlaymaker.GetJsonFromKey(valueJs.Value, Fsm);

			string storeTitleKeyValue = storeTitleKey.Value;

			string df = JsonPlaymaker.GetStringFromKey(cardFormat.Value, Fsm);
			string tf = JsonPlaymaker.GetStringFromKey(titleFormat.Value, Fsm);

			foreach(JSONNode json in originalJson.Childs)
			{
				JSONClass node = FB2Key2BonusDisplay.Key2Bonus(df, tf, json["key"].Value, json["count"].AsInt).AsObject;

				foreach(var item in node.Dict)
				{
					json[item.Key] = item.Value;
				}

				// An existing text under storeTitleKey wins; the generated title only fills an
				// empty one.
				if (string.IsNullOrEmpty(json[storeTitleKeyValue].Value))
				{
					json[storeTitleKeyValue] = node["title"].Value;
				}
			}

			Finish();
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}
}
