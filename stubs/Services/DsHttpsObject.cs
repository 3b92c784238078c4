// Stands in for DsHttpsObject, the HTTPS client of the "ralvaren" game server: the server answers in process, on a later frame, from a store under the persistent data folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class DsHttpsObject : MonoBehaviour
{
    public delegate void ResponseDelegate(int id, string resJson);

    public class HttpRequestError
    {
        public int reqStatusCode;
        public string msg = string.Empty;
    }

    private const string STORE_FILE = "ralvaren.json";
    private const int WIN_SCORE = 20;
    private const int LOSE_SCORE = 10;
    private const int WINWIN_BONUS_MAX = 5;
    private const int SEASON_SECONDS = 7 * 24 * 3600;

    private static DsHttpsObject _instance;

    private int _lastId;
    private Dictionary<int, HttpRequestError> _errors = new Dictionary<int, HttpRequestError>();

    public static DsHttpsObject Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("DsHttpsObject");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<DsHttpsObject>();
            }
            return _instance;
        }
    }

    public void setRalvarenService(string url, string serviceName, string key)
    {
    }

    public void setCheckApply(bool apply)
    {
    }

    public void setTestCheckKey(string key)
    {
    }

    public void post(string funcName, string reqData, ResponseDelegate responseDelegate)
    {
        int id = ++_lastId;
        StartCoroutine(respond(id, funcName, reqData, responseDelegate));
    }

    public HttpRequestError getError(int id)
    {
        HttpRequestError error;
        if (!_errors.TryGetValue(id, out error))
            error = new HttpRequestError();
        return error;
    }

    private IEnumerator respond(int id, string funcName, string reqData, ResponseDelegate responseDelegate)
    {
        yield return null;

        string resJson = null;
        try
        {
            resJson = answer(funcName, (JObject)parse(reqData));
            if (resJson == null)
                _errors[id] = new HttpRequestError { reqStatusCode = 404, msg = "unknown function " + funcName };
        }
        catch (Exception e) when (e is JsonException || e is InvalidCastException)
        {
            _errors[id] = new HttpRequestError { reqStatusCode = 400, msg = e.Message };
        }

        if (responseDelegate != null)
            responseDelegate(id, resJson);
    }

    private string answer(string funcName, JObject req)
    {
        string path = Path.Combine(Application.persistentDataPath, STORE_FILE);
        JObject db = File.Exists(path) ? (JObject)parse(File.ReadAllText(path)) : new JObject();
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        if (now >= ((long?)db["seasonEnd"] ?? 0))
            endSeason(db, now);
        JObject users = table(db, "users");
        JObject league = table(db, "league");
        string userId = str(req, "userId");
        JObject res = new JObject();
        res["success"] = true;
        res["info"] = 0;

        switch (funcName)
        {
            case "cryptTest":
                res["detail"] = req;
                break;

            case "getCurrentTime":
                break;

            case "getAdminNotice":
                res["comments"] = db["notices"] ?? new JArray();
                break;

            case "getGuestID":
                res["guestID"] = Guid.NewGuid().ToString("N").Substring(0, 16);
                break;

            case "accountLink":
                {
                    string id = str(req, "id");
                    string accountKey = str(req, "accountKey");
                    string accountId = str(req, accountKey + "_id");
                    JObject accounts = table(db, "accounts");
                    string linked = str(accounts, accountKey + ":" + accountId);
                    if (id.Length == 0 || accountId.Length == 0)
                    {
                        res["info"] = 2;
                    }
                    else if (linked.Length > 0 && linked != id)
                    {
                        res["info"] = 1;
                        res["id"] = linked;
                    }
                    else
                    {
                        accounts[accountKey + ":" + accountId] = id;
                        res["id"] = id;
                    }
                }
                break;

            case "setUserData":
                {
                    JObject userData = req["userData"] as JObject;
                    if (userData == null || str(userData, "id").Length == 0)
                    {
                        res["success"] = false;
                        res["info"] = 1;
                    }
                    else
                    {
                        users[str(userData, "id")] = userData;
                    }
                }
                break;

            case "getUserData":
                if (users[userId] == null)
                {
                    res["success"] = false;
                    res["info"] = 1;
                }
                else
                {
                    res["userData"] = users[userId];
                }
                break;

            case "confirmCoupon":
                {
                    string coupon = str(req, "coupon").Trim().ToUpperInvariant();
                    JObject used = table(db, "usedCoupons");
                    JArray usedByUser = used[userId] as JArray ?? new JArray();
                    JToken items = (db["coupons"] as JObject ?? new JObject()).GetValue(coupon, StringComparison.OrdinalIgnoreCase);
                    if (items == null)
                    {
                        res["success"] = false;
                        res["detail"] = 1;
                    }
                    else if (usedByUser.Any(code => (string)code == coupon))
                    {
                        res["success"] = false;
                        res["detail"] = 3;
                    }
                    else
                    {
                        usedByUser.Add(coupon);
                        used[userId] = usedByUser;
                        res["detail"] = 0;
                        res["item"] = items;
                    }
                }
                break;

            case "getMailList":
                {
                    JArray mails = table(db, "mails")[userId] as JArray ?? new JArray();
                    int listCount = Math.Max(1, num(req, "listCount"));
                    int page = Math.Max(1, num(req, "page"));
                    res["result"] = new JArray(mails.Skip((page - 1) * listCount).Take(listCount));
                }
                break;

            case "confirmMail":
                {
                    JToken mail = table(db, "mails").Properties()
                        .SelectMany(p => p.Value as JArray ?? new JArray())
                        .FirstOrDefault(m => str((JObject)m, "mailId") == str(req, "mailId"));
                    if (mail == null)
                        res["success"] = false;
                    else if (flag(req, "isDel"))
                        mail.Remove();
                }
                break;

            case "getBannedUser":
                res["info"] = (db["banned"] as JArray ?? new JArray()).Any(id => (string)id == userId) ? 0 : 1;
                break;

            case "getAttackTarget":
                {
                    string targetId = str(req, "targetId");
                    JObject target = users[targetId] as JObject;
                    if (target == null)
                    {
                        res["info"] = 1;
                    }
                    else
                    {
                        JObject targetInfo = (JObject)target.DeepClone();
                        targetInfo["userId"] = targetId;
                        res["targetInfo"] = targetInfo;
                    }
                }
                break;

            case "searchUserList":
                {
                    int myScore = num(record(league, userId), "score");
                    List<string> others = users.Properties()
                        .Where(p => p.Name != userId && str((JObject)p.Value, "nickname").Length > 0 && saintEquip((JObject)p.Value).Length > 0)
                        .Select(p => p.Name).ToList();
                    if (others.Count == 0 && users[userId] is JObject self && saintEquip(self).Length > 0)
                        others.Add(userId);

                    JArray rankList = new JArray();
                    foreach (string id in others.OrderBy(id => Math.Abs(num(record(league, id), "score") - myScore))
                                               .Take(Math.Max(1, num(req, "listCount"))))
                    {
                        JObject entry = new JObject();
                        entry["userId"] = id;
                        entry["nickname"] = str((JObject)users[id], "nickname");
                        rankList.Add(entry);
                    }
                    if (rankList.Count == 0)
                        res["info"] = 1;
                    res["rankList"] = rankList;
                }
                break;

            case "setMyScore":
                {
                    if (users[userId] == null)
                    {
                        res["info"] = 1;
                        break;
                    }
                    JObject mine = record(league, userId);
                    if (flag(req, "win"))
                    {
                        mine["score"] = num(mine, "score") + WIN_SCORE + Math.Min(num(mine, "c-vic"), WINWIN_BONUS_MAX);
                        mine["win"] = num(mine, "win") + 1;
                        mine["c-vic"] = num(mine, "c-vic") + 1;
                    }
                    else
                    {
                        mine["score"] = Math.Max(0, num(mine, "score") - LOSE_SCORE);
                        mine["lose"] = num(mine, "lose") + 1;
                        mine["c-vic"] = 0;
                    }
                    league[userId] = mine;
                    res["myInfo"] = myInfo(league, userId);
                }
                break;

            case "getMyRank":
                {
                    JArray rankList = new JArray();
                    foreach (string id in ranking(league).Take(Math.Max(1, num(req, "count"))))
                    {
                        JObject user = users[id] as JObject ?? new JObject();
                        JObject entry = new JObject();
                        entry["rank"] = rankList.Count + 1;
                        entry["userId"] = id;
                        entry["nickname"] = str(user, "nickname");
                        entry["score"] = num((JObject)league[id], "score");
                        entry["saint"] = saintEquip(user);
                        rankList.Add(entry);
                    }
                    res["myInfo"] = myInfo(league, userId);
                    res["rankList"] = rankList;
                    res["remainTime"] = (long)db["seasonEnd"] - now;
                    JObject rewards = table(db, "seasonRewards");
                    if (rewards[userId] != null)
                    {
                        res["seasonReward"] = rewards[userId];
                        rewards.Remove(userId);
                    }
                }
                break;

            default:
                return null;
        }

        res["currentTime"] = now;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, db.ToString());
        return res.ToString(Formatting.None);
    }

    // A season's end: its players ranked by score get relics (ranks 1-3: 3, top 30%: 2, top 60%: 1), kept for their next
    // getMyRank; the next season, ending on Monday 0:00 KST, starts with no scores.
    private static void endSeason(JObject db, long now)
    {
        JObject league = table(db, "league");
        JObject rewards = table(db, "seasonRewards");
        int relicCount = parse(Resources.Load<TextAsset>("Json/relicInfo").text)["relicArray"].Count();
        foreach (string id in ranking(league))
        {
            JObject info = myInfo(league, id);
            int relics = (int)info["rank"] <= 3 ? 3 : (int)info["topPercent"] <= 30 ? 2 : (int)info["topPercent"] <= 60 ? 1 : 0;
            if (relics == 0)
                continue;
            JObject reward = new JObject();
            reward["relic"] = new JArray(Enumerable.Range(0, relicCount).OrderBy(r => UnityEngine.Random.Range(0f, 1f)).Take(relics));
            reward["cash"] = 0;
            rewards[id] = reward;
        }
        league.RemoveAll();
        db["seasonEnd"] = now + SEASON_SECONDS - (now + 9 * 3600 - 4 * 24 * 3600) % SEASON_SECONDS;
    }

    private static List<string> ranking(JObject league)
    {
        return league.Properties().OrderByDescending(p => num((JObject)p.Value, "score")).Select(p => p.Name).ToList();
    }

    private static JObject myInfo(JObject league, string userId)
    {
        List<string> ranked = ranking(league);
        int rank = ranked.IndexOf(userId) + 1;
        JObject info = (JObject)record(league, userId).DeepClone();
        info["rank"] = rank;
        info["topPercent"] = rank == 0 ? 100 : (rank * 100 + ranked.Count - 1) / ranked.Count;
        return info;
    }

    private static string saintEquip(JObject user)
    {
        return user["player"] is JObject ? str((JObject)user["player"], "saintEquip").Trim() : string.Empty;
    }

    private static JObject record(JObject league, string userId)
    {
        JObject mine = league[userId] as JObject;
        if (mine != null)
            return mine;
        mine = new JObject();
        mine["score"] = 0;
        mine["win"] = 0;
        mine["lose"] = 0;
        mine["c-vic"] = 0;
        return mine;
    }

    private static JObject table(JObject db, string name)
    {
        JObject t = db[name] as JObject;
        if (t == null)
        {
            t = new JObject();
            db[name] = t;
        }
        return t;
    }

    private static JToken parse(string json)
    {
        JsonTextReader reader = new JsonTextReader(new StringReader(json));
        reader.DateParseHandling = DateParseHandling.None;
        return JToken.ReadFrom(reader);
    }

    private static string str(JObject o, string key)
    {
        JValue v = o[key] as JValue;
        return v == null || v.Value == null ? string.Empty : v.Value.ToString();
    }

    private static int num(JObject o, string key)
    {
        int n;
        int.TryParse(str(o, key), out n);
        return n;
    }

    private static bool flag(JObject o, string key)
    {
        bool b;
        bool.TryParse(str(o, key), out b);
        return b;
    }
}
