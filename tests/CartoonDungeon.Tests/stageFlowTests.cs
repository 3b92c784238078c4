/*
 * Checks moving between stages and missions, clearing a stage when the enemy gate falls, the
 * revive popup and our gate's new hero, and the cash former life. Each test starts the game,
 * enters the action and runs the loop so the next stage's monsters appear in the pool.
 */
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static gameMgrStageTests;

public class stageFlowTests
{
	[Fact]
	public void NextStageCrossesTheMissionAndPrevStageComesBack()
	{
		gameMgr game = startGame();
		// From the mission's last stage, the next stage crosses into mission 1 at stage 0, and
		// best stage becomes maxStageCount.
		game.currentStage = globalGameData.maxStageCount - 1;

		enter(new nextStageStart());
		Assert.Equal(1, game.currentMission);
		Assert.Equal(0, game.currentStage);
		Assert.Equal(globalGameData.maxStageCount, game.bestStage);
		StandInLoop.Run(1f);
		Assert.Contains("boss12", names(game.monsterPool));
		Assert.Equal(1, user["currentMission"].AsInt);

		// The previous stage brings it back to mission 0's last stage.
		enter(new nowPrevStage());
		Assert.Equal(0, game.currentMission);
		Assert.Equal(globalGameData.maxStageCount - 1, game.currentStage);
		StandInLoop.Run(1f);
		Assert.Contains("boss11", names(game.monsterPool));
	}

	[Fact]
	public void PagesPastTwoTenHaveTheirStageAndTheLastPageIsPlayedAgain()
	{
		gameMgr game = startGame();
		game.currentMission = 1;
		// Stage 9 of mission 1 moves on to stage 10 with its own boss.
		game.currentStage = 9;
		enter(new nextStageStart());
		StandInLoop.Run(1f);
		Assert.Equal(10, game.currentStage);
		Assert.Contains("boss22", names(game.monsterPool));

		// Mission 1 has no next mission, so from its last stage that stage is played again, with
		// best stage at 2 * maxStageCount - 1.
		game.currentStage = globalGameData.maxStageCount - 1;
		enter(new nextStageStart());
		StandInLoop.Run(1f);
		Assert.Equal(1, game.currentMission);
		Assert.Equal(globalGameData.maxStageCount - 1, game.currentStage);
		Assert.Equal(2 * globalGameData.maxStageCount - 1, game.bestStage);
		Assert.Contains("boss23", names(game.monsterPool));
	}

	[Fact]
	public void TheEnemyGateFallingClearsTheStageAndAFallenHeroComesBackThroughTheRevivePopup()
	{
		gameMgr game = startGame();
		// The fallen enemy gate clears stage 0: the game moves to stage 1 and gold reaches 1020.
		game.enemyPotalObj._hp.setZero();
		StandInLoop.Run(2f);
		Assert.Equal(1, game.currentStage);
		Assert.Equal("1020", user["gold"].Value);
		Assert.Contains("boss1", names(game.monsterPool));

		characterCtrl hero = game.playerCharacterObj._characterCtrl;
		// A fallen hero leaves no player object, opens the revive popup and shows the skill lock.
		hero._hp.setZero();
		StandInLoop.Run(2f);
		Assert.Null(game.playerCharacterObj);
		Assert.NotNull(GameObject.Find("playerRevivePopup"));
		Assert.True(game.skillSilinceLock.activeSelf);

		enter(new nowPlayerRevive());
		StandInLoop.Tick(1f / 30);
		Assert.Equal("player", game.playerPool[0].name);
		// After revival the hero is back as the first member of playerPool, and the popup and lock
		// are gone.
		Assert.Same(game.playerCharacterObj.gameObject, game.playerPool[0]);
		Assert.Null(GameObject.Find("playerRevivePopup"));
		Assert.False(game.skillSilinceLock.activeSelf);
	}

	[Fact]
	public void OurGateFallingBringsANewHeroAndClosesTheRevivePopup()
	{
		gameMgr game = startGame();
		game.playerCharacterObj._characterCtrl._hp.setZero();
		StandInLoop.Run(2f);
		Assert.NotNull(GameObject.Find("playerRevivePopup"));

		// With the revive popup open, our gate falling brings a new hero and closes it.
		game.playerPotalObj._hp.setZero();
		StandInLoop.Run(2f);
		Assert.NotNull(game.playerCharacterObj);
		Assert.Null(GameObject.Find("playerRevivePopup"));
	}

	/// <summary>
	/// Enters the former life action, confirms its notice with the ok button and runs one frame so
	/// the result is applied.
	/// </summary>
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
		game.currentStage = 20;

		// Type 2 with 100 cash is refused: the stage, the cash and the count stay the same.
		formerLife(2);
		Assert.Equal(20, game.currentStage);
		Assert.Equal(100, user["cash"].AsInt);
		Assert.Equal(0, user["formerLife"]["cashFormerLifeCount"].AsInt);

		user["cash"].AsInt = 500;
		formerLife(2);
		Assert.Equal(0, game.getCurrentStageStep());
		Assert.Equal(0, user["currentStage"].AsInt);
		Assert.Equal(40, user["mapae"].AsLong);
		// With 500 cash the restart costs 300 and pays 4 cash back, 40 mapae and one count,
		// returning to stage 0.
		Assert.Equal(500 - 300 + 4, user["cash"].AsInt);
		Assert.Equal(1, user["formerLife"]["cashFormerLifeCount"].AsInt);
		StandInLoop.Run(1f);
		Assert.Contains("boss0", names(game.monsterPool));
	}
}
