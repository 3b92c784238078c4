/*
 * Runs every server call the game makes as a request method paired with a callback, all posted
 * through the shared DsHttpsObject channel that init configures. Each request builds a JSON body,
 * usually carrying the user id from CDTables.rootJson, and posts a function name with its
 * callback. Each callback treats a null or empty response as failure: it reads the request error,
 * quits on status 403, and otherwise parses the JSON and updates CDTables.rootJson, saving through
 * fileMgr. Some flows chain: mail list leads to mail confirm and then a banned-user check, and
 * user search leads to an attack-target request. Flags set by a request (_pause, fb, _userLoad,
 * _expCompare, _userSave) live on the instance until their callback reads them, so two overlapping
 * calls of the same kind share them.
 */
using System.Collections;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Mad;
using DMSimpleJSON;

/// <summary>
/// Singleton MonoBehaviour. Access goes through the instance property, which creates a host
/// GameObject on first use if none exists in the scene.
/// </summary>
public class CDnetworkMgr : MonoBehaviour
{
    /// <summary>
    /// Server address handed to DsHttpsObject in init along with the service name and key below;
    /// nothing else in this class reads it.
    /// </summary>
    private const string url = "https://gm.server.example";

    // AES crypt 정보 ===========================================
    private const int ivSize = 32; // Initialize Vector Size
    private const string serviceName = "ralvaren";
    private const string ralvarenKey = "<SERVICE_KEY>";
    // ================================================================

    private static CDnetworkMgr _instance;

    /// <summary>
    /// Lazily creates a GameObject carrying this component when no instance is registered yet, then
    /// runs init so the HTTP channel is configured before the first RequestPost.
    /// </summary>
    public static CDnetworkMgr instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("CDnetworkMgr", typeof(CDnetworkMgr)).GetComponent<CDnetworkMgr>();
                _instance.init();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The first component to wake registers itself and configures the channel. A later copy leaves
    /// _instance unchanged and is not destroyed here.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            _instance.init();
        }
    }

    /// <summary>
    /// Seconds the loading panel has been visible. networkLoading resets it and timeoutCheck
    /// increments it.
    /// </summary>
    private int loadingTimeout;

    private StringBuilder reqStr = new StringBuilder();

    /// <summary>
    /// Sets up the shared DsHttpsObject with the service address, name and key and with the check
    /// and test-key settings. Every request posted from this class depends on this running first.
    /// </summary>
    private void init()
    {
        DsHttpsObject.Instance.setRalvarenService(url, serviceName, ralvarenKey);
        DsHttpsObject.Instance.setCheckApply(false);
        DsHttpsObject.Instance.setTestCheckKey("<TEST_CHECK_KEY>");
    }

    /// <summary>
    /// Single funnel for all posts. The callback receives the request id and the response text, and
    /// a null or empty text means failure, in which case the id is passed to getError to fetch
    /// status and message.
    /// </summary>
    private void RequestPost(string ralvarenFuncName, string reqData, DsHttpsObject.ResponseDelegate responseDelegate)
    {
        DsHttpsObject.Instance.post(ralvarenFuncName, reqData, responseDelegate);
    }

    /// <summary>
    /// Posts three typed values (string, int, double) to "cryptTest"; Result shows them back in a
    /// popup.
    /// </summary>
    private void requestRalvarenCryptTest()
    {
        IDictionary<string, object> testParam = new Dictionary<string, object>();
        testParam["testStr"] = "Test";
        testParam["testInt"] = 1234;
        testParam["testDouble"] = 1234.1234;
        
        // Serializes the dictionary into the JSON string used as the request body.
        string reqData = MadUtil.instance.jsonStrToJsonObj(testParam);
        RequestPost("cryptTest", reqData, Result);
    }
    // 통신 응답 Callback 함수 ex)
    public void Result(int id, string resJson)
    {
        // Failure path: the error object supplies the popup text. The 403 branch does nothing
        // extra here, unlike the other callbacks, which quit.
        if (resJson == null || resJson.Length <= 0)
        {
            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
            }

            NotiPopup.create("응답실패", error.msg, delegate () {

            });
            return;
        }

        // Deserializes the response into CryptTestResponse, whose detail has the same three fields
        // as the request.
        CryptTestResponse response = MadUtil.instance.jsonObjToJsonStr<CryptTestResponse>(resJson);
        if (response.success == true)
        {
            string resultMsg = "testStr : " + response.detail.testStr + "\ntestInt : " + response.detail.testInt + "\ntestDouble : " + response.detail.testDouble + "\n";
            NotiPopup.create("응답성공", resultMsg, delegate () {

            });
        }
        else
        {
            NotiPopup.create("응답실패", "success : " + response.success, delegate () {

            });
        }
    }

    #region networkLoading Class

    /// <summary>
    /// 로딩 패널 정리
    /// </summary>
    public void networkLoading(bool view)
    {
        // Looks the root up by absolute path, so when the scene has no top-level "root" object the
        // call does nothing at all, and no timeout timer starts either.
        GameObject root = GameObject.Find("/root");

        if(root)
        {
            Transform root_loading;

            // Stopping any running timer and zeroing the counter before a restart means repeated
            // show calls restart one timeout window instead of stacking coroutines. The string
            // overload is required because StopCoroutine by name only stops coroutines started by
            // name.
            StopCoroutine("timeoutCheck");
            loadingTimeout = 0;

            if (view == true)
                StartCoroutine("timeoutCheck");

            root_loading = root.transform.FindChild("loading");
            if (root_loading != null)
                root_loading.gameObject.SetActive(view);
        }
    }

    /// <summary>
    /// Auto-hides the loading panel. The counter rises before each one-second wait and is checked
    /// after it, so it trips when it reaches 21, about 21 seconds after start.
    /// </summary>
    IEnumerator timeoutCheck()
    {
        while(true)
        {
            loadingTimeout++;
            yield return new WaitForSeconds(1f);
            if(loadingTimeout > 20)
            {
                // 로딩시간 초과
                loadingTimeout = 0;
                // Hiding through networkLoading also issues StopCoroutine on this coroutine; the
                // yield break ends it either way.
                networkLoading(false);
                yield break;
            }
        }
    }

    #endregion

    #region 서버시간 요청

    /// <summary>
    /// Set by requsetGetServerTime and read by its callback: true means the game is resuming from a
    /// pause and its clock must restart.
    /// </summary>
    private bool _pause = false;

    /// <summary>
    /// With pause true no loading panel is shown, but the callback still hides it. That is harmless
    /// when it was never shown.
    /// </summary>
    public void requsetGetServerTime(bool pause = false)
    {
        _pause = pause;

        if (_pause == false)
            networkLoading(true);

        RequestPost("getCurrentTime", "{}", ResultGetServerTime);
    }

    public void ResultGetServerTime(int id, string resJson)
    {
        // On failure only status 403 has an effect (quit). Other errors just fall through to hide
        // the loading panel, with no message.
        if (resJson == null || resJson.Length <= 0)
        {
            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
                Application.Quit();
            }
        }
        else
        {
            JSONNode serverResultJson = JSON.Parse(resJson);

            if (serverResultJson == null)
            {
                networkLoading(false);
                return;
            }

			// Elapsed seconds since the last connection: server currentTime minus stored
			// lastConnectTime. For example, 4600 − 1000 = 3600. It must run before
			// saveCurrentTime, which overwrites lastConnectTime with the new time.
			CDTables.rootJson["tables"]["user"]["resultTime"].AsInt = serverResultJson["currentTime"].AsInt - CDTables.rootJson["tables"]["user"]["lastConnectTime"].AsInt;

            saveCurrentTime(serverResultJson["currentTime"].Value);

            // Resumes the game clock and applies offline results only when the call came from a
            // pause and a gameMgr exists.
            if(_pause && gameMgr.instance)
            {
                gameMgr.instance.currentTimeReStart();
                gameMgr.instance.noConnectResult();
            }
        }

        networkLoading(false);
    }

    #endregion

    #region 서버 어드민 노트 요청        

    /// <summary>
    /// Clears any previous notes first, so a failed request leaves no stale list behind.
    /// </summary>
    public void requsetGetAdminNotice()
    {
        if (gameMgr.instance)
            gameMgr.instance.devnoteArray = null;

        networkLoading(true);

        RequestPost("getAdminNotice", "{}", ResultGetAdminNotice);
    }

    public void ResultGetAdminNotice(int id, string resJson)
    {
        if (resJson == null || resJson.Length <= 0)
        {
            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
                Application.Quit();
            }

            string networkerror_msg = stringMgr.instance.getJsonToStringData("networkError");
            if (gameMgr.instance)
            {
                gameMgr.instance.systemMessage(networkerror_msg, 1f);
                gameMgr.instance.networkError();
            }
        }
        else
        {
            JSONNode serverResultJson = JSON.Parse(resJson);

            if (serverResultJson == null)
            {
                networkLoading(false);
                return;
            }

            // The note list is replaced only when the server reports success. Otherwise it stays
            // null from the request.
            if (serverResultJson["success"].AsBool)
                gameMgr.instance.devnoteArray = serverResultJson["comments"].AsArray;
        }

        networkLoading(false);
    }

    #endregion

    #region 게스트 id 요청 Class

    // 게스트 id 받기
    public void requestGetGuestID()
    {
        networkLoading(true);

        RequestPost("getGuestID", "{}", ResultGetUestID);
    }

    public void ResultGetUestID(int id, string resJson)
    {
        if (resJson == null || resJson.Length <= 0)
        {
            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
                Application.Quit();
            }

            // Non-403 failures show the localized network error text and put gameMgr into its
            // network-error handling.
            string networkerror_msg = stringMgr.instance.getJsonToStringData("networkError");
            if (gameMgr.instance)
            {
                gameMgr.instance.systemMessage(networkerror_msg, 1f);
                gameMgr.instance.networkError();
            }
        }
        else
        {
            JSONNode serverResultJson = JSON.Parse(resJson);

            if (serverResultJson == null)
            {
                networkLoading(false);
                return;
            }

            if (serverResultJson["success"].AsBool)
            {
                string guestID = serverResultJson["guestID"].Value;

                // The id is written, the server time recorded and the file saved before the social
                // login call, so local data already holds the new id at that point.
                CDTables.rootJson["tables"]["user"]["id"] = guestID;

                saveCurrentTime(serverResultJson["currentTime"].Value);

                fileMgr.instance.fileSave();

                CDsocial.instance.onGpgLogin();

            }
            else
            {

            }
        }
        networkLoading(false);
    }

    #endregion

    #region account id 연동 Class

    /// <summary>
    /// type selects which id/info key pair goes into the body. "fb" additionally sets the fb flag
    /// that the callback reads. Any other type sends only id and accountKey.
    /// </summary>
    public void requestAccountLink(string type, string id)
    {
        JSONClass param = new JSONClass();

        // The body's id is taken from the current user before the error-user check below. That
        // check restores the same id, so the value sent is unaffected.
        param["id"] = CDTables.rootJson["tables"]["user"]["id"].Value;
        param["accountKey"] = type;

        if (type.Equals("gc"))
        {
            param["gc_id"] = id;
            param["gc_info"] = string.Empty;
        } else if (type.Equals("gp"))
        {
            param["gp_id"] = id;
            param["gp_info"] = string.Empty;
        }
        else if (type.Equals("fb"))
        {
            param["fb_id"] = id;
            param["fb_info"] = string.Empty;
            fb = true;
        }

        networkLoading(true);


        // One-time reset for listed ids: if the current user id appears in rootJson
        // errorUser.userError and errorUserInit is not yet set, the user tables are reloaded from
        // the Json/tables resource, the id is kept, and errorUserInit is set in the fresh tables
        // so the reset does not repeat.
        if(CDTables.rootJson["tables"]["user"]["history"]["errorUserInit"].AsBool == false)
        {
            JSONArray errorUser =  CDTables.rootJson["errorUser"]["userError"].AsArray;

            for (int i = 0; i < errorUser.Count; i++)
            {
                if (errorUser[i].Value.Equals(CDTables.rootJson["tables"]["user"]["id"].Value))
                {
                    bool errorUserCheck = CDTables.rootJson["tables"]["user"]["history"]["errorUserInit"].AsBool;

                    if (!errorUserCheck)
                    {
                        // Replacing rootJson["tables"] discards all local progress under tables.
                        // Only the id and the errorUserInit flag are written back.
                        string tables = FB2Resources.assetMng.LoadText("Json/tables");
                        CDTables.rootJson["tables"] = JSON.Parse(tables);
                        CDTables.rootJson["tables"]["user"]["id"] = errorUser[i].Value;
                        CDTables.rootJson["tables"]["user"]["history"]["errorUserInit"].AsBool = true;
                    }

                    break;
                }

            }
        }

        RequestPost("accountLink", param.ToString(), ResultrequestAccountLink);
    }

    /// <summary>
    /// Set when the link type is "fb" and read by ResultrequestAccountLink to choose which login
    /// pref to update. It is cleared only after a response that reports success.
    /// </summary>
    private bool fb = false;

    public void ResultrequestAccountLink(int id, string resJson)
    {
        if (resJson == null || resJson.Length <= 0)
        {
            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
                Application.Quit();
            }

            string networkerror_msg = stringMgr.instance.getJsonToStringData("networkError");
            if (gameMgr.instance)
            {
                gameMgr.instance.systemMessage(networkerror_msg, 1f);
                gameMgr.instance.networkError();
            }
        }
        else
        {
            JSONNode serverResultJson = JSON.Parse(resJson);

            if (serverResultJson == null)
            {
                networkLoading(false);
                return;
            }

            // info selects the outcome: 0 keeps the local data and uploads it, 1 adopts the
            // server's user id and (for non-"fb" links) downloads that user's data, and 2–5 only
            // show the code. Other values do nothing beyond the save below.
            int info = serverResultJson["info"].AsInt;

            if (serverResultJson["success"].AsBool)
            {
                string userId = serverResultJson["id"].Value;
                saveCurrentTime(serverResultJson["currentTime"].Value);
                int loginInfo = 0;

                // Case 0 example: with fb false and gpgLogin pref 0, the pref becomes 1 and
                // requsetSetUserData(true) uploads the local user table with the loading panel and
                // a save-complete message.
                switch (info)
                {
                    case 0:
                        achievementMgr.instance.completeCheck(); // 업적 확인
                        globalGameData.loadGusetID = true;

                        if (fb)
                        {
                            loginInfo = PlayerPrefs.GetInt(globalGameData.fbLogin);

                            if (loginInfo == 0)
                            {
                                PlayerPrefs.SetInt(globalGameData.fbLogin, 1);
                                PlayerPrefs.Save();
                            }
                        }

                        // loginInfo is reused: the fbLogin value read above is discarded and
                        // replaced by the gpgLogin pref.
                        loginInfo = 0;

                        loginInfo = PlayerPrefs.GetInt(globalGameData.gpgLogin);
                        if (loginInfo == 0 && !fb)
                        {
                            PlayerPrefs.SetInt(globalGameData.gpgLogin, 1);
                            PlayerPrefs.Save();
                        }

                        requsetSetUserData(true);
                        break;

                    // Case 1 for a non-"fb" link sets gpgLogin to 1 unconditionally and calls
                    // requsetGetUserData(false, false), so the server copy fully replaces the
                    // local user table. For "fb" only the id and fbLogin pref change.
                    case 1:
                        CDTables.rootJson["tables"]["user"]["id"] = userId;

                        if (fb)
                        {
                            loginInfo = PlayerPrefs.GetInt(globalGameData.fbLogin);

                            if (loginInfo == 0)
                            {
                                PlayerPrefs.SetInt(globalGameData.fbLogin, 1);
                                PlayerPrefs.Save();
                            }
                        }

                        loginInfo = 0;

                        loginInfo = PlayerPrefs.GetInt(globalGameData.gpgLogin);
                        if (!fb)
                        {
                            PlayerPrefs.SetInt(globalGameData.gpgLogin, 1);
                            PlayerPrefs.Save();

                            requsetGetUserData(false, false);
                        }
                        break;

                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        gameMgr.instance.systemMessage(String.Format("Error Code : {0}", info), 1f);
                        break;

                }

                // Runs for every successful response, whatever info was, so the new login time and
                // any id change reach the file.
                fb = false;
                fileMgr.instance.fileSave();
            }
            else
            {

            }
        }

        networkLoading(false);
    }

    #endregion

    #region User Data Save Class

    /// <summary>
    /// The loading argument doubles as _userSave: only saves that show the loading panel also show
    /// the save-complete message.
    /// </summary>
    public void requsetSetUserData(bool loading = false)
    {
        _userSave = loading;
        networkLoading(loading);

        // Substring(4) strips the first four characters, turning "/DB/tables/user" into
        // "tables/user", the path handed to CDTables.instance.GetData. The whole user node is sent
        // under userData.
        string path = "/DB/tables/user";
        JSONNode node = CDTables.instance.GetData(path.Substring(4));
        JSONClass param = new JSONClass();
        param["userData"] = node;

        RequestPost("setUserData", param.ToString(), ResultSetUserData);
    }

    public void ResultSetUserData(int id, string resJson)
    {
        // Unlike most callbacks, a failed save only shows the message and does not call
        // gameMgr.networkError.
        if (resJson == null || resJson.Length <= 0)
        {
            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
                Application.Quit();
            }

            string networkerror_msg = stringMgr.instance.getJsonToStringData("networkError");
            if (gameMgr.instance)
            {
                gameMgr.instance.systemMessage(networkerror_msg, 1f);
            }
        }
        else
        {
            JSONNode serverResultJson = JSON.Parse(resJson);
            if (serverResultJson == null)
            {
                networkLoading(false);
                return;
            }

            if (serverResultJson["success"].AsBool)
            {
                int info = serverResultJson["info"].AsInt;

                // A successful save refreshes the stored server time, rechecks the hot time, and
                // writes the file.
                saveCurrentTime(serverResultJson["currentTime"].Value);

                // 핫 타임 체크
                if (gameMgr.instance)
                    gameMgr.instance.hotTimeCheck();

                // Consumes the flag so later silent saves don't repeat the message.
                if (_userSave == true)
                {
                    _userSave = false;

                    if (gameMgr.instance)
                        gameMgr.instance.systemMessage(stringMgr.instance.getJsonToStringData("saveComplete"), 3f);
                }

                fileMgr.instance.fileSave();
            }
            else
            {
                // 저장실패
                if(gameMgr.instance)
                gameMgr.instance.systemMessage(String.Format("CDnetworkTest ResultSetUserData Error Info : {0}", serverResultJson["info"].AsInt), 5f);
            }
        }

        networkLoading(false);
    }

    #endregion

    #region User Data Load Class

    /// <summary>
    /// Request options for requsetGetUserData, kept until ResultGetUserData reads them.
    /// </summary>
    private bool _userLoad;
    /// <summary>
    /// When true the callback only compares experience and does not replace local data.
    /// </summary>
    private bool _expCompare;
    /// <summary>
    /// Set by requsetSetUserData from its loading argument and cleared when the save-complete
    /// message is shown.
    /// </summary>
    private bool _userSave = false;

    /// <summary>
    /// userLoad stamps dataLoadCoolTime with gameMgr's LOCAL_SECOND after loading. expCompare turns
    /// the call into a comparison that may lock the save button instead of loading.
    /// </summary>
    public void requsetGetUserData(bool userLoad = false, bool expCompare = false)
    {
        networkLoading(true);

        _userLoad = userLoad;
        _expCompare = expCompare;

        string userId = CDTables.rootJson["tables"]["user"]["id"].Value;

        JSONClass param = new JSONClass();
        param["userId"] = userId;

        RequestPost("getUserData", param.ToString(), ResultGetUserData);
    }

    public void ResultGetUserData(int id, string resJson)
    {
        if (resJson == null || resJson.Length <= 0)
        {
            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
                Application.Quit();
            }

            string networkerror_msg = stringMgr.instance.getJsonToStringData("networkError");

            // No null check on gameMgr here, so a gameMgr must exist whenever this callback can
            // fail.
            gameMgr.instance.systemMessage(networkerror_msg, 1f);
            gameMgr.instance.networkError();
        }
        else
        {
            JSONNode serverResultJson = JSON.Parse(resJson);

            if (serverResultJson == null)
            {
                networkLoading(false);
                return;
            }

            if (serverResultJson["success"].AsBool)
            {
                int info = serverResultJson["info"].AsInt;
                // The server's relic array is removed from userData before anything is stored, so
                // it never reaches local tables, even when the whole user node is replaced below.
                JSONArray relic = serverResultJson["userData"]["relic"].AsArray;

                if(relic != null)
                {
                    serverResultJson["userData"].Remove("relic");
                }

                // The server's id is copied in both modes, including the compare-only mode.
                CDTables.rootJson["tables"]["user"]["id"].Value = serverResultJson["userData"]["id"].Value;

                long exp = CDTables.rootJson["tables"]["user"]["player"]["exp"].AsLong;

                // Compare mode example: local exp 500, server exp 800 → saveBtnLock becomes true.
                // With server exp 800 and local 900, nothing changes.
                if (_expCompare)
                {
                    if (serverResultJson["userData"]["player"]["exp"].AsLong > exp)
                    {
                        gameMgr.instance.saveBtnLock = true;
                    }
                }
                else
                {
                    // Full load: the server user node replaces the local one. startGame is set
                    // and, for userLoad, the cooldown stamp is applied on top of the new data.
                    CDTables.rootJson["tables"]["user"] = serverResultJson["userData"];

                    CDTables.rootJson["tables"]["user"]["startGame"].AsBool = true;
                    if (_userLoad) CDTables.rootJson["tables"]["user"]["dataLoadCoolTime"].AsInt = gameMgr.instance.LOCAL_SECOND;

                    saveCurrentTime(serverResultJson["currentTime"].Value);

                    fileMgr.instance.fileSave();

                    // Inside the title scene, achievements are checked and the guest-id flag is
                    // set in place. Elsewhere the title scene is loaded so the game restarts from
                    // the new data.
                    if (globalGameData.mainTitleScene)
                    {
                        achievementMgr.instance.completeCheck(); // 업적 확인
                        globalGameData.loadGusetID = true;
                    }
                    else if (!globalGameData.mainTitleScene)
                        SceneManager.LoadScene("mainTitle");
                }

            }
            else
            {
                // 로드실패
                gameMgr.instance.systemMessage(String.Format("CDnetworkTest ResultGetUserData Error Info : {0}", serverResultJson["info"].AsInt), 5f);
            }

            // The same one-time error-user reset as in requestAccountLink. It runs after any
            // parsed response, success or not, and also sets oneCheck, sets the gpgLogin pref to 1
            // and saves the file.
            if (CDTables.rootJson["tables"]["user"]["history"]["errorUserInit"].AsBool == false)
            {
                JSONArray errorUser = CDTables.rootJson["errorUser"]["userError"].AsArray;

                for (int i = 0; i < errorUser.Count; i++)
                {
                    if (errorUser[i].Value.Equals(CDTables.rootJson["tables"]["user"]["id"].Value))
                    {
                        bool errorUserCheck = CDTables.rootJson["tables"]["user"]["history"]["errorUserInit"].AsBool;

                        if (!errorUserCheck)
                        {
                            globalGameData.oneCheck = true;
                            string tables = FB2Resources.assetMng.LoadText("Json/tables");
                            CDTables.rootJson["tables"] = JSON.Parse(tables);
                            CDTables.rootJson["tables"]["user"]["id"] = errorUser[i].Value;
                            CDTables.rootJson["tables"]["user"]["history"]["errorUserInit"].AsBool = true;
                            PlayerPrefs.SetInt(globalGameData.gpgLogin, 1);
                            PlayerPrefs.Save();
                            fileMgr.instance.fileSave();
                        }

                        break;
                    }

                }
            }

        }
        networkLoading(false);
    }

    #endregion

    #region User Coupon Data Class

    /// <summary>
    /// Sends the coupon text with the user id. The result is reported through gameMgr popups or
    /// granted as items.
    /// </summary>
    public void requsetConfirmCoupon(string coupon)
    {
        networkLoading(true);

        string userId = CDTables.rootJson["tables"]["user"]["id"].Value;

        JSONClass param = new JSONClass();
        param["userId"] = userId;
        param["coupon"] = coupon;

        RequestPost("confirmCoupon", param.ToString(), ResultConfirmCoupon);
    }

    public void ResultConfirmCoupon(int id, string resJson)
    {

        if (resJson == null || resJson.Length <= 0)
        {
            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
                Application.Quit();
            }

            string networkerror_msg = stringMgr.instance.getJsonToStringData("networkError");

            gameMgr.instance.systemMessage(networkerror_msg, 1f);
            gameMgr.instance.networkError();
        }
        else
        {
            JSONNode serverResultJson = JSON.Parse(resJson);

            if (serverResultJson == null)
            {
                networkLoading(false);
                return;
            }

            JSONNode resultJson = null;

            // detail is read before the success check because both branches switch on it.
            int detail = serverResultJson["detail"].AsInt;

            if (serverResultJson["success"].AsBool)
            {
                // On success only detail 0 grants items, passing the item node to getMailComplete
                // with an empty message.
                switch (detail)
                {
                    case 0:
                        {
                            resultJson = serverResultJson["item"];

                            gameMgr.instance.getMailComplete(resultJson, string.Empty, true);
                        }
                        break;
                }

            }
            else
            {
                // Failure detail 1 and 2 share the couponFail1 text, 3 uses couponFail2, and any
                // other value shows nothing.
                switch (detail)
                {
                    case 1:
                        gameMgr.instance.loadNoticePopupPrefab(stringMgr.instance.getJsonToStringData("couponFail1"), null);
                        break;

                    case 2:
                        gameMgr.instance.loadNoticePopupPrefab(stringMgr.instance.getJsonToStringData("couponFail1"), null);
                        break;

                    case 3:
                        gameMgr.instance.loadNoticePopupPrefab(stringMgr.instance.getJsonToStringData("couponFail2"), null);
                        break;
                }
            }

            // The file is saved after every parsed coupon response, including failures.
            fileMgr.instance.fileSave();
        }
        networkLoading(false);
    }

    #endregion

    #region User Mail Data Class

    /// <summary>
    /// listCount 1 and page 1 fetch at most one mail per call. No loading panel is shown for this
    /// chain.
    /// </summary>
    public void requsetGetMailList()
    {
        string userId = CDTables.rootJson["tables"]["user"]["id"].Value;

        JSONClass param = new JSONClass();
        param["userId"] = userId;
        param["listCount"].AsInt = 1;
        param["page"].AsInt = 1;

        RequestPost("getMailList", param.ToString(), ResultGetMailList);
    }

    /// <summary>
    /// Hold the fetched mail between the list response and the confirm response, which grants
    /// mailItem with mailMessage.
    /// </summary>
    private string mailMessage = string.Empty;
    private string mailId = string.Empty;
    JSONNode mailItem;

    public void ResultGetMailList(int id, string resJson)
    {
        if (resJson == null || resJson.Length <= 0)
        {
            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
                Application.Quit();
            }

            string networkerror_msg = stringMgr.instance.getJsonToStringData("networkError");
            gameMgr.instance.systemMessage(networkerror_msg, 1f);
            gameMgr.instance.networkError();
        }
        else
        {
            JSONNode serverResultJson = JSON.Parse(resJson);

            if (serverResultJson == null)
                return;

            JSONArray result = serverResultJson["result"].AsArray;

            // A mail found goes to confirmMail, which then runs the banned-user check. No mail
            // goes straight to that check, so both paths end in it.
            if (result != null && result.Count > 0)
            {
                mailMessage = result[0]["message"].Value;
                mailId = result[0]["mailId"].Value;
                mailItem = result[0]["item"];

                requsetConfirmMail();
            }
            else
            {
                getBannedUser();
            }
        }

        networkLoading(false);
    }

    /// <summary>
    /// Confirms the stored mailId with isDel true. Granting the items waits for a successful
    /// response.
    /// </summary>
    public void requsetConfirmMail()
    {
        JSONClass param = new JSONClass();
        param["mailId"] = mailId;
        param["isDel"].AsBool = true;

        RequestPost("confirmMail", param.ToString(), ResultConfirmMail);
    }

    public void ResultConfirmMail(int id, string resJson)
    {
        if (resJson == null || resJson.Length <= 0)
        {
            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
                Application.Quit();
            }

            string networkerror_msg = stringMgr.instance.getJsonToStringData("networkError");

            gameMgr.instance.systemMessage(networkerror_msg, 1f);
            gameMgr.instance.networkError();
        }
        else
        {
            JSONNode serverResultJson = JSON.Parse(resJson);

            if (serverResultJson == null)
                return;

            // Items are granted only on success. The message is cleared, while mailId and mailItem
            // stay until the next list overwrites them.
            if (serverResultJson["success"].AsBool)
            {
                gameMgr.instance.getMailComplete(mailItem, mailMessage, false);
                mailMessage = string.Empty;
            }
        }

        networkLoading(false);
        // Runs after every outcome, including network failure, so the ban check always follows a
        // mail confirm.
        getBannedUser();
    }

    #endregion

    #region Banned User Data Class

    /// <summary>
    /// No loading panel is shown, and the result is silent unless the account is banned.
    /// </summary>
    private void getBannedUser()
    {
        string userId = CDTables.rootJson["tables"]["user"]["id"].Value;

        JSONClass param = new JSONClass();
        param["userId"] = userId;

        RequestPost("getBannedUser", param.ToString(), ResultGetBannedUser);
    }

    private void ResultGetBannedUser(int id, string resJson)
    {
        if (resJson == null || resJson.Length <= 0)
        {
            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
                Application.Quit();
            }

            string networkerror_msg = stringMgr.instance.getJsonToStringData("networkError");

            gameMgr.instance.systemMessage(networkerror_msg, 1f);
            gameMgr.instance.networkError();
        }
        else
        {
            JSONNode serverResultJson = JSON.Parse(resJson);

            if (serverResultJson == null)
                return;

            int info = serverResultJson["info"].AsInt;

            if (serverResultJson["success"].AsBool)
            {
                // A successful response with info 0 means the account is banned: banGame is set
                // and the popup's close action quits the game.
                if ((info == 0))
                {
                    globalGameData.banGame = true;
                    gameMgr.instance.loadNoticePopupPrefab(stringMgr.instance.getJsonToStringData("banError"), gameMgr.instance.gameQuit);
                }
                else
                {
                    
                }
            }
        }

        networkLoading(false);
    }

    #endregion

    #region saintLegue och

    /// <summary>
    /// Pauses the game and shows the loading panel. The callback unpauses before it looks at the
    /// response.
    /// </summary>
    public void getAttackTargetRequest(string targetId)
    {
        gameMgr.instance.isGamePause = true;

        //load panel
        networkLoading(true);


        string userId = CDTables.rootJson["tables"]["user"]["id"].Value;

        JSONClass param = new JSONClass();

        param["userId"] = userId;
        param["targetId"] = targetId;

        RequestPost("getAttackTarget", param.ToString(), ResultGetAttackTarget);
    }

    void ResultGetAttackTarget(int id, string resJson)
    {
        // Clears the loading text and hides the panel directly before any checks. This needs
        // "/root" and its "loading" and "loading/text" children to exist.
        GameObject root = GameObject.Find("/root");
        Transform rootLoadingText = root.transform.FindChild("loading/text");
        GameObject rootLoading = root.transform.FindChild("loading").gameObject;
        gameObjectSetMgr.instance.setGameObjectLabel(rootLoadingText, string.Empty);
        rootLoading.SetActive(false);

        gameMgr.instance.isGamePause = false;

        if (resJson == null || resJson.Length <= 0)
        {
            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
                Application.Quit();
            }

            string networkerror_msg = stringMgr.instance.getJsonToStringData("networkError");
            gameMgr.instance.systemMessage(networkerror_msg, 1f);
            gameMgr.instance.networkError();
        }
        else
        {
            JSONNode serverResultJson = JSON.Parse(resJson);

            if (serverResultJson == null)
                return;

            int info = serverResultJson["info"].AsInt;

            if (serverResultJson["success"].AsBool)
            {
                if ((info == 0))
                {
                    JSONNode targetInfo = serverResultJson["targetInfo"];

                    // leageEnter returns false when entry does not happen. The popup's enter
                    // button is then re-enabled if the popup is present.
                    if (!dungeonManager.instance.leageEnter(dungeonManager.EDUNGEONTYPE.saintLeage, targetInfo))
                    {
                        GameObject enterBtn = GameObject.Find("/saintLeagePopup/enterBtn");
                        if (enterBtn != null)
                        {
                            UIButton enterBtnCom = enterBtn.GetComponent<UIButton>();
                            enterBtnCom.isEnabled = true;
                        }
                    }
                }
            }
        }

        networkLoading(false);
    }

    /// <summary>
    /// Asks for three candidates. The callback picks one at random and chains straight into
    /// getAttackTargetRequest.
    /// </summary>
    public void searchUserListRequest()
    {
        gameMgr.instance.isGamePause = true;

        networkLoading(true);

        string userId = CDTables.rootJson["tables"]["user"]["id"].Value;

        JSONClass param = new JSONClass();

        param["userId"] = userId;
        param["count"].AsInt = 3;
        param["listCount"].AsInt = 3;

        RequestPost("searchUserList", param.ToString(), ResultSearchUserList);
    }

    void ResultSearchUserList(int id, string resJson)
    {
        gameMgr.instance.isGamePause = false;

        // The failure and parse-failure paths clear and hide the loading panel directly, the same
        // way ResultGetAttackTarget does.
        if (resJson == null || resJson.Length <= 0)
        {
            GameObject root = GameObject.Find("/root");
            Transform rootLoadingText = root.transform.FindChild("loading/text");
            GameObject rootLoading = root.transform.FindChild("loading").gameObject;
            gameObjectSetMgr.instance.setGameObjectLabel(rootLoadingText, string.Empty);
            rootLoading.SetActive(false);

            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
                Application.Quit();
            }

            string networkerror_msg = stringMgr.instance.getJsonToStringData("networkError");
            gameMgr.instance.systemMessage(networkerror_msg, 1f);
            gameMgr.instance.networkError();
        }
        else
        {
            JSONNode serverResultJson = JSON.Parse(resJson);

            if (serverResultJson == null)
            {
                GameObject root = GameObject.Find("/root");
                Transform rootLoadingText = root.transform.FindChild("loading/text");
                GameObject rootLoading = root.transform.FindChild("loading").gameObject;
                gameObjectSetMgr.instance.setGameObjectLabel(rootLoadingText, string.Empty);
                rootLoading.SetActive(false);
                return;
            }

            int info = serverResultJson["info"].AsInt;

            if (serverResultJson["success"].AsBool)
            {
                if ((info == 0))
                {
                    JSONArray rankList = serverResultJson["rankList"].AsArray;

                    // Random.Range with int bounds excludes the maximum, so with 3 entries point
                    // is 0, 1 or 2.
                    int point = UnityEngine.Random.Range(0, rankList.Count);

                    string targetId = rankList[point]["userId"].Value;
                    string targetName = rankList[point]["nickname"].Value;
                    getAttackTargetRequest(targetId);

                }
            }
        }

        networkLoading(false);
    }

    /// <summary>
    /// Reports the battle result against targetId to "setMyScore" with the loading panel shown.
    /// </summary>
    public void setMyRankRequest(bool win, string targetId)
    {
        networkLoading(true);

        string userId = CDTables.rootJson["tables"]["user"]["id"].Value;

        JSONClass param = new JSONClass();

        param["userId"] = userId;
        param["targetId"] = targetId;
        param["win"].AsBool = win;

        RequestPost("setMyScore", param.ToString(), ResultSetMyScore);
    }

    void ResultSetMyScore(int id, string resJson)
    {
      
        // Non-403 failures only hide the loading panel, with no message.
        if (resJson == null || resJson.Length <= 0)
        {
            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
                Application.Quit();
            }
        }
        else
        {
            JSONNode serverResultJson = JSON.Parse(resJson);

            if (serverResultJson == null)
            {
                networkLoading(false);
                return;
            }

            int info = serverResultJson["info"].AsInt;

            if (serverResultJson["success"].AsBool)
            {
                if ((info == 0))
                {
                    JSONNode myInfo = serverResultJson["myInfo"];

                    int rank = myInfo["rank"].AsInt;
                    int win = myInfo["win"].AsInt;
                    int lose = myInfo["lose"].AsInt;
                    int c_vic = myInfo["c-vic"].AsInt;
                    int score = myInfo["score"].AsInt;

                }
            }
        }

        networkLoading(false);
    }

    /// <summary>
    /// Requests ranking data with count 30. The callback opens the league popup on success.
    /// </summary>
    public void getMyRankRequest()
    {
        networkLoading(true);

        string userId = CDTables.rootJson["tables"]["user"]["id"].Value;

        JSONClass param = new JSONClass();

        param["userId"] = userId;
        param["count"].AsInt = 30;

        RequestPost("getMyRank", param.ToString(), ResultGetMyRank);
    }

    void ResultGetMyRank(int id, string resJson)
    {
        // Re-enables the league entry button at this fixed scene path before checking the result,
        // so it is usable again after failures too. The object must exist at that path.
        string saintPvpStr = "/root/UI Root/uiCamera/main/ui/warPanel/scroll/saintPvpBg/buyBtn";
        GameObject saintPvpEnterBtn = GameObject.Find(saintPvpStr);
        UIButton buy_btn = saintPvpEnterBtn.GetComponent<UIButton>();
        buy_btn.isEnabled = true;

        if (resJson == null || resJson.Length <= 0)
        {
            DsHttpsObject.HttpRequestError error = DsHttpsObject.Instance.getError(id);
            if (error.reqStatusCode == 403) // 접근거부
            {
                Application.Quit();
            }

            string networkerror_msg = stringMgr.instance.getJsonToStringData("networkError");
            gameMgr.instance.systemMessage(networkerror_msg, 1f);
            gameMgr.instance.networkError();
        }
        else
        {
            JSONNode serverResultJson = JSON.Parse(resJson);

            if (serverResultJson == null)
            {
                networkLoading(false);
                return;
            }

            int info = serverResultJson["info"].AsInt;

            if (serverResultJson["success"].AsBool)
            {
                if ((info == 0))
                {
                    // The whole response is stored under rootJson saintLeageInfo before the popup
                    // opens.
                    CDTables.rootJson["saintLeageInfo"] = serverResultJson;
                    gameMgr.instance.loadSaintLeagePopupPrefab();
                    // The season reward popup opens only when the response carries a seasonReward
                    // node.
                    if (serverResultJson["seasonReward"] != null)
                        gameMgr.instance.loadSaintLeageSeasonRewardPopupPrefab(serverResultJson["seasonReward"]);
                }
            }
        }

        networkLoading(false);
    }

    #endregion

    #region util
    /// <summary>
    /// Shape of the crypt test payload. Its fields match the dictionary keys sent in
    /// requestRalvarenCryptTest, and it is reused as the detail of the response.
    /// </summary>
    public class CryptTestRequest
    {
        public string testStr;
        public int testInt;
        public double testDouble;
    };

    /// <summary>
    /// Deserialization target for the cryptTest response: a success flag plus the echoed values.
    /// </summary>
    public class CryptTestResponse
    {

        public bool success;
        public CryptTestRequest detail;
    };

    /// <summary>
    /// Treats epoch as seconds after the Unix epoch in UTC and formats the result with the current
    /// culture's long date pattern.
    /// </summary>
    private string epoch2string(int epoch)
    {
        System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        dtDateTime = dtDateTime.AddSeconds(epoch);

        return dtDateTime.ToLongDateString();
    }

    /// <summary>
    /// Always stores the raw string as lastConnectTime, which ResultGetServerTime later subtracts
    /// from. A readable display string is added only when the text parses as Int32.
    /// </summary>
    private void saveCurrentTime(string timeStr)
    {
        CDTables.rootJson["tables"]["user"]["lastConnectTime"] = timeStr;

        Int32 lastTime = 0;
        if (Int32.TryParse(timeStr, out lastTime))
        {
            // Adds a fixed 9 hours (32400 s) before formatting. For example, "3600" gives 3600 +
            // 32400 = 36000 s, which is 10 hours after the epoch, formatted with the current
            // culture.
            string openDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(lastTime + (3600 * 9)).ToString();
            CDTables.rootJson["tables"]["user"]["history"]["lastConnectTimeUser"] = openDate;
        }
    }

    #endregion
}
