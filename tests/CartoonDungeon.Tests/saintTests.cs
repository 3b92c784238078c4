/*
 * Checks the guardian raid of animalDungeon: entry, the rewards for a defeat, the hp it keeps when
 * the hero falls, paid revival and the daily reset, stat upgrades paid in jungsu, and equipping
 * the guardian for the summon skill. startWithAnimalSaintSelected points selectDungeonInfo at this
 * guardian's save node before each raid action runs. The guardian's state is read back through
 * animalSaint.
 */
using DMSimpleJSON;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static gameMgrStageTests;

// The guardians (saints), their raid dungeons and upgrades.
public class saintTests
{
	/// <summary>
	/// The save node for the guardian that the raid actions change.
	/// </summary>
	static JSONNode animalSaint { get { return user["cartoonSaintDungeon"]["animalDungeon"]; } }

	// the raid popup's selected guardian, as the scene selects it
	static gameMgr startWithAnimalSaintSelected()
	{
		gameMgr game = startGame();
		CDTables.rootJson["selectDungeonInfo"] = animalSaint;
		GameObject.Find("/raidInfoPopup");
		return game;
	}

	[Fact]
	public void DefeatingTheGuardianRaisesItsLevelAndPaysEssenceCashAndARelic()
	{
		gameMgr game = startWithAnimalSaintSelected();
		UITexture map = GameObject.Find("/root/game Root/gameMap/bg").GetComponent<UITexture>();
		// With the stage set to the mission's last, the raid popup is expected to show its free
		// button.
		game.currentStage = globalGameData.maxStageCount - 1;
		enter(new raidInfoInitilize());
		Assert.True(GameObject.Find("/raidInfoPopup").transform.FindChild("freeBtn").gameObject.activeSelf);

		// Type -1 enters the selected guardian's raid, here without paying.
		enter(new dungeonEnter { dungeonType = -1, freeEnter = true });
		StandInLoop.Run(3f);
		Assert.Equal("bg_01", map.mainTexture.name);
		characterCtrl saint = unit(game.monsterPool, "boss1000");
		// The level 0 guardian enters with 20000 hp on the first map.
		Assert.Equal("20000", saint._hp.getNumToString());

		saint._hp.setZero();
		StandInLoop.Run(3f);
		Assert.False(game.isDungeon);
		// A defeat raises the guardian to level 1 and its hp stat to 1, pays 1 jungsu and 1 cash
		// (100 to 101), records best level 1 and gives the raid's relic.
		Assert.Equal(1, animalSaint["lv"].AsInt);
		Assert.Equal(1, animalSaint["statHp"].AsInt);
		Assert.Equal(1, user["jungsu"].AsInt);
		Assert.Equal(101, user["cash"].AsInt);
		Assert.Equal(1, user["history"]["saintBestLevel"].AsInt);
		Assert.True(user["relic"][dungeonManager.instance.saintRelicIndex.ToString()] != null);
		enter(new saintDungeonResultPopup());
		// The result popup shows the jungsu and cash amounts, both 1.
		Assert.Equal("1", label("/saintDungeonResultPopup/panel/bottomBg/pay/0/label"));
		Assert.Equal("1", label("/saintDungeonResultPopup/panel/bottomBg/pay/1/label"));
	}

	[Fact]
	public void AFallenHeroLeavesTheGuardianHurtForTheNextPaidEntry()
	{
		gameMgr game = startWithAnimalSaintSelected();
		enter(new dungeonEnter { dungeonType = -1, freeEnter = true });
		StandInLoop.Run(3f);
		// The guardian is left at 15000 hp before the hero falls.
		unit(game.monsterPool, "boss1000")._hp = new numUnitAlphabet("15000");
		game.playerCharacterObj._characterCtrl._hp.setZero();
		StandInLoop.Run(3f);
		Assert.False(game.isDungeon);
		// Its remaining hp is saved, and no result popup opens for a loss.
		Assert.Equal("15000", animalSaint["currentHp"].Value);
		Assert.Null(GameObject.Find("saintDungeonResultPopup"));

		enter(new dungeonEnter { dungeonType = -1, freeEnter = false });
		StandInLoop.Run(3f);
		// The paid entry costs 30 of the 100 cash, and the guardian comes back with the saved
		// 15000 hp.
		Assert.Equal(100 - 30, user["cash"].AsInt);
		Assert.Equal("15000", unit(game.monsterPool, "boss1000")._hp.getNumToString());
	}

	[Fact]
	public void ADefeatedGuardianComesBackForCashThatDoublesEachTime()
	{
		startWithAnimalSaintSelected();
		animalSaint["currentHp"] = "0";
		user["cash"].AsInt = 120;
		var reset = new raidDungeonEnterInit { cashSuccessEvent = new FsmEvent("reset") };
		// The first revival takes 120 to 70 cash and restores 20000 hp.
		Assert.Equal(new[] { "reset" }, enter(reset));
		Assert.Equal("20000", animalSaint["currentHp"].Value);
		Assert.Equal(70, user["cash"].AsInt);

		animalSaint["currentHp"] = "0";
		// The second revival costs double, more than the 70 left, so it fires nothing and changes
		// nothing.
		Assert.Empty(enter(new raidDungeonEnterInit { cashSuccessEvent = new FsmEvent("reset") }));
		Assert.Equal("0", animalSaint["currentHp"].Value);
		Assert.Equal(70, user["cash"].AsInt);
	}

	[Fact]
	public void ADefeatedGuardianIsBackWithItsLevelsHpAfterTheDaysChange()
	{
		gameMgr game = startGame();
		animalSaint["lv"].AsInt = 1;
		animalSaint["currentHp"] = "0";
		// Moving the last day back by one makes hotTimeCheck treat it as a new day.
		user["history"]["dayInitDay"].AsInt -= 1;
		game.hotTimeCheck();
		// A level 1 guardian comes back with 30000 hp, against 20000 at level 0.
		Assert.Equal("30000", animalSaint["currentHp"].Value);
	}

	[Fact]
	public void SaintUpgradeSpendsEssenceAndIsRefusedWithoutIt()
	{
		startWithAnimalSaintSelected();
		// With no jungsu the upgrade is refused and the hp stat stays 0.
		enter(new saintUpgradeBtn { selectStat = 0, quickLevelUp = true });
		Assert.Equal(0, animalSaint["statHp"].AsInt);

		user["jungsu"].AsInt = 7;
		enter(new saintUpgradeBtn { selectStat = 0, quickLevelUp = true });
		// The quick level-up with 7 jungsu gives 5 hp stat levels for 5 jungsu, leaving 2.
		Assert.Equal(5, animalSaint["statHp"].AsInt);
		Assert.Equal(2, user["jungsu"].AsInt);
	}

	[Fact]
	public void EquippingAGuardianUnlocksTheSummonSkillAndEquippingItAgainTakesItOff()
	{
		startGame();
		GameObject lockIcon = GameObject.Find("/root/UI Root/uiCamera/main/ui/skillBtn/skillSummon/lock");
		GameObject bar = GameObject.Find("/root/UI Root/uiCamera/main/ui/saintPanel/scroll/animalDungeon");
		enter(new saintEuipBtn { selectObj = bar });
		Assert.Equal("animalDungeon", user["player"]["saintEquip"].Value);
		Assert.False(lockIcon.activeSelf);

		// Equipping the same guardian again clears the slot to a single space and locks the summon
		// skill.
		enter(new saintEuipBtn { selectObj = bar });
		Assert.Equal(" ", user["player"]["saintEquip"].Value);
		Assert.True(lockIcon.activeSelf);
	}
}
