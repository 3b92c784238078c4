/*
 * Builds display cards as JSON objects. The user card's keys are copied first and the table data's
 * keys then overwrite them. Stats are summed, the level can be raised by one, and the grade
 * becomes five star flags. The string overload finds the user node through JsonPlaymaker and picks
 * the bat or character table by card type.
 */
using HutongGames.PlayMaker;
using DMSimpleJSON;

public static class FB2ID2CardDisplay
{
	/// <summary>
	/// 유저 카드(userCard, 없으면 null)에 테이블 데이터를 덮어 표시용 카드를 만든다.
	/// </summary>
	public static JSONNode Key2Card(JSONClass userCard, JSONClass tableData, bool isLvUp)
	{
		JSONClass card = new JSONClass();
		if (userCard != null)
		{
			foreach (var item in userCard.Dict)
			{
				card[item.Key] = item.Value;
			}
		}
		if (tableData != null)
		{
			foreach (var item in tableData.Dict)
			{
				// The table wins on any key both objects share.
				card[item.Key] = item.Value;
			}
		}
		if (userCard != null && tableData != null && userCard.ContainsKey("stat"))
		{
			card["stat"] = new JSONArray();
			// Runs for s = 0..3 and sums the first four entries: user [1,2,3,4] plus table
			// [10,0,0,0] gives [11,2,3,4].
			for (int s = -1; ++s < 4;)
			{
				card["stat"][s].AsInt = userCard["stat"][s].AsInt + tableData["stat"][s].AsInt;
			}
		}
		if (isLvUp && card.ContainsKey("lv"))
		{
			// Stored as a string, so "4" becomes "5".
			card["lv"] = (card["lv"].AsInt + 1).ToString();
		}
		if (card.ContainsKey("grade"))
		{
			JSONClass stars = new JSONClass();
			int g = card["grade"].AsInt;
			// A grade of 3 gives "0".."2" as "true" and "3","4" as "false".
			for (int j = 0; j < 5; ++j)
			{
				stars[j.ToString()] = j < g ? "true" : "false";
			}
			card["stars"] = stars;
		}
		return card;
	}

	/// <summary>
	/// userKey 의 cardType("athlete", "bat") 카드를 그 id 의 테이블 데이터와 합친다.
	/// </summary>
	public static JSONNode Key2Card(string userKey, string cardType, bool isLvUp, Fsm fsm)
	{
		JSONNode user = JsonPlaymaker.GetJsonFromKey(userKey, fsm);
		JSONClass userCard = user == null ? null : user[cardType].AsObject;
		JSONNode table = cardType == "bat" ? CDTables.instance.batJson : CDTables.instance.chaJson;
		return Key2Card(userCard, userCard == null ? null : table[userCard["id"].Value].AsObject, isLvUp);
	}

	/// <summary>
	/// keys[i] 항목을 formats[i] 형식의 문자열로 바꾼다.
	/// </summary>
	public static void CardFormats(JSONClass card, FsmString[] keys, FsmString[] formats)
	{
		if (keys == null || formats == null) return;
		// Pairs the arrays up to the shorter one; key "lv" holding "5" with format "Lv.{0}"
		// becomes "Lv.5".
		for (int i = 0; i < keys.Length && i < formats.Length; i++)
		{
			string key = keys[i].Value;
			card[key] = string.Format(formats[i].Value, card[key].Value);
		}
	}
}
