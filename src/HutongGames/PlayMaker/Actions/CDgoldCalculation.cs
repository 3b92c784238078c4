/*
 * Charges gold. Unlike the cash and mileage actions, the amount is passed to payment as the node's
 * string value, with 0 as the integer amount; the result picks goldSuccessEvent or goldFailEvent.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class CDgoldCalculation : FsmStateAction
  {
    public FsmString useGoldStr;
    public FsmEvent goldSuccessEvent;
    public FsmEvent goldFailEvent;

    public override void Reset()
    {
      useGoldStr = string.Empty;
    }

    public override void OnEnter()
    {
      DMSimpleJSON.JSONNode useGold = JsonPlaymaker.GetJsonFromKey(useGoldStr.Value,Fsm); 
      bool success = gameMgr.instance.payment(globalGameData.payType.gold,0, useGold.Value);

      Fsm.Event(success? goldSuccessEvent : goldFailEvent);

      Finish();
    }

  
  }
}
