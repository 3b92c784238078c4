/*
 * Holds the helpers that the other test classes import with using static, and checks the first
 * stage. startGame runs Program with no input in a new data folder. enter runs one FsmStateAction
 * in a new PlayMakerFSM for one 1/30 s frame and returns the events it sent. label, names and unit
 * read the scene. user reads through CDTables.rootJson on each access, so it sees whatever tables
 * are loaded at the time.
 */
using System;
using System.IO;
using System.Linq;
using DMSimpleJSON;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

public class gameMgrStageTests
{
	internal static JSONNode user { get { return CDTables.rootJson["tables"]["user"]; } }

	internal static gameMgr startGame()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		// An empty reader gives the game no commands, and TextWriter.Null drops its output,
		// leaving just the started scene.
		Program.Run(new StringReader(""), TextWriter.Null);
		return gameMgr.instance;
	}

	internal static T reset<T>(T action) where T : FsmStateAction
	{
		action.Reset();
		return action;
	}

	internal static string[] enter(FsmStateAction action)
	{
		// A new FSM for each call keeps SentEvents down to this one action's events.
		PlayMakerFSM fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
		fsm.Fsm.EnterState(action);
		StandInLoop.Tick(1f / 30);
		return fsm.Fsm.SentEvents.ToArray();
	}

	internal static string[] names(System.Collections.Generic.List<GameObject> pool)
	{
		// Sorted, so the order of the pool does not affect comparisons.
		return pool.Select(o => o.name).OrderBy(n => n).ToArray();
	}

	internal static string label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	internal static characterCtrl unit(System.Collections.Generic.List<GameObject> pool, string name)
	{
		// First throws if no object in the pool has that name.
		return pool.First(o => o.name == name).GetComponent<characterCtrl>();
	}

	[Fact]
	public void StartBuildsStageOneAndItsUnitsWalk()
	{
		gameMgr game = startGame();

		Assert.Equal("player", game.playerPool[0].name);
		Assert.Same(game.playerCharacterObj.gameObject, game.playerPool[0]);
		// The gargoyle is on the hero side and also in the monster pool.
		Assert.Equal(new[] { "player", "gargoyle" }, game.playerPool.Select(o => o.name).ToArray());
		Assert.Equal(new[] { "boss0", "enemy0", "enemy1", "gargoyle" }, names(game.monsterPool));
		characterCtrl boss = unit(game.monsterPool, "boss0");
		Assert.Equal(characterCtrl.ECHARACTERTYPE.boss, boss._cType);
		Assert.Equal("100", boss._totalHp.getNumToString());
		Assert.Equal("100", label("/root/UI Root/uiCamera/main/topUi/pay/cash/label"));
		Assert.Equal("Lv 1", label("/root/UI Root/uiCamera/main/ui/heroPanel/lvLabel"));

		float heroX = game.playerPool[0].transform.localPosition.x, bossX = boss.transform.localPosition.x;
		// After one second the hero has moved right and the boss left, toward each other.
		StandInLoop.Run(1f);
		Assert.True(game.playerPool[0].transform.localPosition.x > heroX);
		Assert.True(boss.transform.localPosition.x < bossX);
		Assert.Equal("100%", boss.transform.FindChild("hp/text").GetComponent<UILabel>().text);
	}

	[Fact]
	public void UnitsThatMeetFightUntilTheEnemyGateFallsAndTheStageMovesOn()
	{
		gameMgr game = startGame();
		characterCtrl hero = game.playerCharacterObj._characterCtrl;
		game.autoGameStart(true, 0);
		characterCtrl boss = unit(game.monsterPool, "boss0");
		// After 0.5 s the hero has no target yet. By 4 s the two sides have met, and both target
		// each other.
		StandInLoop.Run(0.5f);
		Assert.Empty(hero._targetObjList);

		StandInLoop.Run(3.5f);
		Assert.NotEmpty(hero._targetObjList);
		Assert.Contains(game.monsterPool, o => o.GetComponent<characterCtrl>()._targetObjList.Contains(hero.gameObject));
		Assert.True(hero._hp < hero._totalHp);

		// Waits up to 80 quarter seconds (20 s) for the boss to die; a destroyed object tests
		// false.
		for (int i = 0; i < 80 && boss; i++)
			StandInLoop.Run(0.25f);
		Assert.False(boss);
		Assert.True(hero);
		// Waits up to 300 s for the stage to move on, after which gold is 1020.
		for (int i = 0; i < 300 && game.currentStage == 0; i++)
			StandInLoop.Run(1f);
		Assert.Equal(1, game.currentStage);
		Assert.Equal(1020, user["gold"].AsInt);
	}

	[Fact]
	public void ASingleTargetSkillHitsWithTheCastersCritical()
	{
		gameMgr game = startGame();
		characterCtrl hero = game.playerCharacterObj._characterCtrl;
		characterCtrl boss = unit(game.monsterPool, "boss0");
		// a hero that casts and crits every time and whose plain hits do nothing, on a boss that never crits
		hero._skillChance = 100;
		hero._critical = 100;
		hero._damage = new numUnitAlphabet("0");
		boss._critical = 0;
		boss._hp = boss._totalHp = new numUnitAlphabet("1000");
		hero.addTarget(boss.gameObject);
		// Ticks at most 150 frames (5 s) until the first damage lands.
		for (int i = 0; i < 150 && !(boss._hp < boss._totalHp); i++)
			StandInLoop.Tick(1f / 30);
		// The skill takes twice the skill damage from the boss's hp, the factor 2 coming from the
		// certain critical. Plain hits add nothing because damage is 0.
		Assert.Equal((boss._totalHp - hero._skillDamage * 2).getNumToString(), boss._hp.getNumToString());
	}

	[Fact]
	public void OwnedFellowsBonusesReachTheHeroWhenTheStageStarts()
	{
		gameMgr game = startGame();
		// Owning boss35 lifts the hero's total hp to 46 once stageInit has run and a frame has
		// passed.
		game.addTakeFellow("boss35");
		game.stageInit();
		StandInLoop.Tick(1f / 30);
		Assert.Equal("46", game.playerCharacterObj._characterCtrl._totalHp.getNumToString());
	}
}
