/*
 * Charges the player cash: the integer at the configured JSON key path is the amount, the game
 * manager's payment decides the outcome, and cashSuccessEvent or cashFailEvent is sent before the
 * action finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class CDcashCalculation : FsmStateAction
  {
    public FsmString useCashStr;
    public FsmEvent cashSuccessEvent;
    public FsmEvent cashFailEvent;

    public override void Reset()
    {
      useCashStr = string.Empty;
    }

    public override void OnEnter()
    {
      DMSimpleJSON.JSONNode useCash = JsonPlaymaker.GetJsonFromKey(useCashStr.Value,Fsm); 
      int cashConsumption = useCash.AsInt;
      bool success = gameMgr.instance.payment(globalGameData.payType.cash,cashConsumption,string.Empty);

      Fsm.Event(success? cashSuccessEvent : cashFailEvent);

    
      Finish(); 
    }

  
  }
}
