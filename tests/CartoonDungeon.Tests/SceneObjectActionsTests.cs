/*
 * Tests actions that move, create, capture, record and replay scene objects. Each test builds
 * objects, enters an action on an FSM, and advances StandInLoop with Tick or Run, so that
 * per-frame work and destruction take effect before the checks.
 */
using System;
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class SceneObjectActionsTests
{
	public SceneObjectActionsTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
	}

	[Fact]
	public void ReplacePositionPutsTheNewObjectInTheOldSlotAndShiftsTheRest()
	{
		var list = new GameObject("list").transform;
		var slots = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			slots[i] = new GameObject(i.ToString()).transform;
			slots[i].parent = list;
			slots[i].localPosition = new Vector3(0, -100 * i, 0);
		}
		var card = new GameObject("card");

		// The card takes the sibling index and y of slot 1 (-100), and slot 1 is destroyed. The
		// later slot shifts by the offset from -200 to -150, so the child count stays at 3.
		var action = new ReplacePositionObjectArray { parent = list.gameObject, desObject = slots[1].gameObject, srcObject = card, offset = new Vector3(0, 50, 0) };
		new GameObject("fsm").AddComponent<PlayMakerFSM>().Fsm.EnterState(action);
		StandInLoop.Tick(0.1f);

		Assert.Equal(3, list.childCount);
		Assert.Same(card.transform, list.GetChild(1));
		Assert.Equal(-100f, card.transform.localPosition.y);
		Assert.Equal(-150f, list.GetChild(2).localPosition.y);
		// A destroyed object compares as false, which is why this is checked after the tick.
		Assert.False(slots[1].gameObject);
	}

	[Fact]
	public void CameraCaptureWritesAScreenPng()
	{
		string dir = Path.Combine(Path.GetTempPath(), "cd-capture-" + Guid.NewGuid());
		Directory.CreateDirectory(dir);
		var camera = new GameObject("uiCamera");
		camera.AddComponent<Camera>();

		// The default owner is the camera object the FSM sits on. The action writes one file
		// matching screen_*.png into exportPath, and that file must start with the PNG signature
		// bytes.
		var action = new SetCameraCapture { gameObject = new FsmOwnerDefault(), exportPath = dir };
		camera.AddComponent<PlayMakerFSM>().Fsm.EnterState(action);

		byte[] png = File.ReadAllBytes(Assert.Single(Directory.GetFiles(dir, "screen_*.png")));
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
	}

	[Fact]
	public void CreateObjectArrayLaysOutRowsNamedAfterTheKeysFromTheHost()
	{
		var output = new StringWriter();
		// The action makes three copies with two per line: (0,0,0) and (150,0,0), then (0,-200,0)
		// on the next line. Names are taken in order from the keys of cartoonNormalDungeon.
		Program.Run(new StringReader("CreateObjectArray gameObject=/root/UI Root/prefabs/slot parent=/list createCount=3 maxLine=2"
			+ " localOffset=150,0,0 lineOffset=0,-200,0 nameMatchKeyJS=/DB/tables/user/cartoonNormalDungeon\n"), output);

		Assert.DoesNotContain("error:", output.ToString());
		Transform list = GameObject.Find("/list").transform;
		Assert.Equal(new[] { "animalDungeon", "religiousBodyDungeon", "indieDungeon" }, list.Cast<Transform>().Select(t => t.name));
		Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(150, 0, 0), new Vector3(0, -200, 0) }, list.Cast<Transform>().Select(t => t.localPosition));
	}

	[Fact]
	public void TransformPlayFollowsTheRecordedPathAndSendsFinish()
	{
		GameObject mover = new GameObject("mover", typeof(PlayMakerFSM));
		// The recording under "walk" is kept after the mover is destroyed, so a different object
		// can play it back. The samples start at 0 when the state is entered and then run 10, 20,
		// 30, one tenth of a second apart.
		mover.GetComponent<PlayMakerFSM>().Fsm.EnterState(new TransformRecord { gameObject = new FsmOwnerDefault(), worldPosition = true, worldRotation = true, clear = true, key = "walk" });
		for (int i = 1; i <= 3; i++)
		{
			mover.transform.position = new Vector3(10 * i, 0, 0);
			StandInLoop.Tick(0.1f);
		}
		UnityEngine.Object.Destroy(mover);
		StandInLoop.Tick(0.1f);

		GameObject ghost = new GameObject("ghost", typeof(PlayMakerFSM));
		Fsm fsm = ghost.GetComponent<PlayMakerFSM>().Fsm;
		fsm.EnterState(new TransformPlay { gameObject = new FsmOwnerDefault(), worldPosition = true, worldRotation = true, key = "walk", speed = 1f, finish = new FsmEvent("done") });
		Assert.Equal(0f, ghost.transform.position.x);

		StandInLoop.Tick(0.15f);
		// At speed 1 and 0.15 s, the ghost lies halfway between the 10 and 20 samples, which gives
		// 15.
		Assert.Equal(15f, ghost.transform.position.x, 3);

		StandInLoop.Run(1f);
		Assert.Equal(30f, ghost.transform.position.x);
		Assert.Contains("done", fsm.SentEvents);
	}

	[Fact]
	public void TransformPlayFinishesWithNothingRecordedOrNoTarget()
	{
		// With the store cleared, the first playback sends finish at once. An owner set to a
		// specific object but given none finishes silently, leaving the FSM stopped.
		DMSceneStore.instance.keyStore.Clear();
		Fsm fsm = new GameObject("ghost", typeof(PlayMakerFSM)).GetComponent<PlayMakerFSM>().Fsm;
		fsm.EnterState(new TransformPlay { gameObject = new FsmOwnerDefault(), key = "walk", speed = 1f, finish = new FsmEvent("done") });
		Assert.Equal(new[] { "done" }, fsm.SentEvents);

		fsm.EnterState(new TransformPlay { gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject }, key = "walk", speed = 1f });
		StandInLoop.Tick(0.1f);
		Assert.False(fsm.IsRunning);
	}
}
