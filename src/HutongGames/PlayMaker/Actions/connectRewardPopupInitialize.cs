/*
 * Fills the daily connect reward popup. Each connectReward entry sets the icon and amount on the
 * child named by its index. The current marker moves above the entry whose index equals the user's
 * dayConnect value. When the game's cf buff equals the configured cf buff value, the boost badges
 * and the cfBoostReal comment with the boost count are shown.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class connectRewardPopupInitialize : FsmStateAction
  {
    [RequiredField]
    public FsmGameObject rootObj;

    public override void OnEnter()
    {
      DMSimpleJSON.JSONNode connectNode = JsonPlaymaker.GetJsonFromKey("/DB/connectReward/connectReward",Fsm);  
      DMSimpleJSON.JSONNode userNode = JsonPlaymaker.GetJsonFromKey("/DB/tables/user/dayConnect",Fsm);      

      DMSimpleJSON.JSONArray Jarray = connectNode.AsArray;

      GameObject root = rootObj.Value;
      Transform parent;
      Transform parent2 = root.transform.FindChild("current");
      Transform comment = root.transform.FindChild("comment");
      // The comment stays hidden unless the boost check inside the loop turns it on.
      comment.gameObject.SetActive(false);

      int cfCount = CDTables.rootJson["tables"]["user"]["cfBoostCount"].AsInt;
      string commentStr = string.Format(stringMgr.instance.getJsonToStringData("cfBoostReal"),cfCount.ToString());

      gameObjectSetMgr.instance.setGameObjectLabel(comment, commentStr);

      for(int i = 0; i < Jarray.Count; i++)
      {
        // Each day slot must be a child named by its index, because FindChild returns null
        // otherwise.
        parent = root.transform.FindChild(i.ToString());

        if(i == userNode.AsInt)
        {
          parent2.localPosition = parent.localPosition;
          // The marker sits 10 units higher in y than the day slot.
          parent2.localPosition += new Vector3(0f,10f,0f);
        }


        Transform iconTr = parent.transform.FindChild("icon");
        Transform textTr = parent.transform.FindChild("text");
        Transform cfboost = parent.transform.FindChild("cfboost");
        cfboost.gameObject.SetActive(false);

        UISprite icon = iconTr.GetComponent<UISprite>();
        UILabel text = textTr.GetComponent<UILabel>();

        int payType = Jarray[i]["payType"].AsInt;
        icon.spriteName = gameMgr.instance.getPayIcon(payType);

        if(gameMgr.instance.gameCfBuf == globalGameData.cfBufValue)
        {
          cfboost.gameObject.SetActive(true);
          comment.gameObject.SetActive(true);
        }

        // A reward whose pay type is cfBoost itself never shows the boost badge.
        if(payType == (int)globalGameData.payType.cfBoost)
        {
          cfboost.gameObject.SetActive(false);
        }

        text.text =  Jarray[i]["payValue"].AsInt.ToString();
      }
      
      Finish();
    }

    
  }
}
