/*
 * Claims an achievement reward from the pressed button. The button's parent name gives the entry
 * index, and the grandparent's name gives the category; both index the achievement table and the
 * user progress. The action marks the entry rewarded, grants the table's payType and payValue
 * through payRise, refreshes the new-badge check and sends the user data.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class achievementRewardBtn : FsmStateAction
  {
    [RequiredField]
    public FsmGameObject selectObj;
    [RequiredField]
    public FsmString jsAchievementData;
    [RequiredField]
    public FsmString jsUserAchievementData;

    public override void Reset()
    {
      jsAchievementData = "/DB/achievement";
      jsUserAchievementData = "/DB/tables/user/achievement";
    }

    public override void OnEnter()
    {
      DMSimpleJSON.JSONNode achievementNode = JsonPlaymaker.GetJsonFromKey(jsAchievementData.Value,Fsm);
      DMSimpleJSON.JSONNode userAchievementNode = JsonPlaymaker.GetJsonFromKey(jsUserAchievementData.Value,Fsm);
     
      Transform parent = selectObj.Value.transform.parent;
      // int.Parse throws if the parent's name is not a number, so row objects must be named by
      // their index.
      int idx = int.Parse(parent.name); //인덱스
      Transform parent1 = parent.parent;
      string type = parent1.name; //어떤 종류인지
      userAchievementNode[type][idx]["reward"].AsBool = true;

      int payType = achievementNode[type][idx]["payType"].AsInt;
      int payValue = achievementNode[type][idx]["payValue"].AsInt;

      globalGameData.payType pay = (globalGameData.payType)payType;

      //업적 보상은 baseCash로
      gameMgr.instance.payRise(pay,payValue,string.Empty,true,3);
      gameMgr.instance.achievementBtnNewImgCheck();



      //데이터 전송
      CDnetworkMgr.instance.requsetSetUserData();
      Finish();
    }

    
  }
}
