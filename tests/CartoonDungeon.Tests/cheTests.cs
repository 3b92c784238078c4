/*
 * Runs cheat commands through the host and calls one directly. "type" writes 15 into the cheat
 * input label before moveStage reads it, which gives a best stage of 14, and "wait 3" checks that
 * the game is still running. An empty script just builds the game, after which relicLevelup raises
 * owned relic 5 to its table maxLevel without adding other relics.
 */
using System;
using System.IO;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

public class cheTests
{
	public cheTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
	}

	[Fact]
	public void CheatStatsAndStageMoveKeepTheGameRunning()
	{
		var output = new StringWriter();
		Program.Run(new StringReader("call che statInfoup\ncall che autoGameSec24\ntype /chePopup/textInput/Input/Label=15\ncall che moveStage\nwait 3\n"), output);

		Assert.DoesNotContain("error:", output.ToString());
		Assert.True(gameMgr.instance.isAutoGame);
		Assert.Contains("/DB/tables/user/bestStage: 0 -> 14", output.ToString().Split('\n'));
	}

	[Fact]
	public void RelicLevelUpRaisesTheOwnedRelicsToTheirMaxLevel()
	{
		Program.Run(new StringReader(""), new StringWriter());
		JSONNode relic = CDTables.rootJson["tables"]["user"]["relic"];
		relic["5"]["lv"] = "1";

		new GameObject("che").AddComponent<che>().relicLevelup();

		Assert.Equal(CDTables.rootJson["relicInfo"]["relicArray"][5]["maxLevel"].AsInt, relic["5"]["lv"].AsInt);
		Assert.Equal(1, relic.Count);
	}
}
