/*
 * Checks a nickname typed into the nickNameCreatePopup label and, when valid, stores it in the
 * user JSON. It then marks the nickname as created, sends a save request and calls the registered
 * close callback once. The rejection checks run in a fixed order: listed special characters, then
 * spaces, then length. Each shows its own localized message and leaves the popup open. closeBtn
 * destroys the popup together with the saintLeagePopup.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class nickNameCreateCheck : MonoBehaviour
{
    public GameObject nickNameCreatePopup;

    public delegate void nickNameCreateCheckClosed();
    /// <summary>
    /// Set through setDelegate; okBtn calls it and then clears it to null, so it runs at most once
    /// per registration.
    /// </summary>
    public nickNameCreateCheckClosed _delegate;

    public void setDelegate(nickNameCreateCheckClosed dele)
    {
        _delegate = dele;
    }

    public void okBtn()
    {
        GameObject popupObj = GameObject.Find("nickNameCreatePopup");
        Transform stateText = popupObj.transform.FindChild("nickNameInput/Input/Label");
        UILabel lblText = stateText.GetComponent<UILabel>();

        string chrNick = lblText.text;

        if (CheckingSpecialText(chrNick))
        {
            string chrFail = stringMgr.instance.getJsonToStringData("nicknameFail2");
            gameMgr.instance.systemMessage(chrFail, 3f);
        }
        else if (subGap(chrNick))
        {
            string chrFail = stringMgr.instance.getJsonToStringData("nicknameFail2");
            gameMgr.instance.systemMessage(chrFail, 3f);
        }
        else if (strLengthCheck(chrNick) == false)
        {
            string chrFail = stringMgr.instance.getJsonToStringData("nicknameFail1");
            gameMgr.instance.systemMessage(chrFail, 3f);
        }
        else
        {
            // With no callback registered, the nickname is neither stored nor saved, yet the popup
            // is still destroyed below.
            if (_delegate != null)
            {
                // 확인팝업을 닫고 선처리 후 닉네임셋팅 닉네임 생성 체크 활성화
                CDTables.rootJson["tables"]["user"]["nickname"] = lblText.text;

                CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["nickNameCreate"].AsBool = true;
                
                // Sent before the callback, so the saved data already holds the new nickname and
                // the created flag.
                CDnetworkMgr.instance.requsetSetUserData(false);

                _delegate();
                _delegate = null;
            }

            Destroy(nickNameCreatePopup);
        }
    }

    public void closeBtn()
    {
        GameObject saintLeagePopup = GameObject.Find("saintLeagePopup");
        Destroy(saintLeagePopup);

        Destroy(nickNameCreatePopup);
    }

    public bool CheckingSpecialText(string txt)
    {
        // Matches any one of these characters: ~ ! @ # $ % ^ & * ( ) = + | \ / : ; ? " < > '.
        // Underscores, hyphens and periods are not listed, so "a_b" passes and "a#b" fails.
        string specialLetters = @"[~!@\#$%^&*\()\=+|\\/:;?""<>']";
        Regex rx = new Regex(specialLetters);
        return rx.IsMatch(txt);
    }

    private bool subGap(string _str)
    {
        // Returns on the first test, so the loop acts as an if: true when the text holds an
        // ordinary space character anywhere.
        while (_str.IndexOf(" ") >= 0)
        {
            return true;
        }
        return false;
    }

    private bool strLengthCheck(string _str)
    {
        // Accepts 2 to 12 characters inclusive, counted as .NET string length: "ab" passes and 13
        // characters fail.
        if (_str.Length >= 2 && _str.Length <= 12)
            return true;

        return false;
    }
}
