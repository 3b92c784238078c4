/*
 * PlayMaker action that looks up the text stored under messageStr in the string table and shows it
 * through the game manager's systemMessage with 1f, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class CDSystemMessage : FsmStateAction
  {
    public FsmString messageStr;

    public override void Reset()
    {
      // Reset in the editor restores the goldFail key.
      messageStr = "goldFail";
    }

    public override void OnEnter()
    {
      string popup = stringMgr.instance.getJsonToStringData(messageStr.Value);
      gameMgr.instance.systemMessage(popup, 1f);
      Finish();
    }
  
  }
}
