/*
 * Checks that eventMgr moves through its event steps as StandInLoop time passes the end times kept
 * in the user table's eventInfo. It loads only the tables and a disabled gameMgr instead of
 * starting the whole game. It sets step 1 and enters eventPopupInitialize before each run of
 * ticks.
 */
using System;
using System.IO;
using DMSimpleJSON;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class eventMgrTests
{
	[Fact]
	public void EventStepsFollowTheStoredEndTimes()
	{
		// A new data folder for each run keeps tables saved by earlier tests out of this one.
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		CDTables.instance.GetData("tables");
		new GameObject("gameMgr").AddComponent<gameMgr>().enabled = false;
		GameObject.Find("/eventPopup");
		var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
		JSONNode eventInfo = CDTables.rootJson["tables"]["user"]["eventInfo"];
		eventMgr.instance.currentEventStep = eventMgr.EEVENTSTEP.eventStep1;

		fsm.Fsm.EnterState(new eventPopupInitialize());
		// Sixty seconds short of three event days the current step is already 2. After 120 more
		// seconds it is 3, and step 2 is marked ended in eventInfo.
		StandInLoop.Tick(globalGameData.eventTimeDay * 3 - 60);
		Assert.Equal(eventMgr.EEVENTSTEP.eventStep2, eventMgr.instance.currentEventStep);
		StandInLoop.Tick(120);
		Assert.Equal(eventMgr.EEVENTSTEP.eventStep3, eventMgr.instance.currentEventStep);
		Assert.True(eventInfo["eventStep2"]["end"].AsBool);

		fsm.Fsm.EnterState(new eventPopupInitialize());
		// After re-entering the popup, two 24-hour days give an eventStep1Day of 3. Five more days
		// reach step 4 and mark step 1 ended.
		StandInLoop.Tick(globalGameData.dayTime24Hour * 2);
		Assert.Equal(3, eventMgr.instance.eventStep1Day);
		StandInLoop.Tick(globalGameData.dayTime24Hour * 5);
		Assert.Equal(eventMgr.EEVENTSTEP.eventStep4, eventMgr.instance.currentEventStep);
		Assert.True(eventInfo["eventStep1"]["end"].AsBool);
	}
}
