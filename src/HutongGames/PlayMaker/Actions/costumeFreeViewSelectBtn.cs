/*
 * Hands the selected object to the game manager's costumeSelectFreeViewBtn and finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;



namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class costumeFreeViewSelectBtn : FsmStateAction
  {
    public FsmGameObject selectObj;
 

    public override void OnEnter()
    {

      gameMgr.instance.costumeSelectFreeViewBtn(selectObj.Value);
      Finish();
    }

    
  }
}
