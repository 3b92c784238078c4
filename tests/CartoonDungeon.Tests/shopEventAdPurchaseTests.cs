/*
 * Checks the smuggler shop, the connect and event rewards, fixed charge, video ad booster and
 * package purchase on a fresh save. The constructor starts the program again with a new data
 * directory for each test. Run enters each action on a new PlayMakerFSM's state, and user reads
 * the save's user table.
 */
using System;
using System.IO;
using DMSimpleJSON;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// The shops, rewards, events, video ads and purchases through their actions as an FSM state runs them, on a new player's save.
public class shopEventAdPurchaseTests
{
	/// <summary>
	/// A new directory per test means no save from another test is loaded; the program runs with
	/// empty input and its output discarded.
	/// </summary>
	public shopEventAdPurchaseTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		Program.Run(new StringReader(""), TextWriter.Null);
	}

	static JSONNode user { get { return CDTables.rootJson["tables"]["user"]; } }

	static Fsm Run(FsmStateAction action)
	{
		Fsm fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>().Fsm;
		fsm.EnterState(action);
		return fsm;
	}

	[Fact]
	public void SmugglerShopSellsForTokensOnlyWhenTheyAreEnough()
	{
		// Builds the shop list, then picks the first item whose type is 2.
		gameMgr.instance.setSmugglerShopUpdate(0);
		JSONArray shopList = user["history"]["smugglerShop"]["smugglerShopList"].AsArray;
		int index = 0;
		while (shopList[index]["type"].AsInt != 2)
			index++;
		GameObject shopItem = GameObject.Find("/smugglerShopPopup/panel/scroll/" + index);
		var payType = (globalGameData.payType)shopList[index]["payType"].AsInt;
		// Notes the balance of whatever currency the item pays, to check the gain later.
		long before = user[payType.ToString()].AsLong;

		// With the starting mapae the item is not bought.
		Run(new smugglerShopBuy { jsSelectObj = shopItem, jsSelectObjName = index.ToString() });
		Assert.False(shopList[index]["buy"].AsBool);

		user["mapae"].AsInt = 1000;
		Run(new smugglerShopBuy { jsSelectObj = shopItem, jsSelectObjName = index.ToString() });
		Assert.True(shopList[index]["buy"].AsBool);
		// With 1000 mapae it is bought: mapae drops by buyValue and the paid currency rises by
		// payValue.
		Assert.Equal(1000 - shopList[index]["buyValue"].AsInt, user["mapae"].AsInt);
		Assert.Equal(before + shopList[index]["payValue"].AsInt, user[payType.ToString()].AsLong);
	}

	[Fact]
	public void SmugglerShopDoesNotSellAFellowAlreadyAtItsMaxUpgrade()
	{
		gameMgr.instance.setSmugglerShopUpdate(0);
		JSONArray shopList = user["history"]["smugglerShop"]["smugglerShopList"].AsArray;
		int index = 0;
		while (shopList[index]["type"].AsInt != 0)
			index++;
		// The fellow this item sells is owned, with its upgrade value set to 10.
		gameMgr.instance.addTakeFellow(shopList[index]["prefab"].Value);
		user["fellowInfo"]["fellowList"][0]["upgradeValue"].AsInt = 10;
		user["mapae"].AsInt = 1000;

		Run(new smugglerShopBuy { jsSelectObj = GameObject.Find("/smugglerShopPopup/panel/scroll/" + index), jsSelectObjName = index.ToString() });
		// Nothing is bought and the 1000 mapae stay.
		Assert.False(shopList[index]["buy"].AsBool);
		Assert.Equal(1000, user["mapae"].AsInt);
	}

	[Fact]
	public void ConnectRewardIsGivenOnceADay()
	{
		Run(new connectRewardBtn());
		Run(new connectRewardBtn());

		// Two presses on one day give 10 cash once: 100 to 110, with one day counted.
		Assert.Equal(110, user["cash"].AsInt);
		Assert.Equal(1, user["dayConnect"].AsInt);

		// Moves the day back, saves and restarts the program so the next press falls on a new day.
		user["history"]["dayInitDay"].AsInt -= 1;
		fileMgr.instance.fileSave();
		StandInLoop.Reset();
		Program.Run(new StringReader(""), TextWriter.Null);
		Run(new connectRewardBtn());
		// The second day's reward is 5 soul stones.
		Assert.Equal(5, user["soulStone"].AsInt);
	}

	[Fact]
	public void EventMissionRewardIsGivenOnceAndOnlyWhenTheMissionIsDone()
	{
		GameObject.Find("/eventPopup");
		Run(new eventPopupInitialize());
		GameObject button = GameObject.Find("/eventPopup/step0/mission0/0");

		Run(new eventPopStep0RewardBtn { selectObj = button });
		// Before the mission is done the button gives nothing and cash stays 100.
		Assert.Equal(100, user["cash"].AsInt);

		// Adding a level 10 boss4 fellow completes the mission.
		user["fellowInfo"]["fellowList"].Add(JSON.Parse("{\"prefab\":\"boss4\",\"level\":10}"));
		Run(new eventPopStep0RewardBtn { selectObj = button });
		Run(new eventPopStep0RewardBtn { selectObj = button });
		// Two presses give the 30 cash reward once: 100 to 130.
		Assert.Equal(130, user["cash"].AsInt);
	}

	[Fact]
	public void EventCashGoalCountsCashSpentDuringItsStep()
	{
		user["cash"].AsInt = 400;
		// This 100 is spent before step 4 is current, so it must not count toward the goal.
		gameMgr.instance.payment(globalGameData.payType.cash, 100);
		eventMgr.instance.currentEventStep = eventMgr.EEVENTSTEP.eventStep4;
		GameObject.Find("/eventPopup");
		Run(new eventPopupInitialize());
		GameObject button = GameObject.Find("/eventPopup/step3/reward0/0");

		gameMgr.instance.payment(globalGameData.payType.cash, 200);
		// 200 spent in the step is not enough: 400 - 100 - 200 = 100 cash and no reward.
		Run(new eventPopStep3RewardBtn { selectObj = button });
		Assert.Equal(100, user["cash"].AsInt);

		gameMgr.instance.payment(globalGameData.payType.cash, 100);
		Run(new eventPopStep3RewardBtn { selectObj = button });
		Run(new eventPopStep3RewardBtn { selectObj = button });
		// 300 spent meets the goal; the reward of 100 comes once, taking 0 back to 100 over two
		// presses.
		Assert.Equal(100, user["cash"].AsInt);
	}

	[Fact]
	public void FreeFixedChargeGivesTheDayCashOncePerDay()
	{
		GameObject bg1 = GameObject.Find("/fixedChargePopup/panelPackage/bg1");
		Run(new fixedChargeInitialize());
		UICamera.Notify(bg1.transform.FindChild("buyBtn").gameObject, "OnClick", null);
		Run(new fixedChargeInitialize());
		UICamera.Notify(bg1.transform.FindChild("rewardBtn").gameObject, "OnClick", null);
		StandInLoop.Run(2f);
		UICamera.Notify(bg1.transform.FindChild("rewardBtn").gameObject, "OnClick", null);

		// Of the three clicks, the day cash of 10 is paid once (100 to 110), and then the button
		// shows the remaining time.
		Assert.Equal(110, user["cash"].AsInt);
		Assert.True(bg1.transform.FindChild("remainTimeBtn").gameObject.activeSelf);
	}

	[Fact]
	public void WatchedVideoAdTurnsTheRewardBoosterOn()
	{
		Run(new nowCfView());
		StandInLoop.Run(0.1f);

		Assert.Equal(globalGameData.cfBufValue, gameMgr.instance.gameCfBuf);
		// After the ad the booster value is set and the time scale is back at 1.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void PackagePurchaseGrantsNothingWhenTheStoreAnswersUnpaid()
	{
		gameMgr.instance.loadIapPackagePopupPrefab(1);
		Run(new packagePopupInitialize());
		UICamera.Notify(GameObject.Find("/packagePopup/buyBtn"), "OnClick", null);
		StandInLoop.Run(0.5f);

		// An unpaid store answer leaves cash, the package count and the fellow list unchanged, and
		// keeps the popup open.
		Assert.Equal(100, user["cash"].AsInt);
		Assert.Equal(0, user["iapBuy"]["package1"].AsInt);
		Assert.Equal(0, user["fellowInfo"]["fellowList"].Count);
		Assert.NotNull(GameObject.Find("packagePopup"));
	}
}
