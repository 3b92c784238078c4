/*
 * Checks that a popupAddon object puts its name in popupMgr.instance.popoupNameList only once a
 * frame has run, not when it is built, and that after it is destroyed the name is gone on the next
 * tick. popupMgr is created first so its instance exists when the popup registers.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class popupAddonTests
{
	[Fact]
	public void PopupNameIsListedFromStartUntilDestroy()
	{
		System.Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		StandInLoop.Reset();
		new GameObject("popupMgr", typeof(popupMgr));
		GameObject popup = new GameObject("optionPopup", typeof(popupAddon));
		Assert.DoesNotContain("optionPopup", popupMgr.instance.popoupNameList);

		StandInLoop.Tick(1 / 30f);
		Assert.Contains("optionPopup", popupMgr.instance.popoupNameList);

		Object.Destroy(popup);
		StandInLoop.Tick(1 / 30f);
		Assert.DoesNotContain("optionPopup", popupMgr.instance.popoupNameList);
	}
}
