using System;
using System.IO;
using System.Text.RegularExpressions;
using DMSimpleJSON;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class gameMgrTests
{
	readonly gameMgr gm;

	static JSONNode user { get { return CDTables.rootJson["tables"]["user"]; } }

	public gameMgrTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		CDTables.instance.GetData("tables");
		gm = new GameObject("gameMgr").AddComponent<gameMgr>();
		gm.enabled = false;
	}

	static string[] Run(FsmStateAction action)
	{
		var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
		fsm.Fsm.EnterState(action);
		StandInLoop.Run(1f);
		return fsm.Fsm.SentEvents.ToArray();
	}

	[Fact]
	public void CashCalculationPaysWhenEnoughAndKeepsTheBalanceWhenShort()
	{
		user["cash"].AsInt = 100;
		CDTables.rootJson["price"].AsInt = 60;
		var pay = new CDcashCalculation { useCashStr = "/DB/price", cashSuccessEvent = new FsmEvent("paid"), cashFailEvent = new FsmEvent("short") };

		Assert.Equal(new[] { "paid" }, Run(pay));
		Assert.Equal(40, user["cash"].AsInt);
		Assert.Equal(new[] { "short" }, Run(pay));
		Assert.Equal(40, user["cash"].AsInt);
	}

	[Fact]
	public void GoldCalculationComparesBigNumbers()
	{
		user["gold"] = "5000000000000000000000";
		CDTables.rootJson["price"] = "3000000000000000000000";
		var pay = new CDgoldCalculation { useGoldStr = "/DB/price", goldSuccessEvent = new FsmEvent("paid"), goldFailEvent = new FsmEvent("short") };

		Assert.Equal(new[] { "paid" }, Run(pay));
		Assert.Equal("2000000000000000000000", user["gold"].Value);
		Assert.Equal(new[] { "short" }, Run(pay));
		Assert.Equal("2000000000000000000000", user["gold"].Value);
	}

	[Fact]
	public void CloudSaveThenLoadRestoresTheUserAndALoadTooSoonOnlyTellsTheWait()
	{
		CDnetworkMgr.instance.requestGetGuestID();
		StandInLoop.Run(1f);
		user["gold"] = "777";
		Run(new gameSaveRequest());
		user["gold"] = "1";

		Run(new gameLoadRequest());
		GameObject.Find("noticePopup").transform.FindChild("okBtn").GetComponent<UIButton>().OnClick();
		StandInLoop.Run(1f);
		Assert.Equal("777", user["gold"].Value);

		new GameObject("gameMgr").AddComponent<gameMgr>().enabled = false;
		Run(new gameLoadRequest());
		Assert.Null(GameObject.Find("noticePopup"));
		string wait = Regex.Escape(stringMgr.instance.getJsonToStringData("dataLoadCoolTime")).Replace("\\{0}", "[01]:[0-5][0-9]:[0-5][0-9]");
		Assert.Matches(wait, GameObject.Find("/root/UI Root/uiCamera/systemMessage/label").GetComponent<UILabel>().text);
	}

	[Fact]
	public void AValidCouponGrantsItsItemsAndAnUnknownOneGrantsNothing()
	{
		UILabel input = GameObject.Find("/optionPopup/info/coupon/textInput/Input/Label").GetComponent<UILabel>();
		int cash = user["cash"].AsInt;

		input.text = "CARTOONDUNGEON";
		Run(new couponInput());
		Assert.Equal(cash + 100, user["cash"].AsInt);
		UnityEngine.Object.Destroy(GameObject.Find("noticePopup"));
		StandInLoop.Tick(0.1f);

		input.text = "NOSUCHCOUPON";
		Run(new couponInput());
		Assert.Equal(cash + 100, user["cash"].AsInt);
		Assert.Equal(stringMgr.instance.getJsonToStringData("couponFail1"),
			GameObject.Find("noticePopup").transform.FindChild("comment").GetComponent<UILabel>().text);
	}

	[Fact]
	public void TimeStringsShowMinutesHoursAndDays()
	{
		Assert.Equal("01:30", gm.getStringTime2(90));
		Assert.Equal("00:00", gm.getStringTime2(-3));
		Assert.Equal("0:20:00", gm.getStringTime3(1200));
		Assert.Equal("25:00:00", gm.getStringTime3(90000));
		Assert.Equal("0:59:59", gm.getStringTime4(3599));
		Assert.Equal("1" + stringMgr.instance.getJsonToStringData("day") + " 1:01:01", gm.getStringTime4(90061));
	}
}
