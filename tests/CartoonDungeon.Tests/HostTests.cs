/*
 * Feeds a script of text commands to Program.Run and reads the printed log. A line is either
 * "call" followed by a component and a method, or an action name followed by key=value arguments.
 * Vectors are comma lists, curves are semicolon-separated time:value pairs, and objects are scene
 * paths. The first output line reports the stage and hero once the scene is built, and events sent
 * by an action are printed as "events: name".
 */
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
			+ "CDcashCalculation useCashStr=/DB/playData/buyCash/fellowShopRandomBtnCash cashSuccessEvent=bought cashFailEvent=short\n"
			+ "SetCameraViewport gameObject=/root/cam viewport=0,0,0.5,1\n"
			+ "GetCameraViewport gameObject=/root/cam\n"
			+ "FallowPosition gameObject=/root/mover from=0,0,0 targetA=10,0,0 targetB=0,10,0 animCurveA=0:0;1:1 animCurveB=0:0;1:1 animWeight=0:0;1:1 finishEvent=arrived\n"
			+ "call Mad.MadOneStoreIAP PayNextPurchaseForTest\n"
			+ "call gameMgr loadDungeonResultPopupPrefab\n"), output);

		string[] lines = output.ToString().Split('\n');
		Assert.StartsWith("stage 1-1, hero player", lines[0]);
		Assert.Contains("events: bought", lines);
		Assert.Contains("viewportW = 0.5", lines);
		Assert.Contains("events: arrived", lines);
		// A component missing from the scene gives an error line instead of ending the run, so the
		// following gameMgr call still executes and registers its popup.
		Assert.Contains(lines, line => line.StartsWith("error: no component Mad.MadOneStoreIAP"));
		Assert.Contains("dungeonResultPopup", popupMgr.instance.popoupNameList);
	}
}
