/*
 * Checks the hero panel actions on a started game. userLevelUpdate turns stored exp into levels
 * and stat points, playerStateUpdate spends a point on a stat, and a skill button unlocks and
 * shows its cooldown.
 */
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static gameMgrStageTests;

public class heroStatsTests
{
	[Fact]
	public void LevelUpGrantsAStatPointThatTheStatButtonSpends()
	{
		gameMgr game = startGame();
		// 160 exp makes the stored lv 2 with 2 stat points, while the level label reads Lv 3.
		user["player"]["exp"].AsLong = 160;

		enter(new userLevelUpdate());
		Assert.Equal(2, user["player"]["lv"].AsInt);
		Assert.Equal(2, user["player"]["currentStatPoint"].AsInt);
		Assert.Equal("Lv 3", label("/root/UI Root/uiCamera/main/ui/heroPanel/lvLabel"));

		numUnitAlphabet damage = game.playerCharacterObj._characterCtrl._damage;
		// Spending one point on stateStr raises the hero's damage above the value read before.
		user["stateInfo"]["stateStr"].AsInt = 1;
		user["player"]["currentStatPoint"].AsInt = 1;
		var action = new playerStateUpdate();
		action.stateName = "stateStr";
		enter(action);
		Assert.True(game.playerCharacterObj._characterCtrl._damage > damage);
		Assert.Equal("1", label("/root/UI Root/uiCamera/main/ui/heroPanel/statPointLabel"));
	}

	[Fact]
	public void ASkillButtonStaysLockedUntilTheSkillIsLearnedAndShowsItsCoolDown()
	{
		startGame();
		Transform fire = GameObject.Find("/root/UI Root/uiCamera/main/ui/skillBtn/skillFire").transform;
		enter(new skillBtnInitialize());
		Assert.True(fire.FindChild("lock").gameObject.activeSelf);

		user["stateInfo"]["skillFire"].AsInt = 1;
		// A learned skill with 90 s of cooldown left shows 01:30, and its button stays disabled.
		user["player"]["skillFireEndCollTime"].AsInt = 90;
		var action = new playerSkillUpdate();
		action.stateName = "skillFire";
		enter(action);
		Assert.False(fire.FindChild("lock").gameObject.activeSelf);
		Assert.Equal("01:30", fire.FindChild("coolTime").GetComponent<UILabel>().text);
		Assert.False(fire.GetComponent<UIButton>().isEnabled);
	}
}
