/*
 * Fills the achievement popup. It labels the touch, level and page tabs and writes the player's
 * best value on each panel. It then walks the touch, level and page achievement arrays from the
 * root JSON, and achievementInit sets up one row per entry from the table entry and the user's
 * progress node at the same index. Rows are found as children named by their index, so the scene
 * needs one child per table entry, and the user arrays must line up with the tables.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class achievementInitialize : FsmStateAction
  {
    /// <summary>
    /// JSON path to the user's achievement progress, which holds touch, level and page arrays whose
    /// entries carry complete and reward flags.
    /// </summary>
    [RequiredField]
    public FsmString jsUserAchievement;        //유저 업적 정보

    public override void Reset()
    {
      jsUserAchievement = "/DB/tables/user/achievement";
    }

    public override void OnEnter()
    {
      DMSimpleJSON.JSONNode userAchNode = JsonPlaymaker.GetJsonFromKey(jsUserAchievement.Value,Fsm);  
      string popupStr = string.Empty;
      popupStr = string.Format("achievementPopup/achievementPanel");
      // GameObject.Find matches by scene path and returns null for a missing or inactive object,
      // so the popup must already be instantiated and active.
      GameObject rootObj = GameObject.Find(popupStr);
      var data = stringMgr.instance.getJsonToStringData("achievementTouchBtn");
      Transform tabLabel = rootObj.transform.FindChild("touchBtn/text");
      gameObjectSetMgr.instance.setGameObjectLabel(tabLabel, data);

      data = stringMgr.instance.getJsonToStringData("achievementLevelBtn");
      tabLabel = rootObj.transform.FindChild("levelBtn/text");
      gameObjectSetMgr.instance.setGameObjectLabel(tabLabel, data);
      data = stringMgr.instance.getJsonToStringData("achievementPageBtn");
      tabLabel = rootObj.transform.FindChild("pageBtn/text");
      gameObjectSetMgr.instance.setGameObjectLabel(tabLabel, data);

      Transform panelTr1 = rootObj.transform.FindChild("touchPanel");
      Transform panelTr2 = rootObj.transform.FindChild("levelPanel");
      Transform panelTr3 = rootObj.transform.FindChild("pagePanel");

      //Touch
      data = stringMgr.instance.getJsonToStringData("achievementBestTouch");
      // Touch counts above 200000000 are shown as infinity instead of the raw number.
      if(gameMgr.instance.achievementTotalTouchCount > 200000000)
      {
        data += " - ∞";
      }
      else
      {
        data += " - " + gameMgr.instance.achievementTotalTouchCount;        
      }
      gameObjectSetMgr.instance.setGameObjectLabel(panelTr1.FindChild("bg/best"), data);

      //Level
      data = stringMgr.instance.getJsonToStringData("achievementBestLevel");
      // The stored lv is shown plus one; for example, a stored 4 is displayed as 5.
      data += " - " + (CDTables.rootJson["tables"]["user"]["player"]["lv"].AsInt+1).ToString();
      gameObjectSetMgr.instance.setGameObjectLabel(panelTr2.FindChild("bg/best"), data);      

      //Page
      int bestStage = gameMgr.instance.bestStage;
      // bestStage is split into a one-based page and a one-based position on that page: with
      // maxStageCount 10, a bestStage of 23 gives page 3 and zzog 4.
      int page = bestStage / globalGameData.maxStageCount + 1;
      string gun = stringMgr.instance.getJsonToStringData("gun");
      int zzog  = bestStage % globalGameData.maxStageCount +1;
      string zzogStr = stringMgr.instance.getJsonToStringData("zzog");
      data = stringMgr.instance.getJsonToStringData("achievementBestPage");
      data += " - " + page.ToString() + gun + " " + zzog.ToString() + zzogStr;
      gameObjectSetMgr.instance.setGameObjectLabel(panelTr3.FindChild("bg/best"), data);

      data = stringMgr.instance.getJsonToStringData("helpComment2");
      gameObjectSetMgr.instance.setGameObjectLabel(panelTr3.FindChild("bg/comment"), data);

      DMSimpleJSON.JSONNode userNode = null;
      DMSimpleJSON.JSONNode achNode1 = CDTables.rootJson["achievement"]["touch"];
      DMSimpleJSON.JSONNode achNode2 = CDTables.rootJson["achievement"]["level"];
      DMSimpleJSON.JSONNode achNode3 = CDTables.rootJson["achievement"]["page"];
      DMSimpleJSON.JSONArray array1 = achNode1 as DMSimpleJSON.JSONArray;
      DMSimpleJSON.JSONArray array2 = achNode2 as DMSimpleJSON.JSONArray;
      DMSimpleJSON.JSONArray array3 = achNode3 as DMSimpleJSON.JSONArray;

      Transform subParent;
      Transform panelSub = panelTr1.FindChild("touch");
      // Each loop pairs table entry i with user entry i and with the scene child named i under
      // that panel's group.
      for(int i = 0; i < array1.Count; i++)
      {
        subParent = panelSub.FindChild(i.ToString());
        userNode = userAchNode["touch"][i];
        achievementInit(1,subParent,array1[i],userNode);
      }
      panelSub = panelTr2.FindChild("level");
      for(int i = 0; i < array2.Count; i++)
      {
        subParent = panelSub.FindChild(i.ToString());
        userNode = userAchNode["level"][i];
        achievementInit(2,subParent,array2[i],userNode);
      }
      panelSub = panelTr3.FindChild("page");
      for(int i = 0; i < array3.Count; i++)
      {
        subParent = panelSub.FindChild(i.ToString());
        userNode = userAchNode["page"][i];
        achievementInit(3,subParent,array3[i],userNode);
      }


      Finish();
    }


    /// <summary>
    /// Sets up one achievement row: fixed labels, a background sprite that switches once the entry
    /// is complete, the claim button, the icon holding the complete label, the reward currency icon
    /// and amount, and a goal text built according to type.
    /// </summary>
    private void achievementInit(int type, Transform Tr, DMSimpleJSON.JSONNode dataNode, DMSimpleJSON.JSONNode userDataNode)
    {
      var data = stringMgr.instance.getJsonToStringData("rewardComplete");      
      Transform label = Tr.FindChild("icon/complete");

      gameObjectSetMgr.instance.setGameObjectLabel(label, data);
      data = stringMgr.instance.getJsonToStringData("rewardBtn");
      label = Tr.FindChild("btn/label");
      gameObjectSetMgr.instance.setGameObjectLabel(label, data);

      Transform bgTr = Tr.FindChild("bg");
      UISprite bg = bgTr.GetComponent<UISprite>();

      string bgSpriteName = "23_Public-popup-img_05";

      if(userDataNode["complete"].AsBool )
      {
        bgSpriteName = "23_Public-popup-img_06";
      }

      bg.spriteName = bgSpriteName;

      Transform btnTr = Tr.FindChild("btn");
      btnTr.gameObject.SetActive(false);
      // The button is hidden first and shown again only when the entry is complete but not yet
      // rewarded, so a rewarded row never shows it.
      if(!userDataNode["reward"].AsBool && userDataNode["complete"].AsBool)
      {
        btnTr.gameObject.SetActive(true);
      }

      Transform iconTr =Tr.FindChild("icon");
      if(userDataNode["reward"].AsBool)
      {
        iconTr.gameObject.SetActive(true);
      }
      else
      {
        iconTr.gameObject.SetActive(false);
      }

      Transform rewardIconTr =Tr.FindChild("rewardIcon");
      UISprite rewardIcon = rewardIconTr.GetComponent<UISprite>();
      rewardIcon.spriteName = gameMgr.instance.getPayIcon(dataNode["payType"].AsInt);

      Transform rewardTr = Tr.FindChild("reward");
      gameObjectSetMgr.instance.setGameObjectLabel(rewardTr, dataNode["payValue"].Value);

      Transform valueTr = Tr.FindChild("value");

      int value = dataNode["value"].AsInt;
      // Type 1 is touch, 2 is level and 3 is page, matching the calls in OnEnter; any other type
      // leaves data as the rewardBtn text.
      if(type == 1)
      {
        data = stringMgr.instance.getJsonToStringData("achievementTouchBtn");
        data = value.ToString() + data;
      }
      else if(type == 2)
      {
        data = stringMgr.instance.getJsonToStringData("achievementLevelBtn");
        data = data + " "+ value.ToString();
      }
      else if(type == 3)
      {
        // Page goals are one-based stage numbers, so 1 is subtracted first: with maxStageCount 10,
        // value 10 gives page 1 and zzog 10, while value 11 gives page 2 and zzog 1.
        int page = (value-1) / globalGameData.maxStageCount +1;
        string gun = stringMgr.instance.getJsonToStringData("gun");
        int zzog  = (value -1) % globalGameData.maxStageCount +1;
        string zzogStr = stringMgr.instance.getJsonToStringData("zzog");
        data = page.ToString() + gun + " " + zzog.ToString() + zzogStr;
      }

      gameObjectSetMgr.instance.setGameObjectLabel(valueTr, data);
    }
    

  }
}
