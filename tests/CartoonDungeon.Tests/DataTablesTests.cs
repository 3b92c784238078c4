/*
 * Boots the table loader against an empty, randomly named data folder and checks that its Awake
 * fills every table the game reads. The environment variable and StandInLoop.Reset are set before
 * the CDTables object exists, so that no saved state from earlier tests is loaded. Each string in
 * the list is a slash-separated route handed to GetData, and an empty Value means that table or
 * entry did not load. The path is passed as the assertion message, so a failure names the missing
 * table.
 */
using System.IO;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

public class DataTablesTests
{
	[Fact]
	public void CDTablesAwakeLoadsEveryTable()
	{
		System.Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		StandInLoop.Reset();
		new GameObject("CDTables", typeof(CDTables));

		string[] paths = {
			"tables/user/gold", "baseStateEnemyList/arrayBoss/0/hp", "baseStateFellowList/arrayFellow/boss1/charName",
			"quest/questArray/0/name", "string/accountLinkCommentGoogle/kor", "speechBubble/player/kor/0",
			"equip/weaponInfo/0/value", "stateInfo/stateStr/0/value", "skillInfo/skillFire/0/value",
			"stageDataArray/stageDataArray/0/stageName", "exp/0", "relicInfo/relicArray/0/name", "dungeon/overcome/0/hp",
			"playData/playerState/hp", "achievement/touch/0/value", "connectReward/connectReward/0/payType", "stoneExp/0",
			"eventInfo/eventStep0/0/value", "stoneDefenceMonsterList/arrayZenList/0/zenTime", "stoneState/stoneStateList/0/hp",
			"language/arrayTranslation/have_goldAdd/kor", "tempNickName/tempNickName/0"
		};
		foreach (string path in paths)
			Assert.False(string.IsNullOrEmpty(CDTables.instance.GetData(path).Value), path);
		// The numbered dungeon tables run from 1 to 5. Package dungeons only need to exist, while
		// saint dungeons also need a non-empty hp.
		for (int i = 1; i <= 5; i++)
		{
			Assert.False(CDTables.instance.GetData("packageDungeon" + i + "/stageDataArray/0/stageName") == null);
			Assert.False(CDTables.instance.GetData("hardPackageDungeon" + i + "/stageDataArray/0/stageName") == null);
			Assert.False(string.IsNullOrEmpty(CDTables.instance.GetData("saintDungeon" + i + "/arraySaint/0/hp").Value));
		}
		// Some tables are checked by shape rather than value: errorUser/userError must be an array
		// and storyString an object.
		Assert.NotNull(CDTables.rootJson["errorUser"]["userError"].AsArray);
		Assert.NotNull(CDTables.rootJson["storyString"].AsObject);
	}
}
