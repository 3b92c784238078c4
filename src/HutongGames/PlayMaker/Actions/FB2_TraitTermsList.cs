/*
 * Splits the trait table into traits the play data at playJs can take now and those it cannot yet.
 * The two key lists are stored at storeEnableArrayJs and storeDisableArrayJs in table order.
 */
using System.Collections.Generic;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ( "FB2/Game" )]
	public class FB2_TraitTermsList : FsmStateAction
	{
		public FsmString playJs;
		public FsmString containsKeyJs;
		public FsmString excludeArrayJs;
		public FsmString storeEnableArrayJs;
		public FsmString storeDisableArrayJs;

		public override void Reset ()
		{
			playJs = "/DB/play/user";
			containsKeyJs = "price";
			excludeArrayJs = "/DB/play/user/athlete/card/trait/get";
			storeEnableArrayJs = "/JS/traitEnable";
			storeDisableArrayJs = "/JS/traitDisable";
		}

		public override void OnEnter ()
		{
			JSONClass play = JsonPlaymaker.GetJsonFromKey (playJs.Value, Fsm).AsObject;
			string containsKey = JsonPlaymaker.GetStringFromKey (containsKeyJs.Value, Fsm);
			JSONArray excludeArray = JsonPlaymaker.GetJsonFromKey (excludeArrayJs.Value, Fsm).AsArray;
			JSONArray enableArray = new JSONArray ();
			JSONArray disableArray = new JSONArray ();
			JSONClass system = CDTables.instance.GetData ("trait").AsObject;
			foreach (KeyValuePair<string,JSONNode> dt in system.Dict)
			{
				JSONClass thisTrait = dt.Value.AsObject;
				// Traits lacking containsKey, those listed in excludeArray, and those whose sign
				// condition fails are left out of both lists.
				if (!thisTrait.ContainsKey (containsKey))
				{
					continue;
				}
				if (excludeArray.FindString (dt.Key) != -1)
				{
					continue;
				}
				if (thisTrait.ContainsKey ("sign") && !Trait.CheckWhere (play, thisTrait ["sign"].AsObject))
				{
					continue;
				}
				// A trait without terms is always enabled; otherwise its terms condition decides
				// enabled or disabled.
				if (!thisTrait.ContainsKey ("terms") || Trait.CheckWhere (play, thisTrait ["terms"].AsObject))
				{
					enableArray.Add (dt.Key);
				}
				else
				{
					disableArray.Add (dt.Key);
				}
			}
			JsonPlaymaker.SetJsonFromKey (Fsm, storeEnableArrayJs.Value, enableArray);
			JsonPlaymaker.SetJsonFromKey (Fsm, storeDisableArrayJs.Value, disableArray);
			Finish ();
		}
			
		/// <summary>
		/// Drops this FSM's entry from JsonPlaymaker.jsonList when the state exits.
		/// </summary>
		public override void OnExit ()
		{
			JsonPlaymaker.jsonList.Remove (Fsm);
		}
	}
}
