using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DMSimpleJSON;

public partial class gameMgr : MonoBehaviour {

	public enum ESAINTBUFF : int
	{
		none = -1,
		animal = 1, //동물보호
		religiousBody = 2, //불심의몸
		indie = 3, //고난의인도
		drifting = 4, //곤핀의부유
		hsiYuChi = 5, //서유기
	}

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
			return _localTimeBase + (int)(Time.realtimeSinceStartup - _localTimeStart);
		}
	}

	void Awake() {
		instance = this;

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
		_systemMessageObj.SetActive(false);
		_takeMessageObj.SetActive(false);
		_menuLock.SetActive(false);
		_menuLock_width.SetActive(false);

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

		if(type == globalGameData.payType.gold) {
			numUnitAlphabet gold = new numUnitAlphabet(node[key].Value);
			numUnitAlphabet price = new numUnitAlphabet(bigValue);
			if(gold < price) {
				return false;
			}
			node[key] = (gold - price).getNumToString();
		} else {
			long balance = node[key].AsLong;
			if(balance < value) {
				return false;
			}
			node[key].AsLong = balance - value;
		}
		//이벤트 4단계: 쓴 캐시, 마일리지
		if(eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep4 && (type == globalGameData.payType.cash || type == globalGameData.payType.mileage)) {
			CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep3"][key].AsInt += value;
		}

		payLabelUpdate(type);
		if(paySuccess != null) {
			paySuccess();
		}
		return true;
	}

	//재화 증가
	public void payRise(globalGameData.payType type, long value, string bigValue = "", bool showMessage = false, int messageTime = 3) {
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
		if(serverTime > 0) {
			_localTimeBase = serverTime;
			_localTimeStart = Time.realtimeSinceStartup;
		}
	}

	//분:초
	public string getStringTime2(int sec) {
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
		return string.Format("{0}:{1:00}:{2:00}", sec / 3600, sec % 3600 / 60, sec % 60);
	}

	//일 시:분:초
	public string getStringTime4(int sec) {
		if(sec < 0) {
			sec = 0;
		}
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
		int today = (LOCAL_SECOND + 3600 * 9) / globalGameData.dayTime24Hour;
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
		}

		fileMgr.instance.fileSave();
	}

	//핫 타임 체크: 저장 직후 받은 서버 시간으로 시계를 맞추고 날짜가 바뀌었으면 초기화
	public void hotTimeCheck() {
		currentTimeReStart();
		dayInit(false);
	}

	#endregion

	#region 메시지, 팝업

	GameObject loadPopupPrefab(string popupName) {
		GameObject popup = Instantiate(Resources.Load("prefab/" + popupName)) as GameObject;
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
		if(modelTr.FindChild(prefab) != null) {
			return;
		}
		GameObject model = Instantiate(resourceLoadMgr.instance.getPrefab(prefab)) as GameObject;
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
		fileMgr.instance.fileSave();
		loadNoticePopupPrefab(msg.Trim(), null);
	}

	//접속하지 않은 동안의 보상
	public void noConnectResult() {
		if(CDTables.rootJson["tables"]["user"]["resultTime"].AsInt >= 60) {
			loadPopupPrefab("notConnectResultPopup");
		}
	}

	public void gameQuit() {
		Application.Quit();
	}

	#endregion
}
