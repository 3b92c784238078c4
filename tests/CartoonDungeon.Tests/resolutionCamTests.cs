/*
 * Checks that resolutionCam scales /root for the screen ratio in its first frame and keeps the
 * screen from sleeping.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class resolutionCamTests
{
	[Fact]
	public void StartScalesRootForTheScreenRatio()
	{
		System.Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		StandInLoop.Reset();
		// The scale is zeroed first, so the asserted values can only come from resolutionCam.
		GameObject.Find("/root").transform.localScale = Vector3.zero;
		new GameObject("resolutionCam", typeof(resolutionCam));
		StandInLoop.Tick(1 / 30f);

		Vector3 scale = GameObject.Find("/root").transform.localScale;
		// x is width * 16 / (height * 9); a 1080 by 1920 screen gives 1080 / 120 / 9 = 1.
		Assert.Equal(Screen.width / ((float)Screen.height / 16) / 9, scale.x, 4);
		Assert.Equal(1f, scale.y);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
	}
}
