using System;
using System.IO;
using DMSimpleJSON;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// Jobs 14-24 through their actions as an FSM state runs them, on a new player's save.
public class gameMgrPart3Tests
{
	public gameMgrPart3Tests()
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
	public void CharacterBuyAddsTheFellowThenUpgradesItAndChargesEachTime()
	{
		GameObject shopItem = GameObject.Find("/fellowShopPopup/panel/scroll/0");
		shopItem.transform.FindChild("fellowIcon").GetComponent<UISprite>().spriteName = "boss2";
		for (int i = 0; i < 2; i++)
		{
			var buy = new characterBuy();
			buy.Reset();
			buy.jsSelectObj = shopItem;
			buy.jsRandom = false;
			buy.jsFreeRandom = false;
			Run(buy);
		}

		JSONNode fellow = gameMgr.instance.findMyFellowInfo("boss2");
		Assert.Equal(1, user["fellowInfo"]["fellowList"].Count);
		Assert.Equal(1, fellow["upgradeValue"].AsInt);
		Assert.Equal(100 - 2 * 30, user["cash"].AsInt);
		Assert.Equal(1, gameMgr.instance.getMyFellowObj("boss2").upgradeValue);
	}

	[Fact]
	public void RelicLevelUpgradeRaisesTheLevelAndStopsAtMaxLevel()
	{
		gameMgr.instance.relicAddAndLevelup(0);
		user["relic"]["0"]["lv"].AsInt = 9;
		user["gold"] = "5000";
		Fsm[] runs = new Fsm[2];
		for (int i = 0; i < 2; i++)
		{
			var upgrade = new relicLevelUpgrade();
			upgrade.Reset();
			upgrade.selectObjName = "0";
			runs[i] = Run(upgrade);
		}

		Assert.Equal(10, user["relic"]["0"]["lv"].AsInt);
		Assert.Equal("4500", user["gold"].Value);
		Assert.Empty(runs[0].SentEvents);
		Assert.Equal(new[] { "떼기" }, runs[1].SentEvents);
	}

	[Fact]
	public void CostumeIsBoughtOnlyWithTheCashThenWorn()
	{
		GameObject costume = GameObject.Find("/root/UI Root/uiCamera/main/ui/heroPanel/costumePanel/scroll/animalDungeon");
		var buy = new costumeBuyBtn { selectObj = costume };
		Run(buy);
		Assert.False(user["cartoonNormalDungeon"]["animalDungeon"]["costumeBuy"].AsBool);

		user["cash"].AsInt = 500;
		Run(new costumeBuyBtn { selectObj = costume });
		Run(new costumeApplyBtn { selectObj = costume });

		Assert.True(user["cartoonNormalDungeon"]["animalDungeon"]["costumeBuy"].AsBool);
		Assert.Equal(200, user["cash"].AsInt);
		Assert.True(gameMgr.instance.checkBouCostum(100));
	}

	[Fact]
	public void SmugglerShopSellsForTokensOnlyWhenTheyAreEnough()
	{
		gameMgr.instance.setSmugglerShopUpdate(0);
		JSONArray shopList = user["history"]["smugglerShop"]["smugglerShopList"].AsArray;
		int index = 0;
		while (shopList[index]["type"].AsInt != 2)
			index++;
		GameObject shopItem = GameObject.Find("/smugglerShopPopup/panel/scroll/" + index);
		var payType = (globalGameData.payType)shopList[index]["payType"].AsInt;
		long before = user[payType.ToString()].AsLong;

		Run(new smugglerShopBuy { jsSelectObj = shopItem, jsSelectObjName = index.ToString() });
		Assert.False(shopList[index]["buy"].AsBool);

		user["mapae"].AsInt = 1000;
		Run(new smugglerShopBuy { jsSelectObj = shopItem, jsSelectObjName = index.ToString() });
		Assert.True(shopList[index]["buy"].AsBool);
		Assert.Equal(1000 - shopList[index]["buyValue"].AsInt, user["mapae"].AsInt);
		Assert.Equal(before + shopList[index]["payValue"].AsInt, user[payType.ToString()].AsLong);
	}

	[Fact]
	public void ConnectRewardIsGivenOnceThenWaitsForTheNextDay()
	{
		Run(new connectRewardBtn());
		Run(new connectRewardBtn());

		Assert.Equal(110, user["cash"].AsInt);
		Assert.Equal(1, user["dayConnect"].AsInt);
		Assert.True(user["dayConnectCoolTime"].AsInt > 0);
	}

	[Fact]
	public void WatchedVideoAdTurnsTheRewardBoosterOn()
	{
		Run(new nowCfView());
		StandInLoop.Run(0.1f);

		Assert.Equal(globalGameData.cfBufValue, gameMgr.instance.gameCfBuf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void FixedChargePurchaseGrantsNothingWhenTheStoreAnswersUnpaid()
	{
		GameObject buyBtn = GameObject.Find("/fixedChargePopup/panelPackage/bg2/buyBtn");
		Run(new fixedChargeInitialize());
		StandInLoop.Run(0.5f);
		EventDelegate.Execute(buyBtn.GetComponent<UIButton>().onClick);
		StandInLoop.Run(0.5f);

		Assert.Equal(100, user["cash"].AsInt);
		Assert.Equal(0, user["history"]["iapFixedChargeDayTime"].AsInt);
	}
}
