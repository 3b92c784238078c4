/*
 * Claims the daily connect reward through the game manager, but only when the stored
 * dayConnectCoolTime is 0 or less.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class connectRewardBtn : FsmStateAction
  {

    public override void OnEnter()
    {
      if(CDTables.rootJson["tables"]["user"]["dayConnectCoolTime"].AsInt > 0)
      {
        
        Finish();
        return;
      }
      
      gameMgr.instance.connectRewardBtn();
      
      Finish();
    }

    
  }
}
