/*
 * Exercises the JSON-backed PlayMaker actions on one FSM. Keys starting "/JS/" address scratch
 * data held by the FSM and written with JsonPlaymaker. Keys starting "/DB/" address
 * CDTables.rootJson. Each test fills those stores, calls Reset on a new action, sets its fields,
 * runs it with EnterState, and reads back the stored JSON or the events recorded in SentEvents.
 */
using System;
using System.IO;
using DMSimpleJSON;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class JsonActionsTests
{
	readonly PlayMakerFSM fsm;

	/// <summary>
	/// Every test gets a fresh data folder and a reset loop. The GetData call makes CDTables load
	/// its tables before the FSM is created, so rootJson can be edited afterwards.
	/// </summary>
	public JsonActionsTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		CDTables.instance.GetData("tables");
		fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
	}

	[Fact]
	public void SortJsOrdersAScratchArrayByKey()
	{
		// Only the node is given, and the action orders the elements by their "T" field ascending:
		// 3, 1, 2 becomes 1, 2, 3, with each whole element moving.
		JsonPlaymaker.SetJsonFromKey(fsm.Fsm, "/JS/list", JSON.Parse("[{\"T\":3,\"n\":\"c\"},{\"T\":1,\"n\":\"a\"},{\"T\":2,\"n\":\"b\"}]"));

		var action = new FB2_SortJs();
		action.Reset();
		action.nodeJs = "/JS/list";
		fsm.Fsm.EnterState(action);

		Assert.Equal("[{\"T\":1,\"n\":\"a\"},{\"T\":2,\"n\":\"b\"},{\"T\":3,\"n\":\"c\"}]", "/JS/list".GetJsonFromKey(fsm.Fsm).ToString());
	}

	[Fact]
	public void MissionWhereTestSendsIsTrueOrIsFalse()
	{
		// With the level stored as "7", the first run compares it with "5" and sends isTrue.
		// Overwriting value/0 with "9" makes the second run send isFalse, so the where node is
		// read again each time the state is entered.
		CDTables.rootJson["tables"]["user"]["player"]["lv"] = "7";
		var test = new FB2MissionWhereTest();
		test.Reset();
		test.isTrue = new FsmEvent("isTrue");
		test.isFalse = new FsmEvent("isFalse");
		test.whereJs = "/JS/where";

		JsonPlaymaker.SetJsonFromKey(fsm.Fsm, "/JS/where", JSON.Parse("{\"key\":\"/DB/tables/user/player/lv\",\"where\":\"greateEqualThen\",\"value\":[\"5\"]}"));
		fsm.Fsm.EnterState(test);
		JsonPlaymaker.SetStringFromKey(fsm.Fsm, "/JS/where/value/0", "9");
		fsm.Fsm.EnterState(test);

		Assert.Equal(new[] { "isTrue", "isFalse" }, fsm.Fsm.SentEvents);
	}

	[Fact]
	public void Js2CardDisplayArrayJoinsUserCardsWithTheCharacterTableAndFormatsThem()
	{
		// u1 points at c1 (grade 3) and u2 at c2 (grade 1). The where filter on grade "3" keeps
		// only u1, which is why the display holds one card.
		CDTables.rootJson["characters"] = JSON.Parse(@"{ ""c1"": { ""name"": ""Kim"", ""grade"": 3, ""stat"": [1, 2, 3, 4] },
			""c2"": { ""name"": ""Lee"", ""grade"": 1, ""stat"": [0, 0, 0, 0] } }");
		CDTables.rootJson["user"] = JSON.Parse(@"{ ""characters"": { ""u1"": { ""id"": ""c1"", ""lv"": ""4"", ""stat"": [1, 1, 1, 1] },
			""u2"": { ""id"": ""c2"", ""lv"": ""9"" } }, ""where"": { ""grade"": [""3""] } }");

		var display = new FB2Js2CardDisplayArray();
		display.Reset();
		display.valueJs = "/DB/user/characters";
		display.whereJs = "/DB/user/where";
		display.keys = new FsmString[] { "name" };
		display.formats = new FsmString[] { "<{0}>" };
		display.storeJs = "/DB/display";
		fsm.Fsm.EnterState(display);

		// Expected join of u1 and c1: the name goes through "<{0}>". Stats add element by element,
		// [1,2,3,4] + [1,1,1,1] = [2,3,4,5]. A stored lv of "4" is shown as "5". For grade 3, star
		// "2" is true and star "3" false, and the card is tagged with table "character".
		JSONNode card = CDTables.rootJson["display"]["u1"];
		Assert.Equal(1, CDTables.rootJson["display"].Count);
		Assert.Equal("<Kim>", card["name"].Value);
		Assert.Equal("[2,3,4,5]", card["stat"].ToString());
		Assert.Equal("5", card["lv"].Value);
		Assert.Equal("true", card["stars"]["2"].Value);
		Assert.Equal("false", card["stars"]["3"].Value);
		Assert.Equal("character", card["table"].Value);
	}

	[Fact]
	public void Js2CardDisplayArrayListsAtMostMaxCountCardsFromTheStartIndex()
	{
		// There are three user cards and the listing starts at index 1. A maxCount of 1 gives only
		// u2. A maxCount of 5 gives u2 and u3, because the count stops at the cards that remain.
		CDTables.rootJson["characters"] = JSON.Parse(@"{ ""c1"": { ""name"": ""Kim"" } }");
		CDTables.rootJson["user"] = JSON.Parse(@"{ ""characters"": { ""u1"": { ""id"": ""c1"" }, ""u2"": { ""id"": ""c1"" }, ""u3"": { ""id"": ""c1"" } } }");
		var display = new FB2Js2CardDisplayArray();
		display.Reset();
		display.valueJs = "/DB/user/characters";
		display.storeJs = "/DB/display";
		display.startIndex = 1;

		display.maxCount = 1;
		fsm.Fsm.EnterState(display);
		Assert.Equal(new[] { "u2" }, CDTables.rootJson["display"].AsObject.Dict.Keys);

		display.maxCount = 5;
		fsm.Fsm.EnterState(display);
		Assert.Equal(new[] { "u2", "u3" }, CDTables.rootJson["display"].AsObject.Dict.Keys);
	}

	[Fact]
	public void Key2CardGivesAnEmptyCardWhenTheUserOrItsCardIsMissing()
	{
		// Key2Card gives an empty object in two cases: when the user node exists but has no "bat"
		// key, and when the user node "/DB/nobody" is absent.
		CDTables.rootJson["user"] = JSON.Parse(@"{ ""athlete"": { ""id"": ""c1"" } }");

		Assert.Equal("{}", FB2ID2CardDisplay.Key2Card("/DB/user", "bat", false, fsm.Fsm).ToString());
		Assert.Equal("{}", FB2ID2CardDisplay.Key2Card("/DB/nobody", "athlete", false, fsm.Fsm).ToString());
	}

	/// <summary>
	/// Builds the trait table and a play object. The athlete has four active traits, plays pitcher
	/// at level 3 and already holds "night", and the weather is sunny. The object is stored at
	/// /JS/play and also returned, so tests can see what the actions write into it.
	/// </summary>
	JSONClass Traits()
	{
		CDTables.rootJson["trait"] = JSON.Parse(@"{
			""WhenActivated"": { ""WhenGameStart"": [""power"", ""speed"", ""rain""] },
			""power"": { ""price"": 1, ""check"": { ""athlete/card/position"": [""pitcher""] },
				""terms"": { ""athlete/card/lv"": { ""where"": ""greateEqualThen"", ""value"": [3] } },
				""ability"": [ { ""type"": ""add"", ""key"": ""power"", ""value"": 5 } ] },
			""speed"": { ""price"": 1, ""invoke"": { ""athlete/card/lv"": { ""where"": ""greateEqualThen"", ""value"": [10] } },
				""terms"": { ""athlete/card/lv"": { ""where"": ""greateEqualThen"", ""value"": [10] } },
				""ability"": [ { ""type"": ""add"", ""key"": ""speed"", ""value"": 2 } ],
				""failed"": [ { ""type"": ""mult"", ""key"": ""speed"", ""value"": 0.5, ""keep"": true } ] },
			""rain"": { ""price"": 1, ""check"": { ""weather"": [""rain""] }, ""sign"": { ""weather"": [""rain""] },
				""ability"": [ { ""type"": ""add"", ""key"": ""power"", ""value"": 100 } ] },
			""night"": { ""price"": 1 }
		}");
		JSONClass play = JSON.Parse(@"{ ""athlete"": { ""actTrait"": [""power"", ""speed"", ""rain"", ""night""],
			""card"": { ""position"": ""pitcher"", ""lv"": 3 }, ""got"": [""night""] }, ""weather"": ""sunny"" }").AsObject;
		JsonPlaymaker.SetJsonFromKey(fsm.Fsm, "/JS/play", play);
		return play;
	}

	[Fact]
	public void TraitInvokeAppliesTheTraitsWhoseChecksHoldAndTheFailuresOfThoseWhoseInvokeFails()
	{
		// Power's check (pitcher) and terms (level 3 ≥ 3) hold, so it is invoked and adds 5 to
		// power. Speed's invoke needs level 10, so its failed entry applies instead: multiply by
		// 0.5, kept under keep/mult and not under add. Rain's check wants rain while the weather
		// is sunny.
		JSONClass play = Traits();
		var invoke = new FB2_TraitInvoke();
		invoke.Reset();
		invoke.playJs = "/JS/play";
		invoke.storeInvokeTraitArrayJs = "/DB/result";
		fsm.Fsm.EnterState(invoke);

		Assert.Equal("[\"power\"]", CDTables.rootJson["result"]["invoke"].ToString());
		Assert.Equal(5, play["add"]["power"].AsInt);
		Assert.Equal(0.5f, play["keep"]["mult"]["speed"].AsFloat);
		Assert.False(play["add"].AsObject.ContainsKey("speed"));
	}

	[Fact]
	public void TraitInvokeInvokesNothingForAnAthleteWithoutActiveTraits()
	{
		// With actTrait removed, the invoke list is stored empty and the action finishes, so the
		// FSM stops running.
		Traits()["athlete"].Remove("actTrait");
		var invoke = new FB2_TraitInvoke();
		invoke.Reset();
		invoke.playJs = "/JS/play";
		invoke.storeInvokeTraitArrayJs = "/DB/result";
		fsm.Fsm.EnterState(invoke);

		Assert.Equal("[]", CDTables.rootJson["result"]["invoke"].ToString());
		Assert.False(fsm.Fsm.IsRunning);
	}

	[Fact]
	public void TraitTermsListSplitsSignedTraitsByTheirTerms()
	{
		// Power's terms hold at level 3 and speed's need level 10, so they fall into enable and
		// disable. Neither list holds rain or night, and night is also on the exclude list read
		// from athlete/got.
		Traits();
		var list = new FB2_TraitTermsList();
		list.Reset();
		list.playJs = "/JS/play";
		list.excludeArrayJs = "/JS/play/athlete/got";
		list.storeEnableArrayJs = "/DB/result/enable";
		list.storeDisableArrayJs = "/DB/result/disable";
		fsm.Fsm.EnterState(list);

		Assert.Equal("[\"power\"]", CDTables.rootJson["result"]["enable"].ToString());
		Assert.Equal("[\"speed\"]", CDTables.rootJson["result"]["disable"].ToString());
	}

	[Fact]
	public void WaitRoomStateLeavesOnlyWhenThePeerLeaves()
	{
		var action = new FB2WaitRoomState();
		action.Reset();
		action.peerLeft = new FsmEvent("peerLeft");

		// One simulated second with no peer gone must send nothing. Setting peer-left then sends
		// peerLeft at once, without a tick, and clears leftPeer. The flag is set back to false
		// afterwards because DMGooglePlay.instance is shared.
		fsm.Fsm.EnterState(action);
		StandInLoop.Run(1f);
		Assert.Empty(fsm.Fsm.SentEvents);

		DMGooglePlay.instance.setPeerLeftForTest(true);
		Assert.Equal(new[] { "peerLeft" }, fsm.Fsm.SentEvents);
		Assert.Null(DMGooglePlay.instance.leftPeer);
		DMGooglePlay.instance.setPeerLeftForTest(false);
	}
}
