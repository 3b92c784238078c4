using System.IO;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class TransformRecordPlayTests
{
	[Fact]
	public void PlaybackFollowsTheRecordedPathAndSendsFinish()
	{
		System.Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		StandInLoop.Reset();
		GameObject mover = new GameObject("mover", typeof(PlayMakerFSM));
		mover.GetComponent<PlayMakerFSM>().Fsm.EnterState(new TransformRecord { gameObject = new FsmOwnerDefault(), worldPosition = true, worldRotation = true, clear = true, key = "walk" });
		for (int i = 1; i <= 3; i++)
		{
			mover.transform.position = new Vector3(10 * i, 0, 0);
			StandInLoop.Tick(0.1f);
		}
		Object.Destroy(mover);
		StandInLoop.Tick(0.1f);

		GameObject ghost = new GameObject("ghost", typeof(PlayMakerFSM));
		Fsm fsm = ghost.GetComponent<PlayMakerFSM>().Fsm;
		fsm.EnterState(new TransformPlay { gameObject = new FsmOwnerDefault(), worldPosition = true, worldRotation = true, key = "walk", speed = 1f, finish = new FsmEvent("done") });
		Assert.Equal(0f, ghost.transform.position.x);

		StandInLoop.Tick(0.15f);
		Assert.Equal(15f, ghost.transform.position.x, 3);

		StandInLoop.Run(1f);
		Assert.Equal(30f, ghost.transform.position.x);
		Assert.Contains("done", fsm.SentEvents);
	}
}
