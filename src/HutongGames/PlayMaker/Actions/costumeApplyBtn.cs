/*
 * Equips or unequips a costume. The pressed object's name looks up a costume id in the
 * cartoonNormalDungeon table. That id is written to the player's currentDungeonCos, or 0 is
 * written when that costume is already the stored one. The costume panel and both player costume
 * views are then refreshed.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class costumeApplyBtn : FsmStateAction
  {
    public FsmGameObject selectObj;

    
    public override void OnEnter()
    {
      string objName = selectObj.Value.name;

      string jsUserCostumePath="/DB/tables/user/player/currentDungeonCos";
      DMSimpleJSON.JSONNode jsUserCostumeNode = CDTables.instance.GetData(jsUserCostumePath.Substring(4));

      string jsDBPath="/DB/playData/cartoonNormalDungeon";
      DMSimpleJSON.JSONNode jsDBNode = CDTables.instance.GetData(jsDBPath.Substring(4));

      int dbCurrentDungeonCos = jsDBNode[objName]["currentDungeonCos"].AsInt;
      int currentDungeonCos = jsUserCostumeNode.AsInt;

      //다시 누르면 장착취소.
      if(dbCurrentDungeonCos == currentDungeonCos)
      {
        jsUserCostumeNode.AsInt = 0;
      }
      else
      {
        jsUserCostumeNode.AsInt = dbCurrentDungeonCos;
      }
      

      //패널 초기화 다시 해주기.
      gameMgr.instance.costumePanelInit();
      gameMgr.instance.playerCosUpdate(0);
      gameMgr.instance.playerCosFreeViewUpdate(0);

      Finish();
    }

    
  }
}
