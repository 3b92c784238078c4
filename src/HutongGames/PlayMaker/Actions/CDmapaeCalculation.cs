/*
 * Charges the mapae currency by reading an integer amount from the configured JSON path and
 * calling the game manager's payment. It fires mapaeSuccessEvent when payment returns true and
 * mapaeFailEvent otherwise.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class CDmapaeCalculation : FsmStateAction
  {
    public FsmString useMapaeStr;
    public FsmEvent mapaeSuccessEvent;
    public FsmEvent mapaeFailEvent;

    public override void Reset()
    {
      useMapaeStr = string.Empty;
    }

    public override void OnEnter()
    {
      DMSimpleJSON.JSONNode useMapae = JsonPlaymaker.GetJsonFromKey(useMapaeStr.Value,Fsm);
      int mapaeConsumption = useMapae.AsInt; 
      bool success = gameMgr.instance.payment(globalGameData.payType.mapae,mapaeConsumption,string.Empty);
      Fsm.Event(success? mapaeSuccessEvent : mapaeFailEvent);
    

      Finish();
    }

  
  }
}
