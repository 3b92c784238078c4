using UnityEngine;
using System.Collections.Generic;
using DMSimpleJSON;

/// <summary>
/// Button and slider handlers that write straight into the CDTables user data, then ask the
/// managers to refresh whatever depends on it. Every key is written with a leading "/DB/" that
/// Substring(4) strips, so "/DB/tables/user/relic" is looked up as "tables/user/relic".
/// </summary>
public class che : MonoBehaviour
{
    public UISlider gameSpeedSlider;

    //! 초기화.
    void Start()
    {
        // Inverse of gameSpeedSlider1: speeds 1..5 map to slider values 0..1, so a speed of 3
        // shows as 0.5.
        this.gameSpeedSlider.value = (gameMgr.instance.gameSpeed - 1f) / 4f;
    }
    public void relicLevelup()
    {
        string key = "/DB/relicInfo/relicArray".Substring(4);
        string userRelicKey = "/DB/tables/user/relic".Substring(4);
        JSONNode relicInfoData = CDTables.instance.GetData(key);
        JSONNode relicData = CDTables.instance.GetData(userRelicKey);
        JSONArray relicInfoArray = relicInfoData.AsArray;
        JSONClass relicClass = relicData as JSONClass;

        for (int i = 0; i < relicInfoArray.Count; i++)
        {
            string index = relicClass.GetKey(i);

            if (relicClass[index] != null)
            {
                // Each user relic key is parsed as an index into relicArray. int.Parse throws on a
                // key that is not numeric.
                int relicID = int.Parse(index);
                relicClass[index]["lv"] = relicInfoArray[relicID]["maxLevel"].Value;
            }
        }

        relicManager.instance.relicUpdate();
    }

    public void relicInit()
    {
        string key = "/DB/tables/user/relic".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);
        JSONClass relicClass = jsonNode as JSONClass;

        List<string> keyList = new List<string>();

        // Every key is copied out before anything is removed, because Remove shifts the positions
        // that GetKey reads. Count is captured once so the second loop runs over the original
        // entries.
        int count = relicClass.Count;
        for (int j = 0; j < count; j++)
        {
            keyList.Add(relicClass.GetKey(j));
        }

        for (int k = 0; k < count; k++)
        {
            relicClass.Remove(keyList[k]);
        }

        relicManager.instance.relicUpdate();
    }

    public void relicCreate()
    {
        string key = "/DB/relicInfo/relicArray".Substring(4);
        string userRelicKey = "/DB/tables/user/relic".Substring(4);
        JSONNode relicInfoData = CDTables.instance.GetData(key);
        JSONNode relicData = CDTables.instance.GetData(userRelicKey);
        GameObject relicPanelObj = GameObject.Find("/root/UI Root/uiCamera/main/ui/relicPanel/relicScorll/relicDummy");
        GameObject relicScorllObj = GameObject.Find("/root/UI Root/uiCamera/main/ui/relicPanel/relicScorll");
        JSONArray relicInfoArray = relicInfoData.AsArray;
        JSONClass relicClass = relicData as JSONClass;
        Transform parent = relicScorllObj.transform;

        for (int i = 0; i < relicInfoArray.Count; i++)
        {
            bool createNew = gameMgr.instance.relicRandom(relicInfoArray, relicClass, true);
            if (createNew)
            {
                string relicIndex = gameMgr.instance.getRelicIndex();
                GameObject relicObj = Instantiate(relicPanelObj, relicPanelObj.transform.localPosition, Quaternion.Euler(Vector3.zero));
                // The offset grows with the entry count at this moment: with 3 entries the copy
                // sits 360 units below the template.
                Vector3 offset = new Vector3(0f, -120f * relicClass.Count, 0f);
                relicObj.transform.name = relicIndex;
                relicObj.transform.parent = parent;
                relicObj.transform.localPosition = relicPanelObj.transform.localPosition + offset;
                relicObj.transform.localScale = relicPanelObj.transform.localScale;
                // Forces the copy visible whatever the template's own active state is.
                relicObj.SetActive(true);
            }
        }

        relicManager.instance.relicUpdate();
    }


    public void statInfoup()
    {
        string key = "/DB/tables/user/stateInfo".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);

        jsonNode["stateStr"].Value = "69";
        jsonNode["stateCon"].Value = "69";
        jsonNode["stateAgi"].Value = "69";
        jsonNode["stateInt"].Value = "69";
        jsonNode["stateCha"].Value = "69";

        jsonNode["skillFire"].Value = "69";
        jsonNode["skillIce"].Value = "69";
        jsonNode["skillPoison"].Value = "69";
        jsonNode["skillStun"].Value = "69";
    }

    public void gameSpeedSlider1()
    {
        // Maps the slider range 0..1 onto speeds 1..5; a value of 0.25 gives speed 2.
        gameMgr.instance.gameSpeed = 4f * this.gameSpeedSlider.value + 1f;
    }

    public void fellowLevelup()
    {
        string key = "/DB/tables/user/fellowInfo/fellowList".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);
        JSONArray fellowList = jsonNode as JSONArray;

        for (int i = 0; i < fellowList.Count; i++)
        {
            fellowList[i]["level"].AsInt = 49;
        }
    }

    public void fellowUpgradeUp()
    {
        string key = "/DB/tables/user/fellowInfo/fellowList".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);
        JSONArray fellowList = jsonNode as JSONArray;

        for (int i = 0; i < fellowList.Count; i++)
        {
            fellowList[i]["upgradeValue"].AsInt = 30;
        }
    }

    public void fellowAllcombat()
    {
        string key = "/DB/tables/user/fellowInfo/fellowList".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);
        JSONArray fellowList = jsonNode as JSONArray;

        for (int i = 0; i < fellowList.Count; i++)
        {
            fellowList[i]["combat"].AsInt = 1;
        }
    }

    public void equipup()
    {
        string key = "/DB/tables/user/player".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);

        jsonNode["weaponLv"].AsInt = 89;
        jsonNode["armorLv"].AsInt = 89;
    }

    public void pointup()
    {
        string key = "/DB/tables/user/player/currentStatPoint".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);
        // Reads the current points, adds 1000 and writes them back as a string through SetData.
        int p = jsonNode.AsInt;
        p += 1000;
        CDTables.instance.SetData(key, p.ToString());
    }

    public void paytotalZero()
    {
        string key = "/DB/tables/user".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);

        jsonNode["gold"].Value = "0";
        jsonNode["cash"].AsInt = 0;
        jsonNode["mapae"].AsLong = 0;

        jsonNode["mileage"].AsLong = 0;

        jsonNode["soulStone"].AsInt = 0;
        jsonNode["jungsu"].AsInt = 0;


        jsonNode["jungsu"].AsInt = 0;

        // These history fields sit under the same user node, reached from rootJson.
        CDTables.rootJson["tables"]["user"]["history"]["eventPay"].AsInt = 0;
        CDTables.rootJson["tables"]["user"]["history"]["highMapae"].AsInt = 0;
        
        // The refresh calls come after every write so the displays show the zeroed values.
        gameMgr.instance.userMapaeUpdate();
        gameMgr.instance.userHighMapaeUpdate();
        gameMgr.instance.userCashUpdate();
        gameMgr.instance.userGoldUpdate();
        gameMgr.instance.userEventPayUpdate();
    }

    public void paytotalUp()
    {
        goldup();
        cashup();
        mapaeup();

        mileageup();

        jungsuup();
        stoneup();

        eventpayup();
    }

    public void isChi()
    {
        gameMgr.instance.isChe = !gameMgr.instance.isChe;
    }

    public void goldup()
    {
        // Gold is passed as a 35-digit decimal string with 0L as the numeric amount. That value is
        // far beyond what a long can hold (about 9.2e18).
        gameMgr.instance.payRise(globalGameData.payType.gold, 0L, "10000000000000000000000000000000000", false, 3);
    }

    public void cashup()
    {
        gameMgr.instance.payRise(globalGameData.payType.cash, 999999L, string.Empty, false, 3);
    }

    public void mapaeup()
    {
        gameMgr.instance.payRise(globalGameData.payType.mapae, 999999999L, string.Empty, false, 3);
        gameMgr.instance.payRise(globalGameData.payType.mapae, 999999999L, string.Empty, false, 3);
        gameMgr.instance.payRise(globalGameData.payType.mapae, 999999999L, string.Empty, false, 3);
        gameMgr.instance.payRise(globalGameData.payType.mapae, 999999999L, string.Empty, false, 3);
        gameMgr.instance.payRise(globalGameData.payType.mapae, 999999999L, string.Empty, false, 3);
        gameMgr.instance.payRise(globalGameData.payType.mapae, 999999999L, string.Empty, false, 3);
        gameMgr.instance.payRise(globalGameData.payType.mapae, 999999999L, string.Empty, false, 3);
        gameMgr.instance.payRise(globalGameData.payType.mapae, 999999999L, string.Empty, false, 3);
        gameMgr.instance.payRise(globalGameData.payType.mapae, 999999999L, string.Empty, false, 3);
        gameMgr.instance.payRise(globalGameData.payType.highMapae, 999999999L, string.Empty, false, 3);
        gameMgr.instance.payRise(globalGameData.payType.highMapae, 999999999L, string.Empty, false, 3);
    }

    public void mileageup()
    {
        gameMgr.instance.payRise(globalGameData.payType.mileage, 999999L, string.Empty, false, 3);
    }

    public void jungsuup()
    {
        gameMgr.instance.payRise(globalGameData.payType.jungsu, 999999L, string.Empty, false, 3);
    }

    public void stoneup()
    {
        gameMgr.instance.payRise(globalGameData.payType.soulStone, 999999L, string.Empty, false, 3);
    }

    public void eventpayup()
    {
        gameMgr.instance.payRise(globalGameData.payType.eventType, 999999L, string.Empty, false, 3);
    }

    public void cfBoostUp()
    {
        gameMgr.instance.payRise(globalGameData.payType.cfBoost, 10L, string.Empty, false, 3);
    }

    public void speedGameResetStartChe()
    {
        gameMgr.instance.speedGameResetStart();
    }

    public void init24Btn()
    {
        gameMgr.instance.dayInit(true);
    }

    public void gameSpeedIap()
    {
        gameMgr.instance.iapSpeedGameStart(0);
    }

    public void fellowAddSeting()
    {
        GameObject labelObj = GameObject.Find("chePopup/fellowTextInput/Input/Label");

        // If the input label is not in the scene, nothing happens.
        if (labelObj)
        {
            UILabel label = labelObj.GetComponent<UILabel>();
            gameMgr.instance.addTakeFellow(label.text);
        }
    }

    public void expSeting()
    {
        GameObject labelObj = GameObject.Find("chePopup/ExpTextInput/Input/Label");
        if (labelObj)
        {
            UILabel label = labelObj.GetComponent<UILabel>();
            // long.Parse throws on empty or non-numeric text. The level is refreshed after the exp
            // write so it is derived from the new value.
            long exp = long.Parse(label.text);
            CDTables.rootJson["tables"]["user"]["player"]["exp"].AsLong = exp;

            gameMgr.instance.userLevelUpdate();
        }
    }

    public void moveStage()
    {
        GameObject labelObj = GameObject.Find("chePopup/textInput/Input/Label");

        if (labelObj)
        {
            UILabel label = labelObj.GetComponent<UILabel>();
            // int.Parse throws on empty or non-numeric input. The number is lowered by 2 and
            // floored at 0, so inputs of 0, 1 and 2 all land on stage 0.
            int stage = int.Parse(label.text);
            stage -= 2;

            if (stage < 0)
            {
                stage = 0;
            }

            // The flat stage number is split into mission and stage. If maxStageCount were 10, an
            // input of 25 becomes 23, giving mission 2, stage 3.
            gameMgr.instance.currentMission = stage / globalGameData.maxStageCount;
            gameMgr.instance.currentStage = stage % globalGameData.maxStageCount;

            gameMgr.instance.nextStageClear();
        }
    }

    public void dungeonStagePlusPAk1()
    {
        dungeonStagePlus(1);
    }

    public void dungeonStagePlusPAk2()
    {
        dungeonStagePlus(2);
    }

    public void dungeonStagePlusPAk3()
    {
        dungeonStagePlus(3);
    }

    private void dungeonStagePlus(int index)
    {
        string dungeonName = string.Empty;
        // An index other than 1..3 leaves dungeonName empty, so the lookup goes to the
        // cartoonNormalDungeon node itself.
        switch (index)
        {
            case 1:
                dungeonName = "animalDungeon";
                break;

            case 2:
                dungeonName = "religiousBodyDungeon";
                break;

            case 3:
                dungeonName = "indieDungeon";
                break;
        }

        int stageCount = 0;

        string dungeonKey = ("/DB/tables/user/cartoonNormalDungeon/" + dungeonName).Substring(4);
        JSONNode dungeonData = CDTables.instance.GetData(dungeonKey);

        // The package key is built by appending the index, e.g. "tables/packageDungeon" followed
        // by 2.
        string packageKey = ("/DB/packageDungeon" + index).Substring(4);
        JSONNode packageData = CDTables.instance.GetData(packageKey);
        int page = dungeonData["currentPage"].AsInt;

        stageCount = packageData["stageDataArray"].Count;

        // The page advances by 10 and is capped at the last stage. With 25 stages, page 12 becomes
        // 22, while page 20 becomes 30 and is pulled back to 24.
        dungeonData["currentPage"].AsInt = page += 10;
        if (stageCount - 1 <= page)
        {
            dungeonData["currentPage"].AsInt = stageCount - 1;
        }
    }

    public void setCheatPause()
    {
        gameMgr.instance.isGamePause = !gameMgr.instance.isGamePause;

        if (gameMgr.instance.isGamePause)
        {
            gameMgr.instance.systemMessage("일시정지 시작", 3);
        }
        else
        {
            gameMgr.instance.systemMessage("일시정지 끝", 3);
        }
    }

    public void autoGameSecInit()
    {
        gameMgr.instance.autoGameStart(false, 0);
    }

    public void autoGameSec24()
    {
        gameMgr.instance.autoGameStart(true, globalGameData.dayTime24Hour);
    }

    public void playPoolHpDownBtn()
    {
        for (int i = 0; i < gameMgr.instance.playerPool.Count; i++)
        {
            characterCtrl ctrl = gameMgr.instance.playerPool[i].GetComponent<characterCtrl>();
            // Every pooled character is set to 100 HP, whatever its current HP is.
            ctrl._hp = new numUnitAlphabet("100");
        }
    }

    public void monsterPoolHpDownBtn()
    {
        for (int j = 0; j < gameMgr.instance.monsterPool.Count; j++)
        {
            characterCtrl ctrl = gameMgr.instance.monsterPool[j].GetComponent<characterCtrl>();
            ctrl._hp = new numUnitAlphabet("100");
        }
    }

    public void nextEvent()
    {
        string key = "/DB/tables/user/eventInfo".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);
        // eventStep2 is always skipped by advancing a second time when it is reached.
        eventMgr.instance.currentEventStep++;
        if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2)
        {
            eventMgr.instance.currentEventStep++;
        }
        jsonNode["eventStep"].AsInt = (int)eventMgr.instance.currentEventStep;
        // At eventStep5 or beyond, the step wraps to eventStep1 and the stored step is rewritten.
        // All start/end flags, counters and timestamps of steps 0..3 are cleared, so the cycle
        // restarts from a blank state.
        if (eventMgr.instance.currentEventStep >= eventMgr.EEVENTSTEP.eventStep5)
        {
            eventMgr.instance.currentEventStep = eventMgr.EEVENTSTEP.eventStep1;

            jsonNode["eventStep"].AsInt = (int)eventMgr.instance.currentEventStep;

            jsonNode["eventStep0"]["start"].AsBool = false;
            jsonNode["eventStep0"]["end"].AsBool = false;

            jsonNode["eventStep1"]["start"].AsBool = false;
            jsonNode["eventStep1"]["end"].AsBool = false;
            jsonNode["eventStep1"]["eventStartDaySec"].AsInt = 0;
            jsonNode["eventStep1"]["day4reward"].AsBool = false;
            jsonNode["eventStep1"]["day6reward"].AsBool = false;

            jsonNode["eventStep2"]["start"].AsBool = false;
            jsonNode["eventStep2"]["end"].AsBool = false;
            jsonNode["eventStep2"]["dayCount1"].AsInt = 0;
            jsonNode["eventStep2"]["dayCount2"].AsInt = 0;
            jsonNode["eventStep2"]["dayCount3"].AsInt = 0;

            jsonNode["eventStep2"]["eventEndDay1Sec"].AsInt = 0;
            jsonNode["eventStep2"]["eventEndDay2Sec"].AsInt = 0;
            jsonNode["eventStep2"]["eventEndDay3Sec"].AsInt = 0;

            jsonNode["eventStep3"]["start"].AsBool = false;
            jsonNode["eventStep3"]["end"].AsBool = false;
            jsonNode["eventStep3"]["eventEndDaySec"].AsInt = 0;
            jsonNode["eventStep3"]["cash"].AsInt = 0;
            jsonNode["eventStep3"]["mileage"].AsInt = 0;
            jsonNode["eventStep3"]["cashState"].AsInt = 0;
            jsonNode["eventStep3"]["mileageState"].AsInt = 0;

            gameMgr.instance.systemMessage("이벤트 초기화.", 5);
        }
    }

    public void coolTimeInit()
    {
        string key = "/DB/tables/user/player".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);

        // Cooldown end times are cleared in the data first, then each skill button is refreshed
        // with 0.
        jsonNode["skillFireEndCollTime"].AsInt = 0;
        jsonNode["skillIceEndCollTime"].AsInt = 0;
        jsonNode["skillPoisonEndCollTime"].AsInt = 0;
        jsonNode["skillStunEndCollTime"].AsInt = 0;
        jsonNode["skillSummonEndCollTime"].AsInt = 0;
        jsonNode["skillGargoyleEndCollTime"].AsInt = 0;

        gameMgr.instance.skillBtnUpdate("skillFire", 0);
        gameMgr.instance.skillBtnUpdate("skillIce", 0);
        gameMgr.instance.skillBtnUpdate("skillPoison", 0);
        gameMgr.instance.skillBtnUpdate("skillStun", 0);
        gameMgr.instance.skillBtnUpdate("skillSummon", 0);
        gameMgr.instance.skillBtnUpdate("skillGargoyle", 0);
    }

    public void eventDayNext()
    {
        // The day counter cycles 1..7; an eighth day wraps to 1.
        eventMgr.instance.eventStep1Day++;
        if (eventMgr.instance.eventStep1Day > 7)
        {
            eventMgr.instance.eventStep1Day = 1;
        }

        string key = "/DB/tables/user/eventInfo/eventStep1".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);

        // The start time is read before it is moved back a day, so elapsedSec below uses the old
        // start, not the shifted one.
        int startDaySec = jsonNode["eventStartDaySec"].AsInt;

        jsonNode["eventStartDaySec"].AsInt -= globalGameData.dayTime24Hour;

        int elapsedSec = 0;
        elapsedSec = gameMgr.instance.LOCAL_SECOND - startDaySec;
        // A start time in the future is treated as zero elapsed time, not a negative day count.
        if (elapsedSec < 0)
        {
            elapsedSec = 0;
        }
        int elapsedDays = elapsedSec / globalGameData.dayTime24Hour;

        // Once 7 or more whole days have passed, e.g. elapsedSec of 7 * dayTime24Hour, the stored
        // start is reset to 0.
        if (elapsedDays > 6)
        {
            jsonNode["eventStartDaySec"].AsInt = 0;
        }
    }
}
