/*
 * Checks the currency actions and gameMgr's time strings without starting the game. The
 * constructor, which xUnit runs before each test, points CARTOON_DUNGEON_DATA at a new folder,
 * loads the tables and adds a disabled gameMgr. Run enters an action in its own FSM, runs the loop
 * for one second and returns the events sent. Each currency test pays once and is then refused,
 * with the balance unchanged.
 */
using System;
using System.IO;
using DMSimpleJSON;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class gameMgrTests
{
	readonly gameMgr gm;

	static JSONNode user { get { return CDTables.rootJson["tables"]["user"]; } }

	public gameMgrTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		CDTables.instance.GetData("tables");
		gm = new GameObject("gameMgr").AddComponent<gameMgr>();
		// Disabled, so gameMgr gets no updates of its own while the actions are tested.
		gm.enabled = false;
	}

	static string[] Run(FsmStateAction action)
	{
		var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
		fsm.Fsm.EnterState(action);
		StandInLoop.Run(1f);
		return fsm.Fsm.SentEvents.ToArray();
	}

	[Fact]
	public void CashCalculationPaysWhenEnoughAndKeepsTheBalanceWhenShort()
	{
		user["cash"].AsInt = 100;
		// The action's path /DB/price reads rootJson["price"].
		CDTables.rootJson["price"].AsInt = 60;
		var pay = new CDcashCalculation { useCashStr = "/DB/price", cashSuccessEvent = new FsmEvent("paid"), cashFailEvent = new FsmEvent("short") };

		// 100 - 60 leaves 40, which is less than 60, so the second payment fails.
		Assert.Equal(new[] { "paid" }, Run(pay));
		Assert.Equal(40, user["cash"].AsInt);
		Assert.Equal(new[] { "short" }, Run(pay));
		Assert.Equal(40, user["cash"].AsInt);
	}

	[Fact]
	public void GoldCalculationComparesBigNumbers()
	{
		// These 22-digit values are beyond the range of long (about 9.2e18), so they are paid as
		// big numbers. 5e21 - 3e21 leaves 2e21, which is less than 3e21, so the second payment
		// fails.
		user["gold"] = "5000000000000000000000";
		CDTables.rootJson["price"] = "3000000000000000000000";
		var pay = new CDgoldCalculation { useGoldStr = "/DB/price", goldSuccessEvent = new FsmEvent("paid"), goldFailEvent = new FsmEvent("short") };

		Assert.Equal(new[] { "paid" }, Run(pay));
		Assert.Equal("2000000000000000000000", user["gold"].Value);
		Assert.Equal(new[] { "short" }, Run(pay));
		Assert.Equal("2000000000000000000000", user["gold"].Value);
	}

	[Fact]
	public void MileageCalculationSpendsMileageNotGold()
	{
		user["mileage"].AsLong = 50;
		CDTables.rootJson["price"].AsInt = 30;
		string gold = user["gold"].Value;
		var pay = new CDmileageCalculation { useMileageStr = "/DB/price", mileageSuccessEvent = new FsmEvent("paid"), mileageFailEvent = new FsmEvent("short") };

		Assert.Equal(new[] { "paid" }, Run(pay));
		Assert.Equal(20, user["mileage"].AsInt);
		Assert.Equal(gold, user["gold"].Value);
		Assert.Equal(new[] { "short" }, Run(pay));
		Assert.Equal(20, user["mileage"].AsInt);
	}

	[Fact]
	public void TimeStringsShowMinutesHoursAndDays()
	{
		// getStringTime2 gives mm:ss and shows negatives as 00:00. getStringTime3 gives h:mm:ss,
		// letting hours pass 24. getStringTime4 turns whole days into a count, so 90061 s is 1
		// day, 1 h, 1 min and 1 s.
		Assert.Equal("01:30", gm.getStringTime2(90));
		Assert.Equal("00:00", gm.getStringTime2(-3));
		Assert.Equal("0:20:00", gm.getStringTime3(1200));
		Assert.Equal("25:00:00", gm.getStringTime3(90000));
		Assert.Equal("0:59:59", gm.getStringTime4(3599));
		Assert.Equal("1" + stringMgr.instance.getJsonToStringData("day") + " 1:01:01", gm.getStringTime4(90061));
	}
}
