/*
 * Passes the configured camera size, which defaults to 1, to the game manager's cameraSizeChanging
 * and finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class cameraSizeChange : FsmStateAction
  {
    public FsmFloat cameraSize;

    public override void Reset()
    {
      cameraSize = 1f;
    }

    public override void OnEnter()
    {
      gameMgr.instance.cameraSizeChanging(cameraSize.Value);

      Finish();
    }

    

    
  }
}
