/*
 * Buys a costume with cash; the pressed object's name keys both the price in playData and the
 * user's costume entry. Only when payment succeeds is costumeBuy set, costumBuyCount incremented,
 * the panel rebuilt and costumOpenComplete called for that costume.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class costumeBuyBtn : FsmStateAction
  {
    public FsmGameObject selectObj;

    
    public override void OnEnter()
    {
      string objName = selectObj.Value.name;

      // Substring(4) drops the leading /DB/ from the path before it is passed to GetData.
      string jsUserCostumePath="/DB/tables/user/cartoonNormalDungeon";
      DMSimpleJSON.JSONNode jsUserCostumeNode = CDTables.instance.GetData(jsUserCostumePath.Substring(4));
      DMSimpleJSON.JSONClass costumeClass = jsUserCostumeNode as DMSimpleJSON.JSONClass;

      string jsDBPath="/DB/playData/cartoonNormalDungeon";
      DMSimpleJSON.JSONNode jsDBNode = CDTables.instance.GetData(jsDBPath.Substring(4));

      int useCash = jsDBNode[objName]["costumeBuyCash"].AsInt;      

      if(gameMgr.instance.payment( globalGameData.payType.cash , useCash, string.Empty))
      {
        
        costumeClass[objName]["costumeBuy"].AsBool = true;

        int dungeonCosCount = CDTables.rootJson["tables"]["user"]["player"]["costumBuyCount"].AsInt;
        dungeonCosCount ++;
        CDTables.rootJson["tables"]["user"]["player"]["costumBuyCount"].AsInt = dungeonCosCount;


        //패널 초기화 다시 해주기.
        gameMgr.instance.costumePanelInit();
        gameMgr.instance.costumOpenComplete(objName);
      }
      
      
      Finish();
    }

    
  }
}
