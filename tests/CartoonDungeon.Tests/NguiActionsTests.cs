/*
 * Tests NGUI widget actions run from PlayMaker states. Helpers create a named FSM, an owner that
 * points at a given object, and child objects under a parent. The actions match widgets by child
 * name, route clicks delivered through UICamera.Notify, set tween delays and lay out card rows.
 * The last test runs two actions through Program.Run against objects in the built scene.
 */
using System;
using System.IO;
using System.Linq;
using DMSimpleJSON;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class NguiActionsTests
{
	public NguiActionsTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
	}

	static PlayMakerFSM NewFsm(string name)
	{
		var fsm = new GameObject(name).AddComponent<PlayMakerFSM>();
		// The name is set so that an action can find this FSM through targetFsmName.
		fsm.FsmName = name;
		return fsm;
	}

	static FsmOwnerDefault Target(GameObject go)
	{
		return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = go };
	}

	[Fact]
	public void SerializeFillsWidgetsFromADbNode()
	{
		// Each child's name matches a key in the node, and the widget type decides the effect. A
		// label gets text, a sprite gets spriteName, a progress bar gets "0.25" as a number, and
		// "false" deactivates a plain object.
		CDTables.rootJson["tables"]["user"]["fellow"] = JSON.Parse("{\"name\":\"Ogre\",\"lv\":\"12\",\"icon\":\"ogre_icon\",\"hp\":\"0.25\",\"boss\":\"false\"}");
		var card = new GameObject("card");
		UILabel name = Child(card, "name").AddComponent<UILabel>();
		UILabel lv = Child(card, "lv").AddComponent<UILabel>();
		UISprite icon = Child(card, "icon").AddComponent<UISprite>();
		UIProgressBar hp = Child(card, "hp").AddComponent<UIProgressBar>();
		GameObject boss = Child(card, "boss");
		var fsm = NewFsm("card");
		JsonPlaymaker.SetStringFromKey(fsm.Fsm, "/JS/lvFormat", "Lv.{0}");

		var action = new NguiSerialize();
		action.Reset();
		action.wiget = card;
		action.jsName = "/DB/tables/user/fellow";
		// Keys and formatJs pair by index, so "lv" uses the format stored at /JS/lvFormat and "12"
		// becomes "Lv.12".
		action.keys = new FsmString[] { "lv" };
		action.formatJs = new FsmString[] { "/JS/lvFormat" };
		fsm.Fsm.EnterState(action);

		Assert.Equal("Ogre", name.text);
		Assert.Equal("Lv.12", lv.text);
		Assert.Equal("ogre_icon", icon.spriteName);
		Assert.Equal(0.25f, hp.value);
		Assert.False(boss.activeSelf);
	}

	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	[Fact]
	public void EventTargetSendsChildClicksToTheFsm()
	{
		var popup = new GameObject("popup");
		var ok = new GameObject("ok");
		ok.transform.parent = popup.transform;
		ok.AddComponent<NGuiPlaymakerEvent>();
		var fsm = NewFsm("popupFsm");

		// A click on any child of eventObject is sent as eventClick to the FSM named
		// targetFsmName, and the clicked object is stored in that FSM's "clicked" variable.
		var action = new NguiSetEventTarget();
		action.Reset();
		action.eventObject = popup;
		action.targetObject = new FsmOwnerDefault();
		action.targetFsmName = "popupFsm";
		action.storeEventObject = fsm.FsmVariables.FindFsmGameObject("clicked");
		action.eventClick = "close";
		fsm.Fsm.EnterState(action);
		UICamera.Notify(ok, "OnClick", null);

		Assert.Equal(new[] { "close" }, fsm.Fsm.SentEvents);
		Assert.Same(ok, fsm.FsmVariables.FindFsmGameObject("clicked").Value);
	}

	[Fact]
	public void EventBlockLetsOnlyTheBlockWidgetBeClickedWhileTheStateRuns()
	{
		int clicks = 0;
		var allowed = new GameObject("allowed").AddComponent<UIButton>();
		var other = new GameObject("other").AddComponent<UIButton>();
		allowed.onClick.Add(new EventDelegate(() => clicks += 1));
		other.onClick.Add(new EventDelegate(() => clicks += 10));
		var fsm = NewFsm("tutorial");

		var block = new NguiSetEventBlock();
		block.Reset();
		block.targetObject = Target(allowed.gameObject);
		var bar = new GameObject("bar").AddComponent<UIProgressBar>();
		var fill = new NguiProgressSetValue { gameObject = Target(bar.gameObject), value = 0.5f, everyFrame = true };
		// Both actions run in the same state, and the progress action sets 0.5 on every tick.
		// While the block holds, only the allowed button responds, so the count is 1 rather than
		// 11.
		fsm.Fsm.EnterState(block, fill);
		StandInLoop.Tick(0.1f);
		UICamera.Notify(other.gameObject, "OnClick", null);
		UICamera.Notify(allowed.gameObject, "OnClick", null);
		Assert.Equal(1, clicks);
		Assert.Equal(0.5f, bar.value);

		// Leaving the state lifts the block, so the other button's click adds 10, for 11 in total.
		fsm.SendEvent("next");
		UICamera.Notify(other.gameObject, "OnClick", null);
		Assert.Equal(11, clicks);
		Assert.False(fsm.Fsm.IsRunning);
	}

	[Fact]
	public void TweenDelayFindsTweenersByTypeNameAndGroup()
	{
		var panel = new GameObject("panel");
		var fade = panel.AddComponent<TweenAlpha>();
		var move = panel.AddComponent<TweenPosition>();
		move.tweenGroup = 1;

		// Only tweeners in the action's group, left as set by Reset, get the delay. The alpha
		// tween gets 0.5, while the position tween moved to group 1 keeps 0.
		var action = new NguiSetTweenDelay();
		action.Reset();
		action.gameObject = Target(panel);
		action.delay = 0.5f;
		NewFsm("fx").Fsm.EnterState(action);

		Assert.Equal(0.5f, fade.delay);
		Assert.Equal(0f, move.delay);
	}

	[Fact]
	public void LeagueInfoPlacesEachLeaguesCardsRowByRowEvenWithMoreLeaguesThanCards()
	{
		// There are four leagues, but all three cards belong to league 0. With cardLineX 1 each
		// card gets its own row, starting at the template's y of -100 and stepping down 180: -100,
		// -280, -460. The copies are named "0", "1" and "2" under the scroll object.
		CDTables.rootJson["leagueInfo"] = JSON.Parse("[{}, {}, {}, {}]");
		CDTables.rootJson["userAllCardList"] = JSON.Parse("{\"0\":{\"league\":0},\"1\":{\"league\":0},\"2\":{\"league\":0}}");
		var scroll = new GameObject("scroll");
		var card = new GameObject("card");
		card.transform.localPosition = new Vector3(10, -100, 0);

		var action = new NguiLeagueInfo();
		action.Reset();
		action.scrollGameObject = scroll;
		action.leagueGameObject = new GameObject("info");
		action.cardGameObject = card;
		action.partitionGameObject = new GameObject("partition");
		action.cardLineX = 1;
		var fsm = NewFsm("league");
		fsm.Fsm.EnterState(action);

		Assert.False(fsm.Fsm.IsRunning);
		Assert.Equal(new[] { -100f, -280f, -460f }, new[] { "0", "1", "2" }.Select(n => scroll.transform.Find(n).localPosition.y));
	}

	[Fact]
	public void SerializeListAndScrollViewPositionRunFromTheHostOnSceneObjects()
	{
		var top = new GameObject("top");
		UILabel gold = Child(top, "gold").AddComponent<UILabel>();
		UILabel cash = Child(top, "cash").AddComponent<UILabel>();
		var output = new StringWriter();

		// NguiSerializeList pairs wigets with jsNames by position, so gold gets 1000 and cash gets
		// 100. The second command moves a scroll view already present in the built scene.
		Program.Run(new StringReader("NguiSerializeList wigets=/top/gold,/top/cash jsNames=/DB/tables/user/gold,/DB/tables/user/cash\n"
			+ "NguiScrollViewPosition gameObject=/root/UI Root/uiCamera/main/ui/fellowPanel/scroll verticalValue=0.25\n"), output);

		Assert.DoesNotContain("error:", output.ToString());
		Assert.Equal("1000", gold.text);
		Assert.Equal("100", cash.text);
		Assert.Equal(0.25f, GameObject.Find("/root/UI Root/uiCamera/main/ui/fellowPanel/scroll").GetComponent<UIScrollView>().verticalScrollBar.value);
	}
}
