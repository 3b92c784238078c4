/*
 * Loads every game data table into one static JSON tree at startup and offers slash-path reads and
 * writes over it, plus level lookups on experience tables. Awake picks a quality level by device
 * memory, keeps the object across scenes, registers it as the singleton and calls LoadTables.
 * LoadTables fills rootJson with one key per table. "tables" comes from the saved encrypted file
 * when there is one, and the rest come from bundled text assets. A listed user id can reset
 * "tables" once. Because rootJson is static, every CDTables and every caller of the static helpers
 * share the same data.
 */
using UnityEngine;
using DMSimpleJSON;
using Mad;

[ExecuteInEditMode]
public class CDTables : MonoBehaviour
{
    private static CDTables _instance;
    [HideInInspector]
    public static JSONClass rootJson = new JSONClass();
    [HideInInspector]
    public JSONNode tablesJson;
    /// <summary>
    /// These read rootJson on every access and return whatever node sits under the key at that
    /// moment; nothing is cached.
    /// </summary>
    public JSONNode chaJson { get { return rootJson["characters"]; } }
    public JSONNode batJson { get { return rootJson["bats"]; } }
    public JSONNode catcherJson { get { return rootJson["catchers"]; } }
    public static CDTables instance
    {
        get
        {
            // Adding the component to a new GameObject runs its Awake immediately, so the first
            // access with no instance also loads all tables before returning.
            if (_instance == null)
                _instance = new GameObject("CDTables", typeof(CDTables)).GetComponent<CDTables>();
            return _instance;
        }
    }
    void Awake()
    {
        string[] names = QualitySettings.names;
        // systemMemorySize is in megabytes; above 2548 the "FB2Normal" level is chosen, otherwise
        // "FB2Low".
        string keyStr = "FB2Low";
        if (SystemInfo.systemMemorySize > 2548)
            keyStr = "FB2Normal";
       
        // Matches the name exactly; if the chosen name is not among the project's quality levels,
        // the current level stays unchanged.
        for (var i=0; i< names.Length; i++)
        {
            if (names[i] == keyStr)
            {
                // Passing true also applies the expensive settings, such as anti-aliasing, right
                // away.
                QualitySettings.SetQualityLevel(i, true);
                break;
            }
        }

        fileMgr fMgr = new fileMgr (); 
        DMScene.DontDestroyOnScene(this.gameObject);
        // Set before LoadTables so instance already returns this object during loading; a later
        // CDTables' Awake replaces it.
        _instance = this;
        LoadTables();
    }

    public void LoadTables()
    {
        JSON.ReplaceDic = null;
        string tables;
        // A null result means no saved file, so the bundled default is used: the dev variant when
        // globalGameData.cheVer is set.
        string tablesFile = fileMgr.instance.readStringFromFile("tables");

        if(tablesFile == null)
        {
            if (globalGameData.cheVer) {
                tables = FB2Resources.assetMng.LoadText("Json/tables_dev");
            } else {
                tables = FB2Resources.assetMng.LoadText("Json/tables");
            }
        } else {
            tables = MadCrypt.AESDecrypt256(tablesFile, "AES_KEY_PLACEHOLDER", 32);

            // If the saved file decrypts to null or empty, the plain bundled "Json/tables" is
            // used, never the dev variant.
            if (tables == null || tables.Length == 0)
            {
                tables = FB2Resources.assetMng.LoadText("Json/tables");
            }
        }
            
        rootJson["tables"] = JSON.Parse (tables);
        // The stored integer overrides the game language only when the loaded tables contain a
        // "language" entry.
        if (rootJson["tables"]["language"] != null)
            globalGameData.gameLanguageType = (globalGameData.languageType)rootJson["tables"]["language"].AsInt;
        // Each table below is parsed from the bundled asset of the same name and stored under that
        // name, replacing whatever a previous load put there.
        rootJson ["baseStateEnemyList"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/baseStateEnemyList"));
        rootJson ["baseStateFellowList"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/baseStateFellowList"));
        rootJson["quest"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/quest"));
        rootJson["string"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/string"));
        rootJson["storyString"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/storyString"));
        rootJson["speechBubble"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/speechBubble"));
        rootJson["equip"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/equip"));
        rootJson["stateInfo"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/stateInfo"));
        rootJson ["skillInfo"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/skillInfo"));
        rootJson["stageDataArray"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/stageDataArray"));
        rootJson["exp"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/exp"));
        rootJson["relicInfo"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/relicInfo"));
        rootJson["dungeon"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/dungeon"));
        rootJson["playData"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/playData"));
        rootJson["achievement"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/achievement"));
        rootJson["connectReward"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/connectReward"));
        rootJson["stoneExp"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/stoneExp"));
        rootJson ["eventInfo"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/eventInfo"));
        rootJson ["stoneDefenceMonsterList"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/stoneDefenceMonsterList"));
        rootJson ["stoneState"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/stoneState"));
        rootJson ["language"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/language"));
        rootJson ["tempNickName"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/tempNickName"));
        rootJson["errorUser"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/errorUser"));
        
        rootJson["packageDungeon1"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/packageDungeon1"));
        rootJson["packageDungeon2"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/packageDungeon2"));
        rootJson["packageDungeon3"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/packageDungeon3"));
        rootJson["packageDungeon4"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/packageDungeon4"));
        rootJson ["packageDungeon5"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/packageDungeon5"));

        rootJson["hardPackageDungeon1"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/hardPackageDungeon1"));
        rootJson["hardPackageDungeon2"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/hardPackageDungeon2"));
        rootJson["hardPackageDungeon3"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/hardPackageDungeon3"));
        rootJson["hardPackageDungeon4"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/hardPackageDungeon4"));
        rootJson ["hardPackageDungeon5"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/hardPackageDungeon5"));

        rootJson["saintDungeon1"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/saintDungeon1"));
        rootJson["saintDungeon2"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/saintDungeon2"));
        rootJson["saintDungeon3"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/saintDungeon3"));
        rootJson["saintDungeon4"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/saintDungeon4"));
        rootJson ["saintDungeon5"] = JSON.Parse (FB2Resources.assetMng.LoadText ("Json/saintDungeon5"));

        // The cash value goes through MadSimpleCrypto and its Value is written back. The using
        // statement covers only that one assignment, and then the wrapper is disposed.
        int cacheVaildCacheMoney = rootJson ["tables"] ["user"] ["cash"].AsInt;
        using (MadSimpleCrypto<int> ob = new MadSimpleCrypto<int>(cacheVaildCacheMoney))
        rootJson ["tables"] ["user"] ["cash"].AsInt = ob.Value;

        // The error-user reset runs only while history.errorUserInit is unset, and the reset sets
        // it, so it happens at most once for saved data.
        if(!rootJson ["tables"] ["user"] ["history"]["errorUserInit"].AsBool){
            JSONArray errorUsers = rootJson ["errorUser"] ["userError"].AsArray;

            for (int i = 0; i < errorUsers.Count; i++) {
                // Compares the stored user id as a string against each listed id; the loop stops
                // at the first match.
                if (errorUsers [i].Value.Equals (rootJson ["tables"] ["user"] ["id"].Value)) {
                    bool iniState = rootJson ["tables"] ["user"] ["history"]["errorUserInit"].AsBool;
                    if(!iniState){
                        tables = FB2Resources.assetMng.LoadText ("Json/tables");
                        // Replaces the whole tables node with the bundled default but keeps the
                        // matched user id and sets errorUserInit. It then sends the reset data
                        // through requsetSetUserData(false).
                        rootJson["tables"] = JSON.Parse (tables);
                        rootJson["tables"] ["user"] ["id"].Value = errorUsers [i].Value;
                        rootJson["tables"] ["user"] ["history"] ["errorUserInit"].AsBool = true;
                        CDnetworkMgr.instance.requsetSetUserData (false);

                    }
                    break;
                }
            }
        }
    }

    public JSONNode GetData(string path)
    {
        return GetData(path, rootJson);
    }

    /// <summary>
    /// Walks slash-separated steps: an array takes the step as an integer index, and an object
    /// needs the key to exist. For example, "tables/user/cash" yields
    /// rootJson["tables"]["user"]["cash"]. A missing key, or a step left over after reaching a
    /// plain value, returns null.
    /// </summary>
    public static JSONNode GetData(string path, JSONNode json)
    {
        string[] steps = path.Split('/');
        foreach (string step in steps)
        {
            if (json == null) return null;
            System.Type type = json.GetType();
            if (type == typeof(JSONArray))
            {
                // int.Parse throws FormatException when an array step is not a number.
                json = json.AsArray[int.Parse(step)];
                continue;
            }
            if (type == typeof(JSONClass))
            {
                if (json.AsObject.ContainsKey(step))
                {
                    json = json[step];
                    continue;
                }
            }
            return null;
        }

        return json;
    }

    public void SetData(string path, string value)
    {
        SetData(rootJson, path, value);
    }

    /// <summary>
    /// Walks every step except the last, creating an empty JSONClass for each missing object key,
    /// so "a/b/c" on an empty tree builds a and b and then sets c. The last step indexes an array
    /// by number or sets an object key, with the string as the value.
    /// </summary>
    public static void SetData(JSONNode json, string path, string value)
    {
        string[] steps = path.Split('/');

        for (int i = 0, iEnd = steps.Length - 1; i < iEnd; ++i)
        {
            string step = steps[i];
            JSONArray _array = json as JSONArray;
            if (_array != null)
            {
                json = _array[int.Parse(step)];
            }
            else if (json.AsObject.ContainsKey(step))
            {
                json = json[step];
            }
            else
            {
                json = json[step] = new JSONClass();
            }
        }

        int lastIdx = steps.Length - 1;
        if (json as JSONArray != null)
        {
            json[int.Parse(steps[lastIdx])] = value;
        }
        else
        {
            json[steps[lastIdx]] = value;
        }
        
    }
    /// <summary>
    /// Same walk as the static string overload, but it always starts from rootJson and attaches the
    /// given node itself at the last step, so a whole subtree can be stored.
    /// </summary>
    public void SetData(string path, JSONNode value)
    {
        JSONNode json = rootJson;
        string[] steps = path.Split('/');

        for (int i = 0, iEnd = steps.Length - 1; i < iEnd; ++i)
        {
            string step = steps[i];
            JSONArray _array = json as JSONArray;
            if (_array != null)
            {
                json = _array[int.Parse(step)];
            }
            else if (json.AsObject.ContainsKey(step))
            {
                json = json[step];
            }
            else
            {
                json = json[step] = new JSONClass();
            }
        }

        int lastIdx = steps.Length - 1;
        if (json as JSONArray != null)
        {
            json[int.Parse(steps[lastIdx])] = value;
        }
        else
        {
            json[steps[lastIdx]] = value;
        }

    }

    /// <summary>
    /// Each top-level key of src overwrites the same key in des. Keys found only in des stay, and
    /// nested objects are replaced whole rather than merged key by key.
    /// </summary>
    public static void ReplaceJson (JSONNode des, JSONNode src)
    {
        foreach (var item in src.AsObject.Dict)
        {
            des[item.Key] = item.Value;
        }
    }
    /// <summary>
    /// 경험치 exp의 레벨을 반환한다.
    /// </summary>
    /// <param name="exp"></param>
    /// <returns></returns>
    public static int GetLv(JSONClass expTable, int exp)
    {
        // Expects keys "0" to Count-1 holding rising thresholds and returns how many thresholds
        // exp has reached. With {"0":100,"1":300,"2":600}, exp 250 gives 1 and exp 700 gives 3,
        // the Count.
        int iEnd = expTable.Count;
        for (int i = 0; i < iEnd; ++i)
        {
            if (exp < expTable[i.ToString()].AsInt)
            {
                return i;
            }
        }
        return iEnd;
    }
    /// <summary>
    /// 레벨 lv에 도달하기 위한 경험치를 반환한다.
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public static int GetExp(JSONClass expTable, int lv)
    {
        // Reads keys in order, parses them as levels and returns the value under the largest key
        // not above lv, fetched by position. With keys "1","10","20", lv 15 gives the value at
        // "10", lv 0 gives 0 and lv 25 gives the value at "20".
        int iEnd = expTable.Count;
        for (int i = 0; i < iEnd; ++i)
        {
            if (lv < int.Parse(expTable.GetKey(i)))
            {
                return (i == 0) ? 0 : expTable[i - 1].AsInt;
            }
        }
        return expTable[iEnd - 1].AsInt;
    }
    /// <summary>
    /// 레벨 lv에 도달하기 위한 경험치 노드를 반환한다.
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public static JSONNode GetExpNode(JSONClass expTable, int lv)
    {
        // Same search as GetExp, but it returns the node itself, or null when lv is below the
        // first key.
        int iEnd = expTable.Count;
        for (int i = 0; i < iEnd; ++i)
        {
            if (lv < int.Parse(expTable.GetKey(i)))
            {
                return (i == 0) ? null : expTable[i - 1];
            }
        }
        return expTable[iEnd - 1];
    }
    /// <summary>
    /// 경험치 exp의 현재 레벨 시작점부터의 여분을 계산하여 반환한다.
    /// </summary>
    /// <param name="exp"></param>
    /// <returns></returns>
    public static int GetRemainderExp(JSONClass expTable, int exp)
    {
        // Subtracts the threshold of the level below. With {"0":100,"1":300,"2":600}, exp 250 is
        // level 1 and leaves 250 - 100 = 150; at level 0 the result is 0.
        int iCeilLv = CDTables.GetLv(expTable, exp);
        return iCeilLv == 0 ? 0 : exp - expTable[(iCeilLv - 1).ToString()].AsInt;
    }
    /// <summary>
    /// 경험치 exp의 레벨을 구하고 
    /// 해당 레벨의 달성비율을 계산한다.
    /// </summary>
    /// <param name="exp"></param>
    /// <returns></returns>
    public static float GetRemainderRatio(JSONClass expTable, int exp)
    {
        // Progress toward the next threshold. With {"0":100,"1":300,"2":600}, exp 50 gives 50 /
        // 100 = 0.5, exp 250 gives (250 - 100) / (300 - 100) = 0.75, and exp of 600 or more gives
        // 1.
        int iCeilLv = CDTables.GetLv(expTable, exp);
        if (iCeilLv == 0)
        {
            return (float)exp / expTable[iCeilLv.ToString()].AsFloat;
        }
        else if (iCeilLv == expTable.Count)
        {
            return 1f;
        }
        float prevSec = expTable[(iCeilLv - 1).ToString()].AsFloat;
        return (exp - prevSec) / (expTable[iCeilLv.ToString()].AsFloat - prevSec);
    }

    /// <summary>
    /// where JSON의 모든 항목에 대해 des JSON의 값이 허용 목록에 들어있으면 true
    /// </summary>
    /// <param name="des"></param>
    /// <param name="where"></param>
    /// <returns></returns>
    public bool WhereIs(JSONClass des, JSONClass where)
    {
        // Each key of where lists allowed values. des passes only if its string value under every
        // such key equals one of them; for example, where {"grade":["A","B"]} accepts a des grade
        // of "B". An empty where returns true.
        foreach (var item in where.Dict)
        {
            bool bIsIn = false;
            string villainStr = des[item.Key].Value;
            foreach (JSONNode node in item.Value.Childs)
            {
                if (villainStr == node.Value)
                {
                    bIsIn = true;
                    break;
                }
            }
            if (bIsIn == false) return false;
        }
        return true;
    }
}
