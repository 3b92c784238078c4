/*
 * Opens the social platform's achievement screen through CDsocial and finishes immediately.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class achievementLink : FsmStateAction
  {

    public override void OnEnter()
    {
      CDsocial.instance.onShowAchievementUi();

      


      Finish();
    }
  }
}
