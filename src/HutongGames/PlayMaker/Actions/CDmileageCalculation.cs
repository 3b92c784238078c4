/*
 * Charges mileage the same way the cash action charges cash: the node at the configured path is
 * read as an int and paid through the game manager, and the result chooses which event fires.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class CDmileageCalculation : FsmStateAction
  {
    public FsmString useMileageStr;
    public FsmEvent mileageSuccessEvent;
    public FsmEvent mileageFailEvent;

    public override void Reset()
    {
      useMileageStr = string.Empty;
    }

    public override void OnEnter()
    {
      DMSimpleJSON.JSONNode useMileage = JsonPlaymaker.GetJsonFromKey(useMileageStr.Value,Fsm);
      bool success = gameMgr.instance.payment(globalGameData.payType.mileage,useMileage.AsInt,string.Empty);
      Fsm.Event(success? mileageSuccessEvent : mileageFailEvent);

      Finish();
    }

  
  }
}
