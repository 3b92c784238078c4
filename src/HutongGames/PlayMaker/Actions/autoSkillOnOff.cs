/*
 * Flips the saved auto-skill flag between 0 and 1 and tells the game manager.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class autoSkillOnOff : FsmStateAction
  {
    
    public override void OnEnter()
    {
      int onOff = PlayerPrefs.GetInt(globalGameData.autoSkillOnOff);
      if(onOff == 0)
      {
        PlayerPrefs.SetInt(globalGameData.autoSkillOnOff,1);
      }
      else
      {
        PlayerPrefs.SetInt(globalGameData.autoSkillOnOff,0);
      }

      PlayerPrefs.Save();

      // onOff still holds the old value, so a stored 1 becomes 0 and passes true.
      gameMgr.instance.autoSkillStart(onOff == 1);

      Finish();
    }

    
  }
}
