using System;
using System.IO;
using UnityEngine;
using Xunit;

public class HostTests
{
	[Fact]
	public void HostBuildsTheStageThenRunsTypedCommandsAndPrintsTheEvent()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		var output = new StringWriter();

		Program.Run(new StringReader("call che cashup\n"
			+ "CDcashCalculation useCashStr=/DB/playData/buyCash/fellowShopRandomBtnCash cashSuccessEvent=bought cashFailEvent=short\n"), output);

		string[] lines = output.ToString().Split('\n');
		Assert.StartsWith("stage 1-1, hero player", lines[0]);
		Assert.Contains("events: bought", lines);
	}
}
