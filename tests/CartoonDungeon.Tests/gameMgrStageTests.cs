using System;
using System.IO;
using System.Linq;
using DMSimpleJSON;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class gameMgrStageTests
{
	static gameMgr startGame()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		Program.Run(new StringReader(""), TextWriter.Null);
		return gameMgr.instance;
	}

	static void enter(FsmStateAction action)
	{
		new GameObject("fsm").AddComponent<PlayMakerFSM>().Fsm.EnterState(action);
		StandInLoop.Tick(1f / 30);
	}

	static string[] names(System.Collections.Generic.List<GameObject> pool)
	{
		return pool.Select(o => o.name).OrderBy(n => n).ToArray();
	}

	[Fact]
	public void StartBuildsStageOneAndItsUnitsWalk()
	{
		gameMgr game = startGame();

		Assert.Equal("player", game.playerPool[0].name);
		Assert.Same(game.playerCharacterObj.gameObject, game.playerPool[0]);
		Assert.Equal(new[] { "player", "gargoyle" }, game.playerPool.Select(o => o.name).ToArray());
		Assert.Equal(new[] { "boss0", "enemy0", "enemy1", "gargoyle" }, names(game.monsterPool));
		characterCtrl boss = game.monsterPool.First(o => o.name == "boss0").GetComponent<characterCtrl>();
		Assert.Equal(characterCtrl.ECHARACTERTYPE.boss, boss._cType);
		Assert.Equal("400", boss._totalHp.getNumToString());

		float heroX = game.playerPool[0].transform.localPosition.x, bossX = boss.transform.localPosition.x;
		StandInLoop.Run(1f);
		Assert.True(game.playerPool[0].transform.localPosition.x > heroX);
		Assert.True(boss.transform.localPosition.x < bossX);
	}

	[Fact]
	public void NextStageCrossesTheMissionAndPrevStageComesBack()
	{
		gameMgr game = startGame();
		game.currentStage = globalGameData.maxStageCount - 1;

		enter(new nextStageStart());
		Assert.Equal(1, game.currentMission);
		Assert.Equal(0, game.currentStage);
		Assert.Equal(globalGameData.maxStageCount, game.bestStage);
		StandInLoop.Run(1f);
		Assert.Contains("boss10", names(game.monsterPool));
		Assert.Equal(1, CDTables.rootJson["tables"]["user"]["currentMission"].AsInt);

		enter(new nowPrevStage());
		Assert.Equal(0, game.currentMission);
		Assert.Equal(globalGameData.maxStageCount - 1, game.currentStage);
		StandInLoop.Run(1f);
		Assert.Contains("boss9", names(game.monsterPool));
	}

	static void formerLife(int type)
	{
		var action = new formerLife();
		action.formerLifeType = type;
		enter(action);
		UICamera.Notify(GameObject.Find("noticePopup").transform.FindChild("okBtn").gameObject, "OnClick", null);
		StandInLoop.Tick(1f / 30);
	}

	[Fact]
	public void CashFormerLifeIsRefusedWithoutTheCashAndOtherwiseRestartsWithItsReward()
	{
		gameMgr game = startGame();
		JSONNode user = CDTables.rootJson["tables"]["user"];
		game.currentMission = 2;

		formerLife(2);
		Assert.Equal(2, game.currentMission);
		Assert.Equal(100, user["cash"].AsInt);
		Assert.Equal(0, user["formerLife"]["cashFormerLifeCount"].AsInt);

		user["cash"].AsInt = 500;
		formerLife(2);
		Assert.Equal(0, game.getCurrentStageStep());
		Assert.Equal(0, user["currentMission"].AsInt);
		Assert.Equal(40, user["mapae"].AsLong);
		Assert.Equal(500 - 300 + 4, user["cash"].AsInt);
		Assert.Equal(1, user["formerLife"]["cashFormerLifeCount"].AsInt);
		StandInLoop.Run(1f);
		Assert.Contains("boss0", names(game.monsterPool));
	}

	[Fact]
	public void LevelUpGrantsAStatPointThatTheStatButtonSpends()
	{
		gameMgr game = startGame();
		JSONNode user = CDTables.rootJson["tables"]["user"];
		user["player"]["exp"].AsLong = 160;

		enter(new userLevelUpdate());
		Assert.Equal(2, user["player"]["lv"].AsInt);
		Assert.Equal(2, user["player"]["currentStatPoint"].AsInt);

		numUnitAlphabet damage = game.playerCharacterObj._characterCtrl._damage;
		user["stateInfo"]["stateStr"].AsInt = 1;
		user["player"]["currentStatPoint"].AsInt = 1;
		var action = new playerStateUpdate();
		action.stateName = "stateStr";
		enter(action);
		Assert.True(game.playerCharacterObj._characterCtrl._damage > damage);
		Assert.Equal("1", GameObject.Find("/root/UI Root/uiCamera/main/ui/heroPanel/statPointLabel").GetComponent<UILabel>().text);
	}
}
