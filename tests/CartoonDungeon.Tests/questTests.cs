/*
 * Drives quest 0 through questLvUp and questInitialize on a started game and checks the gold it
 * costs, what each round pays and the reward the quest panel shows. levelUp builds the level
 * action that each step enters.
 */
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static gameMgrStageTests;

public class questTests
{
	/// <summary>
	/// With ten set, the action asks for the ten-level step instead of a single level; the object
	/// name "0" selects the first quest.
	/// </summary>
	static questLvUp levelUp(bool ten)
	{
		return new questLvUp { questObjName = "0", levelPlus = ten };
	}

	[Fact]
	public void AQuestLevelCostsItsPriceThenPaysEachRoundAndTenLevelsGiveTheRewardTheQuestShows()
	{
		startGame();
		user["gold"] = "1000";

		enter(levelUp(false));
		// The first level costs 50 gold: 1000 - 50 = 950.
		Assert.Equal("950", user["gold"].Value);
		Assert.Equal(1, user["quest"][0]["lv"].AsInt);
		Assert.InRange(user["quest"][0]["remainTime"].AsInt, 9, 10);
		Assert.Equal("60", user["quest"][0]["rewardGold"].Value);
		// One round of about 10 s pays the 60 reward once: 950 + 60 = 1010.
		StandInLoop.Run(10.5f);
		Assert.Equal("1010", user["gold"].Value);

		enter(levelUp(true));
		Assert.Equal(11, user["quest"][0]["lv"].AsInt);
		string root = "/root/UI Root/uiCamera/main/ui/questPanel/questScroll";
		enter(new questInitialize { jsQuestList = "/DB/quest/questArray", jsUserQuestList = "/DB/tables/user/quest", gameObjectRootPath = root });
		// After the ten-level step the quest sits at level 11, and the panel and the save both
		// show a reward of 560.
		Assert.Equal("560", label(root + "/0/rewardGold"));
		Assert.Equal("560", user["quest"][0]["rewardGold"].Value);

		// With only 10 gold the level is refused, so neither the level nor the gold changes.
		user["gold"] = "10";
		enter(levelUp(false));
		Assert.Equal(11, user["quest"][0]["lv"].AsInt);
		Assert.Equal("10", user["gold"].Value);
	}
}
