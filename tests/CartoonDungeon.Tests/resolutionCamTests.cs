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
		Screen.SetResolution(1080, 2160, true);
		try
		{
			new GameObject("resolutionCam", typeof(resolutionCam));
			StandInLoop.Tick(1 / 30f);

			Vector3 scale = GameObject.Find("/root").transform.localScale;
			Assert.Equal(1080f / (2160f / 16) / 9, scale.x, 4);
			Assert.Equal(1f, scale.y);
			Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		}
		finally
		{
			Screen.SetResolution(720, 1280, true);
		}
	}
}
