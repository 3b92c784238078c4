using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DMSimpleJSON;

/// <summary>
/// Scene manager for stage flow, currencies, fellows, relics, dungeons, events and purchases. State
/// lives in CDTables.rootJson["tables"]["user"]. UI is written to both the "UI Root" and "UI
/// Root_width" trees.
/// </summary>
public class gameMgr : MonoBehaviour {

	/// <summary>
	/// Values 1..5 equal getDungeonIndex results, which setSaintBuff casts directly; none matches
	/// its -1.
	/// </summary>
	public enum ESAINTBUFF : int
	{
		none = -1,
		animal = 1, //동물보호
		religiousBody = 2, //불심의몸
		indie = 3, //고난의인도
		drifting = 4, //곤핀의부유
		hsiYuChi = 5, //서유기
	}

	/// <summary>
	/// Set in Awake and null before it; eventMgr.Update checks this before reading the clock.
	/// </summary>
	public static gameMgr instance;

	//풀
	public List<GameObject> playerPool = new List<GameObject>();
	public List<GameObject> monsterPool = new List<GameObject>();
	public List<GameObject> playerSkillColliderPool = new List<GameObject>();

	//씬 오브젝트
	public GameObject doorObj;
	public GameObject nextStageBlackBg;
	public GameObject specialSkillBg;
	public GameObject skillSilinceLock;
	public GameObject skillSilinceLock_width;
	public UILabel buffLabel;
	public GameObject formerBtnLock;
	public GameObject dungeonPanelLock;
	public GameObject warPanelLock;
	public GameObject dungeonExitLock1;
	public GameObject dungeonExitLock2;

	//캐릭터
	public playerCtrl playerCharacterObj;
	public characterCtrl playerPotalObj;
	public characterCtrl enemyPotalObj;

	//스테이지
	public int currentMission;
	public int currentStage;
	public int bestStage;

	//상태
	public float gameSpeed = 1.0f;
	public bool isGamePause;
	public bool isStageClear;
	public bool isGameOver;
	public bool isDungeon;
	public bool isSkillStart;
	public bool isChe;
	public bool isAutoGame;
	public bool _autoSkillOn;
	public bool isSpeechOn = true;
	public bool isDamageEffectOn = true;
	public bool saveBtnLock;
	public bool resolutionelusPortrait;
	public int relicSortState;
	public int gameCfBuf = 1;
	public float gargoyleDamagePer = 1.0f;
	public int achievementTotalTouchCount;
	public JSONArray devnoteArray;

	//시간
	int _localTimeBase;
	float _localTimeStart;

	//메시지, 잠금
	GameObject _systemMessageObj;
	GameObject _takeMessageObj;
	GameObject _menuLock;
	GameObject _menuLock_width;
	Coroutine _systemMessageCo;
	Coroutine _takeMessageCo;

	//스테이지 젠, 동료
	JSONArray _zenEnemyGroup;
	JSONArray _zenArrayEnemy;
	int _zenPage;
	int _fellowCount;
	int _fellowDieCount;

	//자동 진행, 속도
	Coroutine _autoGameCo;
	Coroutine _speedGameCo;

	//유물
	string _relicIndex = string.Empty;

	public int LOCAL_SECOND {
		get {
			// realtimeSinceStartup ignores Time.timeScale, so pauseUnity does not stop this clock.
			return _localTimeBase + (int)(Time.realtimeSinceStartup - _localTimeStart);
		}
	}

	void Awake() {
		instance = this;

		// Absolute paths. Find only returns active objects, so these lookups run before anything
		// is hidden below.
		doorObj = GameObject.Find("/root/game Root/doorObj");
		nextStageBlackBg = GameObject.Find("/root/UI Root/uiCamera/main/nextStageBlackBg");
		specialSkillBg = GameObject.Find("/root/game Root/specialSkillBg");
		skillSilinceLock = GameObject.Find("/root/UI Root/uiCamera/main/ui/skillBtn/silinceLock");
		skillSilinceLock_width = GameObject.Find("/root/UI Root_width/uiCamera/main/ui/skillBtn/silinceLock");
		buffLabel = GameObject.Find("/root/UI Root/uiCamera/main/topUi/buffLabel").GetComponent<UILabel>();
		formerBtnLock = GameObject.Find("/root/UI Root/uiCamera/main/ui/heroPanel/formerBtn/lock");
		dungeonPanelLock = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/lock");
		warPanelLock = GameObject.Find("/root/UI Root/uiCamera/main/ui/warPanel/lock");
		dungeonExitLock1 = GameObject.Find("/root/UI Root/uiCamera/main/topUi/dungeonExitBtn/lock");
		dungeonExitLock2 = GameObject.Find("/root/UI Root_width/uiCamera/main/topUi/dungeonExitBtn/lock");
		_systemMessageObj = GameObject.Find("/root/UI Root/uiCamera/systemMessage");
		_takeMessageObj = GameObject.Find("/root/UI Root/uiCamera/takeMessage");
		_menuLock = GameObject.Find("/root/UI Root/uiCamera/menuLock");
		_menuLock_width = GameObject.Find("/root/UI Root_width/uiCamera/menuLock");
		// References are kept because Find cannot locate these once they are inactive.
		_systemMessageObj.SetActive(false);
		_takeMessageObj.SetActive(false);
		_menuLock.SetActive(false);
		_menuLock_width.SetActive(false);

		// Stored flags are inverted: 0, also the default when the key is absent, means on.
		isSpeechOn = PlayerPrefs.GetInt(globalGameData.speechOnOff) == 0;
		isDamageEffectOn = PlayerPrefs.GetInt(globalGameData.damageOnOff) == 0;
		_autoSkillOn = PlayerPrefs.GetInt(globalGameData.autoSkillOnOff) == 0;
		relicSortState = PlayerPrefs.GetInt(globalGameData.relicSort);

		//서버 시간을 받기 전까지는 기기 시간
		_localTimeBase = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		_localTimeStart = Time.realtimeSinceStartup;
	}

	#region 재화

	//재화 저장 위치
	JSONNode payNode(globalGameData.payType type, out string key) {
		// Returns the node holding the currency and its key. exp is under player, eventType is
		// history["eventPay"], highMapae is under history, cfBoost is "cfBoostCount" on user.
		// Everything else is on user under the enum name.
		JSONNode user = CDTables.rootJson["tables"]["user"];
		key = type.ToString();
		switch(type) {
		case globalGameData.payType.exp:
			return user["player"];
		case globalGameData.payType.cfBoost:
			key = "cfBoostCount";
			break;
		case globalGameData.payType.eventType:
			key = "eventPay";
			return user["history"];
		case globalGameData.payType.highMapae:
			return user["history"];
		}
		return user;
	}

	//결제: 잔액이 부족하면 false, 아니면 차감
	public bool payment(globalGameData.payType type, int value, string bigValue = "", EventDelegate.Callback paySuccess = null) {
		string key;
		JSONNode node = payNode(type, out key);

		// Gold is a big-number string compared with numUnitAlphabet; for gold, value is ignored
		// and bigValue is the price.
		if(type == globalGameData.payType.gold) {
			numUnitAlphabet gold = new numUnitAlphabet(node[key].Value);
			numUnitAlphabet price = new numUnitAlphabet(bigValue);
			if(gold < price) {
				return false;
			}
			node[key] = (gold - price).getNumToString();
		} else {
			long balance = node[key].AsLong;
			// Not enough balance returns false with nothing changed, so balances never go
			// negative.
			if(balance < value) {
				return false;
			}
			node[key].AsLong = balance - value;
		}
		//이벤트 4단계: 쓴 캐시, 마일리지
		if(eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep4 && (type == globalGameData.payType.cash || type == globalGameData.payType.mileage)) {
			// During eventStep4, cash and mileage spending is added under the same key ("cash" or
			// "mileage") that updateEventPopStep3 reads.
			CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep3"][key].AsInt += value;
		}

		// The label refresh and callback happen only after a successful deduction.
		payLabelUpdate(type);
		if(paySuccess != null) {
			paySuccess();
		}
		return true;
	}

	//재화 증가
	public void payRise(globalGameData.payType type, long value, string bigValue = "", bool showMessage = false, int messageTime = 3) {
		// No sign check: a negative value lowers the balance. For gold, value is ignored and
		// bigValue is added.
		string key;
		JSONNode node = payNode(type, out key);
		string riseStr = value.ToString();

		if(type == globalGameData.payType.gold) {
			numUnitAlphabet rise = new numUnitAlphabet(bigValue);
			node[key] = (new numUnitAlphabet(node[key].Value) + rise).getNumToString();
			riseStr = rise.getAlphabetStr();
		} else {
			node[key].AsLong = node[key].AsLong + value;
		}

		payLabelUpdate(type);
		if(showMessage) {
			systemMessage(string.Format("{0} +{1}", stringMgr.instance.getJsonToStringData(type.ToString()), riseStr), messageTime);
		}
	}

	void payLabelUpdate(globalGameData.payType type) {
		// Only these currencies have a top-bar label; others are not refreshed.
		switch(type) {
		case globalGameData.payType.gold:		userGoldUpdate();		break;
		case globalGameData.payType.cash:		userCashUpdate();		break;
		case globalGameData.payType.mapae:		userMapaeUpdate();		break;
		case globalGameData.payType.highMapae:	userHighMapaeUpdate();	break;
		case globalGameData.payType.eventType:	userEventPayUpdate();	break;
		}
	}

	public string getPayIcon(int payType) {
		switch((globalGameData.payType)payType) {
		case globalGameData.payType.gold:		return "21_Gold_icon_00";
		case globalGameData.payType.cash:		return "21_Cash_icon_00";
		case globalGameData.payType.mapae:		return "21_Mapae_icon_00";
		case globalGameData.payType.mileage:	return "21_Mileage_icon_00";
		case globalGameData.payType.soulStone:	return "21_SoulStone_icon_00";
		case globalGameData.payType.jungsu:		return "21_Jungsu_icon_00";
		case globalGameData.payType.exp:		return "21_Exp_icon_00";
		case globalGameData.payType.cfBoost:	return "21_CfBoost_icon_00";
		case globalGameData.payType.eventType:	return "21_EventPay_icon_00";
		case globalGameData.payType.highMapae:	return "21_HighMapae_icon_00";
		}
		return string.Empty;
	}

	//상단 재화 표시
	void setPayLabel(string payName, string text) {
		// Both UI trees get the same text; the labels are looked up on every call.
		gameObjectSetMgr.instance.setGameObjectLabel(GameObject.Find("/root/UI Root/uiCamera/main/topUi/pay/" + payName + "/label").transform, text);
		gameObjectSetMgr.instance.setGameObjectLabel(GameObject.Find("/root/UI Root_width/uiCamera/main/topUi/pay/" + payName + "/label").transform, text);
	}

	public void userCashUpdate() {
		setPayLabel("cash", CDTables.rootJson["tables"]["user"]["cash"].AsInt.ToString());
	}

	public void userGoldUpdate() {
		setPayLabel("gold", new numUnitAlphabet(CDTables.rootJson["tables"]["user"]["gold"].Value).getAlphabetStr());
	}

	public void userMapaeUpdate() {
		setPayLabel("mapae", CDTables.rootJson["tables"]["user"]["mapae"].AsLong.ToString());
	}

	public void userHighMapaeUpdate() {
		setPayLabel("highMapae", CDTables.rootJson["tables"]["user"]["history"]["highMapae"].AsLong.ToString());
	}

	public void userEventPayUpdate() {
		setPayLabel("eventPay", CDTables.rootJson["tables"]["user"]["history"]["eventPay"].AsLong.ToString());
	}

	//획득 재화 떠오르는 텍스트
	public void getUpAni(int payType, string value, Vector3 position) {
		// A null item means the pool is empty and nothing is shown. The item is returned to the
		// pool after the alpha tween's delay plus duration.
		GameObject item = resourceLoadMgr.instance.getgetUpTextItem();
		if(item == null) {
			return;
		}
		item.transform.position = position;

		Transform text = item.transform.FindChild("getUpText");
		gameObjectSetMgr.instance.setGameObjectLabel(text, "+" + value);
		gameObjectSetMgr.instance.setGameObjectSprite(text.FindChild("icon"), getPayIcon(payType));

		TweenAlpha tweenAlpha = text.GetComponent<TweenAlpha>();
		tweenAlpha.ResetToBeginning();
		tweenAlpha.enabled = true;
		TweenPosition tweenPosition = text.GetComponent<TweenPosition>();
		tweenPosition.ResetToBeginning();
		tweenPosition.enabled = true;

		StartCoroutine(getUpAniEnd(item, tweenAlpha.delay + tweenAlpha.duration));
	}

	IEnumerator getUpAniEnd(GameObject item, float endTime) {
		yield return new WaitForSeconds(endTime);
		resourceLoadMgr.instance.setgetUpTextItem(item);
	}

	#endregion

	#region 시간

	//서버 시간 기준으로 시계 재시작
	public void currentTimeReStart() {
		int serverTime = CDTables.rootJson["tables"]["user"]["lastConnectTime"].AsInt;
		// A missing or zero lastConnectTime keeps the current base.
		if(serverTime > 0) {
			_localTimeBase = serverTime;
			_localTimeStart = Time.realtimeSinceStartup;
		}
	}

	//분:초
	public string getStringTime2(int sec) {
		// Negative input shows 00:00. 125 gives "02:05"; minutes are not capped at 59.
		if(sec < 0) {
			sec = 0;
		}
		return string.Format("{0:00}:{1:00}", sec / 60, sec % 60);
	}

	//시:분:초 (영웅상점창의 0:20:00 같은)
	public string getStringTime3(int sec) {
		if(sec < 0) {
			sec = 0;
		}
		// 4500 gives "1:15:00"; hours are not wrapped at 24.
		return string.Format("{0}:{1:00}:{2:00}", sec / 3600, sec % 3600 / 60, sec % 60);
	}

	//일 시:분:초
	public string getStringTime4(int sec) {
		if(sec < 0) {
			sec = 0;
		}
		// Whole days are split off first. If dayTime24Hour is 86400, 90061 shows 1 day and
		// "1:01:01".
		int day = sec / globalGameData.dayTime24Hour;
		string time = getStringTime3(sec % globalGameData.dayTime24Hour);
		if(day > 0) {
			return string.Format("{0}{1} {2}", day, stringMgr.instance.getJsonToStringData("day"), time);
		}
		return time;
	}

	//24시간 초기화
	public void dayInit(bool force) {
		JSONNode user = CDTables.rootJson["tables"]["user"];
		// The day index is shifted nine hours forward. If dayTime24Hour is 86400, days roll over
		// at 15:00 UTC. connectRewardBtn uses the same shift.
		int today = (LOCAL_SECOND + 3600 * 9) / globalGameData.dayTime24Hour;
		// force skips the same-day check. dayInitDay is written first, so a second call on the
		// same day does nothing.
		if(!force && user["history"]["dayInitDay"].AsInt == today) {
			return;
		}
		user["history"]["dayInitDay"].AsInt = today;

		user["dayConnectCoolTime"].AsInt = 0;
		user["dungeon"]["currentEnterCount"].AsInt = 0;
		user["history"]["stoneDefence"]["currentEnterCount"].AsInt = 0;
		user["history"]["freeRelic"].AsInt = 0;
		user["history"]["freeFellowShopRandom"].AsInt = 0;

		JSONNode dungeon = user["cartoonNormalDungeon"];
		for(int i = 0; i < dungeon.Count; i++) {
			dungeon[i]["currentEnterCount"].AsInt = 0;
			dungeon[i]["hardCurrentEnterCount"].AsInt = 0;
		}
		dungeon = user["cartoonSaintDungeon"];
		for(int i = 0; i < dungeon.Count; i++) {
			dungeon[i]["currentEnterCount"].AsInt = 0;
			dungeon[i]["enterInitCount"].AsInt = 0;
			if(dungeon[i]["currentHp"].Value == "0") {
				// Defeated saint dungeons (hp "0") are refilled from the table row at their lv.
				// Substring(4) drops "/DB/" from getSaintTableName's path.
				dungeon[i]["currentHp"] = CDTables.instance.GetData(getSaintTableName(dungeon[i]["name"].Value).Substring(4))[dungeon[i]["lv"].AsInt]["hp"].Value;
			}
		}

		fileMgr.instance.fileSave();
	}

	//핫 타임 체크: 저장 직후 받은 서버 시간으로 시계를 맞추고 날짜가 바뀌었으면 초기화
	public void hotTimeCheck() {
		// The clock must be reset before dayInit so the day index uses server time.
		currentTimeReStart();
		dayInit(false);
	}

	#endregion

	#region 메시지, 팝업

	GameObject loadPopupPrefab(string popupName) {
		GameObject popup = Instantiate(Resources.Load("prefab/" + popupName)) as GameObject;
		// The instance is named after the prefab so GameObject.Find(popupName) finds it later.
		popup.name = popupName;
		return popup;
	}

	IEnumerator messageEnd(GameObject obj, float endTime) {
		yield return new WaitForSeconds(endTime);
		obj.SetActive(false);
	}

	//시스템 메시지
	public void systemMessage(string msg, float time) {
		gameObjectSetMgr.instance.setGameObjectLabel(_systemMessageObj.transform.FindChild("label"), msg);
		_systemMessageObj.SetActive(true);
		// The old hide timer is stopped so a new message gets its full time.
		if(_systemMessageCo != null) {
			StopCoroutine(_systemMessageCo);
		}
		_systemMessageCo = StartCoroutine(messageEnd(_systemMessageObj, time));
	}

	//확인 팝업: 확인을 누르면 onOk 실행
	public void loadNoticePopupPrefab(string msg, EventDelegate.Callback onOk = null) {
		GameObject popup = loadPopupPrefab("noticePopup");
		gameObjectSetMgr.instance.setGameObjectLabel(popup.transform.FindChild("comment"), msg);

		UIButton okBtn = popup.transform.FindChild("okBtn").GetComponent<UIButton>();
		okBtn.onClick.Clear();
		// OK destroys the popup, then runs onOk; close only destroys it.
		okBtn.onClick.Add(new EventDelegate(delegate() {
			Destroy(popup);
			if(onOk != null) {
				onOk();
			}
		}));

		UIButton closeBtn = popup.transform.FindChild("closeBtn").GetComponent<UIButton>();
		closeBtn.onClick.Clear();
		closeBtn.onClick.Add(new EventDelegate(delegate() {
			Destroy(popup);
		}));
	}

	//유물, 동료 획득 메시지
	public void fellowRelicTakeMessage(string relicIcon, string fellowPrefab, int fellowGrade, string msg, float time = 3.0f) {
		Transform relicTr = _takeMessageObj.transform.FindChild("relic");
		Transform fellowTr = _takeMessageObj.transform.FindChild("fellow");
		// An empty icon or prefab hides that part; the grade frame is set only when a fellow is
		// shown.
		relicTr.gameObject.SetActive(relicIcon != string.Empty);
		fellowTr.gameObject.SetActive(fellowPrefab != string.Empty);
		gameObjectSetMgr.instance.setGameObjectSprite(relicTr, relicIcon);
		gameObjectSetMgr.instance.setGameObjectSprite(fellowTr.FindChild("icon"), fellowPrefab);
		if(fellowPrefab != string.Empty) {
			setCharacterGradeFrameImg(fellowGrade, fellowTr.FindChild("bg").GetComponent<UISprite>(), fellowTr.FindChild("edge").GetComponent<UISprite>());
		}
		gameObjectSetMgr.instance.setGameObjectLabel(_takeMessageObj.transform.FindChild("label"), msg);

		_takeMessageObj.SetActive(true);
		if(_takeMessageCo != null) {
			StopCoroutine(_takeMessageCo);
		}
		_takeMessageCo = StartCoroutine(messageEnd(_takeMessageObj, time));
	}

	//수호신 모델
	public void loadBossModelPrefab(string prefab) {
		Transform modelTr = GameObject.Find("raidInfoPopup").transform.FindChild("bossBg/bossModel");
		// A model already parented under the same name is not created twice.
		if(modelTr.FindChild(prefab) != null) {
			return;
		}
		GameObject model = Instantiate(resourceLoadMgr.instance.getPrefab(prefab));
		model.name = prefab;
		model.transform.parent = modelTr;
		model.transform.localPosition = Vector3.zero;
	}

	public GameObject loadRelicInfoPopupPrefab(GameObject obj) {
		GameObject popup = loadPopupPrefab("relicInfoPopup");
		popup.transform.position = obj.transform.position;
		return popup;
	}

	//영웅 사망 횟수 패키지 팝업
	public void loadIapPackagePopupPrefab(int package) {
		// The popup reads its package number from rootJson; the boost flag is cleared for it.
		CDTables.rootJson["iapPackage"].AsInt = package;
		CDTables.rootJson["iapCfbooster"].AsInt = 0;
		loadPopupPrefab("packagePopup");
	}

	//광고 보는 동안 메뉴 잠금
	public void setMenuLock(bool menuLock) {
		_menuLock.SetActive(menuLock);
		_menuLock_width.SetActive(menuLock);
	}

	#endregion

	#region 서버

	//백그라운드 진입 시 접속 시간 기록, 복귀 시(시작 포함, 접속 기록이 있을 때) 서버 시간 요청 (-> currentTimeReStart, noConnectResult)
	void OnApplicationPause(bool pause) {
		// Unity also calls this with false at startup. Going to background saves the clock as
		// lastConnectTime; returning asks for server time only if one was saved.
		if(pause) {
			CDTables.rootJson["tables"]["user"]["lastConnectTime"].AsInt = LOCAL_SECOND;
			fileMgr.instance.fileSave();
		} else if(CDTables.rootJson["tables"]["user"]["lastConnectTime"].AsInt > 0) {
			CDnetworkMgr.instance.requsetGetServerTime(true);
		}
	}

	public void networkError() {
		isGamePause = false;
	}

	//우편, 쿠폰 아이템 지급
	public void getMailComplete(JSONNode item, string message, bool isCoupon) {
		string msg = message;
		JSONClass items = item as JSONClass;
		// Keys that parse as payType names are currencies. Enum.TryParse also accepts numeric
		// strings. "fellow" holds a prefab key, "relic" a relic index, and other keys are ignored.
		for(int i = 0; items != null && i < items.Count; i++) {
			string key = items.GetKey(i);
			globalGameData.payType type;
			if(System.Enum.TryParse(key, out type)) {
				payRise(type, items[key].AsLong, items[key].Value, false, 3);
				msg += string.Format("\n{0} +{1}", stringMgr.instance.getJsonToStringData(key), items[key].Value);
			} else if(key == "fellow") {
				string charName = CDTables.rootJson["baseStateFellowList"]["arrayFellow"][items[key].Value]["charName"].Value;
				addTakeFellow(items[key].Value);
				msg += "\n" + CDTables.rootJson["language"]["arrayTranslation"][charName][globalGameData.getLanguage()].Value + stringMgr.instance.getJsonToStringData("fellowTakeMsg");
			} else if(key == "relic") {
				string relicName = CDTables.rootJson["relicInfo"]["relicArray"][items[key].AsInt]["name"].Value;
				relicAddAndLevelup(items[key].AsInt);
				msg += "\n" + CDTables.rootJson["language"]["arrayTranslation"][relicName][globalGameData.getLanguage()].Value + stringMgr.instance.getJsonToStringData("relicTakeMsg");
			}
		}
		// Saved once after all items are granted.
		fileMgr.instance.fileSave();
		loadNoticePopupPrefab(msg.Trim(), null);
	}

	//접속하지 않은 동안의 보상
	public void noConnectResult() {
		// The offline reward popup needs at least 60 in resultTime.
		if(CDTables.rootJson["tables"]["user"]["resultTime"].AsInt >= 60) {
			loadPopupPrefab("notConnectResultPopup");
		}
	}

	public void gameQuit() {
		Application.Quit();
	}

	#endregion


	void Start() {
		JSONNode user = CDTables.instance.GetData("tables/user");
		currentMission = user["currentMission"].AsInt;
		currentStage = user["currentStage"].AsInt;
		bestStage = user["bestStage"].AsInt;

		// Option 1 means 0.8, 3 means 1.2, anything else 1.0.
		switch(PlayerPrefs.GetInt(globalGameData.cameraSizeOption)) {
		case 1:		cameraSizeChanging(0.8f);	break;
		case 3:		cameraSizeChanging(1.2f);	break;
		default:	cameraSizeChanging(1.0f);	break;
		}

		userGoldUpdate();
		userCashUpdate();
		userMapaeUpdate();
		userHighMapaeUpdate();
		userEventPayUpdate();
		userLevelUpdate();
		userStatPointUpdate();

		// Started by name; only name-started coroutines can be stopped with StopCoroutine(string).
		StartCoroutine("skillCoolTimeCount");
		StartCoroutine("questTimeCount");
		stageInit();
		iapInit();
		dayInit(false);
		// Mail is requested only once the user has an id.
		if(user["id"].Value.Length > 0) {
			CDnetworkMgr.instance.requsetGetMailList();
		}
	}

	//퀘스트: remainTime 이 끝나면 rewardGold 지급, 다시 time 부터
	IEnumerator questTimeCount() {
		// WaitForSeconds uses scaled time, so pauseUnity freezes quests. Quest i must line up with
		// questArray[i] and the UI row named i.
		while(true) {
			yield return new WaitForSeconds(1.0f);
			JSONArray userQuest = CDTables.rootJson["tables"]["user"]["quest"].AsArray;
			JSONArray questArray = CDTables.rootJson["quest"]["questArray"].AsArray;
			for(int i = 0; i < userQuest.Count; i++) {
				if(userQuest[i]["lv"].AsInt <= 0) {
					continue;
				}
				int time = questArray[i]["time"].AsInt;
				int remain = userQuest[i]["remainTime"].AsInt - 1;
				// A countdown reaching 0 pays rewardGold and restarts from the table time. With
				// remain 1 and time 60: pay, then 60.
				if(remain <= 0) {
					payRise(globalGameData.payType.gold, 0, userQuest[i]["rewardGold"].Value, false, 3);
					remain = time;
				}
				userQuest[i]["remainTime"].AsInt = remain;

				Transform quest = uiMainFind("ui/questPanel/questScroll/" + i)[0];
				gameObjectSetMgr.instance.setGameObjectLabel(quest.FindChild("time"), string.Format("{0:00}:{1:00}:{2:00}", remain / 3600, remain % 3600 / 60, remain % 60));
				// The bar fills as remain falls: 15 of 60 left gives 0.75.
				quest.FindChild("barBg").GetComponent<UISlider>().value = 1.0f - (float)remain / time;
			}
		}
	}

	#region 스테이지

	public int getCurrentStageStep() {
		// Linear stage index. If maxStageCount is 10, mission 2 stage 3 gives 23. It indexes
		// stageDataArray and the per-page stat arrays.
		return currentMission * globalGameData.maxStageCount + currentStage;
	}

	//가로, 세로 UI 두 곳
	Transform[] uiMainFind(string path) {
		// Index 0 is the "UI Root" tree, 1 the "UI Root_width" tree. Transform.Find returns null
		// for a missing path.
		return new Transform[] {
			GameObject.Find("/root/UI Root/uiCamera/main").transform.Find(path),
			GameObject.Find("/root/UI Root_width/uiCamera/main").transform.Find(path)
		};
	}

	void saveStageProgress() {
		// Copies progress into save data only; writing to disk happens in stageChange or the
		// caller.
		JSONNode user = CDTables.rootJson["tables"]["user"];
		user["currentMission"].AsInt = currentMission;
		user["currentStage"].AsInt = currentStage;
		user["bestStage"].AsInt = bestStage;
	}

	//일반 스테이지 구성: 배경, 영웅, 동료, 석상, 보스와 적, 젠
	public void stageInit() {
		// Spawners stop before units are destroyed, so no coroutine spawns into a stage being torn
		// down.
		stopCoroutineZen();
		stopWarningCoroutine();
		stageClear();	//스테이지 초기화
		isStageClear = false;

		int step = getCurrentStageStep();
		JSONNode stageData = CDTables.instance.GetData("stageDataArray");
		JSONNode stageJson = stageData["stageDataArray"][step];

		Texture tex = Resources.Load("bg/" + stageJson["stageName"].Value, typeof(Texture)) as Texture;
		// Every UITexture under gameMap gets the stage background.
		UITexture[] objs = GameObject.Find("game Root/gameMap").GetComponentsInChildren<UITexture>();
		for(int i = 0; i < objs.Length; i++) {
			objs[i].mainTexture = tex;
		}

		string title = (currentMission + 1).ToString() + stringMgr.instance.getJsonToStringData("gun");
		string page = (currentStage + 1).ToString() + "/" + globalGameData.maxStageCount + stringMgr.instance.getJsonToStringData("zzog");
		foreach(Transform tr in uiMainFind("topUi/topTextBg/titleLabel")) {
			gameObjectSetMgr.instance.setGameObjectLabel(tr, title);
		}
		foreach(Transform tr in uiMainFind("topUi/topTextBg/missionLabel")) {
			tr.gameObject.SetActive(true);
			gameObjectSetMgr.instance.setGameObjectLabel(tr, page);
		}
		foreach(Transform tr in uiMainFind("topUi/topTextBg/stageLabel")) {
			tr.gameObject.SetActive(true);
			gameObjectSetMgr.instance.setGameObjectLabel(tr, string.Empty);
		}
		stageClearRewardUpdate(globalGameData.payType.gold, 0, stageJson["clearGold"].Value);

		JSONNode enemyState = CDTables.instance.GetData("baseStateEnemyList");
		JSONArray enemyGroup = stageData["enemyGroup"][stageJson["enemyGroup"].AsInt]["enemy"].AsArray;

		// Fellow stats are refreshed before any unit that reads them is created.
		characterStateDataMgr.instance.updateFellowStat();
		createPlayer();
		playerRevivePopupView(false);
		createFellow();
		createPotal(enemyState["arrayPotal"].AsArray, step);
		createBossEnemy(stageJson, stageJson["bossList"].AsArray, enemyGroup, enemyState["arrayBoss"].AsArray, enemyState["arrayEnemy"].AsArray, step);

		//수호신 버프 타임 계산
		int collTimeEnd = (globalGameData.summonCoolTime + relicManager.instance.summonSecAdd + globalGameData.summonTime) - CDTables.rootJson["tables"]["user"]["player"]["skillSummonEndCollTime"].AsInt;
		// skillSummonEndCollTime counts down from cool + add + summon. Cool 60, add 0, summon 30
		// with 75 left: 15 s elapsed, so the saint returns for 15 s.
		int summonTime = globalGameData.summonTime + relicManager.instance.summonSecAdd - collTimeEnd;
		if(summonTime > 0) {
			createFellowSaint(playerCharacterObj.transform.position, false, summonTime);
		} else {
			buffLabel.gameObject.SetActive(false);
			setSaintBuff(string.Empty);
		}

		// Started by name so stopCoroutineZen and stopWarningCoroutine can stop them.
		StartCoroutine("enemyZen");
		StartCoroutine("warningCoroutine");
		followCam.instance.setStartPos();
	}

	//스테이지 초기화
	public void stageClear() {
		// Null entries are units already destroyed. Collider entries are only forgotten, not
		// destroyed.
		for(int i = 0; i < playerPool.Count; i++) {
			if(playerPool[i] != null) {
				Destroy(playerPool[i]);
			}
		}
		for(int i = 0; i < monsterPool.Count; i++) {
			if(monsterPool[i] != null) {
				Destroy(monsterPool[i]);
			}
		}
		playerPool.Clear();
		monsterPool.Clear();
		playerSkillColliderPool.Clear();
		playerCharacterObj = null;
		playerPotalObj = null;
		enemyPotalObj = null;
		_fellowCount = 0;
		_fellowDieCount = 0;
		isSkillStart = false;
		specialSkillBg.SetActive(false);
	}

	//스테이지 클리어 시 남은 몬스터 정리
	public void stageClearMonsterAllDie() {
		for(int i = 0; i < monsterPool.Count; i++) {
			if(monsterPool[i] == null) {
				continue;
			}
			characterCtrl monster = monsterPool[i].GetComponent<characterCtrl>();
			// Monsters stay in monsterPool with zero hp and play their death animation.
			monster._hp.setZero();
			monster.stopSpeech();
			monster._aniMgr.setDieAni();
		}
		playerSkillColliderPool.Clear();
	}

	//상단 스테이지 보상 표시
	public void stageClearRewardUpdate(globalGameData.payType type, int value, string goldStr) {
		string valueStr = value.ToString();
		if(type == globalGameData.payType.gold) {
			valueStr = new numUnitAlphabet(goldStr).getAlphabetStr();
		}
		foreach(Transform tr in uiMainFind("topUi/topTextBg/rewardView")) {
			gameObjectSetMgr.instance.setGameObjectSprite(tr.FindChild("icon"), getPayIcon((int)type));
			gameObjectSetMgr.instance.setGameObjectLabel(tr.FindChild("value"), valueStr);
		}
	}

	//다음 스테이지: 적 석상 파괴
	public void nextStageClear() {
		JSONNode stageJson = CDTables.instance.GetData("stageDataArray/stageDataArray")[getCurrentStageStep()];

		// Clear gold is multiplied by stageClearGoldUpAdd. Exp is scaled by expPlusPer, then
		// truncated.
		numUnitAlphabet gold = new numUnitAlphabet(stageJson["clearGold"].Value) * characterStateDataMgr.instance.stageClearGoldUpAdd;
		payRise(globalGameData.payType.gold, 0, gold.getNumToString(), false, 3);
		payRise(globalGameData.payType.soulStone, stageJson["soulStone"].AsInt, string.Empty, false, 3);
		payRise(globalGameData.payType.exp, (long)(stageJson["clearExp"].AsInt * relicManager.instance.expPlusPer), string.Empty, false, 3);

		// Progress advances only if another stage row exists, so the last stage repeats. Stage
		// maxStageCount wraps to 0 of the next mission.
		if(getCurrentStageStep() + 1 < CDTables.instance.GetData("stageDataArray/stageDataArray").Count) {
			currentStage++;
			if(currentStage >= globalGameData.maxStageCount) {
				currentStage = 0;
				currentMission++;
			}
		}
		// bestStage is 0-based; the leaderboard and achievements get it plus 1.
		if(bestStage < getCurrentStageStep()) {
			bestStage = getCurrentStageStep();
			CDsocial.instance.onSendLeaderboardBestStage(bestStage + 1);
			achievementMgr.instance.pageAchievmentCheck(bestStage + 1);
		}
		saveStageProgress();
		StartCoroutine(stageChange());
	}

	//이전 스테이지: 내 석상 파괴 또는 부활 포기
	public void prevStageClear() {
		if(currentStage > 0) {
			currentStage--;
		} else if(currentMission > 0) {
			// At mission 0 stage 0 nothing moves back.
			currentMission--;
			currentStage = globalGameData.maxStageCount - 1;
		}
		saveStageProgress();
		StartCoroutine(stageChange());
	}

	IEnumerator stageChange() {
		stopCoroutineZen();
		stopWarningCoroutine();

		TweenAlpha tween = nextStageBlackBg.GetComponent<TweenAlpha>();
		nextStageBlackBg.SetActive(true);
		// Durations scale with gameSpeed; at 2x the fade is 0.1 s delay plus 0.2 s, and the wait
		// below matches their sum.
		tween.delay = 0.2f / gameSpeed;
		tween.duration = 0.4f / gameSpeed;
		tween.from = 0.0f;
		tween.to = 1.0f;
		tween.ResetToBeginning();
		tween.enabled = true;
		// isStageClear blocks enemyZen, playerAutoZen and fellowReZen during the fade; stageInit
		// clears it.
		isStageClear = true;
		isSkillStart = false;
		specialSkillBg.SetActive(false);
		fileMgr.instance.fileSave();

		yield return new WaitForSeconds(0.6f / gameSpeed);

		soundMgr.instance.PlaySound("next", globalGameData.soundVolume);
		// stageInit runs in the same frame, so the new stage is built before the fade-out shows
		// anything.
		startBrushAni();
		userLevelUpdate();	//유저 레벨업 체크
		stageInit();
	}

	//검은 화면 걷어내기
	public void startBrushAni() {
		TweenAlpha tween = nextStageBlackBg.GetComponent<TweenAlpha>();
		tween.delay = 0.0f;
		tween.duration = 0.4f / gameSpeed;
		tween.from = 1.0f;
		tween.to = 0.0f;
		tween.ResetToBeginning();
		tween.enabled = true;
		StartCoroutine(hideObject(nextStageBlackBg, tween.duration));
	}

	IEnumerator hideObject(GameObject obj, float endTime) {
		yield return new WaitForSeconds(endTime);
		obj.SetActive(false);
	}

	//문 열림 애니 끝나면 문 숨김
	public void endDoorAniStart(float endTime) {
		// endTime is given at normal speed and divided by gameSpeed.
		StartCoroutine(hideObject(doorObj, endTime / gameSpeed));
	}

	//젠 코루틴 종료
	public void stopCoroutineZen() {
		StopCoroutine("enemyZen");
		StopCoroutine("playerAutoZen");
		StopCoroutine("fellowReZen");
	}

	//적 젠: 석상만 남으면 적 무리 다시 생성
	IEnumerator enemyZen() {
		while(true) {
			yield return new WaitForSeconds(1.0f / gameSpeed);
			// Enemies respawn only when monsterPool has at most one entry (the enemy statue) and
			// the game is in a normal, running stage. They use the group saved by createBossEnemy.
			if(isGamePause || isStageClear || isDungeon || enemyPotalObj == null || monsterPool.Count > 1) {
				continue;
			}
			Transform[] spawnPoint = GameObject.Find("/root/game Root/gameMap/SpawnPoint").GetComponentsInChildren<Transform>();
			for(int i = 0; i < _zenEnemyGroup.Count; i++) {
				createMonster(_zenEnemyGroup[i].Value, characterCtrl.ECHARACTERTYPE.enemy, _zenArrayEnemy[_zenPage], spawnPoint);
			}
		}
	}

	//경고 코루틴: 내 석상 hp가 낮으면 경고 표시
	IEnumerator warningCoroutine() {
		while(true) {
			yield return new WaitForSeconds(0.5f / gameSpeed);
			// The warning shows while the player's statue is below 30 % of total hp.
			bool warning = playerPotalObj != null && playerPotalObj._hp / playerPotalObj._totalHp < 0.3f;
			foreach(Transform tr in uiMainFind("warning")) {
				tr.gameObject.SetActive(warning);
			}
		}
	}

	public void stopWarningCoroutine() {
		StopCoroutine("warningCoroutine");
		foreach(Transform tr in uiMainFind("warning")) {
			tr.gameObject.SetActive(false);
		}
	}

	//영웅 사망: 자동 진행 중이면 부활, 아니면 부활 팝업
	public void createPlayerAutoZen() {
		if(isAutoGame) {
			// Restarting keeps a single revive timer.
			StopCoroutine("playerAutoZen");
			StartCoroutine("playerAutoZen");
		} else {
			playerRevivePopupView(true);
		}
	}

	IEnumerator playerAutoZen() {
		yield return new WaitForSeconds(3.0f / gameSpeed);
		// No player is created if one already exists or the stage is changing.
		if(playerCharacterObj == null && !isStageClear) {
			createPlayer();
		}
	}

	public void playerRevivePopupView(bool show) {
		// Found by name, so a second popup is never loaded.
		GameObject popup = GameObject.Find("playerRevivePopup");
		if(show) {
			if(popup == null) {
				loadPopupPrefab("playerRevivePopup");
			}
		} else if(popup != null) {
			Destroy(popup);
		}
	}

	//유저 레벨업 체크
	public void userLevelUpdate() {
		JSONNode player = CDTables.rootJson["tables"]["user"]["player"];
		int lv = player["lv"].AsInt;
		// Exp is truncated to int for GetLv. Levels are 0-based in save data and shown plus 1.
		int newLv = CDTables.GetLv(CDTables.rootJson["exp"] as JSONClass, (int)player["exp"].AsLong);
		if(newLv > lv) {
			player["lv"].AsInt = newLv;
			// One stat point per level gained: lv 3 to 5 adds 2.
			player["currentStatPoint"].AsInt = player["currentStatPoint"].AsInt + (newLv - lv);
			if(playerCharacterObj != null) {
				playerCharacterObj.levelUpEffect();
			}
			achievementMgr.instance.levelAchievmentCheck(newLv + 1);
			CDsocial.instance.onSendLeaderboardLevel(newLv + 1);
			userStatPointUpdate();
		}
		// Only the "UI Root" tree has this label updated.
		gameObjectSetMgr.instance.setGameObjectLabel(uiMainFind("ui/heroPanel/lvLabel")[0], "Lv " + (newLv + 1));
	}

	//남은 스탯 포인트 표시
	public void userStatPointUpdate() {
		int point = CDTables.rootJson["tables"]["user"]["player"]["currentStatPoint"].AsInt;
		gameObjectSetMgr.instance.setGameObjectLabel(uiMainFind("ui/heroPanel/statPointLabel")[0], point.ToString());
	}

	//영웅 능력치 표시
	public void updatePlayerStat() {
		Transform stat = uiMainFind("ui/heroPanel/stat")[0];
		gameObjectSetMgr.instance.setGameObjectLabel(stat.FindChild("damage"), characterStateDataMgr.instance.getPlayerTotalDamageState().getAlphabetStr());
		gameObjectSetMgr.instance.setGameObjectLabel(stat.FindChild("hp"), characterStateDataMgr.instance.getPlayerTotalHpState().getAlphabetStr());
		gameObjectSetMgr.instance.setGameObjectLabel(stat.FindChild("evasion"), characterStateDataMgr.instance.getPlayerTotalEvasionState() + "%");
	}

	//환생: 처음 스테이지로, 보상 지급
	public void formerLife(int type) {
		long mapae;
		long diamond;
		bool isBalance;
		getFormerMapage(type, out mapae, out diamond, out isBalance);
		// Half, rounded down by integer division: 7 becomes 3.
		if(isBalance) {
			mapae /= 2;
		}
		payRise(globalGameData.payType.mapae, mapae, string.Empty, false, 3);
		payRise(globalGameData.payType.cash, diamond, string.Empty, false, 3);

		// Progress resets to the first stage; bestStage is kept.
		currentMission = 0;
		currentStage = 0;
		saveStageProgress();
		StartCoroutine(stageChange());
	}

	public void formerLifeAni() {
		if(playerCharacterObj != null) {
			playerCharacterObj.GetComponent<animationMgr>().setformerLifeAni();
		}
	}

	//환생 보상: 진행한 쪽 수 기준, 최고 기록보다 앞이면 마패 절반
	public void getFormerMapage(int type, out long mapae, out long diamond, out bool isBalance) {
		long step = getCurrentStageStep();
		mapae = 0;
		// Diamonds are step / 10 * type. Type 1 gives mapae = step, type 2 gives 2 * step,
		// anything else 0. Step 57 with type 2: 10 diamonds, 114 mapae before the relic
		// multiplier.
		diamond = step / 10 * type;
		if(type == 1) {
			mapae = step;
		} else if(type == 2) {
			mapae = step * 2;
		}
		mapae = (long)(mapae * relicManager.instance.mapaePlusPer);
		// Balance applies when the current step is below the best.
		isBalance = step < bestStage;
	}

	#endregion

	#region 영웅, 동료, 몬스터

	public Vector3 getCharacterSize(string prefabName) {
		// Enemy prefabs (name starting "enemy") are scaled 80, everything else 100.
		if(prefabName.StartsWith("enemy")) {
			return new Vector3(80, 80, 80);
		}
		return new Vector3(100, 100, 100);
	}

	//캐릭터 생성
	characterCtrl createCharacter(GameObject prefab, Vector3 position, characterCtrl.ECHARACTERTYPE type, int orderPos) {
		GameObject obj = Instantiate(prefab, position, Quaternion.identity);
		obj.transform.parent = GameObject.Find("game Root").transform;
		// Scale is set after parenting so the unit ends with exactly this local size.
		obj.transform.localScale = getCharacterSize(prefab.name);
		obj.name = prefab.name;
		characterCtrl character = obj.GetComponent<characterCtrl>();
		character.characterType(type, orderPos);
		character.oderSort(orderPos);
		// New units animate at the current speed; setGameSpeed only updates units already in the
		// pools.
		character._aniMgr._skeletonAni.timeScale = gameSpeed;
		return character;
	}

	public void createPlayer() {
		StopCoroutine("playerAutoZen");
		// Player creation is handled by dungeonManager; the silence locks are cleared on both
		// trees.
		dungeonManager.instance.createDungeonPlayer();
		skillSilinceLock.SetActive(false);
		skillSilinceLock_width.SetActive(false);
	}

	//석상 생성: 내 석상과 적 석상
	public void createPotal(JSONArray arrayPotal, int page) {
		// GetComponentsInChildren includes the parent at index 0, so the two spawn children are 1
		// and 2.
		Transform[] potalPoint = GameObject.Find("/root/game Root/gameMap/DungeonPotalSpawnPoint").GetComponentsInChildren<Transform>();
		playerPotalObj = createGate(potalPoint[1].position, characterCtrl.ECHARACTERTYPE.playerPotal, 1, "0", arrayPotal[page]);
		playerPool.Add(playerPotalObj.gameObject);
		// The enemy statue skin changes every four pages: page 9 gives skin "2". Both statues use
		// the stat row for the page.
		enemyPotalObj = createGate(potalPoint[2].position, characterCtrl.ECHARACTERTYPE.enemyPotal, 3, (page / 4).ToString(), arrayPotal[page]);
		monsterPool.Add(enemyPotalObj.gameObject);
	}

	characterCtrl createGate(Vector3 position, characterCtrl.ECHARACTERTYPE type, int orderPos, string skin, JSONNode stat) {
		GameObject potal = resourceLoadMgr.instance.gargoyle;
		// The skin is written to the shared prefab before instantiating, so the clone starts with
		// it.
		potal.GetComponent<Spine.Unity.SkeletonAnimation>().initialSkinName = skin;
		characterCtrl gate = createCharacter(potal, position, type, orderPos);
		gate.stopSpeech();
		gate.setCharState(stat);
		gate._aniMgr._skeletonAni.state.SetAnimation(0, "drop", false);
		return gate;
	}

	//보스와 적 생성
	public void createBossEnemy(JSONNode stageJson, JSONArray bossList, JSONArray enemyGroup, JSONArray arrayBoss, JSONArray arrayEnemy, int page) {
		Transform[] spawnPoint = GameObject.Find("/root/game Root/gameMap/SpawnPoint").GetComponentsInChildren<Transform>();
		for(int i = 0; i < bossList.Count; i++) {
			createMonster(bossList[i].Value, characterCtrl.ECHARACTERTYPE.boss, arrayBoss[page], spawnPoint);
		}
		for(int i = 0; i < enemyGroup.Count; i++) {
			createMonster(enemyGroup[i].Value, characterCtrl.ECHARACTERTYPE.enemy, arrayEnemy[page], spawnPoint);
		}
		// Saved for enemyZen, which respawns this group with this page's stats.
		_zenEnemyGroup = enemyGroup;
		_zenArrayEnemy = arrayEnemy;
		_zenPage = page;
	}

	void createMonster(string prefabName, characterCtrl.ECHARACTERTYPE type, JSONNode stat, Transform[] spawnPoint) {
		GameObject prefab = resourceLoadMgr.instance.getPrefab(prefabName);
		if(prefab == null) {
			return;
		}
		// Integer Random.Range excludes the maximum, so 1..Length-1 skips the parent. The point
		// index doubles as sort order.
		int randomPoint = Random.Range(1, spawnPoint.Length);
		characterCtrl monster = createCharacter(prefab, spawnPoint[randomPoint].position, type, randomPoint);
		monster.setCharState(stat);
		monsterPool.Add(monster.gameObject);
	}

	//전투 동료 생성
	public void createFellow() {
		Transform[] points = GameObject.Find("/root/game Root/gameMap/DungeonPlayerSpawnPoint").GetComponentsInChildren<Transform>();
		JSONArray fellowList = CDTables.instance.GetData("tables/user/fellowInfo/fellowList").AsArray;
		_fellowCount = 0;
		_fellowDieCount = 0;
		// At most fellowMaxCombat fellows with combat 1. A missing prefab is skipped without
		// counting toward the limit.
		for(int i = 0; i < fellowList.Count && _fellowCount < globalGameData.fellowMaxCombat; i++) {
			if(fellowList[i]["combat"].AsInt != 1) {
				continue;
			}
			GameObject prefab = resourceLoadMgr.instance.getPrefab(fellowList[i]["prefab"].Value);
			if(prefab == null) {
				continue;
			}
			int randomPoint = Random.Range(1, points.Length);
			characterCtrl fellow = createCharacter(prefab, points[randomPoint].position, characterCtrl.ECHARACTERTYPE.fellow, randomPoint);
			playerPool.Add(fellow.gameObject);
			_fellowCount++;
		}
	}

	public void createFellow_Saint() {
		createFellow();
	}

	//동료 사망: 모두 쓰러지면 일반 스테이지에서 다시 생성
	public void fellowDieCount() {
		_fellowDieCount++;
		// In a normal stage, once deaths reach the number created, all fellows respawn after 3 s
		// of game speed.
		if(!isDungeon && _fellowDieCount >= _fellowCount) {
			StartCoroutine("fellowReZen");
		}
	}

	IEnumerator fellowReZen() {
		yield return new WaitForSeconds(3.0f / gameSpeed);
		if(!isDungeon && !isStageClear) {
			createFellow();
		}
	}

	public string getSpeechBubbleString(bool playerSide) {
		JSONArray lines = CDTables.rootJson["speechBubble"][playerSide ? "player" : "enemy"][globalGameData.getLanguage()].AsArray;
		// A missing or empty list gives an empty line.
		if(lines == null || lines.Count == 0) {
			return string.Empty;
		}
		return lines[Random.Range(0, lines.Count)].Value;
	}

	#endregion

	#region 스킬

	//스킬 버튼 (잠금, 쿨타임, 수호신 아이콘)
	public void skillBtnInit(string skill) {
		JSONNode user = CDTables.rootJson["tables"]["user"];
		string saint = string.Empty;
		bool locked;
		// The summon button locks when no saint is equipped and shows the saint's icon. Other
		// skills lock when stateInfo is 0 or less.
		if(skill.Equals("skillSummon")) {
			saint = getSaintEquipToPrefab();
			locked = saint == string.Empty;
		} else {
			locked = user["stateInfo"][skill].AsInt <= 0;
		}
		foreach(Transform btn in uiMainFind("ui/skillBtn/" + skill)) {
			btn.FindChild("lock").gameObject.SetActive(locked);
			if(saint != string.Empty) {
				gameObjectSetMgr.instance.setGameObjectSprite(btn.FindChild("icon"), saint);
			}
		}
		skillBtnUpdate(skill, user["player"][skill + "EndCollTime"].AsInt);
	}

	//쿨타임 표시
	public void skillBtnUpdate(string skill, int coolTime) {
		foreach(Transform btn in uiMainFind("ui/skillBtn/" + skill)) {
			Transform coolTr = btn.FindChild("coolTime");
			coolTr.gameObject.SetActive(coolTime > 0);
			gameObjectSetMgr.instance.setGameObjectLabel(coolTr, getStringTime2(coolTime));
			// The button stays disabled while any cool time remains.
			btn.GetComponent<UIButton>().isEnabled = coolTime <= 0;
		}
	}

	//스킬 사용: 쿨타임 시작 (tables/user/player/<skill>EndCollTime 에 남은 초)
	public void startSkillBtn(string skill) {
		// Base cool time minus the relic reduction for that skill; other skill names keep the
		// base.
		int coolTime = CDTables.rootJson["playData"]["playerState"]["skillCoolTime"].AsInt;
		switch(skill) {
		case "skillFire":		coolTime -= relicManager.instance.fireSkillCoolTimeMinus;		break;
		case "skillIce":		coolTime -= relicManager.instance.iceSkillCoolTimeMinus;		break;
		case "skillPoison":		coolTime -= relicManager.instance.poisonSkillCoolTimeMinus;		break;
		case "skillStun":		coolTime -= relicManager.instance.stunSkillCoolTimeMinus;		break;
		// The summon cool time includes the summon duration; stageInit derives the saint's
		// remaining time from it.
		case "skillSummon":		coolTime = globalGameData.summonCoolTime + relicManager.instance.summonSecAdd + globalGameData.summonTime;	break;
		}
		// Stored as remaining seconds; skillCoolTimeCount counts it down.
		CDTables.rootJson["tables"]["user"]["player"][skill + "EndCollTime"].AsInt = coolTime;
		skillBtnUpdate(skill, coolTime);
	}

	IEnumerator skillCoolTimeCount() {
		string[] skills = { "skillFire", "skillIce", "skillPoison", "skillStun", "skillSummon", "skillGargoyle" };
		while(true) {
			// One second per tick at normal speed, one per half second at 2x. Ticks are skipped
			// while paused.
			yield return new WaitForSeconds(1.0f / gameSpeed);
			if(isGamePause) {
				continue;
			}
			JSONNode player = CDTables.rootJson["tables"]["user"]["player"];
			for(int i = 0; i < skills.Length; i++) {
				int coolTime = player[skills[i] + "EndCollTime"].AsInt;
				if(coolTime > 0) {
					player[skills[i] + "EndCollTime"].AsInt = coolTime - 1;
					skillBtnUpdate(skills[i], coolTime - 1);
				}
			}
		}
	}

	public void autoSkillStart(bool on) {
		_autoSkillOn = on;
	}

	//석상 스킬: 영혼석 소모
	public bool souleStoneCount(int count) {
		// False, with nothing spent, when soul stones are short.
		return payment(globalGameData.payType.soulStone, count);
	}

	#endregion

	#region 옵션, 속도

	public void pauseUnity(bool pause) {
		// timeScale 0 freezes WaitForSeconds coroutines but not LOCAL_SECOND.
		Time.timeScale = pause ? 0.0f : 1.0f;
	}

	public void speechOn(bool on) {
		// A copy of both pools; destroyed entries are skipped.
		List<GameObject> units = new List<GameObject>(playerPool);
		units.AddRange(monsterPool);
		for(int i = 0; i < units.Count; i++) {
			if(units[i] == null) {
				continue;
			}
			characterCtrl character = units[i].GetComponent<characterCtrl>();
			if(on) {
				character.startSpeech();
			} else {
				character.stopSpeech();
			}
		}
	}

	public void cameraSizeChanging(float scale) {
		followCam.instance.size = scale;
	}

	//언어 변경 후 재시작
	public void changeLanguage(globalGameData.languageType type) {
		globalGameData.gameLanguageType = type;
		CDTables.rootJson["tables"]["language"].AsInt = (int)type;
		// Saved before the reload so mainTitle reads the new language.
		fileMgr.instance.fileSave();
		UnityEngine.SceneManagement.SceneManager.LoadScene("mainTitle");
	}

	//자동 진행 (seconds 동안)
	public void autoGameStart(bool on, int seconds) {
		isAutoGame = on;
		// Any earlier end timer is replaced. With seconds 0, auto play stays on until turned off.
		if(_autoGameCo != null) {
			StopCoroutine(_autoGameCo);
			_autoGameCo = null;
		}
		if(on && seconds > 0) {
			_autoGameCo = StartCoroutine(autoGameEnd(seconds));
		}
		if(playerCharacterObj != null) {
			playerCharacterObj.damageUpdate();
		}
	}

	IEnumerator autoGameEnd(int seconds) {
		yield return new WaitForSeconds(seconds);
		// The handle is cleared first, so autoGameStart does not stop the coroutine that is
		// calling it.
		_autoGameCo = null;
		autoGameStart(false, 0);
	}

	//속도 증가 (seconds 가 0 이면 끝나지 않음)
	public void iapSpeedGameStart(int seconds) {
		// Speed goes to 2x at once. Seconds 0 leaves no end timer.
		setGameSpeed(2.0f);
		if(_speedGameCo != null) {
			StopCoroutine(_speedGameCo);
			_speedGameCo = null;
		}
		if(seconds > 0) {
			_speedGameCo = StartCoroutine(speedGameEnd(seconds));
		}
	}

	IEnumerator speedGameEnd(int seconds) {
		yield return new WaitForSeconds(seconds);
		_speedGameCo = null;
		speedGameResetStart();
	}

	public void speedGameResetStart() {
		setGameSpeed(1.0f);
	}

	void setGameSpeed(float speed) {
		gameSpeed = speed;
		// Updates units that already exist; createCharacter applies gameSpeed to new ones.
		List<GameObject> units = new List<GameObject>(playerPool);
		units.AddRange(monsterPool);
		for(int i = 0; i < units.Count; i++) {
			if(units[i] != null) {
				units[i].GetComponent<characterCtrl>()._aniMgr._skeletonAni.timeScale = speed;
			}
		}
	}

	#endregion


	#region 목록

	//목록 초기화: dummy 외의 항목 삭제
	Transform clearListItem(Transform parent, string dummyName) {
		Transform dummy = parent.FindChild(dummyName);
		// The template stays in place but hidden; clones are made from it.
		dummy.gameObject.SetActive(false);
		foreach(Transform child in parent) {
			if(child != dummy) {
				// Destroy waits until the end of the frame, so old rows are renamed to keep
				// FindChild from matching them while new rows are added.
				child.name = string.Empty;
				Destroy(child.gameObject);
			}
		}
		return dummy;
	}

	//dummy 를 복제해 index 번째 줄에 추가
	Transform addListItem(Transform dummy, string name, int index) {
		GameObject item = Instantiate(dummy.gameObject);
		item.name = name;
		item.transform.parent = dummy.parent;
		// Rows sit 120 units apart: index 3 is 360 below the template.
		item.transform.localPosition = dummy.localPosition + new Vector3(0f, -120f * index, 0f);
		item.transform.localScale = dummy.localScale;
		item.SetActive(true);
		return item.transform;
	}

	//0 ~ count-1 중 pick 개를 중복 없이
	List<int> randomIndexList(int count, int pick) {
		List<int> indexList = new List<int>();
		for(int i = 0; i < count; i++) {
			indexList.Add(i);
		}
		List<int> result = new List<int>();
		// Draws without repeats. If pick exceeds count, all indices are returned in random order.
		while(result.Count < pick && indexList.Count > 0) {
			int random = Random.Range(0, indexList.Count);
			result.Add(indexList[random]);
			indexList.RemoveAt(random);
		}
		return result;
	}

	string getTranslation(string key) {
		return CDTables.rootJson["language"]["arrayTranslation"][key][globalGameData.getLanguage()].Value;
	}

	#endregion

	#region 동료

	//보유 동료 찾기 (없으면 null)
	public JSONNode findMyFellowInfo(string prefab) {
		JSONArray fellowList = CDTables.rootJson["tables"]["user"]["fellowInfo"]["fellowList"].AsArray;
		// The first fellow with that prefab wins; a missing list gives null.
		for(int i = 0; fellowList != null && i < fellowList.Count; i++) {
			if(fellowList[i]["prefab"].Value.Equals(prefab)) {
				return fellowList[i];
			}
		}
		return null;
	}

	public FellowObj getMyFellowObj(string prefab) {
		JSONNode fellow = findMyFellowInfo(prefab);
		if(fellow == null) {
			return null;
		}
		FellowObj fellowObj = new FellowObj();
		fellowObj.level = fellow["level"].AsInt;
		fellowObj.grade = fellow["grade"].AsInt;
		fellowObj.upgradeValue = fellow["upgradeValue"].AsInt;
		return fellowObj;
	}

	//동료 획득: 없으면 추가, 있으면 강화
	public void addTakeFellow(string prefab) {
		JSONNode user = CDTables.rootJson["tables"]["user"];
		JSONNode tableFellow = CDTables.rootJson["baseStateFellowList"]["arrayFellow"][prefab];
		JSONNode fellow = findMyFellowInfo(prefab);
		if(fellow != null) {
			int upgradeValue = fellow["upgradeValue"].AsInt;
			// An owned fellow gains one upgrade up to the table maxUpgrade.
			if(upgradeValue < tableFellow["maxUpgrade"].AsInt) {
				fellow["upgradeValue"] = (upgradeValue + 1).ToString();
			}
		} else {
			JSONClass param = new JSONClass();
			param["prefab"] = prefab;
			// New fellows start at level 0, not in combat, with the table grade. fellowBook keeps
			// each prefab once.
			param["level"] = 0.ToString();
			param["upgradeValue"] = 0.ToString();
			param["grade"] = tableFellow["grade"].AsInt.ToString();
			param["combat"] = 0.ToString();
			user["fellowInfo"]["fellowList"].Add(param);

			if(user["fellowBook"].AsArray.FindString(prefab) < 0) {
				user["fellowBook"].Add(prefab);
			}
		}
		// The counter rises on every call, even at the upgrade cap.
		user["history"]["fellowBuyCount"].AsInt = user["history"]["fellowBuyCount"].AsInt + 1;
	}

	const string FELLOW_LIST_PATH = "/root/UI Root/uiCamera/main/ui/fellowPanel/scroll";

	//동료 목록 패널
	public void fellowListInitialize() {
		JSONNode fellowInfo = CDTables.rootJson["tables"]["user"]["fellowInfo"];
		JSONArray fellowList = fellowInfo["fellowList"].AsArray;
		JSONNode tableFellow = CDTables.rootJson["baseStateFellowList"]["arrayFellow"];

		Transform scroll = GameObject.Find(FELLOW_LIST_PATH).transform;
		Transform dummy = clearListItem(scroll, "dummy");
		for(int i = 0; i < fellowList.Count; i++) {
			Transform item = addListItem(dummy, i.ToString(), i);
			string prefab = fellowList[i]["prefab"].Value;
			int grade = fellowList[i]["grade"].AsInt;
			int upgradeValue = fellowList[i]["upgradeValue"].AsInt;

			Transform icon = item.FindChild("fellowInfo/icon");
			gameObjectSetMgr.instance.setGameObjectSprite(icon, prefab);
			setCharacterGradeFrameImg(grade, icon.FindChild("bg").GetComponent<UISprite>(), icon.FindChild("edge").GetComponent<UISprite>());

			string charName = getTranslation(tableFellow[prefab]["charName"].Value);
			if(upgradeValue > 0) {
				charName = string.Format("{0} +{1}", charName, upgradeValue);
			}
			gameObjectSetMgr.instance.setGameObjectLabel(item.FindChild("fellowInfo/name"), setCharacterGradeText(null, grade) + charName);
			// Levels are 0-based in save data and shown plus 1.
			gameObjectSetMgr.instance.setGameObjectLabel(item.FindChild("fellowInfo/lv"), string.Format("Lv. {0} / {1}", fellowList[i]["level"].AsInt + 1, tableFellow[prefab]["maxLevel"].AsInt));

			UIButton runBtn = item.FindChild("fellowInfo/runbtn").GetComponent<UIButton>();
			// The button sprite set shows whether the fellow is in combat.
			if(fellowList[i]["combat"].AsInt == 1) {
				runBtn.normalSprite = "13_upgrade_normal_05";
				runBtn.pressedSprite = "13_upgrade_select_06";
				runBtn.disabledSprite = "13_upgrade_disable_04";
			} else {
				runBtn.normalSprite = "13_upgrade_normal_04";
				runBtn.pressedSprite = "13_upgrade_select_05";
				runBtn.disabledSprite = "13_upgrade_disable_03";
			}
		}
		// Owned count over open slots.
		gameObjectSetMgr.instance.setGameObjectLabel(scroll.parent.FindChild("countLabel"), string.Format("{0}/{1}", fellowList.Count, fellowInfo["openSlot"].AsInt));
	}

	//등급, 강화, 레벨 순 정렬
	public void fellowSortBtn() {
		JSONArray fellowList = CDTables.rootJson["tables"]["user"]["fellowInfo"]["fellowList"].AsArray;
		List<JSONNode> sortList = new List<JSONNode>(fellowList.Childs);
		sortList.Sort(delegate(JSONNode a, JSONNode b) {
			// b is compared to a, so the order is descending: grade, then upgradeValue, then
			// level. List.Sort is unstable, so full ties may swap.
			int compare = b["grade"].AsInt.CompareTo(a["grade"].AsInt);
			if(compare == 0) {
				compare = b["upgradeValue"].AsInt.CompareTo(a["upgradeValue"].AsInt);
			}
			if(compare == 0) {
				compare = b["level"].AsInt.CompareTo(a["level"].AsInt);
			}
			return compare;
		});
		// The same array is emptied and refilled, so other references to it stay valid.
		while(fellowList.Count > 0) {
			fellowList.Remove(0);
		}
		for(int i = 0; i < sortList.Count; i++) {
			fellowList.Add(sortList[i]);
		}
		fellowListInitialize();
	}

	//동료 버프 갱신
	public void setFellowInfo() {
		characterStateDataMgr.instance.updateFellowStat();
		// A multiplier of 1.25 is shown as +25 %; a multiplier of 1 or less shows no text.
		float hpPer = (characterStateDataMgr.instance.fellowHpPlusPer - 1f) * 100f;
		float damagePer = (characterStateDataMgr.instance.fellowDamagePlusPer - 1f) * 100f;
		string buffStr = string.Empty;
		if(hpPer > 0) {
			buffStr += string.Format("{0} +{1}% ", stringMgr.instance.getJsonToStringData("hpUp"), hpPer);
		}
		if(damagePer > 0) {
			buffStr += string.Format("{0} +{1}%", stringMgr.instance.getJsonToStringData("damageUp"), damagePer);
		}
		buffLabel.text = buffStr.Trim();
	}

	public void setCharacterGradeFrameImg(int grade, UISprite bg, UISprite edge) {
		// Two-digit sprite suffix: grade 3 gives "13_grade_bg_03".
		bg.spriteName = string.Format("13_grade_bg_{0:00}", grade);
		edge.spriteName = string.Format("13_grade_edge_{0:00}", grade);
	}

	//등급 글자 (C B A S R U)
	public string setCharacterGradeText(UILabel label, int grade) {
		string[] gradeTexts = { "[FFFFFF]C", "[5CFF5C]B", "[00C0FF]A", "[FF57C2]S", "[FF7D2E]R", "[FFDE00]U" };
		// Grade 1..6 maps to C..U; 0 or less clamps to C, above 6 to U. The result has a trailing
		// space.
		int index = grade - 1;
		if(index < 0) {
			index = 0;
		} else if(index >= gradeTexts.Length) {
			index = gradeTexts.Length - 1;
		}
		string gradeText = gradeTexts[index] + " ";
		if(label != null) {
			label.text = gradeText;
		}
		return gradeText;
	}

	//동료 획득, 강화 결과 (makeType 0 획득, 1 강화, 2 등급업, 3 변경)
	public void loadFellowPrefab(string prefab, int makeType, int upgradeValue, int grade, string displayName, int mileage) {
		GameObject popup = Instantiate(resourceLoadMgr.instance.fellowUpgrade);
		popup.name = resourceLoadMgr.instance.fellowUpgrade.name;

		Transform icon = popup.transform.FindChild("icon");
		gameObjectSetMgr.instance.setGameObjectSprite(icon, prefab);
		setCharacterGradeFrameImg(grade, icon.FindChild("bg").GetComponent<UISprite>(), icon.FindChild("edge").GetComponent<UISprite>());

		string title;
		// Types 1 and 2 share the upgrade title.
		switch(makeType) {
		case 0:		title = stringMgr.instance.getJsonToStringData("fellowTakeMsg");	break;
		case 3:		title = stringMgr.instance.getJsonToStringData("fellowChange");		break;
		default:	title = stringMgr.instance.getJsonToStringData("fellowUpgrade");	break;
		}
		gameObjectSetMgr.instance.setGameObjectLabel(popup.transform.FindChild("title"), title);

		string nameStr = setCharacterGradeText(null, grade) + displayName;
		if(upgradeValue > 0) {
			nameStr = string.Format("{0} +{1}", nameStr, upgradeValue);
		}
		gameObjectSetMgr.instance.setGameObjectLabel(popup.transform.FindChild("name"), nameStr);

		Transform mileageTr = popup.transform.FindChild("mileage");
		// The mileage line shows only when mileage is above 0.
		mileageTr.gameObject.SetActive(mileage > 0);
		gameObjectSetMgr.instance.setGameObjectLabel(mileageTr, mileage.ToString());

		UIButton okBtn = popup.transform.FindChild("okBtn").GetComponent<UIButton>();
		okBtn.onClick.Clear();
		okBtn.onClick.Add(new EventDelegate(delegate() {
			Destroy(popup);
		}));

		fellowListInitialize();
	}

	//동료 정보창 모델
	public GameObject loadFellowModelPrefab(string prefab, Vector3 pos) {
		Transform modelTr = GameObject.Find("fellowInfoPopup").transform.FindChild("fellowBg/fellowModel");
		GameObject model = Instantiate(resourceLoadMgr.instance.getPrefab(prefab), pos, Quaternion.identity);
		model.name = prefab;
		model.transform.parent = modelTr;
		model.transform.localScale = getCharacterSize(prefab);
		return model;
	}

	//동료 강화 확인 팝업: 확인을 누르면 onOk 실행
	public void loadFellowUpgradePopupPrefab(EventDelegate.Callback onOk) {
		GameObject popup = loadPopupPrefab("fellowUpGradePopup");

		UIButton okBtn = popup.transform.FindChild("okBtn").GetComponent<UIButton>();
		okBtn.onClick.Clear();
		okBtn.onClick.Add(new EventDelegate(delegate() {
			Destroy(popup);
			// onOk must not be null here, unlike loadNoticePopupPrefab.
			onOk();
		}));

		UIButton closeBtn = popup.transform.FindChild("closeBtn").GetComponent<UIButton>();
		closeBtn.onClick.Clear();
		closeBtn.onClick.Add(new EventDelegate(delegate() {
			Destroy(popup);
		}));
	}

	//영웅 상점
	public void fellowShopInitStart() {
		JSONNode user = CDTables.rootJson["tables"]["user"];
		JSONArray shopList = user["fellowInfo"]["fellowShopList"].AsArray;
		JSONNode tableFellow = CDTables.rootJson["baseStateFellowList"]["arrayFellow"];

		Transform scroll = GameObject.Find("fellowShopPopup/panel/scroll").transform;
		// The popup is the scroll's topmost ancestor.
		Transform popup = scroll.root;
		Transform dummy = clearListItem(scroll, "dummy");
		for(int i = 0; i < shopList.Count; i++) {
			Transform item = addListItem(dummy, i.ToString(), i);
			string prefab = shopList[i]["prefab"].Value;
			int grade = tableFellow[prefab]["grade"].AsInt;

			Transform icon = item.FindChild("fellowIcon");
			gameObjectSetMgr.instance.setGameObjectSprite(icon, prefab);
			setCharacterGradeFrameImg(grade, icon.FindChild("bg").GetComponent<UISprite>(), icon.FindChild("edge").GetComponent<UISprite>());
			gameObjectSetMgr.instance.setGameObjectLabel(item.FindChild("name"), setCharacterGradeText(null, grade) + getTranslation(tableFellow[prefab]["charName"].Value));
			gameObjectSetMgr.instance.setGameObjectSprite(item.FindChild("buyBtn/payIcon"), getPayIcon(tableFellow[prefab]["buyType"].AsInt));
			gameObjectSetMgr.instance.setGameObjectLabel(item.FindChild("buyBtn/value"), tableFellow[prefab]["buyValue"].Value);

			bool buy = shopList[i]["buy"].AsBool;
			item.FindChild("completeIcon").gameObject.SetActive(buy);
			item.FindChild("buyBtn").gameObject.SetActive(!buy);
		}

		// Free refreshes left are the daily limit minus today's use; dayInit resets the use.
		int freeMax = CDTables.rootJson["playData"]["freeItem"]["freeFellowShopRandom"].AsInt;
		int freeRemain = freeMax - user["history"]["freeFellowShopRandom"].AsInt;
		Transform freeRandomBtn = popup.FindChild("freeRandomBtn");
		freeRandomBtn.gameObject.SetActive(freeRemain > 0);
		gameObjectSetMgr.instance.setGameObjectLabel(freeRandomBtn.FindChild("value"), string.Format("{0}/{1}", freeRemain, freeMax));
		gameObjectSetMgr.instance.setGameObjectLabel(popup.FindChild("randomBtn/value"), CDTables.rootJson["playData"]["buyCash"]["fellowShopRandomBtnCash"].Value);

		fellowShopPayUpdate();
	}

	//영웅 상점 목록 교체 (남은 시간이 없을 때)
	public void setFellowShopUpdate(int remainTime) {
		// The list is rebuilt only once the remaining time reaches 0.
		if(remainTime > 0) {
			return;
		}
		JSONNode fellowInfo = CDTables.rootJson["tables"]["user"]["fellowInfo"];
		JSONNode shopData = CDTables.rootJson["playData"]["fellowShop"];
		JSONClass tableFellow = CDTables.rootJson["baseStateFellowList"]["arrayFellow"] as JSONClass;

		List<string> shopFellow = new List<string>();
		for(int i = 0; i < tableFellow.Count; i++) {
			// Only table fellows with shop above 0 can be offered.
			if(tableFellow[i]["shop"].AsInt > 0) {
				shopFellow.Add(tableFellow.GetKey(i));
			}
		}

		JSONArray shopList = new JSONArray();
		foreach(int index in randomIndexList(shopFellow.Count, shopData["listCount"].AsInt)) {
			JSONClass shopItem = new JSONClass();
			shopItem["prefab"] = shopFellow[index];
			shopItem["buy"].AsBool = false;
			shopList.Add(shopItem);
		}
		fellowInfo["fellowShopList"] = shopList;
		// The next refresh time is measured from the current clock.
		fellowInfo["shopUpdateEndTime"].AsInt = LOCAL_SECOND + shopData["updateTimeSec"].AsInt;

		fileMgr.instance.fileSave();
	}

	public void fellowShopPayUpdate() {
		GameObject popup = GameObject.Find("fellowShopPopup");
		if(popup == null) {
			return;
		}
		JSONNode user = CDTables.rootJson["tables"]["user"];
		gameObjectSetMgr.instance.setGameObjectLabel(popup.transform.FindChild("topUi/cash/label"), user["cash"].AsInt.ToString());
		gameObjectSetMgr.instance.setGameObjectLabel(popup.transform.FindChild("topUi/mileage/label"), user["mileage"].AsLong.ToString());
	}

	#endregion

	#region 코스튬

	const string COSTUME_PANEL_PATH = "/root/UI Root/uiCamera/main/ui/heroPanel/costumePanel";

	//던전 코스튬 (100~104) 착용 여부
	public bool checkBouCostum(int cosCode) {
		return CDTables.rootJson["tables"]["user"]["player"]["currentDungeonCos"].AsInt == cosCode;
	}

	//피버 4단계 공격력 %: 코스튬을 입으면 더 오른다
	public float getCostumFeverAddPer() {
		// Twice threeStepAttackPer; any equipped costume (id above 0) multiplies it by
		// costumSkillAddDamage.
		float addPer = globalGameData.threeStepAttackPer * 2f;
		if(CDTables.rootJson["tables"]["user"]["player"]["currentDungeonCos"].AsInt > 0) {
			addPer *= globalGameData.costumSkillAddDamage;
		}
		return addPer;
	}

	//코스튬 패널: 던전마다 구매, 착용 상태
	public void costumePanelInit() {
		JSONClass playDungeon = CDTables.rootJson["playData"]["cartoonNormalDungeon"] as JSONClass;
		JSONNode user = CDTables.rootJson["tables"]["user"];
		int currentCos = user["player"]["currentDungeonCos"].AsInt;

		Transform panel = GameObject.Find(COSTUME_PANEL_PATH).transform;
		for(int i = 0; i < playDungeon.Count; i++) {
			string dungeonName = playDungeon.GetKey(i);
			// Rows are found by the dungeon key; the saint dungeon data with the same key supplies
			// the title.
			Transform item = panel.FindChild("scroll/" + dungeonName);
			bool buy = user["cartoonNormalDungeon"][dungeonName]["costumeBuy"].AsBool;

			gameObjectSetMgr.instance.setGameObjectLabel(item.FindChild("title"), stringMgr.instance.getJsonToStringData(CDTables.rootJson["playData"]["cartoonSaintDungeon"][dungeonName]["title"].Value));
			gameObjectSetMgr.instance.setGameObjectLabel(item.FindChild("buyBtn/value"), playDungeon[i]["costumeBuyCash"].Value);
			item.FindChild("buyBtn").gameObject.SetActive(!buy);
			item.FindChild("applyBtn").gameObject.SetActive(buy);
			// Marked applied only when bought and its costume id is the one equipped.
			item.FindChild("applyIcon").gameObject.SetActive(buy && playDungeon[i]["currentDungeonCos"].AsInt == currentCos);
		}
	}

	//코스튬 구매 완료
	public void costumOpenComplete(string dungeonName) {
		string title = stringMgr.instance.getJsonToStringData(CDTables.rootJson["playData"]["cartoonSaintDungeon"][dungeonName]["title"].Value);
		systemMessage(string.Format(stringMgr.instance.getJsonToStringData("costumeOpenComplete"), title), 3.0f);
		playerCosFreeViewUpdate(CDTables.rootJson["playData"]["cartoonNormalDungeon"][dungeonName]["currentDungeonCos"].AsInt);

		fileMgr.instance.fileSave();
	}

	//코스튬 미리보기
	public void costumeSelectFreeViewBtn(GameObject selectObj) {
		playerCosFreeViewUpdate(CDTables.rootJson["playData"]["cartoonNormalDungeon"][selectObj.name]["currentDungeonCos"].AsInt);
	}

	public void playerCosUpdate(int cosIndex) {
		if(playerCharacterObj) {
			playerCharacterObj.playerCos(cosIndex);
		}
	}

	public void playerCosFreeViewUpdate(int cosIndex) {
		playerCtrl freeView = GameObject.Find(COSTUME_PANEL_PATH + "/freeView/player").GetComponent<playerCtrl>();
		// The preview bypasses createCharacter, so _characterCtrl is set here before playerCos
		// uses it.
		freeView._characterCtrl = freeView.GetComponent<characterCtrl>();
		freeView.playerCos(cosIndex);
	}

	#endregion

	#region 유물

	const string RELIC_SCROLL_PATH = "/root/UI Root/uiCamera/main/ui/relicPanel/relicScorll";

	//rare 가 -1 이면 모두, userRelic 이 있으면 보유한 유물 제외
	List<int> getRelicList(JSONArray relicTable, int rare, JSONClass userRelic) {
		List<int> relicList = new List<int>();
		for(int i = 0; i < relicTable.Count; i++) {
			// rare -1 disables the rarity filter. Owned relics are keyed by their index as a
			// string.
			if(rare >= 0 && relicTable[i]["rare"].AsInt != rare) {
				continue;
			}
			if(userRelic != null && userRelic.ContainsKey(i.ToString())) {
				continue;
			}
			relicList.Add(i);
		}
		return relicList;
	}

	//유물 한 줄: 아이콘, 레벨과 이름, 효과
	void setRelicItem(Transform item, int index, JSONNode userRelic) {
		JSONNode relic = CDTables.rootJson["relicInfo"]["relicArray"][index];
		int lv = userRelic["lv"].AsInt;
		// init + upgrade * (lv - 1): init 5, upgrade 2, lv 4 gives 11.
		float value = relic["initValue"].AsFloat + relic["upgradeValue"].AsFloat * (lv - 1);

		gameObjectSetMgr.instance.setGameObjectSprite(item.FindChild("relicIcon"), relic["icon"].Value);
		gameObjectSetMgr.instance.setGameObjectLabel(item.FindChild("name"), string.Format("Lv.{0}/{1} {2}", lv, userRelic["maxLevel"].AsInt, getTranslation(relic["name"].Value)));
		gameObjectSetMgr.instance.setGameObjectLabel(item.FindChild("spec1"), string.Format(getTranslation(relic["text"].Value), value));
		// The max icon shows once lv reaches the owned maxLevel.
		item.FindChild("maxIcon").gameObject.SetActive(lv >= userRelic["maxLevel"].AsInt);
	}

	//유물 패널
	public void relicInit() {
		JSONClass userRelic = CDTables.rootJson["tables"]["user"]["relic"] as JSONClass;
		Transform dummy = clearListItem(GameObject.Find(RELIC_SCROLL_PATH).transform, "relicDummy");
		for(int i = 0; userRelic != null && i < userRelic.Count; i++) {
			string key = userRelic.GetKey(i);
			// Keys must be numeric; rows follow the dictionary's key order.
			setRelicItem(addListItem(dummy, key, i), int.Parse(key), userRelic[key]);
		}
	}

	//유물 뽑기: 아직 없는 일반 유물 하나 (allRelic 이면 모든 유물 중에서)
	public bool relicRandom(JSONArray relicTable, JSONClass userRelic, bool allRelic = false) {
		// The node is created and attached here so relicAddAndLevelup updates the same object.
		if(userRelic == null) {
			userRelic = new JSONClass();
			CDTables.rootJson["tables"]["user"]["relic"] = userRelic;
		}
		// Normal draws use rarity 0 only.
		List<int> relicList = getRelicList(relicTable, allRelic ? -1 : 0, userRelic);
		if(relicList.Count == 0) {
			return false;
		}
		int index = relicList[Random.Range(0, relicList.Count)];
		// Kept for getRelicIndex.
		_relicIndex = index.ToString();
		relicAddAndLevelup(index);
		return true;
	}

	//마지막으로 뽑은 유물
	public string getRelicIndex() {
		return _relicIndex;
	}

	//수호신 던전 보상 유물 (희귀 유물 중 하나)
	public int relicDrop() {
		List<int> relicList = getRelicList(CDTables.rootJson["relicInfo"]["relicArray"].AsArray, 1, null);
		// The table needs at least one rarity 1 relic, or indexing the empty list throws. Owned
		// relics can drop again.
		return relicList[Random.Range(0, relicList.Count)];
	}

	//유물 획득: 없으면 추가, 있으면 최대 레벨 +1
	public void relicAddAndLevelup(int relicIndex) {
		JSONClass userRelic = CDTables.rootJson["tables"]["user"]["relic"] as JSONClass;
		if(userRelic == null) {
			userRelic = new JSONClass();
			CDTables.rootJson["tables"]["user"]["relic"] = userRelic;
		}
		string key = relicIndex.ToString();
		// A duplicate raises maxLevel by 1 but not lv. A new relic starts at lv 1 with the table
		// maxLevel.
		if(userRelic.ContainsKey(key)) {
			userRelic[key]["maxLevel"].AsInt = userRelic[key]["maxLevel"].AsInt + 1;
		} else {
			JSONClass relic = new JSONClass();
			relic["lv"].AsInt = 1;
			relic["maxLevel"].AsInt = CDTables.rootJson["relicInfo"]["relicArray"][relicIndex]["maxLevel"].AsInt;
			userRelic[key] = relic;
		}
		// Relic bonuses are recomputed after every gain.
		relicManager.instance.relicUpdate();
	}

	//유물 정보 팝업
	public void relicInfoPopupInit(int index) {
		Transform panel = GameObject.Find("relicInfoPopup/panel").transform;
		setRelicItem(panel, index, CDTables.rootJson["tables"]["user"]["relic"][index.ToString()]);
		gameObjectSetMgr.instance.setGameObjectLabel(panel.FindChild("dropText"), getTranslation(CDTables.rootJson["relicInfo"]["relicArray"][index]["dropText"].Value));
	}

	//보유 유물 목록 팝업
	public void relicUserListPopupInitializeInit() {
		JSONNode userRelic = CDTables.rootJson["tables"]["user"]["relic"];
		gameObjectSetMgr.instance.setGameObjectLabel(GameObject.Find("relicUserListPopup/countLabel").transform, string.Format("{0}/{1}", userRelic.Count, CDTables.rootJson["relicInfo"]["relicArray"].Count));
		relicSort();
	}

	//보유 유물 정렬 (0 번호순, 1 레벨순)
	public void relicSort() {
		JSONClass userRelic = CDTables.rootJson["tables"]["user"]["relic"] as JSONClass;
		List<string> keyList = new List<string>();
		for(int i = 0; userRelic != null && i < userRelic.Count; i++) {
			keyList.Add(userRelic.GetKey(i));
		}
		// State 0 sorts by numeric index, so "10" follows "9"; any other state sorts by lv,
		// descending.
		if(relicSortState == 0) {
			keyList.Sort(delegate(string a, string b) {
				return int.Parse(a).CompareTo(int.Parse(b));
			});
		} else {
			keyList.Sort(delegate(string a, string b) {
				return userRelic[b]["lv"].AsInt.CompareTo(userRelic[a]["lv"].AsInt);
			});
		}

		Transform dummy = clearListItem(GameObject.Find("relicUserListPopup/scroll").transform, "dummy");
		for(int i = 0; i < keyList.Count; i++) {
			setRelicItem(addListItem(dummy, keyList[i], i), int.Parse(keyList[i]), userRelic[keyList[i]]);
		}
	}

	//뽑을 유물이 남았는지
	public bool checkRelic() {
		JSONClass userRelic = CDTables.rootJson["tables"]["user"]["relic"] as JSONClass;
		return getRelicList(CDTables.rootJson["relicInfo"]["relicArray"].AsArray, 0, userRelic).Count > 0;
	}

	#endregion

	#region 수호신, 리그

	int getDungeonIndex(string dungeonName) {
		switch(dungeonName) {
		case "animalDungeon":			return 1;
		case "religiousBodyDungeon":	return 2;
		case "indieDungeon":			return 3;
		case "driftingDungeon":			return 4;
		case "hsiYuChiDungeon":			return 5;
		}
		// Unknown names give -1, which turns the table paths below into names ending in "-1".
		return -1;
	}

	Vector3 getSpawnPosition(string path) {
		Transform[] points = GameObject.Find(path).GetComponentsInChildren<Transform>();
		// Index 0 is the parent, so a random child point is picked.
		return points[Random.Range(1, points.Length)].position;
	}

	//수호신 생성: 내 편은 동료, 상대는 보스
	bossExtend createSaint(string prefab, Vector3 position, characterCtrl.ECHARACTERTYPE type, JSONNode stat) {
		// Sort order 2 for the player's side, 3 for the enemy's; each goes into its own pool.
		characterCtrl saint = createCharacter(resourceLoadMgr.instance.getPrefab(prefab), position, type, type == characterCtrl.ECHARACTERTYPE.fellow ? 2 : 3);
		if(stat != null) {
			saint.setCharState(stat);
		}
		if(type == characterCtrl.ECHARACTERTYPE.fellow) {
			playerPool.Add(saint.gameObject);
		} else {
			monsterPool.Add(saint.gameObject);
		}
		return saint.GetComponent<bossExtend>();
	}

	//장착한 수호신 소환 (summonTimeSec 동안)
	public void createFellowSaint(Vector3 pos, bool manualSummon, int summonTimeSec) {
		string prefab = getSaintEquipToPrefab();
		if(prefab.Length == 0) {
			return;
		}
		bossExtend saint = createSaint(prefab, pos, characterCtrl.ECHARACTERTYPE.fellow, null);

		string saintHp = CDTables.rootJson["tables"]["user"]["player"]["saintHp"].Value;
		// Saved hp comes back only on automatic re-summons, and only if it is non-empty and not
		// "0". Manual summons start at full hp.
		if(!manualSummon && saintHp.Length > 0 && saintHp != "0") {
			saint._characterCtrl._hp = new numUnitAlphabet(saintHp);
		}
		// Passes the remaining time and the full duration.
		saint.summonSet(summonTimeSec, globalGameData.summonTime + relicManager.instance.summonSecAdd);
		setSaintBuff(prefab);
	}

	//수호신 던전 보스
	public void createSaintBoss(string prefab, string dungeonName, JSONNode stat) {
		bossExtend saint = createSaint(prefab, getSpawnPosition("/root/game Root/gameMap/SpawnPoint"), characterCtrl.ECHARACTERTYPE.boss, stat);
		numUnitAlphabet currentHp = new numUnitAlphabet(CDTables.rootJson["tables"]["user"]["cartoonSaintDungeon"][dungeonName]["currentHp"].Value);
		// A zero saved hp keeps the stat hp.
		if(!currentHp.IsZero()) {
			saint._characterCtrl._hp = currentHp;
		}
	}

	//리그: 내 수호신
	public void createMySaintLeage() {
		createSaint(getSaintEquipToPrefab(), getSpawnPosition("/root/game Root/gameMap/DungeonPlayerSpawnPoint"), characterCtrl.ECHARACTERTYPE.fellow, null);
	}

	//리그: 상대 수호신 (상대의 저장 데이터)
	public void createEnemySaintLeage(JSONNode targetInfo) {
		JSONNode saintDungeon = targetInfo["cartoonSaintDungeon"][targetInfo["player"]["saintEquip"].Value];
		string prefab = saintDungeon["prefab"].Value;

		string saintHp, saintDamage;
		float saintCritical, saintSkillChance;
		characterStateDataMgr.instance.getSaintStat(prefab, false, saintDungeon, out saintHp, out saintDamage, out saintCritical, out saintSkillChance);

		// The table row is copied through ToString and Parse so the overrides do not change the
		// shared table.
		JSONNode stat = JSON.Parse(CDTables.rootJson["baseStateFellowList"]["arrayFellow"][prefab].ToString());
		stat["hp"] = saintHp;
		stat["damage"] = saintDamage;
		stat["critical"].AsFloat = saintCritical;
		stat["skillChance"].AsFloat = saintSkillChance;
		createSaint(prefab, getSpawnPosition("/root/game Root/gameMap/SpawnPoint"), characterCtrl.ECHARACTERTYPE.boss, stat);
	}

	//수호신 hp 저장 (없으면 "0")
	public void saintHpSave() {
		string saintHp = "0";
		for(int i = 0; i < playerPool.Count; i++) {
			characterCtrl character = playerPool[i] != null ? playerPool[i].GetComponent<characterCtrl>() : null;
			// The last saint in the pool wins. "0" means none, and createFellowSaint then keeps
			// full hp.
			if(character != null && character._isSaint && character._hp != null) {
				saintHp = character._hp.getNumToString();
			}
		}
		CDTables.rootJson["tables"]["user"]["player"]["saintHp"] = saintHp;
	}

	//수호신 버프: 빈 문자열이면 해제
	public void setSaintBuff(string saintPrefab = "") {
		ESAINTBUFF buff = ESAINTBUFF.none;
		float buffValue = 0f;
		if(saintPrefab.Length > 0) {
			// The buff type comes from the equipped saint's dungeon name, the value from the
			// fellowBufEffect entry named by the saint.
			buff = (ESAINTBUFF)getDungeonIndex(CDTables.rootJson["tables"]["user"]["player"]["saintEquip"].Value);
			JSONNode fellowTable = CDTables.rootJson["baseStateFellowList"];
			buffValue = fellowTable["fellowBufEffect"][fellowTable["arrayFellow"][saintPrefab]["fellowBufEffect"].Value]["value"].AsFloat;
		}

		for(int i = 0; i < playerPool.Count; i++) {
			characterCtrl character = playerPool[i] != null ? playerPool[i].GetComponent<characterCtrl>() : null;
			if(character == null || character._isSaint) {
				continue;
			}
			if(buff == ESAINTBUFF.none) {
				character.endBuff();
			} else {
				// Multiplier 1 + value / 100: 20 gives 1.2. Saints themselves are skipped.
				character.startBuff(buff, character.transform.position, 1f + buffValue / 100f);
			}
		}

		buffLabel.gameObject.SetActive(buff != ESAINTBUFF.none);
		if(buff != ESAINTBUFF.none) {
			buffLabel.text = string.Format("{0} +{1}%", stringMgr.instance.getJsonToStringData("saintBuff"), buffValue);
		}
	}

	//장착한 수호신 프리팹 (없으면 "")
	public string getSaintEquipToPrefab() {
		// Whitespace-only counts as no saint.
		string saintEquip = CDTables.rootJson["tables"]["user"]["player"]["saintEquip"].Value.Trim();
		if(saintEquip.Length == 0) {
			return string.Empty;
		}
		return CDTables.rootJson["tables"]["user"]["cartoonSaintDungeon"][saintEquip]["prefab"].Value;
	}

	//수호신 능력치 표시
	public void updateSaintStat(string prefab, Transform hpVal, Transform damageVal, Transform criticalVal, Transform skillChanceVal) {
		JSONClass userSaint = CDTables.rootJson["tables"]["user"]["cartoonSaintDungeon"] as JSONClass;
		JSONNode saintDungeon = null;
		// The last matching entry wins; none leaves null for getSaintStat.
		for(int i = 0; i < userSaint.Count; i++) {
			if(userSaint[i]["prefab"].Value.Equals(prefab)) {
				saintDungeon = userSaint[i];
			}
		}

		string saintHp, saintDamage;
		float saintCritical, saintSkillChance;
		characterStateDataMgr.instance.getSaintStat(prefab, true, saintDungeon, out saintHp, out saintDamage, out saintCritical, out saintSkillChance);

		gameObjectSetMgr.instance.setGameObjectLabel(hpVal, new numUnitAlphabet(saintHp).getAlphabetStr());
		gameObjectSetMgr.instance.setGameObjectLabel(damageVal, new numUnitAlphabet(saintDamage).getAlphabetStr());
		gameObjectSetMgr.instance.setGameObjectLabel(criticalVal, string.Format("{0}%", saintCritical));
		gameObjectSetMgr.instance.setGameObjectLabel(skillChanceVal, string.Format("{0}%", saintSkillChance));
	}

	//수호신 능력치 강화 (0 hp, 1 공격, 2 치명, 3 스킬확률), 한 단계에 정수 1
	public void upgradeSaintStat(int statIndex, bool quick) {
		string[] statKeys = { "statHp", "statDamage", "statCritical", "statSkillChance" };
		// Critical and skill chance stop at 890 and 1400.
		int[] statMax = { int.MaxValue, int.MaxValue, 890, 1400 };

		JSONNode saintDungeon = CDTables.rootJson["tables"]["user"]["cartoonSaintDungeon"][CDTables.rootJson["selectDungeonInfo"]["name"].Value];
		int stat = saintDungeon[statKeys[statIndex]].AsInt;
		int count = quick ? 5 : 1;
		// The step count is clipped to what is left: stat 888 with quick gives 2.
		if(count > statMax[statIndex] - stat) {
			count = statMax[statIndex] - stat;
		}
		// One jungsu per step. Nothing happens at the cap or if jungsu is short.
		if(count <= 0 || !payment(globalGameData.payType.jungsu, count)) {
			return;
		}
		saintDungeon[statKeys[statIndex]].AsInt = stat + count;

		fileMgr.instance.fileSave();
	}

	//리그 팝업 (순위 정보를 받은 뒤)
	public void loadSaintLeagePopupPrefab() {
		loadPopupPrefab("saintLeagePopup");
	}

	//리그 시즌 보상: 유물과 캐시를 받고 보상 팝업
	public void loadSaintLeageSeasonRewardPopupPrefab(JSONNode reward) {
		CDTables.rootJson["SaintLeageSeasonReward"] = reward;
		JSONArray relic = reward["relic"].AsArray;
		for(int i = 0; i < relic.Count; i++) {
			relicAddAndLevelup(relic[i].AsInt);
		}
		payRise(globalGameData.payType.cash, reward["cash"].AsInt, string.Empty, false, 3);
		fileMgr.instance.fileSave();
		loadPopupPrefab("saintLeageSeasonRewardPopup");
	}

	//닉네임 만들기 팝업
	public void loadNickNameCreatePopupPrefab(string title, nickNameCreateCheck.nickNameCreateCheckClosed onCreate) {
		GameObject popup = loadPopupPrefab("nickNameCreatePopup");
		gameObjectSetMgr.instance.setGameObjectLabel(popup.transform.FindChild("title"), title);

		nickNameCreateCheck check = popup.GetComponent<nickNameCreateCheck>();
		check.nickNameCreatePopup = popup;
		check.setDelegate(onCreate);
	}

	#endregion

	#region 석상

	//석상 배치칸: 보유한 다음 석상으로, 마지막 다음은 빈칸
	public void stoneCompomentBtn(int slot) {
		JSONNode stoneDefence = CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"];
		JSONArray compomentList = stoneDefence["stoneCompomentList"].AsArray;
		JSONArray stoneList = stoneDefence["stoneList"].AsArray;

		int stone = compomentList[slot].AsInt;
		do {
			// Cycles 0 (empty), 1..Count, where k means stoneList[k - 1], skipping unowned stones.
			// With stones 1 and 3 owned: 1, 3, 0. Reaching 0 always ends the loop.
			stone = (stone + 1) % (stoneList.Count + 1);
		} while(stone > 0 && stoneList[stone - 1]["lv"].AsInt <= 0);
		compomentList[slot].AsInt = stone;

		fileMgr.instance.fileSave();
	}

	//석상 소환: 아직 없는 석상 하나를 영혼석으로
	public void stoneSummonBtn() {
		JSONArray stoneList = CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"]["stoneList"].AsArray;
		List<int> summonList = new List<int>();
		for(int i = 0; i < stoneList.Count; i++) {
			if(stoneList[i]["lv"].AsInt <= 0) {
				summonList.Add(i);
			}
		}
		// Costs stoneExp["0"]; nothing happens when every stone is owned or soul stones are short.
		if(summonList.Count == 0 || !payment(globalGameData.payType.soulStone, CDTables.rootJson["stoneExp"]["0"].AsInt)) {
			return;
		}
		stoneList[summonList[Random.Range(0, summonList.Count)]]["lv"].AsInt = 1;

		fileMgr.instance.fileSave();
	}

	//석상 레벨업: stoneExp[lv] 만큼 영혼석
	public void stoneUpgradeBtn(int type) {
		JSONNode stone = CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"]["stoneList"][type];
		int lv = stone["lv"].AsInt;
		JSONNode price = CDTables.rootJson["stoneExp"][lv.ToString()];
		// Unowned stones cannot be upgraded. A missing price row means the stone is at its top
		// level.
		if(lv <= 0 || price == null || !payment(globalGameData.payType.soulStone, price.AsInt)) {
			return;
		}
		stone["lv"].AsInt = lv + 1;

		fileMgr.instance.fileSave();
	}

	#endregion

	#region 던전

	const string WAR_PANEL_PATH = "/root/UI Root/uiCamera/main/ui/warPanel";

	//석상 던전 입장 버튼
	public void dungeonInit() {
		JSONNode user = CDTables.rootJson["tables"]["user"];
		JSONNode playData = CDTables.rootJson["playData"];
		Transform scroll = GameObject.Find(WAR_PANEL_PATH + "/scroll").transform;

		Transform stoneDestroy = scroll.FindChild("stoneDestroyBg");
		// currentStage is shown plus 1; bestStage is shown as stored.
		gameObjectSetMgr.instance.setGameObjectLabel(stoneDestroy.FindChild("stage"), (user["dungeon"]["currentStage"].AsInt + 1) + stringMgr.instance.getJsonToStringData("zzog"));
		dungeonEnterBtnInit(user["dungeon"], playData["dungeon"], stoneDestroy, true);

		Transform stoneDefence = scroll.FindChild("stoneDefenceBg");
		gameObjectSetMgr.instance.setGameObjectLabel(stoneDefence.FindChild("stage"), user["history"]["stoneDefence"]["bestStage"].AsInt + stringMgr.instance.getJsonToStringData("wave"));
		dungeonEnterBtnInit(user["history"]["stoneDefence"], playData["stoneInfo"], stoneDefence, false, false, true);
	}

	//무료, 유료 입장 버튼 (flatPrice: 입장료 고정, doublePrice: 유료 입장마다 두 배, 그 외 유료 횟수만큼)
	public void dungeonEnterBtnInit(JSONNode userDungeon, JSONNode playDataDungeon, Transform popup, bool flatPrice, bool hardMode = false, bool doublePrice = false) {
		int enterCount = userDungeon[hardMode ? "hardCurrentEnterCount" : "currentEnterCount"].AsInt;
		int freeCount = userDungeon[hardMode ? "hardFreeEnterCount" : "freeEnterCount"].AsInt;
		// Negative while free entries remain. Free 2 with 0 used gives -2, shown as free 2/2.
		int payCount = enterCount - freeCount;

		int cash = playDataDungeon["challengeCash"].AsInt;
		// Doubling: 10 with three paid entries costs 80.
		if(doublePrice) {
			for(int i = 0; i < payCount; i++) {
				cash *= 2;
			}
		} else if(!flatPrice && payCount >= 0) {
			// Linear: 10 with two paid entries costs 30. flatPrice keeps the base.
			cash *= payCount + 1;
		}

		Transform freeBtn = popup.FindChild(hardMode ? "hardFreeBtn" : "freeBtn");
		Transform payBtn = popup.FindChild(hardMode ? "hardBtn" : "btn");
		freeBtn.gameObject.SetActive(payCount < 0);
		payBtn.gameObject.SetActive(payCount >= 0);
		gameObjectSetMgr.instance.setGameObjectLabel(freeBtn.FindChild("enterText"), string.Format("{0} {1}/{2}", stringMgr.instance.getJsonToStringData("freeText"), payCount < 0 ? -payCount : 0, freeCount));
		gameObjectSetMgr.instance.setGameObjectLabel(payBtn.FindChild("value"), cash.ToString());

		//하드 모드가 있는 던전은 하드 버튼도
		if(!hardMode && userDungeon["hardFreeEnterCount"] != null) {
			// Runs once more with hardMode set, which stops further recursion.
			dungeonEnterBtnInit(userDungeon, playDataDungeon, popup, flatPrice, true, doublePrice);
		}
	}

	public string getNormalDungeonTableName(string dungeonName) {
		// indieDungeon gives "/DB/packageDungeon3".
		return "/DB/packageDungeon" + getDungeonIndex(dungeonName);
	}

	public string getHardNormalDungeonTableName(string dungeonName) {
		return "/DB/hardPackageDungeon" + getDungeonIndex(dungeonName);
	}

	public string getSaintTableName(string dungeonName) {
		return string.Format("/DB/saintDungeon{0}/arraySaint", getDungeonIndex(dungeonName));
	}

	//처음 여는 던전의 유저 데이터
	public void packageDungeonEnterJson(string dungeonName) {
		JSONClass dungeon = new JSONClass();
		dungeon["name"] = dungeonName;
		dungeon["bestPage"].AsInt = 0;
		dungeon["currentPage"].AsInt = 0;
		dungeon["hardCurrentPage"].AsInt = 0;
		dungeon["currentEnterCount"].AsInt = 0;
		dungeon["hardCurrentEnterCount"].AsInt = 0;
		// A newly opened dungeon gets one free entry in each mode.
		dungeon["freeEnterCount"].AsInt = 1;
		dungeon["hardFreeEnterCount"].AsInt = 1;
		dungeon["thisPackageBuy"].AsBool = false;
		dungeon["costumeBuy"].AsBool = false;
		CDTables.rootJson["tables"]["user"]["cartoonNormalDungeon"][dungeonName] = dungeon;
	}

	//던전 책 구매: 입장 횟수가 늘고 던전의 수호신을 얻는다
	public void packageDungeonOpenComplete(string dungeonName) {
		JSONNode dungeon = CDTables.rootJson["tables"]["user"]["cartoonNormalDungeon"][dungeonName];
		dungeon["thisPackageBuy"].AsBool = true;
		// Buying adds one free entry per mode.
		dungeon["freeEnterCount"].AsInt = dungeon["freeEnterCount"].AsInt + 1;
		dungeon["hardFreeEnterCount"].AsInt = dungeon["hardFreeEnterCount"].AsInt + 1;

		// The first bossList entry is granted as a fellow.
		string saint = CDTables.rootJson["playData"]["cartoonNormalDungeon"][dungeonName]["bossList"][0].Value;
		JSONNode tableFellow = CDTables.rootJson["baseStateFellowList"]["arrayFellow"][saint];
		addTakeFellow(saint);
		fellowRelicTakeMessage(string.Empty, saint, tableFellow["grade"].AsInt, getTranslation(tableFellow["charName"].Value) + stringMgr.instance.getJsonToStringData("fellowTakeMsg"));

		Destroy(GameObject.Find("openDungeonPopup"));
		fileMgr.instance.fileSave();
		// Saved locally, then sent to the server.
		CDnetworkMgr.instance.requsetSetUserData(false);
	}

	//패키지 던전 진행 중 보상 표시
	public void packageDungeonRewardViewUiUpdate(int page, JSONArray stageDataArray) {
		Transform view = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/dungeonTab/dungeonRewardView").transform;
		JSONNode stage = stageDataArray[page];
		gameObjectSetMgr.instance.setGameObjectLabel(view.FindChild("stage"), string.Format("{0}/{1}{2}", page + 1, stageDataArray.Count, stringMgr.instance.getJsonToStringData("zzog")));
		gameObjectSetMgr.instance.setGameObjectSprite(view.FindChild("pay/rewardIcon"), getPayIcon(stage["rewardType"].AsInt));
		gameObjectSetMgr.instance.setGameObjectLabel(view.FindChild("pay/reward"), stage["rewardValue"].Value);

		Transform fellow = view.FindChild("fellow");
		// The fellow icon shows only when the stage can drop one.
		fellow.gameObject.SetActive(stage["takeFellowRatio"].AsFloat > 0);
		gameObjectSetMgr.instance.setGameObjectSprite(fellow.FindChild("icon"), stage["takeFellowName"].Value);
	}

	//패키지 던전의 수호신 (적)
	public void createPackageDungeonSaint(int page, string bossPrefab, string dungeonName, JSONArray arraySaint) {
		createSaint(bossPrefab, getSpawnPosition("/root/game Root/gameMap/SpawnPoint"), characterCtrl.ECHARACTERTYPE.boss, arraySaint[page]);
	}

	//석상 던전 보상 표시
	void stoneRewardViewUpdate(string stageText, int payType, int payValue, int payType1, int payValue1) {
		Transform view = GameObject.Find(WAR_PANEL_PATH + "/stoneRewardView").transform;
		gameObjectSetMgr.instance.setGameObjectLabel(view.FindChild("stage"), stageText);

		Transform pay = view.FindChild("pay");
		// A reward slot with value 0 is hidden.
		pay.gameObject.SetActive(payValue > 0);
		gameObjectSetMgr.instance.setGameObjectSprite(pay.FindChild("rewardIcon"), getPayIcon(payType));
		gameObjectSetMgr.instance.setGameObjectLabel(pay.FindChild("reward"), payValue.ToString());

		pay = view.FindChild("pay1");
		pay.gameObject.SetActive(payValue1 > 0);
		gameObjectSetMgr.instance.setGameObjectSprite(pay.FindChild("rewardIcon"), getPayIcon(payType1));
		gameObjectSetMgr.instance.setGameObjectLabel(pay.FindChild("reward"), payValue1.ToString());
	}

	public void stoneDestoryRewardViewUiUpdate(int stage, JSONArray overcome) {
		JSONNode stageNode = overcome[stage];
		stoneRewardViewUpdate((stage + 1) + stringMgr.instance.getJsonToStringData("zzog"),
			(int)globalGameData.payType.cash, stageNode["cashReward"].AsInt,
			(int)globalGameData.payType.mapae, stageNode["mapaeReward"].AsInt);
	}

	//석상 방어: 첫 달성이면 최고 기록 보상도
	public void stoneDefenceRewardViewUiUpdate(int step, JSONArray arrayZenList) {
		JSONNode stepNode = arrayZenList[step];
		// The best-record reward counts only while bestStage is at or below this step; otherwise
		// it shows as 0 and is hidden.
		bool first = CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"]["bestStage"].AsInt <= step;
		stoneRewardViewUpdate((step + 1) + stringMgr.instance.getJsonToStringData("wave"),
			stepNode["payType"].AsInt, stepNode["payValue"].AsInt,
			stepNode["bestPayType"].AsInt, first ? stepNode["bestPayValue"].AsInt : 0);
	}

	//결과 팝업
	public void loadDungeonResultPopupPrefab() {
		loadPopupPrefab("dungeonResultPopup");
	}

	public void loadStoneDefenceResultPopupPrefab() {
		loadPopupPrefab("stoneDefenceResultPopup");
	}

	public void packageDungeonResultPopup() {
		loadPopupPrefab("packageDungeonResultPopup");
	}

	public void saintDungeonResultPopup() {
		loadPopupPrefab("saintDungeonResultPopup");
	}

	#endregion

	#region 상점, 보상

	//밀수 상점
	public void smugglerShopInitStart() {
		JSONArray shopList = CDTables.rootJson["tables"]["user"]["history"]["smugglerShop"]["smugglerShopList"].AsArray;
		JSONNode tableFellow = CDTables.rootJson["baseStateFellowList"]["arrayFellow"];
		JSONArray relicTable = CDTables.rootJson["relicInfo"]["relicArray"].AsArray;

		Transform dummy = clearListItem(GameObject.Find("smugglerShopPopup/panel/scroll").transform, "dummy");
		for(int i = 0; i < shopList.Count; i++) {
			JSONNode shopItem = shopList[i];
			Transform item = addListItem(dummy, i.ToString(), i);
			Transform icon = item.FindChild("icon");
			string nameStr;
			// Type 0 is a fellow, 1 a relic, anything else a currency.
			switch(shopItem["type"].AsInt) {
			case 0:
				int grade = tableFellow[shopItem["prefab"].Value]["grade"].AsInt;
				gameObjectSetMgr.instance.setGameObjectSprite(icon, shopItem["prefab"].Value);
				setCharacterGradeFrameImg(grade, icon.FindChild("bg").GetComponent<UISprite>(), icon.FindChild("edge").GetComponent<UISprite>());
				nameStr = setCharacterGradeText(null, grade) + getTranslation(tableFellow[shopItem["prefab"].Value]["charName"].Value);
				break;
			case 1:
				gameObjectSetMgr.instance.setGameObjectSprite(icon, shopItem["relicIcon"].Value);
				nameStr = getTranslation(relicTable[shopItem["relicIndex"].AsInt]["name"].Value);
				break;
			default:
				gameObjectSetMgr.instance.setGameObjectSprite(icon, getPayIcon(shopItem["payType"].AsInt));
				nameStr = string.Format("X{0}", shopItem["payValue"].AsInt);
				break;
			}
			gameObjectSetMgr.instance.setGameObjectLabel(item.FindChild("name"), nameStr);
			gameObjectSetMgr.instance.setGameObjectLabel(item.FindChild("buyBtn/value"), shopItem["buyValue"].Value);

			bool buy = shopItem["buy"].AsBool;
			item.FindChild("completeIcon").gameObject.SetActive(buy);
			item.FindChild("buyBtn").gameObject.SetActive(!buy);
		}
		smugglerShopPayUpdate();
	}

	//밀수 상점 목록 교체 (남은 시간이 없을 때)
	public void setSmugglerShopUpdate(int remainTime) {
		if(remainTime > 0) {
			return;
		}
		JSONNode smugglerShop = CDTables.rootJson["tables"]["user"]["history"]["smugglerShop"];
		JSONNode shopData = CDTables.rootJson["playData"]["smugglerShop"];
		JSONArray itemList = shopData["itemList"].AsArray;

		JSONArray shopList = new JSONArray();
		foreach(int index in randomIndexList(itemList.Count, shopData["listCount"].AsInt)) {
			// Copied through ToString and Parse so the buy flag is not written into playData.
			JSONNode shopItem = JSON.Parse(itemList[index].ToString());
			shopItem["buy"].AsBool = false;
			shopList.Add(shopItem);
		}
		smugglerShop["smugglerShopList"] = shopList;
		smugglerShop["shopUpdateEndTime"].AsInt = LOCAL_SECOND + shopData["updateTimeSec"].AsInt;

		fileMgr.instance.fileSave();
	}

	public void smugglerShopPayUpdate() {
		GameObject popup = GameObject.Find("smugglerShopPopup");
		if(popup == null) {
			return;
		}
		gameObjectSetMgr.instance.setGameObjectLabel(popup.transform.FindChild("topUi/mapae/label"), CDTables.rootJson["tables"]["user"]["mapae"].AsLong.ToString());
	}

	//출석 보상: 부스터 중이면 두 배 (부스터 보상 제외), 다음 날까지 대기
	public void connectRewardBtn() {
		JSONNode user = CDTables.rootJson["tables"]["user"];
		JSONArray rewardList = CDTables.rootJson["connectReward"]["connectReward"].AsArray;
		// The reward day wraps with the list length.
		int day = user["dayConnect"].AsInt % rewardList.Count;

		globalGameData.payType payType = (globalGameData.payType)rewardList[day]["payType"].AsInt;
		long payValue = rewardList[day]["payValue"].AsLong;
		// An active boost multiplies the reward by gameCfBuf, except for boost rewards.
		if(gameCfBuf == globalGameData.cfBufValue && payType != globalGameData.payType.cfBoost) {
			payValue *= gameCfBuf;
		}
		payRise(payType, payValue, payValue.ToString(), true, 3);

		// Stores the next day's index, also wrapped.
		user["dayConnect"].AsInt = (day + 1) % rewardList.Count;
		// Seconds until the next shifted day boundary, the same shift dayInit uses.
		user["dayConnectCoolTime"].AsInt = globalGameData.dayTime24Hour - (LOCAL_SECOND + 3600 * 9) % globalGameData.dayTime24Hour;

		fileMgr.instance.fileSave();
	}

	//부스터 구매 (캐시 100)
	public void connectRewardBuyBtn() {
		// The boost costs 100 cash and is not granted if payment fails.
		if(!payment(globalGameData.payType.cash, 100)) {
			return;
		}
		payRise(globalGameData.payType.cfBoost, 1, string.Empty, true, 3);
		Destroy(GameObject.Find("packagePopup"));

		fileMgr.instance.fileSave();
	}

	//정액제 시작: 매일 받을 보상 (남은 날 * 10, 끝자리 1 이면 오늘 받음)
	void fixedChargeStart(string type) {
		JSONNode fixedCharge = CDTables.rootJson["playData"]["fixedCharge"][type];
		JSONNode history = CDTables.rootJson["tables"]["user"]["history"];
		int day = fixedCharge["day"].AsInt;
		// Ends one second before now + day lengths.
		history[type + "FixedChargeDayTime"].AsInt = LOCAL_SECOND + day * globalGameData.dayTime24Hour - 1;
		// day * 10: 30 days gives 300, ending in 0.
		history[type + "FixedChargeReward"].AsInt = day * 10;
		if(fixedCharge["nowCash"].AsInt > 0) {
			payRise(globalGameData.payType.cash, fixedCharge["nowCash"].AsInt, string.Empty, true, 3);
		}

		fileMgr.instance.fileSave();
	}

	public void freeFixedChargeBtn() {
		fixedChargeStart("free");
	}

	//이벤트 팝업: 해당 단계 패널만 보인다
	Transform eventPopPanel(int step) {
		Transform popup = GameObject.Find("eventPopup/step" + step).transform.parent;
		// Only step panels 0..3 exist; step must be one of them.
		for(int i = 0; i < 4; i++) {
			popup.FindChild("step" + i).gameObject.SetActive(i == step);
		}
		return popup.FindChild("step" + step);
	}

	//보상 한 칸: 아이콘, 수량, 받기 버튼, 완료
	void setEventRewardItem(Transform item, string buttonName, JSONNode reward, string progress, bool rewardAble, bool rewarded) {
		gameObjectSetMgr.instance.setGameObjectLabel(item.FindChild("value"), progress);
		gameObjectSetMgr.instance.setGameObjectSprite(item.FindChild("pay/icon"), getPayIcon(reward["payType"].AsInt));
		gameObjectSetMgr.instance.setGameObjectLabel(item.FindChild("pay/label"), reward["payValue"].Value);
		// The claim button shows only when the reward is reachable and not yet taken.
		item.FindChild(buttonName).gameObject.SetActive(rewardAble && !rewarded);
		item.FindChild("completeIcon").gameObject.SetActive(rewarded);
	}

	void eventReward(JSONNode reward) {
		// Both forms are passed so gold rewards use the string amount.
		payRise((globalGameData.payType)reward["payType"].AsInt, reward["payValue"].AsLong, reward["payValue"].Value, true, 3);
		fileMgr.instance.fileSave();
	}

	//임무 진행값 (유저 데이터에서)
	int getEventMissionValue(eventMgr.EEVENTSTEP1_TYPE type) {
		JSONNode user = CDTables.rootJson["tables"]["user"];
		int value = 0;
		switch(type) {
		case eventMgr.EEVENTSTEP1_TYPE.fellowUpgrade:
			JSONArray fellowList = user["fellowInfo"]["fellowList"].AsArray;
			for(int i = 0; i < fellowList.Count; i++) {
				// The highest 0-based level among owned fellows.
				if(value < fellowList[i]["level"].AsInt) {
					value = fellowList[i]["level"].AsInt;
				}
			}
			break;
		case eventMgr.EEVENTSTEP1_TYPE.stoneDungeon:
			value = user["dungeon"]["bestStage"].AsInt;
			break;
		case eventMgr.EEVENTSTEP1_TYPE.saintLevel:
			value = user["history"]["saintBestLevel"].AsInt;
			break;
		case eventMgr.EEVENTSTEP1_TYPE.former:
			value = user["formerLife"]["normalFormerLifeCount"].AsInt + user["formerLife"]["cashFormerLifeCount"].AsInt + user["formerLife"]["transcendFormerLifeCount"].AsInt;
			break;
		case eventMgr.EEVENTSTEP1_TYPE.relic:
			value = user["relic"].Count;
			break;
		}
		return value;
	}

	//임무 달성: eventMgr 가 기록했거나 진행값이 목표에 닿았으면
	bool eventMissionComplete(eventMgr.EEVENTSTEP1_TYPE type) {
		int index = (int)type;
		// Either a flag recorded by eventMgr or the current value reaching the goal.
		return CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep0"]["complete" + index].AsBool
			|| getEventMissionValue(type) >= CDTables.rootJson["eventInfo"]["eventStep0"][index]["value"].AsInt;
	}

	//이벤트 0: 임무 보상 (eventInfo/eventStep0[임무], 받으면 reward<임무>)
	public void updateEventPopStep0() {
		Transform panel = eventPopPanel(0);
		JSONArray missionList = CDTables.rootJson["eventInfo"]["eventStep0"].AsArray;
		JSONNode eventJson = CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep0"];
		for(int i = 0; i < missionList.Count; i++) {
			eventMgr.EEVENTSTEP1_TYPE type = (eventMgr.EEVENTSTEP1_TYPE)i;
			int value = getEventMissionValue(type);
			int goal = missionList[i]["value"].AsInt;
			// Mission i is cast to the enum, so table order must match it. Progress is capped at
			// the goal: 7 of 5 shows 5/5.
			setEventRewardItem(panel.FindChild("mission" + i), i.ToString(), missionList[i], string.Format("{0}/{1}", value < goal ? value : goal, goal), eventMissionComplete(type), eventJson["reward" + i].AsBool);
		}
	}

	public void eventPopStep0Reward(eventMgr.EEVENTSTEP1_TYPE type) {
		int index = (int)type;
		JSONNode mission = CDTables.rootJson["eventInfo"]["eventStep0"][index];
		JSONNode eventJson = CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep0"];
		if(eventJson["reward" + index].AsBool || !eventMissionComplete(type)) {
			return;
		}
		// The flag is set before paying, so a repeated call pays nothing.
		eventJson["reward" + index].AsBool = true;
		eventReward(mission);
		updateEventPopStep0();
	}

	//이벤트 1: 7일 출석, 4일째와 6일째 보상
	public void updateEventPopStep1() {
		Transform panel = eventPopPanel(1);
		JSONNode eventJson = CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep1"];
		// Day 1 is the start day; earlier days show as complete.
		int day = (LOCAL_SECOND - eventJson["eventStartDaySec"].AsInt) / globalGameData.dayTime24Hour + 1;
		for(int i = 1; i <= 7; i++) {
			panel.FindChild("day" + i + "/nowIcon").gameObject.SetActive(i == day);
			panel.FindChild("day" + i + "/completeIcon").gameObject.SetActive(i < day);
		}
		foreach(int rewardDay in new int[] { 4, 6 }) {
			string key = string.Format("day{0}reward", rewardDay);
			// Day 4 and day 6 rewards are paid on opening the panel, once each.
			if(day >= rewardDay && !eventJson[key].AsBool) {
				eventJson[key].AsBool = true;
				eventReward(CDTables.rootJson["eventInfo"]["eventStep1"]["day" + rewardDay]);
			}
		}
	}

	//이벤트 2: 사흘, 날마다 남은 시간
	public void updateEventPopStep2() {
		Transform panel = eventPopPanel(2);
		JSONNode eventJson = CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep2"];
		for(int i = 1; i <= 3; i++) {
			Transform item = panel.FindChild("day" + i);
			int remainTime = eventJson["eventEndDay" + i + "Sec"].AsInt - LOCAL_SECOND;
			// Current while the remaining time fits in one eventTimeDay; complete once it runs
			// out.
			item.FindChild("nowIcon").gameObject.SetActive(remainTime > 0 && remainTime <= globalGameData.eventTimeDay);
			item.FindChild("completeIcon").gameObject.SetActive(remainTime <= 0);
			gameObjectSetMgr.instance.setGameObjectLabel(item.FindChild("time"), getStringTime3(remainTime));
			gameObjectSetMgr.instance.setGameObjectLabel(item.FindChild("count"), eventJson["dayCount" + i].Value);
		}
	}

	//이벤트 3: 캐시, 마일리지 목표 보상 (State 1 달성, 2 받음)
	public void updateEventPopStep3() {
		Transform panel = eventPopPanel(3);
		JSONArray rewardList = CDTables.rootJson["eventInfo"]["eventStep3"].AsArray;
		JSONNode eventJson = CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep3"];
		gameObjectSetMgr.instance.setGameObjectLabel(panel.FindChild("time"), getStringTime4(eventJson["eventEndDaySec"].AsInt - LOCAL_SECOND));
		for(int i = 0; i < rewardList.Count; i++) {
			// Index 0 is cash and every other index mileage; these are the keys payment adds to.
			string key = i == 0 ? "cash" : "mileage";
			int value = eventJson[key].AsInt;
			int goal = rewardList[i]["value"].AsInt;
			// State 0 means not reached, 1 reached, 2 claimed; reaching the goal moves 0 to 1.
			if(value >= goal && eventJson[key + "State"].AsInt == 0) {
				eventJson[key + "State"].AsInt = 1;
			}
			setEventRewardItem(panel.FindChild("reward" + i), i.ToString(), rewardList[i], string.Format("{0}/{1}", value < goal ? value : goal, goal), value >= goal, eventJson[key + "State"].AsInt == 2);
		}
	}

	public void eventPopStep3Reward(int index) {
		string key = index == 0 ? "cash" : "mileage";
		JSONNode reward = CDTables.rootJson["eventInfo"]["eventStep3"][index];
		JSONNode eventJson = CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep3"];
		// No claim when already claimed or below the goal.
		if(eventJson[key + "State"].AsInt == 2 || eventJson[key].AsInt < reward["value"].AsInt) {
			return;
		}
		eventJson[key + "State"].AsInt = 2;
		eventReward(reward);
		updateEventPopStep3();
	}

	//업적 버튼의 new 표시
	public void achievementBtnNewImgCheck() {
		JSONNode achievement = CDTables.rootJson["tables"]["user"]["achievement"];
		bool isNew = false;
		for(int i = 0; i < achievement.Count; i++) {
			for(int j = 0; j < achievement[i].Count; j++) {
				// New shows when any achievement is complete but unclaimed.
				if(achievement[i][j]["complete"].AsBool && !achievement[i][j]["reward"].AsBool) {
					isNew = true;
				}
			}
		}
		GameObject.Find("/root/UI Root/uiCamera/main/topUi/achievementBtn").transform.FindChild("newImg").gameObject.SetActive(isNew);
		GameObject.Find("/root/UI Root_width/uiCamera/main/topUi/achievementBtn").transform.FindChild("newImg").gameObject.SetActive(isNew);
	}

	#endregion

	#region 광고

	//보상 부스터: 남은 부스터가 있으면 쓰고, 없으면 광고를 본다
	public void cfView() {
		// One stored boost is spent if available; otherwise a video ad plays.
		if(payment(globalGameData.payType.cfBoost, 1)) {
			cfViewResult(true);
			return;
		}
		cfMgr.instance.startVideoAds(cfViewResult, false);
	}

	void cfViewResult(bool finished) {
		// Unpause and unlock happen even when the ad is not finished.
		pauseUnity(false);
		setMenuLock(false);
		if(finished) {
			gameCfBuf = globalGameData.cfBufValue;
		}
	}

	public void cfadmob() {
		cfMgr.instance.startAdmob(null);
	}

	//동영상 광고가 없을 때: 전면 광고를 보고 부스터
	public void videoFialAndcfadmob(bool gameSpeedUp) {
		cfMgr.instance.startAdmob(delegate() {
			// After an interstitial, the boost is granted only when gameSpeedUp is false.
			cfViewResult(!gameSpeedUp);
		});
	}

	#endregion

	#region 결제

	//상품 등록 (상품 ID 는 키: characterPackage1 …)
	void iapInit() {
		// Each product id equals its key.
		MadIAP.PurchaseProductInfo consumable = new MadIAP.PurchaseProductInfo(UnityEngine.Purchasing.ProductType.Consumable);
		foreach(string key in new string[] { "characterPackage1", "characterPackage2", "characterPackage3", "mileagePackage", "fixedCharge" }) {
			consumable.addProductInfo(key, key, MadIAP.StoreType.GOOGLE);
		}
		// Dungeon books are non-consumable; the other products are consumable.
		MadIAP.PurchaseProductInfo nonConsumable = new MadIAP.PurchaseProductInfo(UnityEngine.Purchasing.ProductType.NonConsumable);
		foreach(string key in new string[] { "indieBook", "driftingBook" }) {
			nonConsumable.addProductInfo(key, key, MadIAP.StoreType.GOOGLE);
		}

		Dictionary<UnityEngine.Purchasing.ProductType, MadIAP.PurchaseProductInfo> products = new Dictionary<UnityEngine.Purchasing.ProductType, MadIAP.PurchaseProductInfo>();
		products.Add(consumable.productType, consumable);
		products.Add(nonConsumable.productType, nonConsumable);
		MadIAP.instance.initProducts(MadIAP.StoreType.GOOGLE, products, null, null);
	}

	//상품 가격과 ID
	public void getIapData(string key, out string price, out string productId) {
		productId = key;
		price = MadIAP.instance.getProductInfo(productId).localizedPriceString;
	}

	//구매: 결제가 확인되면 onPaid
	void iapBuy(string key, EventDelegate.Callback onPaid) {
		// A false return shows a network error. Reward, save and server sync run only on confirmed
		// success.
		if(!MadIAP.instance.buyProduct(key, delegate(bool success) {
			if(success) {
				onPaid();
				fileMgr.instance.fileSave();
				CDnetworkMgr.instance.requsetSetUserData(false);
			}
		})) {
			systemMessage(stringMgr.instance.getJsonToStringData("networkError"), 1.0f);
		}
	}

	//패키지 보상: 유물, 동료, 캐시, 마패, 영혼석
	void iapPackageReward(string package, int relic, string[] fellows, int cash, int mapae, int soulStone) {
		// relic -1 means no relic.
		if(relic >= 0) {
			relicAddAndLevelup(relic);
		}
		for(int i = 0; i < fellows.Length; i++) {
			addTakeFellow(fellows[i]);
		}
		payRise(globalGameData.payType.cash, cash, string.Empty, true, 3);
		payRise(globalGameData.payType.mapae, mapae, string.Empty, false, 3);
		payRise(globalGameData.payType.soulStone, soulStone, string.Empty, false, 3);
		// Marks the package as bought.
		CDTables.rootJson["tables"]["user"]["iapBuy"][package].AsInt = 1;
		Destroy(GameObject.Find("packagePopup"));
	}

	public void IAPcharacterPackage1Btn() {
		iapBuy("characterPackage1", delegate() {
			iapPackageReward("package1", 31, new string[] { "boss17" }, 100, 2000, 30);
		});
	}

	public void IAPcharacterPackage2Btn() {
		iapBuy("characterPackage2", delegate() {
			iapPackageReward("package2", 9, new string[] { "boss1" }, 300, 5000, 100);
		});
	}

	public void IAPcharacterPackage3Btn() {
		iapBuy("characterPackage3", delegate() {
			iapPackageReward("package3", -1, new string[] { "boss34", "boss35", "boss36", "boss37" }, 1000, 300, 0);
		});
	}

	public void IAPmileagePackageBtn() {
		iapBuy("mileagePackage", delegate() {
			payRise(globalGameData.payType.cash, 1000, string.Empty, true, 3);
			payRise(globalGameData.payType.mileage, 100000, string.Empty, false, 3);
			Destroy(GameObject.Find("packagePopup"));
		});
	}

	public void IAPfixedChargeBtn() {
		iapBuy("fixedCharge", delegate() {
			fixedChargeStart("iap");
		});
	}

	public void IAPindieBookBtn() {
		iapBuy("indieBook", delegate() {
			packageDungeonOpenComplete("indieDungeon");
		});
	}

	public void IAPdriftingBookBtn() {
		iapBuy("driftingBook", delegate() {
			packageDungeonOpenComplete("driftingDungeon");
		});
	}

	#endregion
}
