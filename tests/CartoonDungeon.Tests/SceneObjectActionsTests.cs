using System;
using System.IO;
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
			slots[i].SetParent(list);
			slots[i].localPosition = new Vector3(0, -100 * i, 0);
		}
		var card = new GameObject("card");

		var action = new ReplacePositionObjectArray { parent = list.gameObject, desObject = slots[1].gameObject, srcObject = card, offset = new Vector3(0, 50, 0) };
		new GameObject("fsm").AddComponent<PlayMakerFSM>().Fsm.EnterState(action);
		StandInLoop.Tick(0.1f);

		Assert.Equal(3, list.childCount);
		Assert.Same(card.transform, list.GetChild(1));
		Assert.Equal(-100f, card.transform.localPosition.y);
		Assert.Equal(-150f, list.GetChild(2).localPosition.y);
		Assert.False(slots[1].gameObject);
	}

	[Fact]
	public void CameraCaptureWritesAScreenPng()
	{
		string dir = Path.Combine(Path.GetTempPath(), "cd-capture-" + Guid.NewGuid());
		Directory.CreateDirectory(dir);
		var camera = new GameObject("uiCamera");
		camera.AddComponent<Camera>();

		var action = new SetCameraCapture { gameObject = new FsmOwnerDefault(), exportPath = dir };
		camera.AddComponent<PlayMakerFSM>().Fsm.EnterState(action);

		byte[] png = File.ReadAllBytes(Assert.Single(Directory.GetFiles(dir, "screen_*.png")));
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
	}
}
