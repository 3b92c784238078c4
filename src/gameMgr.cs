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

		isSpeechOn = PlayerPrefs.GetInt(globalGameData.speechOnOff) == 0;
		isDamageEffectOn = PlayerPrefs.GetInt(globalGameData.damageOnOff) == 0;
		_autoSkillOn = PlayerPrefs.GetInt(globalGameData.autoSkillOnOff) == 0;
		relicSortState = PlayerPrefs.GetInt(globalGameData.relicSort);

		currentTimeReStart();
	}

	//서버 시간 기준으로 시계 재시작
	public void currentTimeReStart() {
		_localTimeBase = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		_localTimeStart = Time.realtimeSinceStartup;
	}
}
