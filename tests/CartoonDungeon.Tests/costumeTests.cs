/*
 * Uses the startGame, enter and user helpers from gameMgrStageTests. Buying without enough cash
 * leaves costumeBuy false. With 500 cash the buy costs 300, leaving 200, and applying marks the
 * costume worn. Applying it again finishes the action, takes the costume off and hides applyIcon.
 */
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static gameMgrStageTests;

// Dungeon costumes through their actions on the started game.
public class costumeTests
{
	[Fact]
	public void CostumeIsBoughtOnlyWithTheCashThenWornUntilAppliedAgain()
	{
		gameMgr game = startGame();
		string panel = "/root/UI Root/uiCamera/main/ui/heroPanel/costumePanel";
		GameObject costume = GameObject.Find(panel + "/scroll/animalDungeon");
		enter(new costumeBuyBtn { selectObj = costume });
		Assert.False(user["cartoonNormalDungeon"]["animalDungeon"]["costumeBuy"].AsBool);

		user["cash"].AsInt = 500;
		enter(new costumeBuyBtn { selectObj = costume });
		enter(new costumeApplyBtn { selectObj = costume });
		Assert.True(user["cartoonNormalDungeon"]["animalDungeon"]["costumeBuy"].AsBool);
		Assert.Equal(200, user["cash"].AsInt);
		Assert.True(game.checkBouCostum(100));
		Assert.True(costume.transform.FindChild("applyIcon").gameObject.activeSelf);

		var apply = new costumeApplyBtn { selectObj = costume };
		enter(apply);
		Assert.True(apply.Finished);
		Assert.False(game.checkBouCostum(100));
		Assert.False(costume.transform.FindChild("applyIcon").gameObject.activeSelf);
	}
}
