using System;
using System.IO;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class FB2WaitRoomStateTests
{
	[Fact]
	public void StateLeavesOnlyWhenThePeerLeaves()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		var fsm = new GameObject("waitRoom").AddComponent<PlayMakerFSM>();
		var action = new FB2WaitRoomState();
		action.Reset();
		action.peerLeft = new FsmEvent("peerLeft");

		fsm.Fsm.EnterState(action);
		StandInLoop.Run(1f);
		Assert.Empty(fsm.Fsm.SentEvents);

		DMGooglePlay.instance.setPeerLeftForTest(true);
		Assert.Equal(new[] { "peerLeft" }, fsm.Fsm.SentEvents);
		Assert.Null(DMGooglePlay.instance.leftPeer);
		DMGooglePlay.instance.setPeerLeftForTest(false);
	}
}
