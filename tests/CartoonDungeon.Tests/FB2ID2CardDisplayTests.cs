using System;
using System.IO;
using DMSimpleJSON;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class FB2ID2CardDisplayTests
{
	[Fact]
	public void Js2CardDisplayArrayJoinsUserCardsWithTheCharacterTableAndFormatsThem()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		CDTables.instance.GetData("tables");
		CDTables.rootJson["characters"] = JSON.Parse(@"{ ""c1"": { ""name"": ""Kim"", ""grade"": 3, ""stat"": [1, 2, 3, 4] },
			""c2"": { ""name"": ""Lee"", ""grade"": 1, ""stat"": [0, 0, 0, 0] } }");
		CDTables.rootJson["user"] = JSON.Parse(@"{ ""characters"": { ""u1"": { ""id"": ""c1"", ""lv"": ""4"", ""stat"": [1, 1, 1, 1] },
			""u2"": { ""id"": ""c2"", ""lv"": ""9"" } }, ""where"": { ""grade"": [""3""] } }");
		var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();

		var display = new FB2Js2CardDisplayArray();
		display.Reset();
		display.valueJs = "/DB/user/characters";
		display.whereJs = "/DB/user/where";
		display.keys = new FsmString[] { "name" };
		display.formats = new FsmString[] { "<{0}>" };
		display.storeJs = "/DB/display";
		fsm.Fsm.EnterState(display);

		JSONNode card = CDTables.rootJson["display"]["u1"];
		Assert.Equal(1, CDTables.rootJson["display"].Count);
		Assert.Equal("<Kim>", card["name"].Value);
		Assert.Equal("[2,3,4,5]", card["stat"].ToString());
		Assert.Equal("5", card["lv"].Value);
		Assert.Equal("true", card["stars"]["2"].Value);
		Assert.Equal("false", card["stars"]["3"].Value);
		Assert.Equal("character", card["table"].Value);
	}
}
