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

	public JsonActionsTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
	}

	[Fact]
	public void SortJsOrdersAScratchArrayByKey()
	{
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
}
