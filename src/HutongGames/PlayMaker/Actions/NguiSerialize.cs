/*
 * Fills a tree of NGUI objects from JSON fetched by key. Serialize walks the node and the
 * transform hierarchy together, matching object keys to child names and array items to children
 * named by index. SerialzeWiget then writes each leaf string into whatever component the leaf
 * object carries. Optional per-name format strings sit in a static dictionary, which OnUpdate
 * builds just before the walk and clears right after.
 */
using System.Collections.Generic;
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("NguiSerializeList.")]
	public class NguiSerialize : FsmStateAction
	{
		public NguiSerialize() { }

		#region Fields

		[RequiredField]
		public FsmGameObject wiget;
		[RequiredField]
		public FsmString jsName;
		/// <summary>
		/// keys[i] names an object, and formatJs[i] is the key whose string becomes that object's
		/// format; the two arrays are paired by index.
		/// </summary>
		[CompoundArray("FormatList", "Key", "FormatJs")]
		public FsmString[] keys;
		public FsmString[] formatJs;
		public FsmBool setActive;
		public bool everyFrame;

		private static Dictionary<string, string> keyFormat = null;

		#endregion

		#region Methods

		public override void Reset()
		{
			wiget = null;
			jsName = "/JS/";
			setActive = false;
			everyFrame = false;
			keys = null;
			formatJs = null;
		}

		public void SetFormats()
		{
			int wigetCounts = keys.Length;
			if (wigetCounts == 0)
			{
				keyFormat = null;
				return;
			}
			keyFormat = new Dictionary<string, string>();

			// A repeated key keeps the last format.
			for (int i = -1; ++i < wigetCounts; )
			{
				keyFormat[keys[i].Value] = JsonPlaymaker.GetStringFromKey(formatJs[i].Value, Fsm);
			}
		}

		public override void OnEnter()
		{
			OnUpdate();
			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			if (wiget.Value == null) return;

			SetFormats();
			Serialize(wiget.Value.transform, JsonPlaymaker.GetJsonFromKey(jsName.Value, Fsm), setActive.Value);
			keyFormat = null;
		}


		public static void Serialize(Transform tm, JSONNode json, bool setActive)
		{
			if (json == null)
			{
				return;
			}
			if (setActive)
			{
				tm.gameObject.SetActive(true);
			}

			// Nodes with children are containers. Anything with Count 0, including an empty object
			// or array, is written as a leaf value.
			if (json.Count > 0)
			{
				var c = json.AsObject;
				if (c != null)
				{
					foreach (Transform child in tm)
					{
						if (c.ContainsKey(child.name))
						{
							Serialize(child, c[child.name], setActive);
						}
					}
				}

				var arr = json.AsArray;
				if (arr != null)
				{
					foreach (Transform child in tm)
					{
						int i;
						// A child named "2" receives arr[2]; children whose names are not integers
						// are skipped.
						if (!int.TryParse(child.name, out i)) continue;
						Serialize(child, arr[i], setActive);
					}
				}
			}
			else
			{
				SerialzeWiget(tm.gameObject, json.Value);
			}
		}


		public static void SerialzeWiget(GameObject gameObj, string value)
		{
			// Values are parsed before formatting so that numeric formats apply: format "{0:000}"
			// with value "7" parses as int 7 and becomes "007".
			if (keyFormat != null && keyFormat.ContainsKey(gameObj.name))
			{
				int iValue;
				if (int.TryParse(value, out iValue))
				{
					value = string.Format(keyFormat[gameObj.name], iValue);
				}
				else
				{
					float fValue;
					if (float.TryParse(value, out fValue))
					{
						value = string.Format(keyFormat[gameObj.name], fValue);
					}
					else
					{
						value = string.Format(keyFormat[gameObj.name], value);
					}

				}
			}

			bool bValue = false;
			// This check runs on the formatted text. "true" or "false" in any case sets a UIToggle
			// if one is present, and otherwise shows or hides the object.
			if (bool.TryParse(value, out bValue)) //Toggle
			{
				var uit = gameObj.GetComponent<UIToggle>();
				if (uit != null)
				{
					uit.value = bValue;
				}
				else
				{
					gameObj.SetActive(bValue);
				}
			}
			else
			{
				var uiwg = gameObj.GetComponent<UIWidget>();
				if (uiwg != null)
				{
					var t = uiwg.GetType();
					if (t == typeof(UILabel))
					{
						(uiwg as UILabel).text = value;
					}
					else if (t == typeof(UISprite))
					{
						(uiwg as UISprite).spriteName = value;
					}
					else if (t == typeof(UITexture))
					{
						FB2Resources.LoadTexture(value, uiwg as UITexture);
					}

					return;
				}

				var tm = gameObj.GetComponent<TextMesh>();
				if (tm != null)
				{
					tm.text = value;
					return;
				}

				// Reached only when there is no UIWidget or TextMesh; a numeric value then drives
				// a UIProgressBar, and anything else is ignored.
				float fValue = 0;
				if (float.TryParse(value, out fValue)) //ProgressBar
				{
					var ub = gameObj.GetComponent<UIProgressBar>();
					if (ub != null)
					{
						ub.value = fValue;
					}
				}
			}
		}

		#endregion
	}
}
