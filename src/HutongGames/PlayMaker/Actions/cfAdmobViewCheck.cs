/*
 * Calls cfadmob on one entry in three, because Random.Range(0,3) returns 0, 1 or 2.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class cfAdmobViewCheck : FsmStateAction
  {
    
    public override void OnEnter()
    {
      if(Random.Range(0,3)==1)
      {
        gameMgr.instance.cfadmob();
      }

      Finish();
    }
    
  }
}
