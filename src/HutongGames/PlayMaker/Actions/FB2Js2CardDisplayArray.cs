/*
 * Builds a display-ready JSON object of cards from the user card collection at valueJs and stores
 * it at storeJs. OnEnter does the work in one pass. It picks a CDTables table by cardType and
 * walks the entries from startIndex. Each user entry is merged with its table row; entries in the
 * exclusion list or failing the where object are dropped, and level, stars and table tags are
 * added. The result is then optionally ordered through a SortedDictionary keyed by
 * GetAscendingKeyIndex or GetDescendingKeyIndex, which share the tempT counter, and each card is
 * formatted with FB2ID2CardDisplay.CardFormats.
 */
using UnityEngine;
using System.Collections.Generic;
using DMSimpleJSON;
using UnityEngine.SceneManagement;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	
	public class FB2Js2CardDisplayArray : FsmStateAction
	{
		/// <summary>
		/// Selects which CDTables table supplies the static card data; unknow infers it from the
		/// resolved valueJs key.
		/// </summary>
		public enum eCardType
		{
			userCharacter,
			userBat,
			userCatcher,
			unknow
		}

		public enum eSort
		{
			ascending,
			descending
		}

		public eCardType cardType;
		public FsmString valueJs;
		public FsmInt startIndex;
		public FsmString notIncludeJs;

		public FsmString whereJs;
		public FsmInt maxCount;
		[CompoundArray("FormatList", "Key", "Format")]
		public FsmString[] keys;
		public FsmString[] formats;

		public FsmBool isLvUp;

		public FsmBool doSort;
		public FsmString sortKeyJs;
		public eSort sort;

		public FsmString storeJs;
		[UIHint(UIHint.Variable)]
		public FsmInt storeCount;
		public FsmString storeCountJs;

		public override void Reset()
		{
			cardType = eCardType.userCharacter;
			valueJs = "/DB/";
			storeJs = "/JS/";
			// Left as None so OnEnter skips the where filter; storeCount and storeCountJs below
			// are None too, so nothing is written to them unless they are assigned.
			whereJs = new FsmString() { UseVariable = true };
			notIncludeJs = new FsmString() { UseVariable = true };

			keys = null;
			formats = null;
			startIndex = 0;
			maxCount = new FsmInt() { UseVariable = true };
			storeCount = new FsmInt() { UseVariable = true };
			storeCountJs = new FsmString() { UseVariable = true };

			isLvUp = true;
			doSort = false;
			sortKeyJs = "T";
			sort = eSort.ascending;
		}

		public override void OnEnter()
		{
			JSONClass originalJson = (JSONClass)JsonPlaymaker.GetJsonFromKey(valueJs.Value, Fsm);

			JSONClass node = new JSONClass();

			JSONNode table = null;
			string tableType = null;

			switch (cardType)
			{
				case eCardType.userCharacter:
					table = CDTables.instance.chaJson;
					tableType = "character";
					break;

				case eCardType.userBat:
					table = CDTables.instance.batJson;
					tableType = "bat";
					break;

				case eCardType.userCatcher:
					table = CDTables.instance.catcherJson;
					tableType = "catcher";
					break;

				case eCardType.unknow:
					// The checks run in order, so a key containing both characters and bats
					// resolves to the character table; if none matches, table stays null.
					string valueKey = JsonPlaymaker.CheckValueString(valueJs.Value, Fsm);
					if (valueKey.Contains("characters"))
					{
						table = CDTables.instance.chaJson;
						tableType = "character";
					}
					else if (valueKey.Contains("bats"))
					{
						table = CDTables.instance.batJson;
						tableType = "bat";
					}
					else if (valueKey.Contains("catchers"))
					{
						table = CDTables.instance.catcherJson;
						tableType = "catcher";
					}
					break;
			}

			JSONNode notInclude = null;

			// The exclusion list may be a JSON node or, when no node exists at that key, the plain
			// string stored there; DMData.FindValue tests each entry key against it.
			if (!string.IsNullOrEmpty(notIncludeJs.Value))
			{
				notInclude = JsonPlaymaker.GetJsonFromKey(notIncludeJs.Value, Fsm);
				if (notInclude == null)
				{
					notInclude = JsonPlaymaker.GetStringFromKey(notIncludeJs.Value, Fsm);
				}
			}

			JSONClass whereObject = whereJs.IsNone ? null : JsonPlaymaker.GetJsonFromKey(whereJs.Value, Fsm).AsObject;
			int tempCount = 0;
			// This local shadows the limitCount field used by the sort keys. It caps cards added,
			// not entries scanned, so skipped entries do not count toward maxCount.
			int limitCount = maxCount.IsNone ? originalJson.Count : maxCount.Value;

			for (int i = startIndex.Value; i < originalJson.Count && tempCount < limitCount; i++)
			{
				if (notInclude != null)
				{
					string w = originalJson.GetKey(i);

					if (DMData.FindValue(w, notInclude))
					{
						continue;
					}
				}

				JSONClass userCharacter = originalJson[i].AsObject;

				JSONClass card = new JSONClass();

				// User fields are copied first and table fields second, so a key present in both
				// ends up with the table value; stat is rebuilt below.
				foreach (var item in userCharacter.Dict)
				{
					card[item.Key] = item.Value;
				}

				JSONClass tableCharacter = table[userCharacter["id"].Value].AsObject;

				foreach (var item in tableCharacter.Dict)
				{
					card[item.Key] = item.Value;
				}

				if (userCharacter.ContainsKey("stat"))
				{
					card["stat"] = new JSONArray();
					// Runs s from 0 to 3, so exactly four stats are summed; for example, user stat
					// 5 plus table stat 20 gives 25.
					for (int s = -1; ++s < 4;)
					{
						card["stat"][s].AsInt = userCharacter["stat"][s].AsInt + tableCharacter["stat"][s].AsInt;
					}
				}

				// The where test sees the merged card with summed stats, but before the lv bump
				// and stars below.
				if (whereObject != null)
				{
					if (!CDTables.instance.WhereIs(card, whereObject))
					{
						continue;
					}
				}

				if (isLvUp.Value && card.ContainsKey("lv"))
				{
					// Level is shown one higher and stored as a string, so lv 0 becomes "1".
					card["lv"] = (card["lv"].AsInt + 1).ToString();
				}

				if (card.ContainsKey("grade"))
				{
					int j, g;

					JSONClass stars = new JSONClass();

					g = card["grade"].AsInt;

					// Grades 0 to 5 give five flags: grade 3 sets keys 0 to 2 to true and 3 and 4
					// to false. A grade above 5 yields that many true flags and no false ones.
					for (j = 0; j < g; ++j)
					{
						stars[j.ToString()] = "true";
					}

					for (; j < 5; ++j)
					{
						stars[j.ToString()] = "false";
					}
					card["stars"] = stars;
				}

				card["table"] = tableType;

				node[originalJson.GetKey(i)] = card;

				tempCount++;
			}

			// Resetting the shared counter keeps sort keys small and distinct within this call.
			tempT = 0;
			string sortKey = JsonPlaymaker.GetStringFromKey(sortKeyJs.Value, Fsm);
			JSONClass sortNode = new JSONClass();

			SortedDictionary<long, KeyValuePair<string, JSONNode>> sortData = new SortedDictionary<long, KeyValuePair<string, JSONNode>>();

			// Without sorting, sortNode is the unsorted node itself and sortData stays empty, so
			// the copy loop below adds nothing.
			if (!doSort.Value)
			{
				sortNode = node;
			}
			else if (sort == eSort.ascending)
			{
				foreach (var item in node.Dict)
				{
					sortData[GetAscendingKeyIndex(item.Value[sortKey].AsInt)] = item;
				}
			}
			else
			{
				foreach (var item in node.Dict)
				{
					sortData[GetDescendingKeyIndex(item.Value[sortKey].AsInt)] = item;
				}
			}

			foreach (var item in sortData)
			{
				sortNode[item.Value.Key] = item.Value.Value;
			}

			// Only object children are formatted, and they are altered in place inside sortNode.
			for (int n = 0; n < sortNode.Count; n++)
			{
				if (sortNode[n] is JSONClass)
				{
					JSONClass card = sortNode[n] as JSONClass;
					FB2ID2CardDisplay.CardFormats(card, keys, formats);
				}
			}

			JsonPlaymaker.SetJsonFromKey(Fsm, storeJs.Value, sortNode);

			// Both counts report cards added to the result, which can be fewer than
			// originalJson.Count.
			if (!storeCount.IsNone)
			{
				storeCount.Value = tempCount;
			}

			if (!storeCountJs.IsNone)
			{
				JsonPlaymaker.SetStringFromKey(Fsm, storeCountJs.Value, tempCount.ToString());
			}
			Finish();
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
		}

		/// <summary>
		/// Cap for sort values; values above 1000 tie and fall back to the counter order.
		/// </summary>
		int limitCount = 1000;
		/// <summary>
		/// Tie breaker added to each sort key and incremented per call, so equal sort values still
		/// get distinct keys.
		/// </summary>
		int tempT = 0;

		/// <summary>
		/// Multiplies the capped value by int.MaxValue so the counter stays inside the step between
		/// values: value 5 gives 5 * 2147483647 + tempT. A long holds 1000 * int.MaxValue without
		/// overflow.
		/// </summary>
		public long GetAscendingKeyIndex(int index)
		{
			if (index > limitCount)
			{
				index = limitCount;
			}

			return (long)index * int.MaxValue + tempT++;
		}

		public long GetDescendingKeyIndex(int index)
		{
			if (index > limitCount)
			{
				index = limitCount;
			}
			// Negating the ascending key makes higher values sort first. Among equal values the
			// later entry gets the smaller key, so ties come out in reverse insertion order.
			return -((long)index * int.MaxValue + tempT++);
		}
	}
}
