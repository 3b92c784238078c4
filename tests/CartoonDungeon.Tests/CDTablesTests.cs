using System.IO;
using DMSimpleJSON;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class CDTablesTests
{
	[Fact]
	public void SavedTablesFileIsEncryptedAndReadBackOnTheNextLoad()
	{
		System.Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		StandInLoop.Reset();
		new GameObject("CDTables", typeof(CDTables));
		Assert.Null(fileMgr.instance.readStringFromFile("tables"));
		string startGold = CDTables.rootJson["tables"]["user"]["gold"].Value;

		CDTables.rootJson["tables"]["user"]["gold"] = "123456789012345678901234567890";
		CDTables.rootJson["tables"]["user"]["cash"].AsInt = 77;
		new GameObject("saveBtn", typeof(PlayMakerFSM)).GetComponent<PlayMakerFSM>().Fsm.EnterState(new fileSave());
		Assert.DoesNotContain("123456789012345678901234567890", fileMgr.instance.readStringFromFile("tables"));

		CDTables.rootJson["tables"] = JSON.Parse("{}");
		new GameObject("CDTables", typeof(CDTables));
		Assert.Equal("123456789012345678901234567890", CDTables.rootJson["tables"]["user"]["gold"].Value);
		Assert.Equal(77, CDTables.rootJson["tables"]["user"]["cash"].AsInt);

		File.WriteAllText(Path.Combine(Application.persistentDataPath, "tables"), "not a saved file");
		CDTables.instance.LoadTables();
		Assert.Equal(startGold, CDTables.rootJson["tables"]["user"]["gold"].Value);
	}
}
