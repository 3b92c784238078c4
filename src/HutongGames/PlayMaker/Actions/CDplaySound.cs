/*
 * Plays the named sound through the sound manager at the global sound volume, then finishes at
 * once.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class CDplaySound : FsmStateAction
  {
    public FsmString soundName;

    public override void Reset()
    {
      soundName = string.Empty;
    }

    public override void OnEnter()
    {
      soundMgr.instance.PlaySound(soundName.Value,globalGameData.soundVolume);

      Finish();
    }
  }
}
