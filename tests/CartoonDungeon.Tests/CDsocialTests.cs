/*
 * Checks Google Play linking, the page leaderboard and page achievements. Each test builds either
 * only CDTables and a disabled gameMgr or the whole game through Program.Run, then advances
 * StandInLoop. The constructor gives each test a fresh CARTOON_DUNGEON_DATA path and a reset loop.
 */
using System;
using System.IO;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class CDsocialTests
{
	public CDsocialTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
	}

	[Fact]
	public void GpgLoginLinksTheGuestIdAndALaterInstallGetsItBack()
	{
		new GameObject("CDTables", typeof(CDTables));
		new GameObject("gameMgr").AddComponent<gameMgr>().enabled = false;
		CDnetworkMgr.instance.requestGetGuestID();
		StandInLoop.Run(1f);
		string guestId = CDTables.rootJson["tables"]["user"]["id"].Value;
		Assert.NotEqual(string.Empty, guestId);
		Assert.Equal(1, PlayerPrefs.GetInt(globalGameData.gpgLogin));

		// Clearing PlayerPrefs and overwriting the id acts as a second install; the link below
		// must bring back the first guest id and the gpgLogin flag.
		PlayerPrefs.DeleteAll();
		CDTables.rootJson["tables"]["user"]["id"] = "another-install";
		var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
		fsm.Fsm.EnterState(new accountLinkStart { google = true, faceBook = false, ios = false });
		GameObject.Find("noticePopup").transform.FindChild("okBtn").GetComponent<UIButton>().OnClick();
		StandInLoop.Run(1f);

		Assert.Equal(guestId, CDTables.rootJson["tables"]["user"]["id"].Value);
		Assert.Equal(1, PlayerPrefs.GetInt(globalGameData.gpgLogin));
	}

	[Fact]
	public void ThePageLeaderboardGetsThePageReached()
	{
		Program.Run(new StringReader(""), TextWriter.Null);
		gameMgr.instance.nextStageClear();
		StandInLoop.Run(3f);
		// Console.Out is swapped only around the call and restored in finally, so a failing call
		// cannot leave later output going to this writer.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			CDsocial.instance.onshowLeaderboardUi();
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("gp leaderboard YOUR_BESTSTAGE_LEADERBOARD_ID: 2", log.ToString());
	}

	[Fact]
	public void ReachingAPageCompletesItsAchievementWhoseRewardIsPaidOnce()
	{
		Program.Run(new StringReader(""), TextWriter.Null);
		GameObject newImg = GameObject.Find("/root/UI Root/uiCamera/main/topUi/achievementBtn/newImg");
		// Hidden first, so the later assert shows that the new completion turned it back on.
		newImg.SetActive(false);
		// Ten clears, each followed by 3 simulated seconds, must complete page achievement 0 but
		// not achievement 1.
		for (int i = 0; i < 10; i++)
		{
			gameMgr.instance.nextStageClear();
			StandInLoop.Run(3f);
		}
		Assert.True(CDTables.rootJson["tables"]["user"]["achievement"]["page"][0]["complete"].AsBool);
		Assert.False(CDTables.rootJson["tables"]["user"]["achievement"]["page"][1]["complete"].AsBool);
		Assert.True(newImg.activeSelf);

		var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
		fsm.Fsm.EnterState(new achievementInitialize { jsUserAchievement = "/DB/tables/user/achievement" });
		Transform page0 = GameObject.Find("achievementPopup/achievementPanel/pagePanel/page/0").transform;
		Assert.True(page0.FindChild("btn").gameObject.activeSelf);
		int cash = CDTables.rootJson["tables"]["user"]["cash"].AsInt;

		fsm.Fsm.EnterState(new achievementRewardBtn { selectObj = page0.FindChild("btn").gameObject, jsAchievementData = "/DB/achievement", jsUserAchievementData = "/DB/tables/user/achievement" });
		// Claiming must pay exactly that achievement's payValue in cash, mark it rewarded and hide
		// newImg.
		Assert.Equal(cash + CDTables.rootJson["achievement"]["page"][0]["payValue"].AsInt, CDTables.rootJson["tables"]["user"]["cash"].AsInt);
		Assert.True(CDTables.rootJson["tables"]["user"]["achievement"]["page"][0]["reward"].AsBool);
		Assert.False(newImg.activeSelf);

		// Rebuilding the list after the claim must hide the button, so the reward cannot be
		// claimed again.
		fsm.Fsm.EnterState(new achievementInitialize { jsUserAchievement = "/DB/tables/user/achievement" });
		Assert.False(page0.FindChild("btn").gameObject.activeSelf);
	}
}
