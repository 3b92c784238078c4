/*
 * Resolves PlayMaker string keys to JSON nodes: "/DB/..." addresses CDTables.rootJson, and
 * "/JS/..." addresses a JSON object held per FSM in jsonList. Reads never create data and return
 * null when there is no key, no FSM or no stored object. Writes create the FSM's object and any
 * missing intermediate objects along the path.
 */
using System.Collections.Generic;
using DMSimpleJSON;
using HutongGames.PlayMaker;

public static class JsonPlaymaker
{
	public static Dictionary<Fsm, JSONNode> jsonList = new Dictionary<Fsm, JSONNode>();

	private static bool IsKey(string key)
	{
		return key != null && (key.StartsWith("/DB/") || key.StartsWith("/JS/"));
	}

	/// <summary>
	/// create is true only on writes, so reading an FSM that has never written finds no root
	/// instead of allocating one.
	/// </summary>
	private static JSONNode Root(string key, Fsm fsm, bool create)
	{
		if (key.StartsWith("/DB/")) return CDTables.rootJson;
		if (fsm == null) return null;

		JSONNode js;
		if (!jsonList.TryGetValue(fsm, out js) && create)
		{
			js = jsonList[fsm] = new JSONClass();
		}
		return js;
	}

	public static JSONNode GetJsonFromKey(this string key, Fsm fsm)
	{
		if (!IsKey(key)) return null;
		JSONNode root = Root(key, fsm, false);
		if (root == null) return null;
		string path = key.Substring(4);
		return path.Length == 0 ? root : CDTables.GetData(path, root);
	}

	public static string GetStringFromKey(string key, Fsm fsm)
	{
		// A string without a prefix passes through as a literal, so an action field can hold
		// either a value or a key.
		if (!IsKey(key)) return key;
		JSONNode node = GetJsonFromKey(key, fsm);
		return node == null ? null : node.Value;
	}

	public static string CheckValueString(this string key, Fsm fsm)
	{
		JSONNode node = GetJsonFromKey(key, fsm);
		// Follows one level of indirection: the node's text is returned only when it is itself a
		// key.
		return node != null && IsKey(node.Value) ? node.Value : key;
	}

	public static void SetJsonFromKey(Fsm fsm, string key, JSONNode value)
	{
		if (!IsKey(key)) return;
		JSONNode json = Root(key, fsm, true);
		if (json == null) return;
		string path = key.Substring(4);
		// An empty path replaces the whole per-FSM object for "/JS/"; for "/DB/" it does nothing,
		// so the database root is never replaced.
		if (path.Length == 0)
		{
			if (key.StartsWith("/JS/")) jsonList[fsm] = value;
			return;
		}

		string[] steps = path.Split('/');
		for (int i = 0, iEnd = steps.Length - 1; i < iEnd; ++i)
		{
			// An array step must parse as an int, or the write throws; a missing step reads as a
			// lazy creator, which equals null, so an empty object is stored there ("/JS/a/b/c"
			// creates a and b, then sets c).
			JSONNode next = json is JSONArray ? json[int.Parse(steps[i])] : json[steps[i]];
			if (next == null) next = json[steps[i]] = new JSONClass();
			json = next;
		}

		string last = steps[steps.Length - 1];
		// On an array, an index past the end appends, so 5 on a two-item array writes index 2.
		if (json is JSONArray)
		{
			json[int.Parse(last)] = value;
		}
		else
		{
			json[last] = value;
		}
	}

	public static void SetStringFromKey(Fsm fsm, string key, string value)
	{
		// The string becomes a non-literal JSONData, so it is written out quoted.
		SetJsonFromKey(fsm, key, value);
	}
}
