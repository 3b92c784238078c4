/*
 * Checks saving and loading. The tables file that fileSave writes does not hold the values as
 * plain text, and it is read back when CDTables loads again. A corrupt file falls back to the
 * starting tables. DMDataPrefs and DMPatchPrefs values survive losing their in-memory JSON. Each
 * test points CARTOON_DUNGEON_DATA at a new temp folder, so no earlier file is found.
 */
using System.IO;
using System.Reflection;
using DMSimpleJSON;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class fileMgrTests
{
	[Fact]
	public void SavedTablesFileIsEncryptedAndReadBackOnTheNextLoad()
	{
		System.Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		StandInLoop.Reset();
		new GameObject("CDTables", typeof(CDTables));
		// The new folder has no file yet, so the read returns null. The starting gold is kept for
		// the last check.
		Assert.Null(fileMgr.instance.readStringFromFile("tables"));
		string startGold = CDTables.rootJson["tables"]["user"]["gold"].Value;

		// A 30-digit gold value would be easy to find if the file held it as plain text.
		CDTables.rootJson["tables"]["user"]["gold"] = "123456789012345678901234567890";
		CDTables.rootJson["tables"]["user"]["cash"].AsInt = 77;
		new GameObject("saveBtn", typeof(PlayMakerFSM)).GetComponent<PlayMakerFSM>().Fsm.EnterState(new fileSave());
		Assert.DoesNotContain("123456789012345678901234567890", fileMgr.instance.readStringFromFile("tables"));

		// Emptying the tables and creating CDTables again makes the values come from the saved
		// file.
		CDTables.rootJson["tables"] = JSON.Parse("{}");
		new GameObject("CDTables", typeof(CDTables));
		Assert.Equal("123456789012345678901234567890", CDTables.rootJson["tables"]["user"]["gold"].Value);
		Assert.Equal(77, CDTables.rootJson["tables"]["user"]["cash"].AsInt);

		// Content that is not a saved file makes LoadTables fall back to the starting gold.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "tables"), "not a saved file");
		CDTables.instance.LoadTables();
		Assert.Equal(startGold, CDTables.rootJson["tables"]["user"]["gold"].Value);
	}

	[Fact]
	public void PrefsFilesReadBackAfterANewLoad()
	{
		System.Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		DMDataPrefs.DeleteAll();
		DMDataPrefs.SetString("slot0/name", "Hero \"1\"");
		DMDataPrefs.SetInt("slot0/lv", 42);
		DMDataPrefs.SetFloat("volume", 0.25f);
		DMDataPrefs.SetString("gone", "x");
		Assert.True(DMDataPrefs.DeleteKey("gone"));
		DMDataPrefs.Save();
		DMPatchPrefs.SetString("version", "1.0.3");
		DMPatchPrefs.SetInt("patch", 7);
		DMPatchPrefs.Save();

		// Setting the private _json caches to null makes the next reads come from the saved files,
		// as on a new launch.
		typeof(DMDataPrefs).GetField("_json", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(DMPatchPrefs).GetField("_json", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

		Assert.Equal("Hero \"1\"", DMDataPrefs.GetString("slot0/name"));
		Assert.Equal(42, DMDataPrefs.GetInt("slot0/lv"));
		Assert.Equal(0.25f, DMDataPrefs.GetFloat("volume"));
		Assert.False(DMDataPrefs.HasKey("gone"));
		Assert.Equal(7, DMDataPrefs.GetInt("missing", 7));
		Assert.Equal("1.0.3", DMPatchPrefs.GetString("version"));
		Assert.Equal(7, DMPatchPrefs.GetInt("patch"));
	}
}
