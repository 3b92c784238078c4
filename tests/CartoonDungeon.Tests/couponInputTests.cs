/*
 * Tests coupons and mail read from a JSON file in Application.persistentDataPath. The file is
 * written before CDTables and a disabled gameMgr are created, so that they load its contents.
 * noticeAndClose reads the notice popup's comment, then destroys the popup and ticks, so the next
 * Find cannot see a stale popup.
 */
using System;
using System.IO;
using DMSimpleJSON;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class couponInputTests
{
	static JSONNode user { get { return CDTables.rootJson["tables"]["user"]; } }

	public couponInputTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
	}

	static string noticeAndClose()
	{
		GameObject popup = GameObject.Find("noticePopup");
		string comment = popup.transform.FindChild("comment").GetComponent<UILabel>().text;
		UnityEngine.Object.Destroy(popup);
		StandInLoop.Tick(0.1f);
		return comment;
	}

	[Fact]
	public void ACouponInTheStoreGrantsItsItemsOnceAndAnUnknownOneNothing()
	{
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "ralvaren.json"), "{\"coupons\":{\"SPRING\":{\"cash\":100}}}");
		new GameObject("CDTables", typeof(CDTables));
		new GameObject("gameMgr").AddComponent<gameMgr>().enabled = false;
		user["id"] = "player";
		UILabel input = GameObject.Find("/optionPopup/info/coupon/textInput/Input/Label").GetComponent<UILabel>();
		int cash = user["cash"].AsInt;
		var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();

		// The lowercase input "spring" still matches the stored code "SPRING". The first use
		// grants 100, a second use grants nothing and shows couponFail2, and an unknown code shows
		// couponFail1.
		input.text = "spring";
		fsm.Fsm.EnterState(new couponInput());
		StandInLoop.Run(1f);
		Assert.Equal(cash + 100, user["cash"].AsInt);
		noticeAndClose();

		fsm.Fsm.EnterState(new couponInput());
		StandInLoop.Run(1f);
		Assert.Equal(cash + 100, user["cash"].AsInt);
		Assert.Equal(stringMgr.instance.getJsonToStringData("couponFail2"), noticeAndClose());

		input.text = "NOSUCHCOUPON";
		fsm.Fsm.EnterState(new couponInput());
		StandInLoop.Run(1f);
		Assert.Equal(cash + 100, user["cash"].AsInt);
		Assert.Equal(stringMgr.instance.getJsonToStringData("couponFail1"), noticeAndClose());
	}

	[Fact]
	public void AMailGrantsItsItemsAndIsGoneAfterwards()
	{
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "ralvaren.json"),
			"{\"mails\":{\"player\":[{\"mailId\":\"m1\",\"message\":\"Welcome\",\"item\":{\"cash\":50,\"fellow\":\"boss1\"}}]}}");
		new GameObject("CDTables", typeof(CDTables));
		new GameObject("gameMgr").AddComponent<gameMgr>().enabled = false;
		user["id"] = "player";
		int cash = user["cash"].AsInt;

		// The mail grants 50 cash, adds a fellow with prefab boss1 and shows its message. The
		// second request grants nothing and opens no popup, because the mail has already been
		// used.
		CDnetworkMgr.instance.requsetGetMailList();
		StandInLoop.Run(1f);
		Assert.Equal(cash + 50, user["cash"].AsInt);
		Assert.Equal("boss1", user["fellowInfo"]["fellowList"][0]["prefab"].Value);
		Assert.StartsWith("Welcome", noticeAndClose());

		CDnetworkMgr.instance.requsetGetMailList();
		StandInLoop.Run(1f);
		Assert.Equal(cash + 50, user["cash"].AsInt);
		Assert.Null(GameObject.Find("noticePopup"));
	}
}
