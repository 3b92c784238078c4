/*
 * Round-trips text through the JSON parser and writer, and checks how absent keys behave on a new
 * object. The first test parses, writes, parses the written text again and writes it once more, so
 * the writer's output must stay the same across passes. Escapes, a long integer, negatives,
 * floats, booleans, nested objects and arrays must all survive. The second test shows that reading
 * a chain of absent keys gives a null-like node, and that parents are created only when a value is
 * assigned.
 */
using DMSimpleJSON;
using Xunit;

public class DMSimpleJSONTests
{
	[Fact]
	public void ParseWriteRoundTrip()
	{
		string text = "{ \"user\": {\"name\": \"A \\\"B\\\"\\n\\u00e9\\\\\", \"exp\": 12345678901, \"gold\": -5, \"rate\": 1.5, \"vip\": true,"
			+ " \"relic\": {\"0\": {\"lv\": 3}, \"7\": {\"lv\": \"4\"}}}, \"list\": [1, \"two\", [], {}] }";
		JSONNode json = JSON.Parse(text);
		string written = json.ToString();
		JSONNode back = JSON.Parse(written);

		Assert.Equal(written, back.ToString());
		Assert.Equal("A \"B\"\n\u00e9\\", back["user"]["name"].Value);
		Assert.Equal(12345678901L, back["user"]["exp"].AsLong);
		Assert.Equal(-5, back["user"]["gold"].AsInt);
		Assert.Equal(1.5f, back["user"]["rate"].AsFloat);
		Assert.True(back["user"]["vip"].AsBool);
		// Keys keep their insertion order, so "7" is the second key and index 1 reaches the same
		// entry, whose string "4" still reads as 4 through AsInt.
		Assert.Equal("7", back["user"]["relic"].AsObject.GetKey(1));
		Assert.Equal(4, back["user"]["relic"][1]["lv"].AsInt);
		Assert.Equal(4, back["list"].Count);
		Assert.Equal(1, back["list"].AsArray.FindString("two"));
		Assert.Equal(typeof(JSONArray), back["list"][2].GetType());
		// The long value must be written as a bare, unquoted number with all eleven digits.
		Assert.Contains("\"exp\":12345678901", written);
	}

	[Fact]
	public void MissingKeyIsNullUntilWritten()
	{
		JSONClass root = new JSONClass();
		// Reading alone must not add "user", so the null check is followed by a ContainsKey check.
		Assert.True(root["user"]["history"] == null);
		Assert.False(root.ContainsKey("user"));

		root["user"]["history"]["errorUserInit"].AsBool = true;
		// Indexing 0 on an absent node creates an array, as the written text shows.
		root["user"]["list"][0] = "a";

		Assert.Equal("{\"user\":{\"history\":{\"errorUserInit\":true},\"list\":[\"a\"]}}", root.ToString());
	}
}
