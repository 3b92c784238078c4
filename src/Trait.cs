/*
 * Tests play data against condition tables and applies stat abilities to it, working on
 * DMSimpleJSON nodes. Each condition key is looked up in play through CDTables.GetData, and Where
 * makes the test for each value.
 */
using System.Collections.Generic;
using DMSimpleJSON;

public static class Trait
{
	/// <summary>
	/// condition의 모든 항목에 대해 play의 경로(key) 값이 조건을 만족하면 true
	/// 항목 값: 허용 목록 배열, 또는 {"where": equal|greateThen|lessThen|greateEqualThen|lessEqualThen, "value": [...]}
	/// </summary>
	public static bool CheckWhere(JSONClass play, JSONClass condition)
	{
		foreach (KeyValuePair<string, JSONNode> item in condition.Dict)
		{
			JSONArray values = item.Value as JSONArray ?? item.Value["value"].AsArray;
			string where = item.Value["where"].Value;
			JSONNode body = CDTables.GetData(item.Key, play);
			bool isIn = false;
			// For an array, the key passes when any element matches; a missing value is tested as
			// the empty string.
			if (body is JSONArray)
			{
				foreach (JSONNode node in body.Childs)
				{
					isIn = isIn || Where(node.Value, values, where);
				}
			}
			else
			{
				isIn = Where(body == null ? string.Empty : body.Value, values, where);
			}
			if (!isIn) return false;
		}
		return true;
	}

	static bool Where(string key, JSONArray values, string where)
	{
		float number;
		bool isNumber = float.TryParse(key, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number);
		foreach (JSONNode node in values.Childs)
		{
			// Non-numeric keys, an empty where and "equal" compare as strings. Otherwise key "5"
			// with "greateThen" and values [9, 3] is true since 5 > 3, and an unknown where
			// matches nothing.
			if (!isNumber || where == "" || where == "equal")
			{
				if (node.Value == key) return true;
				continue;
			}
			float v = node.AsFloat;
			if ((where == "greateThen" && number > v) || (where == "lessThen" && number < v)
				|| (where == "greateEqualThen" && number >= v) || (where == "lessEqualThen" && number <= v))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ability: {"type": "mult"|"add", "key": 능력치, "value": 수치, "keep": true면 play/keep 에 남긴다}
	/// </summary>
	public static void ApplyAbility(JSONClass play, JSONArray abilities)
	{
		foreach (JSONNode ability in abilities.Childs)
		{
			string type = ability["type"].Value;
			JSONNode target = ability["keep"].AsBool ? play["keep"][type] : play[type];
			JSONNode stat = target[ability["key"].Value];
			if (type == "mult")
			{
				// An unset stat starts at 1 for mult, so abilities of 1.5 and then 2 on one key
				// leave 3.
				stat.AsFloat = (stat.Value == "" ? 1f : stat.AsFloat) * ability["value"].AsFloat;
			}
			else
			{
				stat.AsFloat = stat.AsFloat + ability["value"].AsFloat;
			}
		}
	}
}
