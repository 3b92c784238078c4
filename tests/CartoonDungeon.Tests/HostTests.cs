using System;
using System.IO;
using UnityEngine;
using Xunit;

public class HostTests
{
	[Fact]
	public void CommandLoopRunsAnActionAndPrintsTheEventAClickSends()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		var output = new StringWriter();

		Program.Run(new StringReader("NguiSetEventTarget eventObject=/root/UI Root/okBtn includeChild=false targetObject=/host eventClick=close\n"
			+ "click /root/UI Root/okBtn\n"), output);

		Assert.Contains("events: close", output.ToString());
	}
}
