/*
 * Exercises CDnetworkMgr's save and load, guest ids, mail, notices, bans and loading panel. The
 * game is driven either through Program.Run's command script or through only CDTables and a
 * disabled gameMgr, with StandInLoop advanced by hand. Tests put mail, notices or ban lists into a
 * ralvaren.json under Application.persistentDataPath. The constructor gives each test a fresh
 * CARTOON_DUNGEON_DATA path and a reset loop; the assembly turns off parallel tests, so these
 * process-wide settings never overlap.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using DMSimpleJSON;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class CDnetworkMgrTests
{
	static JSONNode user { get { return CDTables.rootJson["tables"]["user"]; } }

	public CDnetworkMgrTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
	}

	// the main scene's tables and gameMgr, without building the stage
	static void startManagers(string serverStore = null)
	{
		if (serverStore != null)
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "ralvaren.json"), serverStore);
		new GameObject("CDTables", typeof(CDTables));
		new GameObject("gameMgr").AddComponent<gameMgr>().enabled = false;
	}

	static void Run(FsmStateAction action)
	{
		new GameObject("fsm").AddComponent<PlayMakerFSM>().Fsm.EnterState(action);
		StandInLoop.Run(1f);
	}

	static string label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void CloudSaveThenLoadRestoresTheUserAndALoadTooSoonOnlyTellsTheWait()
	{
		var output = new StringWriter();
		Program.Run(new StringReader("call CDnetworkMgr requestGetGuestID\nwait 1\ngameSaveRequest\nwait 1\ncall che cashup\n"
			+ "gameLoadRequest\nclick /noticePopup/okBtn\nwait 1\ngameLoadRequest\n"), output);

		Assert.Equal(2, Regex.Matches(output.ToString(), "^stage 1-1", RegexOptions.Multiline).Count);
		// Cash must be back at the starting value in the bundled Json/tables asset, so the cash
		// that che cashup added after the save is gone.
		Assert.Equal(JSON.Parse(FB2Resources.assetMng.LoadText("Json/tables"))["user"]["cash"].AsInt, user["cash"].AsInt);
		// Regex.Escape turns {0} into \{0} and leaves } alone; that is swapped for a time pattern
		// with hour 0 or 1, so a text holding 0:59:30 or 1:00:00 matches. Assert.Matches is
		// unanchored, so the label need only contain it.
		string wait = Regex.Escape(stringMgr.instance.getJsonToStringData("dataLoadCoolTime")).Replace("\\{0}", "[01]:[0-5][0-9]:[0-5][0-9]");
		Assert.Matches(wait, label("/root/UI Root/uiCamera/systemMessage/label"));
	}

	[Fact]
	public void TheNextStartRewardsTheTimeAwayButANewPlayersFirstStartDoesNot()
	{
		Program.Run(new StringReader(""), TextWriter.Null);
		Assert.Null(GameObject.Find("notConnectResultPopup"));
		user["lastConnectTime"].AsInt = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1200;
		user["currentStage"].AsInt = 90;
		user["bestStage"].AsInt = 200;
		fileMgr.instance.fileSave();

		// Reset ends every object and clears the loop, the Resources cache and the PlayerPrefs
		// values, but touches no file, so the second run sees the first only through what was
		// saved.
		StandInLoop.Reset();
		Program.Run(new StringReader(""), TextWriter.Null);
		Assert.NotNull(GameObject.Find("notConnectResultPopup"));
		Run(new notConnectResultPopupInitialize());
		// Being away 1200 s must pay 20, and the saved stage 90 must come back as mission 1, stage
		// 9, with the table's currentStage rewritten to 9.
		Assert.Equal("20" + stringMgr.instance.getJsonToStringData("zzog"), label("notConnectResultPopup/panel/bg/pay/0/label"));
		Assert.Equal(1, gameMgr.instance.currentMission);
		Assert.Equal(9, gameMgr.instance.currentStage);
		Assert.Equal(9, user["currentStage"].AsInt);
	}

	[Fact]
	public void TheGameAsksForItsMailWhenItStartsWithAnId()
	{
		Program.Run(new StringReader(""), TextWriter.Null);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "ralvaren.json"),
			"{\"mails\":{\"" + user["id"].Value + "\":[{\"mailId\":\"m1\",\"message\":\"Gift\",\"item\":{\"cash\":50}}]}}");
		StandInLoop.Reset();
		Program.Run(new StringReader(""), TextWriter.Null);
		// 150 is the first run's cash plus the mail's 50, so a new player is expected to start
		// with 100.
		Assert.Equal(150, user["cash"].AsInt);
		Assert.StartsWith("Gift", label("noticePopup/comment"));
	}

	[Fact]
	public void EachNewDeviceGetsItsOwnGuestId()
	{
		startManagers();
		CDnetworkMgr.instance.requestGetGuestID();
		StandInLoop.Run(1f);
		string first = user["id"].Value;
		CDnetworkMgr.instance.requestGetGuestID();
		StandInLoop.Run(1f);
		Assert.NotEqual(first, user["id"].Value);
	}

	[Fact]
	public void TheAdminNoticeFillsTheDevnotePopup()
	{
		startManagers("{\"notices\":[\"Maintenance at 4\",\"New dungeon\"]}");
		GameObject.Find("/devnotePopup");
		Run(new devnotePopupInitialize());
		Assert.Equal("Maintenance at 4\nNew dungeon\n", label("devnotePopup/comment"));
	}

	[Fact]
	public void OnlyABannedUserIsToldToQuit()
	{
		// banGame is static and Reset leaves it alone, so it is cleared before the first check.
		globalGameData.banGame = false;
		startManagers("{\"banned\":[\"cheater\"]}");
		user["id"] = "player";
		CDnetworkMgr.instance.requsetGetMailList();
		StandInLoop.Run(1f);
		Assert.False(globalGameData.banGame);
		Assert.Null(GameObject.Find("noticePopup"));

		user["id"] = "cheater";
		CDnetworkMgr.instance.requsetGetMailList();
		StandInLoop.Run(1f);
		Assert.True(globalGameData.banGame);
		Assert.Equal(stringMgr.instance.getJsonToStringData("banError"), label("noticePopup/comment"));
	}

	[Fact]
	public void ALaterRequestKeepsItsLoadingPanelUntilItsOwnTimeout()
	{
		// Timeline: the second request comes at 15 s. The panel must still show at 30 s (15 s into
		// that request) and be gone by 40 s (25 s in), so no timer left by the first request may
		// hide it.
		startManagers();
		GameObject loading = GameObject.Find("/root/loading");
		CDnetworkMgr.instance.networkLoading(true);
		StandInLoop.Run(15f);
		CDnetworkMgr.instance.networkLoading(false);
		CDnetworkMgr.instance.networkLoading(true);
		StandInLoop.Run(15f);
		Assert.True(loading.activeSelf);
		StandInLoop.Run(10f);
		Assert.False(loading.activeSelf);
	}
}
