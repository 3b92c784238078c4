/*
 * Checks the sound, music and system message actions, and the constructor gives each test a new
 * data folder and loop. Play enters FB2SoundPlay and looks up soundMgr's child with the sound's
 * name. With soundOption at 1 no sound object is made, and with musicOption at 1 the music starts
 * muted. optionSoundBtn flips the stored sound option and rewrites the button's label.
 */
using System;
using System.IO;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class messageAndSoundTests
{
	public messageAndSoundTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
	}

	static AudioSource Play(PlayMakerFSM fsm, string sound)
	{
		var play = new FB2SoundPlay();
		play.Reset();
		play.soundName = sound;
		fsm.Fsm.EnterState(play);
		Transform source = soundMgr.instance.transform.Find(sound);
		// Returns null when no source was made, so a skipped play can be told apart from a stopped
		// one.
		return source == null ? null : source.GetComponent<AudioSource>();
	}

	[Fact]
	public void FB2SoundPlayFollowsTheSoundOption()
	{
		PlayerPrefs.SetInt(globalGameData.soundOption, 1);
		var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
		// With soundOption 1 no source is created.
		Assert.Null(Play(fsm, "buttonSound"));

		new GameObject("soundBtn").AddComponent<UIButton>();
		new GameObject("soundBtnText").AddComponent<UILabel>();
		// optionSoundBtn flips the option to 0, after which the sound plays at full volume.
		fsm.Fsm.EnterState(new optionSoundBtn());
		Assert.Equal(0, PlayerPrefs.GetInt(globalGameData.soundOption));
		Assert.Equal("OFF", GameObject.Find("soundBtnText").GetComponent<UILabel>().text);
		AudioSource played = Play(fsm, "buttonSound");
		Assert.True(played.isPlaying);
		Assert.Equal(1f, played.volume);

		// Flipping back to 1 stops the playing source, and the next play does not play.
		fsm.Fsm.EnterState(new optionSoundBtn());
		Assert.Equal(1, PlayerPrefs.GetInt(globalGameData.soundOption));
		Assert.False(played.isPlaying);
		Assert.False(Play(fsm, "buttonSound").isPlaying);
	}

	[Fact]
	public void MusicPlaysMutedAndStopsWhenTheMusicOptionIsOff()
	{
		PlayerPrefs.SetInt(globalGameData.musicOption, 1);
		CDTables.rootJson["stageBgm"] = "Stage";
		var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
		var play = new FB2SoundPlayEx();
		play.Reset();
		// bgm{0} filled from /DB/stageBgm, set to Stage, gives the name bgmStage.
		play.soundFormat = "bgm{0}";
		play.valueJs = "/DB/stageBgm";
		fsm.Fsm.EnterState(play);
		AudioSource bgm = soundMgr.instance.transform.Find("bgmStage").GetComponent<AudioSource>();
		Assert.True(bgm.isPlaying);
		// With musicOption 1 the music plays muted rather than not at all.
		Assert.True(bgm.mute);

		soundMgr.instance.setMusicMute(false);
		Assert.False(bgm.mute);

		var stop = new FB2SoundStop();
		stop.Reset();
		stop.soundName = "bgmStage";
		// With a 0.5 s delay the music is still playing right after the stop and has stopped by
		// 0.6 s.
		stop.delay = 0.5f;
		fsm.Fsm.EnterState(stop);
		Assert.True(bgm.isPlaying);
		StandInLoop.Run(0.6f);
		Assert.False(bgm.isPlaying);
	}

	[Fact]
	public void SystemMessageShowsTheTextForASecond()
	{
		CDTables.instance.GetData("tables");
		new GameObject("gameMgr").AddComponent<gameMgr>().enabled = false;
		var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
		GameObject message = GameObject.Find("/root/UI Root/uiCamera/systemMessage");

		// The message stays up for about a second: it is still shown at 0.9 s and hidden by 1.1 s.
		fsm.Fsm.EnterState(new CDSystemMessage { messageStr = "goldFail" });
		StandInLoop.Run(0.9f);
		Assert.True(message.activeSelf);
		Assert.Equal(stringMgr.instance.getJsonToStringData("goldFail"), message.transform.FindChild("label").GetComponent<UILabel>().text);
		StandInLoop.Run(0.2f);
		Assert.False(message.activeSelf);
	}
}
