using UnityEngine;
using System.Collections.Generic;
using DMSimpleJSON;

public class che : MonoBehaviour
{
    public UISlider gameSpeedSlider;

    //! 초기화.
    void Start()
    {
        this.gameSpeedSlider.value = (gameMgr.instance.gameSpeed - 1f) / 4f;
    }
    public void relicLevelup()
    {
        string key = "/DB/relicInfo/relicArray".Substring(4);
        string key2 = "/DB/tables/user/relic".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);
        JSONNode jsonNode2 = CDTables.instance.GetData(key2);
        JSONArray asArray = jsonNode.AsArray;
        JSONClass jSONClass = jsonNode2 as JSONClass;

        for (int i = 0; i < asArray.Count; i++)
        {
            string index = jSONClass.GetKey(i);

            if (jSONClass[index] != null)
            {
                int num = int.Parse(index);
                jSONClass[index]["lv"] = asArray[num]["maxLevel"].Value;
            }
        }

        relicManager.instance.relicUpdate();
    }

    public void relicInit()
    {
        string key = "/DB/tables/user/relic".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);
        JSONClass jSONClass = jsonNode as JSONClass;

        List<string> keyList = new List<string>();

        int count = jSONClass.Count;
        for (int j = 0; j < count; j++)
        {
            string key2 = jSONClass.GetKey(j);
            keyList.Add(key2);
        }

        for (int k = 0; k < count; k++)
        {
            jSONClass.Remove(keyList[k]);
        }

        relicManager.instance.relicUpdate();
    }

    public void relicCreate()
    {
        string key = "/DB/relicInfo/relicArray".Substring(4);
        string key2 = "/DB/tables/user/relic".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);
        JSONNode jsonNode2 = CDTables.instance.GetData(key2);
        GameObject relicPanelObj = GameObject.Find("/root/UI Root/uiCamera/main/ui/relicPanel/relicScorll/relicDummy");
        GameObject relicScorllObj = GameObject.Find("/root/UI Root/uiCamera/main/ui/relicPanel/relicScorll");
        JSONArray asArray = jsonNode.AsArray;
        JSONClass jSONClass = jsonNode2 as JSONClass;
        Transform parent = relicScorllObj.transform;

        for (int i = 0; i < asArray.Count; i++)
        {
            bool createNew = gameMgr.instance.relicRandom(asArray, jSONClass, true);
            if (createNew)
            {
                string relicIndex = gameMgr.instance.getRelicIndex();
                GameObject gameObject = Instantiate(relicPanelObj, relicPanelObj.transform.localPosition, Quaternion.Euler(Vector3.zero)) as GameObject;
                Vector3 a = new Vector3(0f, -120f * jSONClass.Count, 0f);
                gameObject.transform.name = relicIndex;
                gameObject.transform.parent = parent;
                gameObject.transform.localPosition = relicPanelObj.transform.localPosition + a;
                gameObject.transform.localScale = relicPanelObj.transform.localScale;
                gameObject.gameObject.SetActive(true);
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
        gameMgr.instance.gameSpeed = 4f * this.gameSpeedSlider.value + 1f;
    }

    public void fellowLevelup()
    {
        string key = "/DB/tables/user/fellowInfo/fellowList".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);
        JSONArray jSONArray = jsonNode as JSONArray;

        for (int i = 0; i < jSONArray.Count; i++)
        {
            jSONArray[i]["level"].AsInt = 49;
        }
    }

    public void fellowUpgradeUp()
    {
        string key = "/DB/tables/user/fellowInfo/fellowList".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);
        JSONArray jSONArray = jsonNode as JSONArray;

        for (int i = 0; i < jSONArray.Count; i++)
        {
            jSONArray[i]["upgradeValue"].AsInt = 30;
        }
    }

    public void fellowAllcombat()
    {
        string key = "/DB/tables/user/fellowInfo/fellowList".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);
        JSONArray jSONArray = jsonNode as JSONArray;

        for (int i = 0; i < jSONArray.Count; i++)
        {
            jSONArray[i]["combat"].AsInt = 1;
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

        CDTables.rootJson["tables"]["user"]["history"]["eventPay"].AsInt = 0;
        CDTables.rootJson["tables"]["user"]["history"]["highMapae"].AsInt = 0;
        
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
        GameObject gameObject = GameObject.Find("chePopup/fellowTextInput/Input/Label");

        if (gameObject)
        {
            UILabel labelSprite = gameObject.GetComponent<UILabel>();
            gameMgr.instance.addTakeFellow(labelSprite.text);
        }
    }

    public void expSeting()
    {
        GameObject gameObject = GameObject.Find("chePopup/ExpTextInput/Input/Label");
        if (gameObject)
        {
            UILabel labelSprite = gameObject.GetComponent<UILabel>();
            long exp = long.Parse(labelSprite.text);
            CDTables.rootJson["tables"]["user"]["player"]["exp"].AsLong = exp;

            gameMgr.instance.userLevelUpdate();
        }
    }

    public void moveStage()
    {
        GameObject gameObject = GameObject.Find("chePopup/textInput/Input/Label");

        if (gameObject)
        {
            UILabel labelSprite = gameObject.GetComponent<UILabel>();
            int stage = int.Parse(labelSprite.text);
            stage -= 2;

            if (stage < 0)
            {
                stage = 0;
            }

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
        string key = string.Empty;
        switch (index)
        {
            case 1:
                key = "animalDungeon";
                break;

            case 2:
                key = "religiousBodyDungeon";
                break;

            case 3:
                key = "indieDungeon";
                break;
        }

        int num = 0;

        string key2 = ("/DB/tables/user/cartoonNormalDungeon/" + key).Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key2);

        string key3 = ("/DB/packageDungeon" + index).Substring(4);
        JSONNode jsonNode2 = CDTables.instance.GetData(key3);
        int c = jsonNode["currentPage"].AsInt;

        num = jsonNode2["stageDataArray"].Count;

        jsonNode["currentPage"].AsInt = c += 10;
        if (num - 1 <= c)
        {
            jsonNode["currentPage"].AsInt = num - 1;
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
        gameMgr.instance.autoGameStart(true, 86400);
    }

    public void playPoolHpDownBtn()
    {
        for (int i = 0; i < gameMgr.instance.playerPool.Count; i++)
        {
            characterCtrl component = gameMgr.instance.playerPool[i].GetComponent<characterCtrl>();
            component._hp = new numUnitAlphabet("100");
        }
    }

    public void monsterPoolHpDownBtn()
    {
        for (int j = 0; j < gameMgr.instance.monsterPool.Count; j++)
        {
            characterCtrl component2 = gameMgr.instance.monsterPool[j].GetComponent<characterCtrl>();
            component2._hp = new numUnitAlphabet("100");
        }
    }

    public void nextEvent()
    {
        string key = "/DB/tables/user/eventInfo".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);
        eventMgr instance = eventMgr.instance;
        instance.currentEventStep = instance.currentEventStep + 1;
        if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2)
        {
            eventMgr instance2 = eventMgr.instance;
            instance2.currentEventStep = instance2.currentEventStep + 1;
        }
        jsonNode["eventStep"].AsInt = (int)eventMgr.instance.currentEventStep;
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
        eventMgr.instance.eventStep1Day++;
        if (eventMgr.instance.eventStep1Day > 7)
        {
            eventMgr.instance.eventStep1Day = 1;
        }

        string key = "/DB/tables/user/eventInfo/eventStep1".Substring(4);
        JSONNode jsonNode = CDTables.instance.GetData(key);

        int num = jsonNode["eventStartDaySec"].AsInt;

        jsonNode["eventStartDaySec"].AsInt -= 86400;

        int num2 = 0;
        int lOCAL_SECOND = gameMgr.instance.LOCAL_SECOND;
        num2 = lOCAL_SECOND - num;
        if (num2 < 0)
        {
            num2 = 0;
        }
        int num3 = 86400;
        int num4 = num2 / num3;

        if (num4 > 6)
        {
            jsonNode["eventStartDaySec"].AsInt = 0;
        }
    }
}
