/*
 * Checks the guardian league: matches against a rival saved to the game server, the score they
 * move, the nickname gate, entry tickets, the ticket charge timer, opponent choice and the
 * season-end reward. startWithARival saves two users with different equipped guardians and leaves
 * the game playing as "me". openLeaguePopup fetches the league data before it builds the popup.
 * League state is read through the league shortcut into the save's history.
 */
using System.IO;
using DMSimpleJSON;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static gameMgrStageTests;

// The guardian league against other players' saved guardians through the game server.
public class saintLeagueTests
{
	/// <summary>
	/// Every test reads and writes the league values through this node of the save.
	/// </summary>
	static JSONNode league { get { return user["history"]["saintLeage"]; } }

	// a rival saved on the game server, then me with my guardian equipped
	static gameMgr startWithARival()
	{
		gameMgr game = startGame();
		foreach (string id in new[] { "rival", "me" })
		{
			user["id"] = user["nickname"] = id;
			user["player"]["saintEquip"] = id == "me" ? "animalDungeon" : "religiousBodyDungeon";
			// Saves the user now in place under its id, then gives the request a second to finish
			// before the id changes.
			CDnetworkMgr.instance.requsetSetUserData();
			StandInLoop.Run(1f);
		}
		return game;
	}

	/// <summary>
	/// The popup is built only after the league request has had a second to answer.
	/// </summary>
	static void openLeaguePopup()
	{
		enter(new saintLeageRequest());
		StandInLoop.Run(1f);
		enter(new saintLeagePopupInitialize());
	}

	[Fact]
	public void AMatchPitsMyGuardianAgainstTheRivalsAndTheResultMovesMyScore()
	{
		gameMgr game = startWithARival();
		enter(new saintLeageEnter());
		StandInLoop.Run(5f);
		// One entry spends one of the six tickets: 6 - 1 = 5.
		Assert.Equal(5, league["enterTicket"].AsInt);
		characterCtrl mine = unit(game.playerPool, "boss1000"), rival = unit(game.monsterPool, "boss1001");
		Assert.True(mine._isSaint && rival._isSaint);
		// Both guardians start the match with the same total hp, compared as text.
		Assert.Equal(rival._totalHp.getNumToString(), mine._totalHp.getNumToString());

		rival._hp.setZero();
		StandInLoop.Run(3f);
		Assert.False(game.isDungeon);
		// A win brings the score from 0 to 20 and starts a win streak of 1.
		Assert.Equal(20, league["score"].AsInt);
		Assert.Equal(1, league["winwin"].AsInt);
		openLeaguePopup();
		// The popup's score label is built from the same score of 20.
		Assert.Equal("20 점수", label("/saintLeagePopup/myInfo/panel/leageScore"));

		enter(new saintLeageEnter());
		StandInLoop.Run(5f);
		unit(game.playerPool, "boss1000")._hp.setZero();
		StandInLoop.Run(3f);
		// A loss takes the score from 20 to 10, counts one loss and ends the streak.
		Assert.Equal(10, league["score"].AsInt);
		Assert.Equal(1, league["lose"].AsInt);
		Assert.Equal(0, league["winwin"].AsInt);
	}

	[Fact]
	public void TheLeagueAsksForANicknameAndTakesOnlyAValidOne()
	{
		startGame();
		openLeaguePopup();
		GameObject popup = GameObject.Find("nickNameCreatePopup");
		UILabel input = GameObject.Find("/nickNameCreatePopup/nickNameInput/Input/Label").GetComponent<UILabel>();
		// A name with a space is refused, so the nickname stays empty.
		input.text = "a b";
		popup.GetComponent<nickNameCreateCheck>().okBtn();
		Assert.Equal("", user["nickname"].Value);

		input.text = "Hero1";
		popup.GetComponent<nickNameCreateCheck>().okBtn();
		StandInLoop.Run(1f);
		// A valid name is saved after the request, the league marks its nickname as made and the
		// popup closes.
		Assert.Equal("Hero1", user["nickname"].Value);
		Assert.True(league["nickNameCreate"].AsBool);
		Assert.Null(GameObject.Find("nickNameCreatePopup"));
	}

	[Fact]
	public void EntryNeedsAnEquippedGuardianAndATicketThatCashBuys()
	{
		startWithARival();
		// A single space means no guardian is equipped; entry fires nothing and the six tickets
		// stay.
		user["player"]["saintEquip"] = " ";
		Assert.Empty(enter(new saintLeageEnter()));
		Assert.Equal(6, league["enterTicket"].AsInt);

		user["player"]["saintEquip"] = "animalDungeon";
		league["enterTicket"].AsInt = 0;
		// With a guardian but no tickets, entry fires saintDungeonEnterFail.
		Assert.Equal(new[] { "saintDungeonEnterFail" }, enter(new saintLeageEnter()));

		openLeaguePopup();
		EventDelegate.Execute(GameObject.Find("/saintLeagePopup/buyBtn").GetComponent<UIButton>().onClick);
		// The buy button turns 50 of the starting 100 cash into 3 tickets.
		Assert.Equal(3, league["enterTicket"].AsInt);
		Assert.Equal(50, user["cash"].AsInt);
	}

	[Fact]
	public void TheTicketChargeKeepsItsStartWhileThePopupIsOpen()
	{
		startGame();
		league["enterTicket"].AsInt = 5;
		openLeaguePopup();
		int start = league["ticketChargeStartTime"].AsInt;
		StandInLoop.Run(30f);
		// Over 30 s with the popup open, the charge start time moves by at most one second.
		Assert.InRange(league["ticketChargeStartTime"].AsInt, start, start + 1);
	}

	[Fact]
	public void APlayerWithoutAGuardianIsNeverAnOpponent()
	{
		gameMgr game = startGame();
		// This rival is saved without setting an equipped guardian.
		user["id"] = user["nickname"] = "rival";
		CDnetworkMgr.instance.requsetSetUserData();
		StandInLoop.Run(1f);
		user["id"] = "me";
		user["player"]["saintEquip"] = "animalDungeon";
		enter(new saintLeageEnter());
		StandInLoop.Run(5f);
		// No opponent is found, so no dungeon starts and no ticket is spent.
		Assert.False(game.isDungeon);
		Assert.Equal(6, league["enterTicket"].AsInt);
	}

	[Fact]
	public void ASeasonsEndGivesTheRankedPlayerItsRelicsOnceAndStartsTheScoresAgain()
	{
		startGame();
		user["id"] = "me";
		// Seeds the league file with an ended season in which "me" scores 40, above the rival's
		// 20.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "ralvaren.json"), "{\"seasonEnd\":1,\"league\":{\"me\":{\"score\":40},\"rival\":{\"score\":20}}}");
		enter(new saintLeageRequest());
		StandInLoop.Run(1f);
		Assert.NotNull(GameObject.Find("saintLeageSeasonRewardPopup"));
		// The reward popup opens, three relics are given and the shown score starts again at 0.
		Assert.Equal(3, user["relic"].Count);
		Assert.Equal(0, CDTables.rootJson["saintLeageInfo"]["myInfo"]["score"].AsInt);

		Object.Destroy(GameObject.Find("saintLeageSeasonRewardPopup"));
		// A second request after the popup is closed neither opens it again nor gives more relics.
		enter(new saintLeageRequest());
		StandInLoop.Run(1f);
		Assert.Null(GameObject.Find("saintLeageSeasonRewardPopup"));
		Assert.Equal(3, user["relic"].Count);
	}

	[Fact]
	public void TheSeasonRewardPopupListsTheRewardsRelicsThenItsCash()
	{
		startGame();
		// Sets a reward of relics 0 and 1 followed by 100 cash.
		CDTables.rootJson["SaintLeageSeasonReward"] = JSON.Parse("{\"relic\":[0,1],\"cash\":100}");
		Transform list = GameObject.Find("/saintLeageSeasonRewardPopup/panel/rewardScroll").transform;
		enter(new saintLeageSeasonRewardInitialize());
		JSONNode relic = CDTables.rootJson["relicInfo"]["relicArray"][1];
		// Row 1 shows relic 1's name in the current language and its icon.
		Assert.Equal(CDTables.rootJson["language"]["arrayTranslation"][relic["name"].Value][globalGameData.getLanguage()].Value, label("/saintLeageSeasonRewardPopup/panel/rewardScroll/1/relic/text"));
		Assert.Equal(relic["icon"].Value, list.FindChild("1/relic/relicIcon").GetComponent<UISprite>().spriteName);
		// Cash comes after the relics in row 2, and row 3 stays hidden.
		Assert.Equal("100", label("/saintLeageSeasonRewardPopup/panel/rewardScroll/2/pay/reward"));
		Assert.False(list.FindChild("3").gameObject.activeSelf);
	}
}
