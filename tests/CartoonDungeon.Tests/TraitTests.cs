using System;
using System.IO;
using DMSimpleJSON;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class TraitTests
{
	PlayMakerFSM fsm;
	JSONClass play;

	public TraitTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		CDTables.instance.GetData("tables");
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
		fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
		play = JSON.Parse(@"{ ""athlete"": { ""actTrait"": [""power"", ""speed"", ""rain"", ""night""],
			""card"": { ""position"": ""pitcher"", ""lv"": 3 }, ""got"": [""night""] }, ""weather"": ""sunny"" }").AsObject;
		JsonPlaymaker.SetJsonFromKey(fsm.Fsm, "/JS/play", play);
	}

	[Fact]
	public void TraitInvokeAppliesTheTraitsWhoseChecksHoldAndTheFailuresOfThoseWhoseInvokeFails()
	{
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
	public void TraitTermsListSplitsSignedTraitsByTheirTerms()
	{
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
}
