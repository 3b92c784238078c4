/*
 * Checks the package dungeons on a started game: entry by free or paid counts, page-by-page
 * progress as each enemy gate falls, relic rewards and their result popup, and unlocking a dungeon
 * with dungeonOpenComplete. selectDungeonInfo.name chooses the dungeon the enter actions use.
 * animal reads that dungeon's saved progress in the user table.
 */
using System.Reflection;
using DMSimpleJSON;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static gameMgrStageTests;

// The package (cartoon) dungeons, page by page, their popups and the dungeon book.
public class packageDungeonTests
{
	static JSONNode animal { get { return user["cartoonNormalDungeon"]["animalDungeon"]; } }

	[Fact]
	public void EachFallenGateTurnsThePageWithItsRewardAndTheLastPageOpensHardMode()
	{
		gameMgr game = startGame();
		CDTables.rootJson["selectDungeonInfo"]["name"] = "animalDungeon";
		int pages = CDTables.rootJson["packageDungeon1"]["stageDataArray"].Count;
		// Starting two pages from the end leaves two gates to break.
		animal["currentPage"].AsInt = pages - 2;
		// Hard mode is refused while the last page is not yet cleared, and formerBtnLock stays
		// inactive.
		Assert.Equal(new[] { "dungeonEnterFail" }, enter(new packageDungeonOneFreeEnter { freeEnter = true, hardMode = true }));
		Assert.False(game.formerBtnLock.activeSelf);
		Assert.Empty(enter(new packageDungeonOneFreeEnter { freeEnter = true, hardMode = false }));
		StandInLoop.Run(3f);
		Assert.Contains("boss1000", names(game.monsterPool));

		// Setting the gate's hp to zero breaks it. After 3 s the page turns, paying 20 mileage and
		// 1 soulStone, and the next page brings a gargoyle.
		game.enemyPotalObj._hp.setZero();
		StandInLoop.Run(3f);
		Assert.Equal(pages - 1, animal["currentPage"].AsInt);
		Assert.Equal(20, user["mileage"].AsInt);
		Assert.Equal(1, user["soulStone"].AsInt);
		Assert.Contains("gargoyle", names(game.monsterPool));

		// Breaking the last gate ends the dungeon. bestPage becomes the page count, 25 jungsu and
		// a second soulStone are paid, and one relic is taken.
		game.enemyPotalObj._hp.setZero();
		StandInLoop.Run(3f);
		Assert.False(game.isDungeon);
		Assert.Equal(pages, animal["bestPage"].AsInt);
		Assert.Equal(25, user["jungsu"].AsInt);
		Assert.Equal(2, user["soulStone"].AsInt);
		Assert.Single(dungeonManager.instance.takeRelicList);
		enter(new packageDungeonResultPopup());
		Assert.True(GameObject.Find("/packageDungeonResultPopup/panel/middleBg/pay/0").activeSelf);

		// With the last page cleared, hard mode opens and counts one hard entry.
		Assert.Empty(enter(new packageDungeonOneFreeEnter { freeEnter = true, hardMode = true }));
		Assert.Equal(1, animal["hardCurrentEnterCount"].AsInt);
	}

	// chance that always rolls its lowest
	class lowestRoll : System.Random
	{
		public override int Next(int minValue, int maxValue) { return minValue; }
	}

	[Fact]
	public void TheLowestRelicRollGivesARelicOfATierWithAChance()
	{
		startGame();
		CDTables.rootJson["selectDungeonInfo"]["name"] = "animalDungeon";
		animal["currentPage"].AsInt = CDTables.rootJson["packageDungeon1"]["stageDataArray"].Count - 1;
		enter(new packageDungeonOneFreeEnter { freeEnter = true, hardMode = false });
		StandInLoop.Run(3f);

		// Swaps UnityEngine.Random's private generator for lowestRoll for the clear and puts it
		// back in finally, so later tests keep their random rolls. With each Next(min, max)
		// returning min, the relic taken is 12.
		FieldInfo rng = typeof(UnityEngine.Random).GetField("rng", BindingFlags.NonPublic | BindingFlags.Static);
		object chance = rng.GetValue(null);
		rng.SetValue(null, new lowestRoll());
		try { dungeonManager.instance.packageDungeonNextStageClear(); }
		finally { rng.SetValue(null, chance); }
		Assert.Equal(new[] { 12 }, dungeonManager.instance.takeRelicList);
	}

	[Fact]
	public void AUsedFreeEntryIsRefusedUntilTheBookAndThePopupThenOffersTheNextFreeEntryOrThePrice()
	{
		startGame();
		CDTables.rootJson["selectDungeonInfo"]["name"] = "religiousBodyDungeon";
		JSONNode dungeon = user["cartoonNormalDungeon"]["religiousBodyDungeon"];
		dungeon["currentEnterCount"].AsInt = 1;
		// With one entry already used, the free entry is refused.
		Assert.Equal(new[] { "dungeonEnterFail" }, enter(new packageDungeonOneFreeEnter { freeEnter = true, hardMode = false }));

		// dungeonOpenComplete sets thisPackageBuy and gives fellow boss1001.
		enter(new dungeonOpenComplete { jsSelectObj = "religiousBodyDungeon" });
		Assert.True(dungeon["thisPackageBuy"].AsBool);
		Assert.NotNull(gameMgr.instance.getMyFellowObj("boss1001"));

		// With two hard entries used, the popup shows the normal free button with its count, hides
		// the hard free button and shows the hard price of 20.
		dungeon["hardCurrentEnterCount"].AsInt = 2;
		GameObject popup = GameObject.Find("/openDungeonPopup");
		var init = new openDungeonPopupInitialize();
		init.Reset();
		enter(init);
		Assert.True(popup.transform.FindChild("freeBtn").gameObject.activeSelf);
		Assert.Equal("무료 1/2", label("/openDungeonPopup/freeBtn/enterText"));
		Assert.False(popup.transform.FindChild("hardFreeBtn").gameObject.activeSelf);
		Assert.True(popup.transform.FindChild("hardBtn").gameObject.activeSelf);
		Assert.Equal("20", popup.transform.FindChild("hardBtn/value").GetComponent<UILabel>().text);

		// Switching to the hard tab and back must leave the normal tab's reward icon 5 shown.
		EventDelegate.Execute(popup.transform.FindChild("hardTabBtn").GetComponent<UIButton>().onClick);
		EventDelegate.Execute(popup.transform.FindChild("normalTabBtn").GetComponent<UIButton>().onClick);
		Assert.True(popup.transform.FindChild("infoPanel/payBg/rewardIcon5").gameObject.activeSelf);
	}

	[Fact]
	public void TheResultPopupShowsTheMainRelicAndOneOtherWithTheirCounts()
	{
		startGame();
		Transform pay = GameObject.Find("/packageDungeonResultPopup/panel/middleBg/pay").transform;
		// Two of relic 0 fill only the main slot, so slot 1 stays hidden.
		dungeonManager.instance.takeRelicList.AddRange(new[] { 0, 0 });
		enter(new packageDungeonResultPopup());
		Assert.False(pay.FindChild("1").gameObject.activeSelf);

		// Adding relics 2 and 3 fills slot 1 with relic 2's icon and a +1 count.
		dungeonManager.instance.takeRelicList.AddRange(new[] { 2, 3 });
		enter(new packageDungeonResultPopup());
		Assert.EndsWith("+1", pay.FindChild("1/label").GetComponent<UILabel>().text);
		Assert.Equal(CDTables.rootJson["relicInfo"]["relicArray"][2]["icon"].Value, pay.FindChild("1/icon").GetComponent<UISprite>().spriteName);
	}
}
