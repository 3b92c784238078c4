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

		private bool Where(string key, JSONArray array, string where)
		{
			int count = array.Count;

			bool boolean;

			if (bool.TryParse(key, out boolean))
			{
				for (int f = -1; ++f < count;)
				{
					if (bool.Parse(array[f].Value) == boolean)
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
					int i = int.Parse(array[s].Value);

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
				if (array[f].Value == key)
				{
					return true;
				}
			}

			return false;
		}

		public override void OnUpdate()
		{
			bool hasDauCondition = false;
			JSONNode keyNode = JsonPlaymaker.GetJsonFromKey(whereJs.Value, Fsm);

			if (keyNode == null)
			{
				hasDauCondition = true;
			}
			else
			{
				JSONArray array = keyNode["value"].AsArray;
				string where = keyNode["where"].Value;
				JSONNode bodyNode = JsonPlaymaker.GetJsonFromKey(keyNode["key"].Value, Fsm);

				JSONArray bodyArray = bodyNode as JSONArray;
				if (bodyArray != null)
				{
					int count = bodyArray.Count;
					for (int i = -1; ++i < count;)
					{
						hasDauCondition = Where(bodyArray[i].Value, array, where);

						if (hasDauCondition)
						{
							break;
						}
					}
				}
				else
				{
					hasDauCondition = Where(bodyNode == null ? string.Empty : bodyNode.Value, array, where);
				}
			}
			Fsm.Event(hasDauCondition ? isTrue : isFalse);
		}
	}
}
