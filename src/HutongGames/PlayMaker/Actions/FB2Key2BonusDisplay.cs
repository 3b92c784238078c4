/*
 * Turns one reward key and count into a display node and stores it at storeJs; the work is done in
 * Key2Bonus, which FB2KeyList2BonusDisplays also uses. When the key resolves to JSON, an entry
 * without grade shows its icon, while a graded entry becomes a full card via
 * FB2ID2CardDisplay.Key2Card. Otherwise the key is looked up in the string table for the title and
 * doubles as the sprite name.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	public class FB2Key2BonusDisplay : FsmStateAction
	{
		public FsmString valueJs;
		public FsmString cardFormat;
		public FsmString titleFormat;
		public FsmString storeJs;

		public override void Reset()
		{
			valueJs = "/JS/bonus";
			storeJs = "/JS/display";
			cardFormat = "Name:{0} +{1}Count";
			titleFormat = "Name:{0} +{1}Count";
		}

		public override void OnEnter()
		{
			JSONNode originalJson = JsonPlaymaker.GetJsonFromKey(valueJs.Value, Fsm);

			JsonPlaymaker.SetJsonFromKey(Fsm, storeJs.Value, Key2Bonus(cardFormat.Value, titleFormat.Value, originalJson["key"].Value,  originalJson["count"].AsInt));

			Finish();
		}

		public static JSONNode Key2Bonus(string cardFormat, string titleFormat, string key, int count)
		{
			JSONClass node = new JSONClass();
			JSONNode getCharacter = JsonPlaymaker.GetJsonFromKey(key, null);

			if (getCharacter != null)
			{
				if (!getCharacter.AsObject.ContainsKey("grade"))
				{
					node["title"] = string.Format(titleFormat, getCharacter["name"].Value, count);
					node["texture"] =  getCharacter["icon"].Value;
					node["card"] = "false";
				}
				else
				{
					node["title"] = string.Format(cardFormat, getCharacter["name"].Value, count);
					node["texture"] = "false";
					JSONClass card =
						FB2ID2CardDisplay.Key2Card(null, (JSONClass)getCharacter, true).AsObject;
					if (!card.ContainsKey("table"))
					{
						// When Key2Card set no table, it is taken from the key's parent segment:
						// "/a/b/c" gives h "/a/b" and table "b".
						string h = key.Substring(0, key.LastIndexOf('/'));
						card["table"] = h.Substring(h.LastIndexOf('/') + 1);
					}
					node["card"] = card;
				}
				node["sprite"] = "false";
				// Keys under /DB/item are typed data, and every other resolved entry is typed
				// card.
				node["type"] = key.Contains("/DB/item") ? "data" : "card";

			}
			else
			{
				node["title"] = string.Format(titleFormat, CDTables.rootJson["str"][key].Value, count);
				node["sprite"] = key;
				node["texture"] = "false";
				node["card"] = "false";
				node["type"] = key == "message" ? "message" : "data";
			}

			return node;
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}
}
