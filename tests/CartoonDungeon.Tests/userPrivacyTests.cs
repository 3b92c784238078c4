using System.IO;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class userPrivacyTests
{
	[Fact]
	public void OpensThePrivacyPageOfTheGameLanguage()
	{
		StandInLoop.Reset();
		TextWriter console = System.Console.Out;
		StringWriter log = new StringWriter();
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
