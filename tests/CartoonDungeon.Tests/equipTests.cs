/*
 * Drives the weapon box actions of a started game on the hero panel's weapon grid. equipExtendBtn
 * buys box levels with gold, and equipInitialize then redraws the level labels. Each test calls
 * startGame first, so it gets fresh tables and a fresh grid.
 */
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static gameMgrStageTests;

public class equipTests
{
	/// <summary>
	/// Scene path of the weapon list; its rows are children named by index, so /0 is the first box.
	/// </summary>
	const string grid = "/root/UI Root/uiCamera/main/ui/heroPanel/weaponScroll/grid";

	[Fact]
	public void TheExtendButtonBuysTheRestOfTheBoxOnlyWithEnoughGold()
	{
		startGame();
		GameObject extend = GameObject.Find(grid + "/0/extendBtn");
		var buy = new equipExtendBtn { jsEquipList = "/DB/equip/weaponInfo", jsUserEquipLv = "/DB/tables/user/player/weaponLv", gameObjectRootPath = grid, findObj = extend };
		user["gold"] = "200";

		// With 200 gold the buy is refused and sends its fail event, while the level stays 1 and
		// no gold is taken. 200 would pay the first step, but the buy takes the whole rest of the
		// box at once.
		Assert.Equal(new[] { "돈 없음" }, enter(buy));
		Assert.Equal(1, user["player"]["weaponLv"].AsInt);
		Assert.Equal("200", user["gold"].Value);

		user["gold"] = "1000";
		Assert.Empty(enter(buy));
		Assert.Equal(globalGameData.equipMaxLevel, user["player"]["weaponLv"].AsInt);
		// Going from level 1 to equipMaxLevel pays the four steps 54, 58, 63 and 68 together: 1000
		// - 243 leaves 757.
		Assert.Equal((1000 - 54 - 58 - 63 - 68).ToString(), user["gold"].Value);

		enter(new equipInitialize { jsEquipList = "/DB/equip/weaponInfo", jsUserEquipLv = "/DB/tables/user/player/weaponLv", gameObjectRootPath = grid, findObj = extend });
		// The first box is now full at 5 of 5, and the second box still shows 0 of 5.
		Assert.Equal("Lv 5/5", label(grid + "/0/lv"));
		Assert.Equal("Lv 0/5", label(grid + "/1/lv"));
	}

	[Fact]
	public void ANewBoxAtLevelZeroShowsNoFellowBonus()
	{
		startGame();
		user["player"]["weaponLv"].AsInt = 0;
		enter(new equipInitialize { jsEquipList = "/DB/equip/weaponInfo", jsUserEquipLv = "/DB/tables/user/player/weaponLv", gameObjectRootPath = grid, findObj = GameObject.Find(grid + "/0/extendBtn") });
		Assert.Equal("0%", label(grid + "/0/fellowValue"));
	}
}
