/*
 * Exercises the fellow actions on a started game: buy, shop renewal, level up, grade up, change
 * grade, book, sell and combat. Each action runs through enter, so it gets a throwaway FSM and one
 * frame passes. selectFellow and gradeUp replay the panel's clicks. selectFellow puts a copy of
 * the fellow's table entry at /DB/selectCharacterInfo, which the later actions read through
 * jsSelectObj. So selectFellow must run before gradeUp or before any action that uses that path.
 */
using DMSimpleJSON;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static gameMgrStageTests;

// Fellows through their actions on the started game.
public class fellowTests
{
	// What the fellow panel's FSM does on a click: the fellow's table entry with its prefab as /DB/selectCharacterInfo, the info popup opened.
	static void selectFellow(string prefab)
	{
		// Parsing the serialized entry gives a separate node, so adding prefab below leaves the
		// shared fellow list as it was.
		JSONNode info = JSON.Parse(CDTables.rootJson["baseStateFellowList"]["arrayFellow"][prefab].ToString());
		info["prefab"] = prefab;
		CDTables.rootJson["selectCharacterInfo"] = info;
		GameObject.Find("/fellowInfoPopup");
		var update = reset(new fellowInfoPopupUpdate());
		update.jsSelectObj = "/DB/selectCharacterInfo";
		enter(update);
	}

	static void gradeUp()
	{
		var gradeUp = reset(new fellowGradeUpBtn());
		gradeUp.jsSelectObj = "/DB/selectCharacterInfo";
		enter(gradeUp);
		var popup = reset(new fellowUpgradeInitilize());
		popup.jsSelectObj = "/DB/selectCharacterInfo";
		enter(popup);
		// Presses OK on the upgrade popup by running its onClick delegates, then lets one frame at
		// 1/30 s pass.
		EventDelegate.Execute(GameObject.Find("/fellowUpGradePopup/okBtn").GetComponent<UIButton>().onClick);
		StandInLoop.Tick(1f / 30);
	}

	[Fact]
	public void CharacterBuyAddsTheFellowThenUpgradesItAndIsRefusedWithoutTheCash()
	{
		startGame();
		GameObject shopItem = GameObject.Find("/fellowShopPopup/panel/scroll/0");
		// Makes the first shop slot show boss2, so every buy below is for a known fellow.
		shopItem.transform.FindChild("fellowIcon").GetComponent<UISprite>().spriteName = "boss2";
		// Four buys at 30 cash each, starting from 100: three are paid, leaving 10, and the fourth
		// is refused for lack of cash. The paid buys add the fellow once and raise its
		// upgradeValue to 2.
		for (int i = 0; i < 4; i++)
		{
			var buy = reset(new characterBuy());
			buy.jsSelectObj = shopItem;
			buy.jsRandom = false;
			buy.jsFreeRandom = false;
			enter(buy);
		}

		Assert.Equal(1, user["fellowInfo"]["fellowList"].Count);
		Assert.Equal(2, gameMgr.instance.getMyFellowObj("boss2").upgradeValue);
		Assert.Equal(100 - 3 * 30, user["cash"].AsInt);
		Assert.Equal(1, user["fellowBook"].Count);

		// With upgradeValue at 10 and the cash back to 100, the buy is refused and nothing is
		// charged.
		user["fellowInfo"]["fellowList"][0]["upgradeValue"].AsInt = 10;
		user["cash"].AsInt = 100;
		var maxed = reset(new characterBuy());
		maxed.jsSelectObj = shopItem;
		maxed.jsRandom = false;
		maxed.jsFreeRandom = false;
		enter(maxed);
		Assert.Equal(100, user["cash"].AsInt);
	}

	[Fact]
	public void TheShopListIsRenewedWhenItsTwentyMinutesAreOver()
	{
		startGame();
		// Entering the shop draws six fellows and sets shopUpdateEndTime 1200 seconds ahead of
		// LOCAL_SECOND. The range allows for the seconds the setup takes.
		enter(new fellowShopInitialize());
		JSONNode fellowInfo = user["fellowInfo"];
		int endTime = fellowInfo["shopUpdateEndTime"].AsInt;
		Assert.Equal(6, fellowInfo["fellowShopList"].Count);
		Assert.InRange(endTime - gameMgr.instance.LOCAL_SECOND, 1198, 1200);
		// Marks a slot as bought, so the renewal below can be seen clearing it.
		fellowInfo["fellowShopList"][0]["buy"].AsBool = true;

		// At 1190 s the old list is still there. Fifteen more seconds pass its end, and the new
		// end time lies about 1200 s after the old one.
		StandInLoop.Run(1190f);
		Assert.True(fellowInfo["fellowShopList"][0]["buy"].AsBool);
		StandInLoop.Run(15f);
		Assert.InRange(fellowInfo["shopUpdateEndTime"].AsInt - endTime, 1199, 1202);
		Assert.False(fellowInfo["fellowShopList"][0]["buy"].AsBool);
		Assert.Equal(6, fellowInfo["fellowShopList"].Count);
	}

	[Fact]
	public void LevelUpSpendsMapaeAndIsRefusedWithoutIt()
	{
		startGame();
		gameMgr.instance.addTakeFellow("boss4");
		user["mapae"].AsInt = 150;
		var levelUp = reset(new fellowLevelUpBtn());
		// Here jsSelectObj is an index into fellowList, not a JSON path.
		levelUp.jsSelectObj = "0";

		// From 150 mapae the first level-up pays 100 and sends no event. The second, with only 50
		// left, is refused with the event below.
		Assert.Empty(enter(levelUp));
		Assert.Equal(new[] { "레벨업떼기" }, enter(levelUp));
		Assert.Equal(1, user["fellowInfo"]["fellowList"][0]["level"].AsInt);
		Assert.Equal(50, user["mapae"].AsInt);

		// At level 49 the level-up is refused even with plenty of mapae, and nothing is spent.
		user["fellowInfo"]["fellowList"][0]["level"].AsInt = 49;
		user["mapae"].AsInt = 10000;
		Assert.Equal(new[] { "레벨업떼기" }, enter(levelUp));
		Assert.Equal(10000, user["mapae"].AsInt);
	}

	[Fact]
	public void GradeUpWaitsForTheMaxLevelThenRaisesTheGradeForMileage()
	{
		startGame();
		gameMgr.instance.addTakeFellow("boss4");
		user["mileage"].AsInt = 100;
		// Below level 49 the grade-up leaves the grade at 2 and the mileage at 100.
		selectFellow("boss4");
		gradeUp();
		Assert.Equal(2, gameMgr.instance.getMyFellowObj("boss4").grade);
		Assert.Equal(100, user["mileage"].AsInt);

		// At level 49 the grade-up costs 30 mileage (100 to 70), raises the grade to 3 and sets
		// the level back to 0. The panel's name label is then redrawn with the color code shown.
		user["fellowInfo"]["fellowList"][0]["level"].AsInt = 49;
		selectFellow("boss4");
		gradeUp();
		FellowObj fellow = gameMgr.instance.getMyFellowObj("boss4");
		Assert.Equal(3, fellow.grade);
		Assert.Equal(0, fellow.level);
		Assert.Equal(70, user["mileage"].AsInt);
		Assert.Equal("[00C0FF]A 늑대 전사", label("/root/UI Root/uiCamera/main/ui/fellowPanel/scroll/0/fellowInfo/name"));
	}

	[Fact]
	public void ChangeGradeOfTheOnlyFellowOfItsGradeIsRefusedWithoutCharge()
	{
		startGame();
		// boss36 is the only fellow owned. Changing its grade is refused, so the mileage stays
		// 1000 and the grade stays 4.
		gameMgr.instance.addTakeFellow("boss36");
		user["fellowInfo"]["fellowList"][0]["level"].AsInt = 49;
		user["mileage"].AsInt = 1000;
		selectFellow("boss36");
		var change = reset(new fellowChangeGradeUpBtn());
		change.jsSelectObj = "/DB/selectCharacterInfo";
		enter(change);
		EventDelegate.Execute(GameObject.Find("/fellowUpGradePopup/okBtn").GetComponent<UIButton>().onClick);
		StandInLoop.Tick(1f / 30);

		Assert.Equal(1000, user["mileage"].AsInt);
		Assert.Equal(4, gameMgr.instance.getMyFellowObj("boss36").grade);
	}

	[Fact]
	public void TheFellowBookPlacesItsIconsAlikeEachTimeItOpens()
	{
		startGame();
		var book = reset(new fellowBookInitalize());
		enter(book);
		Transform icon = GameObject.Find("fellowBookPopup/scrollView").transform.FindChild("boss2");
		// The second entry must leave boss2's icon where the first layout put it.
		Vector3 first = icon.localPosition;
		enter(book);
		Assert.Equal(first, icon.localPosition);
	}

	[Fact]
	public void SoldFellowLeavesTheListForItsMileage()
	{
		startGame();
		gameMgr.instance.addTakeFellow("boss4");
		gameMgr.instance.addTakeFellow("boss2");
		user["fellowInfo"]["fellowList"][0]["level"].AsInt = 49;
		selectFellow("boss4");
		var sell = reset(new fellowSellBtn());
		sell.jsSelectObj = "/DB/selectCharacterInfo";
		enter(sell);
		// The sale happens only after OK on the notice popup, which is pressed here by running its
		// onClick delegates.
		EventDelegate.Execute(GameObject.Find("noticePopup").transform.FindChild("okBtn").GetComponent<UIButton>().onClick);
		StandInLoop.Tick(1f / 30);

		// boss4 is gone, mileage ends at 3, and the panel count shows the one fellow left, boss2.
		Assert.Equal(3, user["mileage"].AsInt);
		Assert.Null(gameMgr.instance.findMyFellowInfo("boss4"));
		Assert.Equal("1/10", label("/root/UI Root/uiCamera/main/ui/fellowPanel/countLabel"));
	}

	[Fact]
	public void OnlyFiveFellowsGoToBattle()
	{
		startGame();
		// Six fellows are owned and combat is pressed on each row. The first five are set to
		// combat 1 and the sixth stays 0.
		foreach (string prefab in new[] { "boss2", "boss3", "boss4", "boss5", "boss17", "boss34" })
			gameMgr.instance.addTakeFellow(prefab);
		enter(new fellowInitialize());
		for (int i = 0; i < 6; i++)
		{
			var combat = reset(new fellowCombatBtn());
			combat.jsSelectObj = i.ToString();
			combat.runBtnPath = "/root/UI Root/uiCamera/main/ui/fellowPanel/scroll";
			enter(combat);
		}

		JSONArray fellowList = user["fellowInfo"]["fellowList"].AsArray;
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 0 }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(fellowList.Childs, f => f["combat"].AsInt)));
		Assert.Equal("13_upgrade_normal_05", GameObject.Find("/root/UI Root/uiCamera/main/ui/fellowPanel/scroll/4/fellowInfo/runbtn").GetComponent<UIButton>().normalSprite);
	}
}
