/*
 * Checks both stone dungeons, breakthrough (type 0) and defence (type 1): what each fallen gate or
 * wave pays, entry cost, the result popups, and summoning, upgrading and slotting stones with soul
 * stones. Entries go through dungeonEnter with a selectObj named for the dungeon, and the loop is
 * run so each run finishes.
 */
using System.Linq;
using DMSimpleJSON;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static gameMgrStageTests;

// The stone dungeons (breakthrough and defence), their result popups and the stones.
public class stoneDungeonTests
{
	[Fact]
	public void EachFallenGatePaysItsRewardUntilTheHeroFallsAndTheResultPopupShowsTheRun()
	{
		gameMgr game = startGame();
		enter(new dungeonEnter { dungeonType = 0, selectObj = new GameObject("stoneDestroy"), freeEnter = true });
		StandInLoop.Run(3f);
		// Only the hero enters, against a gate of 2000 hp.
		Assert.Equal(new[] { "player" }, names(game.playerPool));
		Assert.Equal("2000", game.enemyPotalObj._hp.getNumToString());

		game.enemyPotalObj._hp.setZero();
		StandInLoop.Run(2f);
		Assert.Equal(1, user["dungeon"]["currentStage"].AsInt);
		// The fallen gate pays 5 cash, 10 mapae and 1 soul stone, and the next gate has 3200 hp.
		Assert.Equal(105, user["cash"].AsInt);
		Assert.Equal(10, user["mapae"].AsInt);
		Assert.Equal(1, user["soulStone"].AsInt);
		Assert.Equal("3200", game.enemyPotalObj._hp.getNumToString());

		game.playerCharacterObj._characterCtrl._hp.setZero();
		StandInLoop.Run(2f);
		// The hero falling ends the run and stage 0's boss is back.
		Assert.False(game.isDungeon);
		Assert.Contains("boss0", names(game.monsterPool));
		var result = new dungeonResultInitialize { cashTextLabel = GameObject.Find("/dungeonResultPopup/cash"), mapaeTextLabel = GameObject.Find("/dungeonResultPopup/mapae"),
			currentStageTextLabel = GameObject.Find("/dungeonResultPopup/current"), bestStageTextLabel = GameObject.Find("/dungeonResultPopup/best") };
		enter(result);
		// The result popup shows the run: 5 cash, 10 mapae, current and best stage 1.
		Assert.Equal(new[] { "5", "10", "1", "1" }, new[] { "cash", "mapae", "current", "best" }.Select(l => label("/dungeonResultPopup/" + l)));
	}

	[Theory]
	[InlineData(10, 0, 10)]
	[InlineData(100, 1, 80)]
	public void StoneDungeonEntryIsChargedOnlyWhenTheCashIsThere(int cash, int enterCount, int cashAfter)
	{
		startGame();
		user["cash"].AsInt = cash;
		enter(new dungeonEnter { dungeonType = 0, selectObj = new GameObject("stoneDestroy"), freeEnter = false });

		Assert.Equal(enterCount, user["dungeon"]["currentEnterCount"].AsInt);
		Assert.Equal(cashAfter, user["cash"].AsInt);
		// The former-life lock is shown only after an entry is made.
		Assert.Equal(enterCount == 0, !gameMgr.instance.formerBtnLock.activeSelf);
	}

	[Fact]
	public void DefenceWavesComeOnTheClockAndSurvivingThemAllPaysEveryWaveAndTheFirstClear()
	{
		gameMgr game = startGame();
		// a stone raised far enough to hold all six waves (a new lv 1 stone falls in the fourth)
		user["history"]["stoneDefence"]["stoneList"][0]["lv"].AsInt = 30;
		enter(new dungeonEnter { dungeonType = 1, selectObj = new GameObject("stoneDefence"), freeEnter = true });
		StandInLoop.Run(3f);
		// The gargoyle holds the line alone against an enemy of 60 hp.
		Assert.Equal(new[] { "gargoyle" }, names(game.playerPool));
		characterCtrl monster = unit(game.monsterPool, "enemy0");
		Assert.Equal("60", monster._hp.getNumToString());

		monster._hp.setZero();
		StandInLoop.Run(2f);
		Assert.DoesNotContain("enemy0", names(game.monsterPool));
		// After the kill, the gargoyle's _thisObj still refers to itself.
		Assert.Same(game.playerPool[0], game.playerPool[0].GetComponent<characterCtrl>()._thisObj);

		StandInLoop.Run(150f);
		Assert.False(game.isDungeon);
		Assert.Equal(6, user["history"]["stoneDefence"]["bestStage"].AsInt);
		// Six waves pay 10 to 50 cash each plus 100 for the first clear, 250 in all.
		Assert.Equal(100 + 10 + 20 + 30 + 40 + 50, user["cash"].AsInt);
		Assert.Equal(2 + 3 + 4 + 5 + 6, user["soulStone"].AsInt);
		enter(new stoneDefenceResultPopup());
		// The result popup shows the 150 cash and the 20 soul stones (2 + 3 + 4 + 5 + 6).
		Assert.Equal("X 150", label("/stoneDefenceResultPopup/panel/twoPay/topBg/pay/0/label"));
		Assert.Equal("X 20", label("/stoneDefenceResultPopup/panel/twoPay/bottomBg/pay/0/label"));

		Transform lists = GameObject.Find("/stoneDungeonRewardInfoPopup/panel").transform;
		enter(new stoneDungeonRewardInfoPopupInitilize());
		Assert.True(lists.FindChild("stoneDestroyScroll/0/nowIcon").gameObject.activeSelf);
		Assert.True(lists.FindChild("stoneDefenceScroll/3/completeIcon").gameObject.activeSelf);
		// The reward list marks breakthrough row 0 as current, defence row 3 as complete and row 4
		// as current.
		Assert.True(lists.FindChild("stoneDefenceScroll/4/nowIcon").gameObject.activeSelf);
	}

	[Fact]
	public void StonesAreSummonedAndRaisedForSoulStonesAndOnlyOwnedOnesTakeASlot()
	{
		startGame();
		JSONNode stones = user["history"]["stoneDefence"];
		user["soulStone"].AsInt = 9;
		enter(new stoneSummonBtn());
		// A summon costs 10 soul stones, so with 9 nothing happens.
		Assert.Equal(9, user["soulStone"].AsInt);

		user["soulStone"].AsInt = 10;
		enter(new stoneSummonBtn());
		Assert.Equal(0, user["soulStone"].AsInt);
		// Exactly one of stones 1 to 3 is now at level 1.
		int summoned = Enumerable.Range(1, 3).Single(i => stones["stoneList"][i]["lv"].AsInt == 1);

		user["soulStone"].AsInt = 25;
		enter(new stoneUpgradeBtn { objName = summoned.ToString() });
		Assert.Equal(2, stones["stoneList"][summoned]["lv"].AsInt);
		// Raising it to level 2 costs 20: 25 to 5.
		Assert.Equal(5, user["soulStone"].AsInt);

		var slots = new System.Collections.Generic.List<int>();
		for (int i = 0; i < 3; i++)
		{
			enter(new stoneCompomentBtn { objName = "1" });
			slots.Add(stones["stoneCompomentList"][1].AsInt);
		}
		// Each press on slot 1 steps to the next owned stone: 1, then summoned + 1, then 0,
		// passing over stones never summoned.
		Assert.Equal(new[] { 1, summoned + 1, 0 }, slots);
	}
}
