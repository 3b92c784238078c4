/*
 * Checks the hero's special skills: cool-down start, debuffs and damage on the boss, the order of
 * overlapping debuffs, the guardian summon's animations, the gargoyle's soul stone cost and the
 * auto-skill choice. Each test starts the game, takes boss0 from the monster pool and enters
 * playerSpecialSkillStart with a skill type.
 */
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static gameMgrStageTests;

public class specialSkillTests
{
	[Fact]
	public void TheFireSkillStartsItsCoolDownAndBurnsTheEnemiesInItsReach()
	{
		gameMgr game = startGame();
		characterCtrl boss = unit(game.monsterPool, "boss0");
		// what the boss's contact with the hero's skill box would do
		game.playerSkillColliderPool.Add(boss.gameObject);

		// Type 0 is the fire skill.
		enter(new playerSpecialSkillStart { specialSkillType = 0 });
		int coolTime = user["player"]["skillFireEndCollTime"].AsInt;
		// The cool-down is about 60 s; 59 allows for a second passing before it is read.
		Assert.InRange(coolTime, 59, 60);
		Assert.Equal(game.getStringTime2(coolTime), label("/root/UI Root/uiCamera/main/ui/skillBtn/skillFire/coolTime"));

		// After 3 s the boss carries the fire debuff, has lost hp, and the skill has ended.
		StandInLoop.Run(3f);
		Assert.Equal(characterCtrl.EATTRIBUTETYPE.fire, boss._debuff);
		Assert.True(boss._hp < boss._totalHp);
		Assert.False(game.isSkillStart);
	}

	[Fact]
	public void ASecondSkillsDebuffLastsItsFullTimeAfterTheFirstOnesEnds()
	{
		gameMgr game = startGame();
		characterCtrl boss = unit(game.monsterPool, "boss0");
		game.playerSkillColliderPool.Add(boss.gameObject);
		game.playerCharacterObj._characterCtrl._skillChance = 0;

		// Type 2 puts poison on the boss and, 1.5 s later, type 3 puts on the stun.
		enter(new playerSpecialSkillStart { specialSkillType = 2 });
		StandInLoop.Run(1.5f);
		enter(new playerSpecialSkillStart { specialSkillType = 3 });
		StandInLoop.Run(1f);
		// One second after the stun starts, the poison is still the debuff shown.
		Assert.Equal(characterCtrl.EATTRIBUTETYPE.poison, boss._debuff);
		// the poison's 3 s are over, the stun's are not
		StandInLoop.Run(3f);
		Assert.Equal(characterCtrl.EATTRIBUTETYPE.stun, boss._debuff);
	}

	[Fact]
	public void TheGuardianPlaysItsSummonBeforeItWalks()
	{
		gameMgr game = startGame();
		user["player"]["saintEquip"] = "animalDungeon";
		// Type 4 summons the equipped guardian.
		enter(new playerSpecialSkillStart { specialSkillType = 4 });
		Spine.Unity.SkeletonAnimation saint = unit(game.playerPool, "boss1000")._aniMgr._skeletonAni;
		Assert.Equal("summon", saint.AnimationName);
		StandInLoop.Run(1f);
		// One second later the summon animation has given way to walk.
		Assert.Equal("walk", saint.AnimationName);
	}

	[Fact]
	public void TheGargoyleStrikesForTwoSoulStonesAndLetsGoWithoutThem()
	{
		gameMgr game = startGame();
		characterCtrl boss = unit(game.monsterPool, "boss0");
		user["soulStone"].AsInt = 3;

		// With 3 soul stones, the strike costs 2 (3 to 1) and damages the boss.
		enter(new gargoyleSkillStart());
		Assert.Empty(enter(new playerSpecialSkillStart { specialSkillType = 5 }));
		Assert.Equal(1, user["soulStone"].AsInt);
		Assert.True(boss._hp < boss._totalHp);

		// With 1 stone left it fires its event instead and spends nothing.
		Assert.Equal(new[] { "석상떼기" }, enter(new playerSpecialSkillStart { specialSkillType = 5 }));
		Assert.Equal(1, user["soulStone"].AsInt);
	}

	[Fact]
	public void AutoSkillCastsALearnedSkillWhileTheHeroFights()
	{
		gameMgr game = startGame();
		// All four skills are learned, so any of them may be cast.
		foreach (string skill in new[] { "skillFire", "skillIce", "skillPoison", "skillStun" })
			user["stateInfo"][skill].AsInt = 1;
		game.autoGameStart(true, 0);
		game._autoSkillOn = true;
		relicManager.instance.poisonSkillAuto = 1f;
		game.playerCharacterObj._characterCtrl.addTarget(unit(game.monsterPool, "boss0").gameObject);

		StandInLoop.Run(1.5f);
		int coolTimes = 0;
		foreach (string skill in new[] { "skillFire", "skillIce", "skillPoison", "skillStun" })
			coolTimes += user["player"][skill + "EndCollTime"].AsInt;
		// At least one skill's cool-down must have started within 1.5 s.
		Assert.True(coolTimes > 0);
	}

	[Fact]
	public void AutoSkillLeavesUnlearnedAndCoolingSkillsAlone()
	{
		gameMgr game = startGame();
		// Only fire is learned, and it is already cooling with 30 s left.
		user["stateInfo"]["skillFire"].AsInt = 1;
		user["player"]["skillFireEndCollTime"].AsInt = 30;
		game.autoGameStart(true, 0);
		game._autoSkillOn = true;
		relicManager.instance.poisonSkillAuto = 1f;
		game.playerCharacterObj._characterCtrl.addTarget(unit(game.monsterPool, "boss0").gameObject);

		StandInLoop.Run(1.5f);
		// Fire is not cast again, so its timer only counts down; the unlearned skills never start
		// one.
		Assert.InRange(user["player"]["skillFireEndCollTime"].AsInt, 1, 30);
		foreach (string skill in new[] { "skillIce", "skillPoison", "skillStun" })
			Assert.Equal(0, user["player"][skill + "EndCollTime"].AsInt);
	}
}
