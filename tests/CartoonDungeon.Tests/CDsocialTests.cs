using System;
using System.IO;
using UnityEngine;
using Xunit;

public class CDsocialTests
{
	[Fact]
	public void GpgLoginLinksTheGuestIdAndALaterInstallGetsItBack()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		new GameObject("CDTables", typeof(CDTables));
		CDnetworkMgr.instance.requestGetGuestID();
		StandInLoop.Run(1f);
		string guestId = CDTables.rootJson["tables"]["user"]["id"].Value;
		Assert.NotEqual(string.Empty, guestId);
		Assert.Equal(1, PlayerPrefs.GetInt(globalGameData.gpgLogin));

		PlayerPrefs.DeleteAll();
		CDTables.rootJson["tables"]["user"]["id"] = "another-install";
		CDsocial.instance.onGpgLogin();
		StandInLoop.Run(1f);

		Assert.Equal(guestId, CDTables.rootJson["tables"]["user"]["id"].Value);
		Assert.Equal(1, PlayerPrefs.GetInt(globalGameData.gpgLogin));
	}
}
