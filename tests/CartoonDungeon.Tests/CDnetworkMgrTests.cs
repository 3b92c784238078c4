using System;
using System.IO;
using UnityEngine;
using Xunit;

public class CDnetworkMgrTests
{
	[Fact]
	public void UserDataSavedToTheServerComesBackOnLoad()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		new GameObject("CDTables", typeof(CDTables));
		CDTables.rootJson["tables"]["user"]["id"] = "user-1";
		CDTables.rootJson["tables"]["user"]["cash"].AsInt = 321;
		CDnetworkMgr.instance.requsetSetUserData(false);
		StandInLoop.Run(0.5f);

		CDTables.rootJson["tables"]["user"]["cash"].AsInt = 0;
		CDnetworkMgr.instance.requsetGetUserData(false, false);
		StandInLoop.Run(0.5f);

		Assert.Equal("user-1", CDTables.rootJson["tables"]["user"]["id"].Value);
		Assert.Equal(321, CDTables.rootJson["tables"]["user"]["cash"].AsInt);
		Assert.True(CDTables.rootJson["tables"]["user"]["startGame"].AsBool);
	}
}
