/*
 * Drives the option and language popups through Program.Run with scripted commands, one per line,
 * and checks the privacy page. The tests check the stored options, the camera size and the
 * language kept for the next launch. The run's output lists changed labels as "path: old -> new",
 * and the asserts search for those lines. globalGameData.gameLanguageType is static, so the tests
 * that change it set it back to kr in finally to keep it from reaching other tests.
 */
using System;
using System.IO;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class optionsTests
{
	public optionsTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
	}

	[Fact]
	public void OptionPopupButtonsSetTheOptionsTheGameReads()
	{
		var output = new StringWriter();
		// Each line names an action or clicks a scene path: open the option popup, turn sound off,
		// choose camera size 3 and toggle auto skill.
		Program.Run(new StringReader("optionPopupInitialize\nclick /optionPopup/btnInfo/soundOffBtn\nclick /cameraSize/sizeBtn3\nautoSkillOnOff\n"), output);

		Assert.DoesNotContain("error:", output.ToString());
		Assert.Contains("/optionPopup/btnInfo/soundOffBtn/text: [888888FF]OFF -> [DBD283FF]OFF", output.ToString());
		Assert.Equal(1, PlayerPrefs.GetInt(globalGameData.soundOption));
		// sizeBtn3 gives an orthographic size of 1.2.
		Assert.Equal(1.2f, followCam.instance.GetComponent<Camera>().orthographicSize);
		Assert.False(gameMgr.instance._autoSkillOn);
	}

	[Fact]
	public void AnotherLanguageAsksThenRestartsTheGameInItAndTheNextLaunchKeepsIt()
	{
		var output = new StringWriter();
		try
		{
			Program.Run(new StringReader("languageChangePopupInitialize\nclick /languageChangePopup/panel/btn3\nclick /noticePopup/okBtn\n"), output);
			Assert.Equal(globalGameData.languageType.jp, globalGameData.gameLanguageType);
			// The static is set back to kr before the second launch, so the title in the second
			// language must come from the saved choice.
			globalGameData.gameLanguageType = globalGameData.languageType.kr;
			StandInLoop.Reset();
			Program.Run(new StringReader(""), TextWriter.Null);
			Assert.Equal("1 Ch", GameObject.Find("/root/UI Root/uiCamera/main/topUi/topTextBg/titleLabel").GetComponent<UILabel>().text);
		}
		finally
		{
			globalGameData.gameLanguageType = globalGameData.languageType.kr;
		}
		string[] lines = output.ToString().Split('\n');
		// Each of the two launches writes its stage 1-1 line once.
		Assert.Equal(2, Array.FindAll(lines, line => line.StartsWith("stage 1-1")).Length);
		Assert.Contains("/root/UI Root/uiCamera/main/topUi/topTextBg/titleLabel: 1군 -> 1 Ch", lines);
	}

	[Fact]
	public void OpensThePrivacyPageOfTheGameLanguage()
	{
		TextWriter console = System.Console.Out;
		StringWriter log = new StringWriter();
		// userPrivacy writes the page it opens to the console, so the console output is captured
		// here and restored in finally.
		System.Console.SetOut(log);
		try
		{
			PlayMakerFSM fsm = new GameObject("optionPopup", typeof(PlayMakerFSM)).GetComponent<PlayMakerFSM>();
			globalGameData.gameLanguageType = globalGameData.languageType.kr;
			fsm.Fsm.EnterState(new userPrivacy());
			globalGameData.gameLanguageType = globalGameData.languageType.en;
			fsm.Fsm.EnterState(new userPrivacy());
		}
		finally
		{
			System.Console.SetOut(console);
			globalGameData.gameLanguageType = globalGameData.languageType.kr;
		}
		Assert.Contains("privacy_kr.html", log.ToString());
		Assert.Contains("privacy_en.html", log.ToString());
	}
}
