/*
 * Evaluates a condition object at whereJs and sends isTrue or isFalse. The object names a data
 * path in key, a comparison in where and candidate values in value; a missing condition object
 * counts as matched. If the data at that path is an array, one element matching any candidate is
 * enough. OnEnter runs the check at once and finishes unless everyFrame keeps it checking in
 * OnUpdate.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
    
	public class FB2MissionWhereTest : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The Bool variable to test.")]
		public FsmString whereJs;
		
		[Tooltip("Event to send if the Bool variable is True.")]
		public FsmEvent isTrue;
		
		[Tooltip("Event to send if the Bool variable is False.")]
		public FsmEvent isFalse;
		
		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;

		public override void Reset()
		{
			whereJs = "/JS/";
			isTrue = null;
			isFalse = null;
			everyFrame = false;
		}

		public override void OnEnter()
		{
			OnUpdate();
			
			if (!everyFrame)
			{
				Finish();
			}
		}

		/// <summary>
		/// Tries the data as a bool, then as an int, then falls back to string equality. In the
		/// bool case the candidates must also parse as bools, because bool.Parse throws otherwise;
		/// in the int case they must parse as ints.
		/// </summary>
		private bool Where(string key, JSONArray values, string where)
		{
			int count = values.Count;

			bool boolean;

			if (bool.TryParse(key, out boolean))
			{
				for (int f = -1; ++f < count;)
				{
					if (bool.Parse(values[f].Value) == boolean)
					{
						return true;
					}
				}
				return false;
			}
			int integer;
			if (int.TryParse(key, out integer))
			{
				for (int s = -1; ++s < count;)
				{
					int i = int.Parse(values[s].Value);

					// The data value is on the left: data 7 with where greateThen and values 5 and
					// 9 matches on 5. A where name not listed here never matches.
					if (where == "equal")
					{
						if (integer == i)
						{
							return true;
						}
					}
					else if (where == "greateThen")
					{
						if (integer > i)
						{
							return true;
						}
					}
					else if (where == "lessThen")
					{
						if (integer < i)
						{
							return true;
						}
					}
					else if (where == "greateEqualThen")
					{
						if (integer >= i)
						{
							return true;
						}
					}
					else if (where == "lessEqualThen")
					{
						if (integer <= i)
						{
							return true;
						}
					}
				}
				return false;
			}
			for (int f = -1; ++f < count;)
			{
				if (values[f].Value == key)
				{
					return true;
				}
			}

			return false;
		}

		public override void OnUpdate()
		{
			bool matched = false;
			JSONNode keyNode = JsonPlaymaker.GetJsonFromKey(whereJs.Value, Fsm);

			if (keyNode == null)
			{
				matched = true;
			}
			else
			{
				JSONArray values = keyNode["value"].AsArray;
				string where = keyNode["where"].Value;
				JSONNode bodyNode = JsonPlaymaker.GetJsonFromKey(keyNode["key"].Value, Fsm);

				JSONArray bodyArray = bodyNode as JSONArray;
				if (bodyArray != null)
				{
					int count = bodyArray.Count;
					for (int i = -1; ++i < count;)
					{
						matched = Where(bodyArray[i].Value, values, where);

						if (matched)
						{
							break;
						}
					}
				}
				else
				{
					// A missing data node is compared as an empty string, which matches only an
					// empty candidate.
					matched = Where(bodyNode == null ? string.Empty : bodyNode.Value, values, where);
				}
			}
			Fsm.Event(matched ? isTrue : isFalse);
		}
	}
}
