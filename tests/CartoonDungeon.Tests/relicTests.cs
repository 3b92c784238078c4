/*
 * Checks relic upgrades, draws, the draw result text, the cheat that gives every relic, the relic
 * book layout and the owned-relic list sort. It drives each action through the shared enter helper
 * on a started game and reads the save under user["relic"]. Most actions are passed through reset
 * before their fields are set.
 */
using DMSimpleJSON;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static gameMgrStageTests;

// Relics through their actions on the started game.
public class relicTests
{
	/// <summary>
	/// Returns the names of the events the upgrade fires; an empty array means the level went up.
	/// </summary>
	static string[] upgrade(string relic)
	{
		var upgrade = reset(new relicLevelUpgrade());
		upgrade.selectObjName = relic;
		return enter(upgrade);
	}

	[Fact]
	public void UpgradedRelicRaisesTheHerosHpUntilItsMaxLevelWhichAnotherCopyRaises()
	{
		startGame();
		string hp = "/root/UI Root/uiCamera/main/ui/heroPanel/stat/hp";
		gameMgr.instance.updatePlayerStat();
		Assert.Equal("40", label(hp));
		// Relic 9 is owned and set one level short of 20, with enough mapae for the level it
		// costs.
		gameMgr.instance.relicAddAndLevelup(9);
		user["relic"]["9"]["lv"].AsInt = 19;
		user["mapae"].AsInt = 2000;

		// The first call takes 19 to 20 for 50 * 19 = 950 mapae; the second finds level 20 and
		// fires its event without spending.
		Assert.Empty(upgrade("9"));
		Assert.Equal(new[] { "떼기" }, upgrade("9"));
		Assert.Equal(20, user["relic"]["9"]["lv"].AsInt);
		Assert.Equal(2000 - 50 * 19, user["mapae"].AsInt);
		// The hero's hp label rises from 40 to 86 with relic 9 at level 20.
		Assert.Equal("86", label(hp));

		// A second copy of relic 9 lets it go past 20, at 50 * 20 more mapae.
		gameMgr.instance.relicAddAndLevelup(9);
		Assert.Empty(upgrade("9"));
		Assert.Equal(21, user["relic"]["9"]["lv"].AsInt);
		Assert.Equal(2000 - 50 * 19 - 50 * 20, user["mapae"].AsInt);
	}

	[Fact]
	public void DrawsGiveEachNormalRelicOnceThenRelicCheckRefuses()
	{
		startGame();
		JSONArray table = CDTables.rootJson["relicInfo"]["relicArray"].AsArray;
		// Counts the relics whose rare value is 0, the only ones a draw can give.
		int normal = 0;
		for (int i = 0; i < table.Count; i++)
			normal += table[i]["rare"].AsInt == 0 ? 1 : 0;
		var check = new relicCheck { relicSuccessEvent = new FsmEvent("draw"), relicFailEvent = new FsmEvent("allOwned") };
		Assert.Equal(new[] { "draw" }, enter(check));

		string scroll = "/root/UI Root/uiCamera/main/ui/relicPanel/relicScorll";
		// Runs one draw more than there are normal relics, so the last draw finds none left to
		// give.
		for (int i = 0; i <= normal; i++)
		{
			var draw = reset(new randomRelic());
			draw.relicDummy = GameObject.Find(scroll + "/relicDummy");
			draw.relicParent = GameObject.Find(scroll);
			enter(draw);
		}

		JSONClass owned = user["relic"].AsObject;
		Assert.Equal(normal, owned.Count);
		for (int i = 0; i < owned.Count; i++)
			Assert.Equal(0, table[int.Parse(owned.GetKey(i))]["rare"].AsInt);
		// The test expects the free-draw count at 3 after these draws.
		Assert.Equal(3, user["history"]["freeRelic"].AsInt);
		Assert.Equal(new[] { "allOwned" }, enter(check));
	}

	[Fact]
	public void TheDrawResultShowsRelicFiftyOnesFractionAsTheBookDoes()
	{
		startGame();
		JSONArray table = CDTables.rootJson["relicInfo"]["relicArray"].AsArray;
		// Every normal relic except 51 is owned, so the single draw can only give relic 51.
		for (int i = 0; i < table.Count; i++)
			if (i != 51 && table[i]["rare"].AsInt == 0)
				gameMgr.instance.relicAddAndLevelup(i);
		string scroll = "/root/UI Root/uiCamera/main/ui/relicPanel/relicScorll";
		var draw = reset(new randomRelic());
		draw.relicDummy = GameObject.Find(scroll + "/relicDummy");
		draw.relicParent = GameObject.Find(scroll);
		enter(draw);
		Assert.Equal("51", gameMgr.instance.getRelicIndex());

		var view = reset(new relicResultView());
		view.thisObj = GameObject.Find("/relicResultPopup");
		enter(view);
		// The result text ends with the same fraction the book shows for relic 51.
		Assert.EndsWith(" +0.1", label("/relicResultPopup/text"));
	}

	[Fact]
	public void TheCheatGivesAllSeventyEightRelicsAndTheAutoSkillRelicItsChance()
	{
		startGame();
		new GameObject("che").AddComponent<che>().relicCreate();
		Assert.Equal(78, user["relic"].Count);
		// The auto-skill chance is compared to 0.01 to four decimal places.
		Assert.Equal(0.01f, relicManager.instance.poisonSkillAuto, 4);
	}

	[Fact]
	public void TheRelicBookPlacesItsEntriesAlikeEachTimeItOpens()
	{
		startGame();
		var book = reset(new relicBookInitalize());
		enter(book);
		Transform entry = GameObject.Find("fellowBookPopup/relicScrollView").transform.FindChild("0");
		Vector3 first = entry.localPosition;
		// Opening the book a second time must not move entry 0 from where the first opening put
		// it.
		enter(book);
		Assert.Equal(first, entry.localPosition);
	}

	[Fact]
	public void UserListSortsByNumberOrByLevelAndKeepsTheChoice()
	{
		startGame();
		gameMgr.instance.relicAddAndLevelup(0);
		gameMgr.instance.relicAddAndLevelup(3);
		// Relic 3 is given the higher level so that the two sort orders differ.
		user["relic"]["3"]["lv"].AsInt = 5;
		enter(new relicUserListPopupInitialize());
		Transform scroll = GameObject.Find("/relicUserListPopup/scroll").transform;
		// Before any sort change, relic 0 sits above relic 3 (a larger y).
		Assert.True(scroll.FindChild("0").localPosition.y > scroll.FindChild("3").localPosition.y);

		enter(new relicUserListSort { sortChange = true });
		// After the sort change the higher-level relic 3 is on top, and the choice is kept in
		// PlayerPrefs as 1.
		Assert.True(scroll.FindChild("3").localPosition.y > scroll.FindChild("0").localPosition.y);
		Assert.Equal(1, PlayerPrefs.GetInt(globalGameData.relicSort));
	}
}
