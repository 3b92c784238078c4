/*
 * Shows a notice popup with account-linking text for the first checked flag among google, faceBook
 * and ios. When the user confirms, it starts that platform's login and sends the close event.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions{
  [ActionCategory("CartoonDungeon")]

  public class accountLinkStart : FsmStateAction
  {
    public FsmBool google;
    public FsmBool faceBook;
    public FsmBool ios;

    public override void OnEnter()
    {
      string popup = string.Empty;

      if(google.Value)
      {
        popup = stringMgr.instance.getJsonToStringData("accountLinkCommentGoogle");
      }
      else if(faceBook.Value)
      {
        popup = stringMgr.instance.getJsonToStringData("accountLinkCommentGoogle");
      }
      else if(ios.Value)
      {
        popup = stringMgr.instance.getJsonToStringData("accountLinkCommentIOS");
      }

      // If no flag is set, the popup gets an empty string; userOk is handed over as the popup
      // callback and reads the same flags again to pick the login.
      gameMgr.instance.loadNoticePopupPrefab(popup,userOk);

      Finish();
    }

    private void userOk()
    {
      if(google.Value)
      {
        CDsocial.instance.onGpgLogin();
      }
      else if(faceBook.Value)
      {
        CDsocial.instance.onFbLogin();
      }
      else if(ios.Value)
      {
        CDsocial.instance.onIOSGCLogin();
      }

      Fsm.Event("닫기");
    }
  
  }
}
