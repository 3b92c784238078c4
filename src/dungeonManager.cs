/*
 * Runs the dungeon modes on top of gameMgr's normal stage: stone destroy, stone defence, five
 * package dungeons, saint boss dungeons and the saint league. Each entry routine checks progress
 * stored in CDTables and charges cash unless entry is free. It then counts the entry and starts a
 * door-animation coroutine that clears the stage and spawns that mode's actors. Timer coroutines
 * and per-stage clear callbacks then advance the run and pay rewards. Runs end in endDungeon,
 * reached through dungeonGameOver or straight from the stone destroy timer, which picks a result
 * popup from dungeonType and the _is* flags before resetting them. gameMgr.isStageClear doubles as
 * a transition lock that makes dungeonGameOver ignore calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DMSimpleJSON;

public class dungeonManager : MonoBehaviour {
    
    /// <summary>
    /// spacetime is an alias of stoneDestroy, so both are 0 and compare equal, and one switch
    /// cannot have a case for each. stoneDefence continues at 1 and saintLeage ends at 13. none
    /// (-1) marks that no run is active: endDungeon sets it back, and dungeonEnter consults
    /// selectDungeonInfo for a saint dungeon only while the type is still none.
    /// </summary>
    public enum EDUNGEONTYPE
	{
		none = -1,
		stoneDestroy,
		spacetime = stoneDestroy,
        stoneDefence,
        stoneUserDefence,
        animal,
        religiousBody,
        animalSaint,
        religiousBodySaint,
        indie,
        indieSaint,
        drifting,
        driftingSaint,
        hsiYuChi,
        hsiYuChiSaint,
        saintLeage,
	}    
    
    /// <summary>
    /// Stone destroy run totals: zeroed in dungeonStoneDestroyEnter, grown by each cleared stage in
    /// stoneDestroyNextStage and read back through getDungeonRewardMapae and getDungeonRewardCash.
    /// </summary>
    private int dungeonRewardCash;
    private long dungeonRewardMapae;
    
    /// <summary>
    /// Stone defence cursor into the eight stoneCompomentList slots. createDungeonMyPotal resumes
    /// its scan from here, so each slot's stone is spawned at most once per run.
    /// </summary>
    private int stoneDefencePotalIndex;
    /// <summary>
    /// Spawn point index (1 or 2) for the next replacement stone, set from the orderPos of the
    /// stone that just fell.
    /// </summary>
    private int stoneDefencePotalPosition = 1;
    /// <summary>
    /// Count of stones spawned and not yet destroyed. createDungeonMyPotal adds one per spawn and
    /// stoneDefenceNextStageClear removes one; the run ends when it reaches zero or below.
    /// </summary>
    private int stoneDefencePotalCreateCount;
    
    /// <summary>
    /// Filled from GetComponentsInChildren, which includes the spawn-point parent, so index 0 is
    /// the parent itself and real points start at 1.
    /// </summary>
    private Transform[] playerDungeonPoints = null;
	private Transform[] potalDungeonPoints = null;

    /// <summary>
    /// Package dungeon nodes loaded by packageDungeonEnter and read by the stage routines. These
    /// are the user's progress node (currentPage, hardCurrentPage, bestPage, enter counts), that
    /// dungeon's play data (bossList) and the normal or hard stage table.
    /// </summary>
    private JSONNode _jsonCartoonNormalDungeon;	
    private JSONNode _jsonPlayDataCartoonNormalDungeon;	
    private JSONNode _jsonPackageDungeon;	
    /// <summary>
    /// _saintDungeonStat is the arraySaint row for the saint's current lv. _saintTagetStatNode is
    /// the league opponent passed to leageEnter, read for its nickname and handed to
    /// createEnemySaintLeage.
    /// </summary>
    private JSONNode _saintDungeonStat;
    private JSONNode _saintTagetStatNode;
	
	/// <summary>
	/// Row count of the loaded stageDataArray. A saved page equal to it means the dungeon is fully
	/// cleared, and entry is refused.
	/// </summary>
	private int _maxPackageDungeonStage;
	private string _saintDungeonPrefabName;
    
    /// <summary>
    /// Current mode, none between runs; dungeonUIChange and endDungeon branch on it.
    /// </summary>
    public dungeonManager.EDUNGEONTYPE dungeonType = EDUNGEONTYPE.none;
    
    /// <summary>
    /// Dungeon key such as "indieDungeon", set by both package and saint entry and used to look up
    /// titles, progress and the saint's saved HP.
    /// </summary>
    public string _saintDungeonName;
    public bool _isSaintDungeon;
    public bool _isPackageDungeon;
    
    public bool _isSaintLeage;
    /// <summary>
    /// True for a hard package run. It selects hardCurrentPage over currentPage everywhere a page
    /// is read or written.
    /// </summary>
    public bool _hardMode;
    
    
    //보상 정보들
    public List<string> takeFellowList = new List<string>();	//획득한 동료 목록
    /// <summary>
    /// Reward tallies for result popups: package and saint entries zero them together with the
    /// fellow and relic lists, and stone defence entry zeroes the numeric ones. Stone destroy keeps
    /// its own totals in dungeonRewardMapae and dungeonRewardCash.
    /// </summary>
    public int takeMapae;		//획득 총 마패
    public int takeCash;		//획득 총 캐시
    public int takeMileage;		//획득 총 마일리지
    public int takeJungsu;		//획득 총 정수	
    public int takeSoulStone;	//획득 총 영혼석
    
    /// <summary>
    /// First-clear bonuses, filled only when stoneDefenceIng passes the stored bestStage; zeroed in
    /// dungeonStoneDefenceEnter.
    /// </summary>
    public int firstTakeMapae;
    public int firstTakeCash;
    public int firstTakeMileage;
    public int firstTakeJungsu;
    public int firstTakeSoulStone;
    
    /// <summary>
    /// Relic index dropped by the last saint dungeon win through gameMgr.relicDrop; -1 until a win.
    /// </summary>
    public int saintRelicIndex = -1;
	public List<int> takeRelicList = new List<int>();	//획득한 유물 목록
    
    /// <summary>
    /// Lazy singleton: the getter creates a GameObject carrying this component when none exists,
    /// and Awake overwrites _instance with whichever instance woke last.
    /// </summary>
    private static dungeonManager _instance = null;
    public static dungeonManager instance {
        get {
            if ( _instance == null )
            {
                _instance = new GameObject( "dungeonManager", typeof( dungeonManager ) ).GetComponent<dungeonManager>();
            }
            return _instance;
        }
    }
    
    void Awake(){
        _instance = this;
    }
    
    void Start(){
        // Runs after Awake has registered the instance, then hands this object to
        // DMScene.DontDestroyOnScene.
        DMScene.DontDestroyOnScene( this.gameObject );
    }

    /// <summary>
    /// Enters the saint league against tagetStatNode, the opponent record used for the nickname and
    /// the enemy side. It resets the same flags as dungeonEnter, then calls saintLeageEnter, which
    /// always returns true, so this method returns true. Unlike dungeonEnter it logs no analytics
    /// and does not call gameMgr.dungeonInit.
    /// </summary>
    public bool leageEnter( EDUNGEONTYPE type, JSONNode tagetStatNode ){
        
        _saintTagetStatNode = tagetStatNode;
        
        // League runs never use hard mode, so the value left by the last package run is cleared.
        _hardMode = false;
        
        //돌파모드 진입버튼 잠금
        gameMgr.instance.formerBtnLock.SetActive(true);

        // All three flags are cleared before any entry routine runs because dungeonUIChange and
        // endDungeon branch on them. Each entry routine then sets its own flag again.
        dungeonType = type;
        _isSaintDungeon = false;
        _isPackageDungeon = false;
        _isSaintLeage = false;

        //수호신 hp 저장
        gameMgr.instance.saintHpSave();

        //경고 코루틴 종료
        gameMgr.instance.stopWarningCoroutine();

        bool launchEnter = true;

        launchEnter = saintLeageEnter();

        return launchEnter;
    }

    //돌파모드 진입버튼
	public bool dungeonEnter(EDUNGEONTYPE type, bool freeEnter, bool hardMode = false){
        
        // Stored before any entry routine runs, so packageDungeonEnter and the page readers see
        // the same mode through _hardMode.
        _hardMode = hardMode;

        //돌파모드 진입버튼 잠금
        gameMgr.instance.formerBtnLock.SetActive(true);

        dungeonType = type;
        _isSaintDungeon = false;
        _isPackageDungeon = false;
        _isSaintLeage = false;

        //수호신 hp 저장
        gameMgr.instance.saintHpSave();

        //경고 코루틴 종료
        gameMgr.instance.stopWarningCoroutine();
		
		bool launchEnter = true;
		
		// Analytics label for this entry; it stays string.Empty if no branch below matches.
		string ga = string.Empty;
        
        if( dungeonType == EDUNGEONTYPE.stoneDestroy ) {
			ga = "석상돌파 진행";
            dungeonStoneDestroyEnter(freeEnter);
        }else if( dungeonType == EDUNGEONTYPE.stoneDefence ){
			ga = "석상방어 진행";
            dungeonStoneDefenceEnter(freeEnter);
        }else if( dungeonType == EDUNGEONTYPE.animal ){
			ga = "동물 농장 진행";
			launchEnter = packageDungeonEnter( freeEnter, hardMode, "animalDungeon", 1 );
		}else if( dungeonType == EDUNGEONTYPE.religiousBody ){
			ga = "교단 진행";
			launchEnter = packageDungeonEnter( freeEnter, hardMode, "religiousBodyDungeon", 2 );
		}else if( dungeonType == EDUNGEONTYPE.indie ){
			ga = "인디어벤져스 진행";
			launchEnter = packageDungeonEnter( freeEnter, hardMode, "indieDungeon", 3 );
		 }else if( dungeonType == EDUNGEONTYPE.drifting ){
			ga = "표류던전 진행";
			launchEnter = packageDungeonEnter( freeEnter, hardMode, "driftingDungeon", 4 );
		 }else if( dungeonType == EDUNGEONTYPE.hsiYuChi ){
			ga = "서유기던전 진행";
			launchEnter = packageDungeonEnter( freeEnter, hardMode, "hsiYuChiDungeon", 5 );
		}

        // Substring(4) drops the leading "/DB/", so the lookup key is "selectDungeonInfo/name".
        // Every data path in this class is built the same way.
        string path = "/DB/selectDungeonInfo/name".Substring(4);
		JSONNode json = CDTables.instance.GetData(path);
		// Checked after the package branches and only while the type is still none, so a package
		// type never falls through to a saint dungeon. Saint entries reuse the package pairing of
		// key and index, and saintDungeonEnter loads packageDungeon{index} as its stage data.
		if( json != null && dungeonType == EDUNGEONTYPE.none ){
            if( json.Value.Equals("animalDungeon") ) {
				ga = "돌원숭이 수호신던전 진행";
                dungeonType = EDUNGEONTYPE.animalSaint;
                saintDungeonEnter( freeEnter, "animalDungeon", 1 );
            }else if( json.Value.Equals("religiousBodyDungeon") ){
				ga = "교단 수호신던전 진행";
                dungeonType = EDUNGEONTYPE.religiousBodySaint;
                saintDungeonEnter( freeEnter, "religiousBodyDungeon", 2 );
            }else if( json.Value.Equals("indieDungeon") ){
				ga = "인디어벤져스 수호신던전 진행";
                dungeonType = EDUNGEONTYPE.indieSaint;
                saintDungeonEnter( freeEnter, "indieDungeon", 3 );
            }else if( json.Value.Equals("driftingDungeon") ){
				ga = "표류소녀 수호신던전 진행";
                dungeonType = EDUNGEONTYPE.driftingSaint;
                saintDungeonEnter( freeEnter, "driftingDungeon", 4 );
            }else if( json.Value.Equals("hsiYuChiDungeon") ){
				ga = "서유기 수호신던전 진행";
                dungeonType = EDUNGEONTYPE.hsiYuChiSaint;
                saintDungeonEnter( freeEnter, "hsiYuChiDungeon", 5 );
            }
		}
		// Logs ga as the screen name and again as action and label under the "dungeon" category
		// with value 0.
		googleAnalyticsMgr.instance._ga.LogScreen( ga );
		googleAnalyticsMgr.instance._ga.LogEvent( "dungeon", ga, ga, 0 );
        // By this point the entry routines have only started their coroutines; the door animation
        // and stage setup happen later inside them.
        gameMgr.instance.dungeonInit();
		
		return launchEnter;
	}//dungeonEnter

    //던전 진행시 진입 , 퇴장 UI 변경
	public void dungeonUIChange( bool enter ){
		
		// fix is always true, so topTextBg below is active exactly when this is not a saint
		// dungeon.
		bool fix = true;
        bool elusType = false;
		
		// Portrait layouts use the "UI Root_width" hierarchy. topUi comes from the current root,
		// while the skill locks are looked up in both roots and switched together.
		string bottomRootStr = "UI Root";
		if( gameMgr.instance.resolutionelusPortrait ){
            elusType = true;
        }
        
        if( elusType ) bottomRootStr = "UI Root_width";
        
		string topUiPath = string.Format("/root/{0}/uiCamera/main/topUi", bottomRootStr);
		GameObject skillLock = GameObject.Find("/root/UI Root/uiCamera/main/ui/skillBtn/skillSummon/lock");
		GameObject skillLock1 = GameObject.Find("/root/UI Root_width/uiCamera/main/ui/skillBtn/skillSummon/lock");
		GameObject gargoyleSkillLock = GameObject.Find("/root/UI Root/uiCamera/main/ui/skillBtn/skillGargoyle/lock");
		GameObject gargoyleSkillLock1 = GameObject.Find("/root/UI Root_width/uiCamera/main/ui/skillBtn/skillGargoyle/lock");
        GameObject topUi = GameObject.Find(topUiPath);
        
        // GameObject.Find only returns active objects, whereas Transform.FindChild also reaches
        // inactive children. That way the buttons this method turns off are still found under
        // topUi on later calls.
        GameObject saintHp = topUi.transform.FindChild("saintHp").gameObject;
		// The saint boss HP bar shows only while entering a saint dungeon; every exit call hides
		// it.
		saintHp.SetActive(enter && _isSaintDungeon);
        
        // Camera offset for stone defence depends on layout: y is 320 in portrait and 0 in
        // landscape. stoneDefenceStart sets the same position again after its door animation.
        if( dungeonType == EDUNGEONTYPE.stoneDefence ){
            if( gameMgr.instance.resolutionelusPortrait ){
                followCam.instance.setStoneDefencePos( new Vector3(390.0f, 320.0f, 0.0f ));
            }else{
                followCam.instance.setStoneDefencePos( new Vector3(390.0f, 0.0f, 0.0f ));
            }
        }
        
        // Stone destroy and saint dungeons lock the summon skill on entry and reset it through
        // skillBtnInit on exit; the gargoyle skill lock simply follows enter.
        if( dungeonType == EDUNGEONTYPE.stoneDestroy || _isSaintDungeon ){

            if( enter == false ){
                gameMgr.instance.skillBtnInit( "skillSummon" );
            }else{
                skillLock.SetActive(true);
                skillLock1.SetActive(true);
            }//if
            gargoyleSkillLock.SetActive(enter);
            gargoyleSkillLock1.SetActive(enter);
        }
        
		GameObject feverBar = GameObject.Find("/root/UI Root/uiCamera/main/topUi/feverBar");
		GameObject saintLeage = GameObject.Find("/root/UI Root/uiCamera/main/saintLeage");
		GameObject saintLeage1 = GameObject.Find("/root/UI Root_width/uiCamera/main/saintLeage");
		
		// League panels are found by path and null-checked. They show only during a league, and
		// the fever bar is hidden for exactly that time.
		if( saintLeage ) saintLeage.gameObject.SetActive( _isSaintLeage );
		if( saintLeage1 ) saintLeage1.gameObject.SetActive( _isSaintLeage );
		if( feverBar ) feverBar.gameObject.SetActive( !_isSaintLeage );
        
		gameMgr.instance.dungeonPanelLock.SetActive(enter);
        
		GameObject topTextBg = topUi.transform.FindChild("topTextBg").gameObject;
		if( topTextBg ) topTextBg.SetActive( _isSaintDungeon != fix ); // 수호신 던전 상단 바 off
		
		GameObject btn = topUi.transform.FindChild("dungeonExitBtn").gameObject;
		UIButton exitBtn = btn.transform.FindChild("btn").GetComponent<UIButton>();
		// The click list is cleared before adding, so repeated entries leave a single
		// dungeonExitBtn handler.
		exitBtn.onClick.Clear();
		exitBtn.onClick.Add( new EventDelegate( dungeonExitBtn) );
		btn.SetActive(enter);

		Transform gpgBtn = topUi.transform.FindChild("gpgBtn");
		Transform devnoteBtn = topUi.transform.FindChild("devnoteBtn");
		// The gpg button is hidden during a run, and its sprite is set back to the normal icon on
		// each call.
		if( gpgBtn ){
			gpgBtn.gameObject.SetActive(!enter);
			GameObject normalBtn = GameObject.Find("/root/UI Root/uiCamera/main/topUi/gpgBtn/btn");
			string normalSprite = "18_google-icon_bt_00";
			UIButton gpgComponent = normalBtn.GetComponent<UIButton>();
			gpgComponent.normalSprite = normalSprite;
		}
		
		// Option, raid and achievement buttons are toggled only in the landscape layout; in
		// portrait this method leaves them as they are.
		if( !elusType ){
			GameObject option = topUi.transform.FindChild("optionBtn").gameObject;
			if( option ) option.SetActive(!enter);

			GameObject raid = topUi.transform.FindChild("raidBtn").gameObject;
			if( raid ) raid.SetActive(!enter);
	
			GameObject achievement = topUi.transform.FindChild("achievementBtn").gameObject;
			if( achievement ) achievement.SetActive(!enter);
		}
		
        // Stone modes and the league show the dungeon-only buttons and lock the war panel, and
        // only the two stone modes also show the stone reward view. These lookups use the
        // landscape root whatever the layout.
        if(dungeonType == EDUNGEONTYPE.stoneDestroy || dungeonType == EDUNGEONTYPE.stoneDefence || dungeonType == EDUNGEONTYPE.saintLeage ) {
            
			GameObject topUiRewardView = null;
			
            if(dungeonType == EDUNGEONTYPE.stoneDestroy || dungeonType == EDUNGEONTYPE.stoneDefence ) {
                
				topUiRewardView = GameObject.Find( "/root/UI Root/uiCamera/main/ui/warPanel/stoneRewardView" );
				topUiRewardView.gameObject.SetActive(enter);
				
            }//if
			
			topUiRewardView = GameObject.Find( "/root/UI Root/uiCamera/main/btnBg/dungeonOnlyBtn" );
            topUiRewardView.gameObject.SetActive(enter);
			
			gameMgr.instance.warPanelLock.SetActive(enter);

        }//if
		
		// Package runs lock the war panel as well, without the dungeon-only buttons.
		if( _isPackageDungeon ){

			gameMgr.instance.warPanelLock.SetActive(enter);

		}
		
	}//dungeonUIChange

    //다음 스테이지로
	public void dungeonNextStageClear(){
		// Started by name so that endDungeon can stop it; StopCoroutine(string) only reaches
		// coroutines started with a string.
		StartCoroutine("stoneDestroyNextStage");
    }

    //돌파모드 인트로
	private void dungeonStoneDestroyEnter( bool freeEnter ){
		// Stone destroy entry. It refuses entry, showing a message and unlocking the former
		// button, when currentStage already equals the overcome list length or when the cash
		// payment fails. On success it counts the entry and starts the countdown and the door
		// sequence. It also resets the run totals and switches the HUD and music.
		string path;
		
		//스킬 버튼 잠금
		path = "/root/UI Root/uiCamera/main/ui/skillBtn";
		GameObject obj = GameObject.Find (path);
		obj.SetActive (false);
		
		path = "/root/UI Root_width/uiCamera/main/ui/skillBtn";
		obj = GameObject.Find (path);
		obj.SetActive (false);

		//동료 버프 텍스트 표기 잠금
		gameMgr.instance.buffLabel.gameObject.SetActive(false);
		
		//최대 스테이지 체크
		path = "/DB/dungeon/overcome".Substring(4);
		JSONNode jsonDungeonList = CDTables.instance.GetData(path);
		path = "/DB/tables/user".Substring(4);
		JSONNode jsonUser = CDTables.instance.GetData(path);
		int currentDungeonStage = jsonUser["dungeon"]["currentStage"].AsInt;
		// Example: a 50-row overcome list with currentStage 50 leaves no stage to fight.
		if( jsonDungeonList.Count == currentDungeonStage ){
			
			string msg = stringMgr.instance.getJsonToStringData("dungeonStoneDestroy");
			gameMgr.instance.systemMessage( msg, 1.0f );
			
			gameMgr.instance.formerBtnLock.SetActive(false);
			return;
		}
		
        // Stone destroy charges a flat challengeCash, unlike stone defence's doubling price.
        if( freeEnter == false ){
            int cash = 0;
            path = "/DB/playData/dungeon/challengeCash".Substring(4);
            JSONNode challengeCashNode = CDTables.instance.GetData( path );
            cash = challengeCashNode.AsInt;
            if( gameMgr.instance.payment(globalGameData.payType.cash, cash) == false )
			{
				//돌파모드 진입버튼 잠금 해제
				gameMgr.instance.formerBtnLock.SetActive(false);
                return;
            }
		}//if

		//팝업 닫기
		GameObject noticePopup = GameObject.Find("stoneInfoPopup");
		Destroy( noticePopup );
		
		//돌파 던젼 입장 횟수 증가
		path = "/DB/tables/user/dungeon".Substring(4);
		JSONNode jsonStoneDestory = CDTables.instance.GetData( path );
		// Counters are stored as strings, so the value is read as int, incremented and written
		// back with ToString.
		int stageCount = jsonStoneDestory["currentEnterCount"].AsInt;
		stageCount++;
		jsonStoneDestory["currentEnterCount"] = stageCount.ToString();
        
		//실제 던전으로 보내기
		StartCoroutine( "dungeonIng" );
		// dungeonIng was started just before by name so endDungeon can stop it, and its countdown
		// already runs during this door sequence. stoneDestroyStart is started from an enumerator
		// and cannot be stopped by name.
		StartCoroutine( stoneDestroyStart() );
		dungeonRewardMapae = 0;
		dungeonRewardCash = 0;
		
		dungeonUIChange( true );

		//소리 교체
		soundMgr.instance.StopSound("bgmStage", 0f);
		soundMgr.instance.PlaySound("bgmDungeon", globalGameData.soundVolume );
	}
    
    //던전 시작
	private void startStoneDestroyDungeon(){
		// Marks the run active once the stage is populated: both exit locks on, gameMgr's zen
		// coroutine stopped through stopCoroutineZen and isDungeon set. Every UITexture under the
		// game map gets the bg/bg_05 background.
		gameMgr.instance.dungeonExitLock1.SetActive(true);
		gameMgr.instance.dungeonExitLock2.SetActive(true);
		
		gameMgr.instance.stopCoroutineZen();
        gameMgr.instance.isDungeon = true;
		
		UnityEngine.Texture tex;
        UITexture[] objs = GameObject.Find("game Root/gameMap").GetComponentsInChildren<UITexture>();
        for(int i = 0; i < objs.Length; i++) {
            tex = Resources.Load("bg/bg_05", typeof(Texture)) as Texture;
            objs[i].mainTexture = tex;
        }//for

	}//startDungeon

    //캐릭터 생성 및 위치 변경
	public void createDungeonPlayer(){
		// Spawns the player prefab at a random child spawn point and registers it. With ints,
		// Random.Range(1, Length) excludes both the parent at index 0 and the upper bound: three
		// children give Length 4 and a pick of 1, 2 or 3. The pick also sets the sort order. The
		// player goes to the front of playerPool and becomes playerCharacterObj, and the camera
		// target is cleared.
		playerDungeonPoints = GameObject.Find("/root/game Root/gameMap/DungeonPlayerSpawnPoint").GetComponentsInChildren<Transform>();
        int randomPoint = Random.Range(1, playerDungeonPoints.Length);
        GameObject player = resourceLoadMgr.instance.player;

        GameObject obj = Object.Instantiate(player, playerDungeonPoints[randomPoint].position, Quaternion.identity);
        obj.transform.parent = GameObject.Find("game Root").transform;
        obj.transform.localScale = gameMgr.instance.getCharacterSize(player.name);
        obj.name = player.name;
        characterCtrl characterOder = obj.GetComponent<characterCtrl>();
        characterOder.oderSort(randomPoint);
        characterOder._aniMgr._skeletonAni.timeScale = gameMgr.instance.gameSpeed;
		
        gameMgr.instance.playerPool.Insert(0, obj);
        playerCtrl playerObj = obj.GetComponent<playerCtrl>();
        gameMgr.instance.playerCharacterObj = playerObj;
        followCam.instance.cameraTargetChange(null);
		
	}//createDungeonPlayer
	
    //문 생성
	private float createDungeonPotal(){
		// Spawns the enemy gargoyle for the current stone destroy stage at spawn point 2, counting
		// the parent as 0. It returns the length of its drop animation so callers can wait for it.
		// Skin index is currentStage / 4 with integer division: stages 0–3 use skin "0" and stage
		// 9 uses "2". HP and attack come from the overcome row at currentStage.
		potalDungeonPoints = GameObject.Find("/root/game Root/gameMap/DungeonPotalSpawnPoint").GetComponentsInChildren<Transform>();
		string path = "/DB/dungeon/overcome".Substring(4);
		JSONNode jsonDungeonList = CDTables.instance.GetData(path);
		path = "/DB/tables/user/dungeon".Substring(4);
		JSONNode jsonUser = CDTables.instance.GetData(path);
		int currentDungeonStage = jsonUser["currentStage"].AsInt;
		int skinIndex = currentDungeonStage/4;
		GameObject dungeonPotal = resourceLoadMgr.instance.gargoyle;
		Spine.Unity.SkeletonAnimation skeletonAniCom = dungeonPotal.GetComponent<Spine.Unity.SkeletonAnimation>();
		// The skin is written onto the shared gargoyle prefab before Instantiate, so the new copy
		// starts with it; each later spawn overwrites the prefab's value again.
		skeletonAniCom.initialSkinName = skinIndex.ToString();
		
		GameObject obj = Object.Instantiate( dungeonPotal, potalDungeonPoints[2].position, Quaternion.identity);
        obj.transform.parent = GameObject.Find("game Root").transform;
        obj.transform.localScale = new Vector3(100, 100, 100);
        obj.name = "gargoyle";
        characterCtrl potalCom = obj.GetComponent<characterCtrl>();
		potalCom.characterType(characterCtrl.ECHARACTERTYPE.enemyPotal, 3);
        potalCom.oderSort(3);
		potalCom.stopSpeech();
        potalCom._aniMgr._skeletonAni.timeScale = gameMgr.instance.gameSpeed;

		// _hp and _totalHp are built from the same string by two separate constructions.
		potalCom._hp = new numUnitAlphabet( jsonDungeonList[currentDungeonStage]["hp"].Value );
		potalCom._totalHp = new numUnitAlphabet( jsonDungeonList[currentDungeonStage]["hp"].Value );
		potalCom._damage = new numUnitAlphabet( jsonDungeonList[currentDungeonStage]["attack"].Value );
		// Registered as enemyPotalObj; stoneDestroyNextStage and packageDungeonNextStage start
		// their reward animations from its effect transforms.
		gameMgr.instance.enemyPotalObj = potalCom;

        gameMgr.instance.monsterPool.Add(obj);
		
		//야수의 문 드랍 처리
		skeletonAniCom = obj.GetComponent<Spine.Unity.SkeletonAnimation>();
		skeletonAniCom.timeScale = gameMgr.instance.gameSpeed;
		// Plays "drop" once on track 0, and its endTime is the value returned.
		Spine.TrackEntry trackEntry = skeletonAniCom.state.SetAnimation (0, "drop", false);
		return trackEntry.endTime;
	}//createDungeonPotal
	
    //획득한 마패
	public long getDungeonRewardMapae(){
		return dungeonRewardMapae;
	} 
	
    //획득한 캐시
	public int getDungeonRewardCash(){
		return dungeonRewardCash;
	}

	/// <summary>
	/// Door sequence, repeated in every mode's start coroutine: close, an idle of 0.6, then open,
	/// with each wait divided by gameSpeed (a 1.2 close at gameSpeed 2 waits 0.6). isStageClear is
	/// true while the door is closed, so dungeonGameOver drops calls made then. After opening, it
	/// ends the run if every stage is already cleared. Otherwise it labels the stage, resets it,
	/// spawns player and gargoyle, marks the run active and saves.
	/// </summary>
	private IEnumerator stoneDestroyStart(){
		float endTime = 0;
		gameMgr.instance.doorObj.SetActive(true);
		Spine.Unity.SkeletonAnimation skeletonAni = gameMgr.instance.doorObj.transform.FindChild("door").GetComponent<Spine.Unity.SkeletonAnimation>();
		Spine.TrackEntry trackEntry = skeletonAni.state.SetAnimation (0, "close", false);
		endTime = trackEntry.endTime;
		gameMgr.instance.isStageClear = true;
		yield return new WaitForSeconds(endTime/gameMgr.instance.gameSpeed);

		skeletonAni.state.SetAnimation (0, "idle", false);
		yield return new WaitForSeconds(0.6f/gameMgr.instance.gameSpeed);
		trackEntry = skeletonAni.state.SetAnimation (0, "open", false);
		gameMgr.instance.endDoorAniStart(trackEntry.endTime);
		gameMgr.instance.isStageClear = false;
		

		string path = "/DB/dungeon/overcome".Substring(4);
		JSONNode jsonDungeonList = CDTables.instance.GetData(path);
		path = "/DB/tables/user".Substring(4);
		JSONNode jsonUser = CDTables.instance.GetData(path);
		
		int currentDungeonStage = jsonUser["dungeon"]["currentStage"].AsInt;
		if( jsonDungeonList.Count == currentDungeonStage ){
			
			dungeonGameOver();

		}else{
			string title = stringMgr.instance.getJsonToStringData("stoneDestroyTitle");
			GameObject topUiTitle = GameObject.Find ("/root/UI Root/uiCamera/main/topUi/topTextBg/titleLabel");
			UILabel topUiTitleLabel = topUiTitle.GetComponent<UILabel>();
			topUiTitleLabel.text = title;
			
			GameObject topUiStage = GameObject.Find ("/root/UI Root/uiCamera/main/topUi/topTextBg/missionLabel");
			topUiStage.SetActive(true);
			UILabel topUiStageTitleLabel = topUiStage.GetComponent<UILabel>();
			// The label is one-based: currentStage 0 shows "1" followed by the "zzog" string.
			topUiStageTitleLabel.text = (currentDungeonStage+1).ToString() + stringMgr.instance.getJsonToStringData("zzog");
			
			gameMgr.instance.stoneDestoryRewardViewUiUpdate( currentDungeonStage, jsonDungeonList.AsArray );
			
			gameMgr.instance.stageClear();	//스테이지 초기화
			createDungeonPlayer();
			createDungeonPotal();
			startStoneDestroyDungeon();
			followCam.instance.setStartPos();
			
			fileMgr.instance.fileSave();	//저장
		}
	}//stoneDestroyStart
	
	
    //내구도 바닥나면 다음 스테이지 
	private IEnumerator stoneDestroyNextStage(){
		
		// Runs when the enemy gargoyle is destroyed. It advances currentStage, raises bestStage,
		// updates the label and pays the row of the stage just cleared, then saves. After that it
		// either ends the run at the last row or drops the next gargoyle. Example: currentStage 4
		// becomes 5, the label reads "6" and rewards come from row 4.
		string path = "/DB/dungeon/overcome".Substring(4);
		JSONNode jsonDungeonList = CDTables.instance.GetData(path);
		
		path = "/DB/tables/user".Substring(4);
		JSONNode jsonUser = CDTables.instance.GetData(path);
		
		//스테이지 진행
		int currentDungeonStage = jsonUser["dungeon"]["currentStage"].AsInt;
		currentDungeonStage++;
		
		//이벤트
		if( eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1 ){
			eventMgr.instance.eventStep1CompleteCheck( eventMgr.EEVENTSTEP1_TYPE.stoneDungeon, currentDungeonStage );
		}//if
		
		GameObject topUiStage = GameObject.Find ("/root/UI Root/uiCamera/main/topUi/topTextBg/missionLabel");
		UILabel topUiStageTitleLabel = topUiStage.GetComponent<UILabel>();
		topUiStageTitleLabel.text = (currentDungeonStage+1).ToString() + stringMgr.instance.getJsonToStringData("zzog");
		
		int bestStage = jsonUser["dungeon"]["bestStage"].AsInt;
		// bestStage only rises; replaying lower stages leaves it unchanged.
		if( bestStage < currentDungeonStage ){
			jsonUser["dungeon"]["bestStage"] = currentDungeonStage.ToString();
		}//if
		
		jsonUser["dungeon"]["currentStage"] = currentDungeonStage.ToString();
		
		gameMgr.instance.stoneDestoryRewardViewUiUpdate( currentDungeonStage, jsonDungeonList.AsArray );
		
		// currentDungeonStage - 1 is the stage just beaten, since the counter was already advanced
		// above.
		long mapae = jsonDungeonList[currentDungeonStage-1]["mapaeReward"].AsLong;
		int cash = jsonDungeonList[currentDungeonStage-1]["cashReward"].AsInt;
		int soulStone = jsonDungeonList[currentDungeonStage-1]["soulStone"].AsInt;

		dungeonRewardMapae += mapae;
		dungeonRewardCash += cash;
		
		// The running total dungeonRewardMapae is summed as long, but payRise receives mapae cast
		// to int.
		gameMgr.instance.payRise(globalGameData.payType.mapae, (int)mapae, string.Empty, false, 3 );
		gameMgr.instance.payRise(globalGameData.payType.cash, cash, string.Empty, false, 3 );
		gameMgr.instance.payRise(globalGameData.payType.soulStone, soulStone, string.Empty, false, 3 );
		
		if( gameMgr.instance.enemyPotalObj != null ){
			gameMgr.instance.getUpAni((int)globalGameData.payType.soulStone, soulStone.ToString(), gameMgr.instance.enemyPotalObj._fireEffectTransform.position);
		}//if
		
		fileMgr.instance.fileSave();
		
		// After the final row currentStage equals the list length, which both entry and
		// stoneDestroyStart treat as fully cleared.
		if( jsonDungeonList.Count == currentDungeonStage ){
			
			jsonUser["dungeon"]["currentStage"] = currentDungeonStage.ToString();
			dungeonGameOver();
			
		}else{

			// Waits for the new gargoyle's drop animation plus 0.4, divided by gameSpeed, before
			// re-centering the camera.
			float endTime = createDungeonPotal() + 0.4f;
			yield return new WaitForSeconds(endTime/gameMgr.instance.gameSpeed);
			followCam.instance.setStartPos();
		
		}//if
		
	}//stoneDestroyNextStage

//dungeonIng
	private IEnumerator dungeonIng(){
		// Stone destroy countdown, started by name. The limit comes from user data and is written
		// as 90 when missing. Each tick shows the remaining value and then waits 1 / gameSpeed,
		// and the run ends one tick after the label reaches 0: a limit of 90 shows 90 down to 0
		// and ends after 91 waits. On timeout it clears isDungeon and starts endDungeon directly,
		// bypassing dungeonGameOver's isStageClear guard and saint HP save.
		string path = "/DB/tables/user/dungeon/limiteTime".Substring(4);
		JSONNode jsonLimiteTime = CDTables.instance.GetData(path);
		if( jsonLimiteTime == null ){
			// Assigning AsInt through rootJson creates the missing key. The path is then read
			// again so that jsonLimiteTime refers to the stored node.
			CDTables.rootJson["tables"]["user"]["dungeon"]["limiteTime"].AsInt = 90;
			jsonLimiteTime = CDTables.instance.GetData(path);
		}//if

		
		string uiRootStr = "UI Root";
		
		if( gameMgr.instance.resolutionelusPortrait )
			uiRootStr = "UI Root_width";

		path = string.Format("/root/{0}/uiCamera/main/topUi/topTextBg/stageLabel", uiRootStr);
		
		GameObject topUiTime = GameObject.Find(path);
		UILabel timeLabel = topUiTime.GetComponent<UILabel>();
		topUiTime.SetActive(true);

		int compleTime = jsonLimiteTime.AsInt;
		
		int remainTime = 0;
		int currentTime = 0;
		
		while(true){

			remainTime = compleTime - currentTime;
			timeLabel.text = gameMgr.instance.getStringTime2( remainTime );
			currentTime ++;
			yield return new WaitForSeconds(1.0f/gameMgr.instance.gameSpeed);
			// Only exactly 0 ends the loop; a stored limit below zero never reaches it.
			if( remainTime == 0 ){
				gameMgr.instance.isDungeon = false;
				
				StartCoroutine( endDungeon() );
				yield break;
				
			}//if
		}//while	
	}//dungeonIng

#region 석상방어모드
	
	//다음 스테이지로
	public void stoneDefenceNextStageClear(int orderPos){
		
		// Called with the orderPos of a player stone that fell, leaving one stone fewer. Order 1
		// sends the replacement to spawn point 1 and order 5 to point 2, and any other value keeps
		// the last position. createDungeonMyPotal gives the point-2 stone order 5. When no stone
		// remains the run ends; otherwise stoneDefenceNextStage drops the next stone from the
		// component list.
		stoneDefencePotalCreateCount --;
		
		if( orderPos == 1 ){
			stoneDefencePotalPosition = 1;
		}else if( orderPos == 5 ){
			stoneDefencePotalPosition = 2;
		}//if
		
		if( stoneDefencePotalCreateCount <= 0 ){
			dungeonGameOver();
			return;
		}//if
		
		StartCoroutine("stoneDefenceNextStage");
    }

    //석상방어모드 인트로
	private void dungeonStoneDefenceEnter( bool freeEnter ){
		
		// Stone defence entry. It resets the stone cursor and all reward tallies, hides skills and
		// the buff label, and refuses entry when none of the eight stoneCompomentList slots holds
		// a stone. Paid entry doubles the base challengeCash once for every past entry beyond
		// freeEnterCount. On success it counts the entry, starts the wave clock and door sequence,
		// and switches HUD and music.
		stoneDefencePotalPosition = 1;
		stoneDefencePotalIndex = 0;
        
        takeMapae = 0;
		takeCash = 0;
		takeMileage = 0;
		takeJungsu = 0;
		takeSoulStone = 0;
		
		firstTakeMapae = 0;
		firstTakeCash = 0;
		firstTakeMileage = 0;
		firstTakeJungsu = 0;
		firstTakeSoulStone = 0;
        
        string path;
		
		//스킬 버튼 잠금
		path = "/root/UI Root/uiCamera/main/ui/skillBtn";
		GameObject obj = GameObject.Find (path);
		obj.SetActive (false);
		
		path = "/root/UI Root_width/uiCamera/main/ui/skillBtn";
		obj = GameObject.Find (path);
		obj.SetActive (false);

		//최대 스테이지 체크
		path = "/DB/tables/user/history/stoneDefence".Substring(4);
		JSONNode jsonStoneDefence = CDTables.instance.GetData(path);
		int stoneDefenceEnterCount = jsonStoneDefence["currentEnterCount"].AsInt;

		//동료 버프 텍스트 표기 잠금
		gameMgr.instance.buffLabel.gameObject.SetActive(false);

		JSONArray jsonStoneComponentList = jsonStoneDefence["stoneCompomentList"].AsArray;
		bool isEnterAble = false;
		// Only the first eight slots are checked, the same eight that createDungeonMyPotal scans.
		for( int i=0 ; i<8 ; ++i ){
			if( jsonStoneComponentList[i].AsInt > 0 ){
				isEnterAble = true;
				break;		
			}//if
		}//for
		
		if( isEnterAble == false ){
			string msg = stringMgr.instance.getJsonToStringData("stoneDefenceEnterFail");
			gameMgr.instance.systemMessage( msg, 1.0f );

			gameMgr.instance.formerBtnLock.SetActive(false);
			return;
		}//if
		
		if( freeEnter == false ){
			
			path = "/DB/playData/stoneInfo/challengeCash".Substring(4);
			JSONNode challengeCashNode = CDTables.instance.GetData( path );
			
			int freeEnterCount = jsonStoneDefence["freeEnterCount"].AsInt;
			int cash = challengeCashNode.AsInt;
			
			// Example: base 100 with 5 past entries and 3 free gives 2 doublings and a price of
			// 400; at or below the free count the base price is charged.
			int currentEnterCount = stoneDefenceEnterCount - freeEnterCount;
			for( int i=0 ; i<currentEnterCount ; ++i ){
				cash = cash * 2;
			}//for
			
			if( gameMgr.instance.payment(globalGameData.payType.cash, cash) == false ){
				gameMgr.instance.formerBtnLock.SetActive(false);
                return;
            }//if
		}//if
		
		//팝업 닫기
		GameObject noticePopup = GameObject.Find("stoneInfoPopup");
		Destroy( noticePopup );
		
		//석상방어 던젼 입장 횟수 증가
		stoneDefenceEnterCount ++;
		jsonStoneDefence["currentEnterCount"] = stoneDefenceEnterCount.ToString();
		
		//실제 던전으로 보내기
		StartCoroutine( "stoneDefenceIng" );
		// Started right after stoneDefenceIng, whose clock therefore already counts during this
		// door sequence, while wave 0 spawns only after the door opens.
		StartCoroutine( stoneDefenceStart() );
		
		dungeonUIChange( true );
		
		//소리 교체
		soundMgr.instance.StopSound("bgmStage", 0f);
		soundMgr.instance.PlaySound("bgmDungeon", globalGameData.soundVolume );
	}
    
    //던전 시작
	private void startStoneDefenceDungeon(){
		// Same activation as the stone destroy start: exit locks on, zen coroutine stopped,
		// isDungeon set and the bg/bg_05 background applied.
		gameMgr.instance.dungeonExitLock1.SetActive(true);
		gameMgr.instance.dungeonExitLock2.SetActive(true);
		
		gameMgr.instance.stopCoroutineZen();
        gameMgr.instance.isDungeon = true;
		
		UnityEngine.Texture tex;
        UITexture[] objs = GameObject.Find("game Root/gameMap").GetComponentsInChildren<UITexture>();
        for(int i = 0; i < objs.Length; i++) {
            tex = Resources.Load("bg/bg_05", typeof(Texture)) as Texture;
            objs[i].mainTexture = tex;
        }//for

	}//startDungeon
	
	//석상 별 몬스터 생성
	private void createStoneDefenceZenMonster( int step ){
		// Spawns wave step from arrayZenList. Each name in zenList is loaded as a prefab and
		// placed at a random child spawn point, skipping index 0, the parent. Names without a
		// prefab are skipped. Every monster gets the whole wave row through setCharState and joins
		// monsterPool. The one-based wave message, "1" for step 0, is shown last.
		Transform[] spawnPoint = GameObject.Find("/root/game Root/gameMap/SpawnPoint").GetComponentsInChildren<Transform>();
		string path;
		
		path = "/DB/tables/user/history/stoneDefence".Substring(4);
		JSONNode jsonStoneDefence = CDTables.instance.GetData(path);
		JSONArray stoneCompomentList =jsonStoneDefence["stoneCompomentList"].AsArray;
		JSONArray jsonStoneList = jsonStoneDefence["stoneList"].AsArray;

		path = "/DB/stoneDefenceMonsterList/arrayZenList".Substring(4);
		JSONNode jsonArrayZenList = CDTables.instance.GetData(path);
		JSONArray arrayZenListArray = jsonArrayZenList.AsArray;

		JSONArray zenList = arrayZenListArray[step]["zenList"].AsArray;
		for( int i=0 ; i<zenList.Count ; ++i ){

			string zenName = zenList[i].Value;
			int randomPoint = Random.Range(1, spawnPoint.Length);
			GameObject zen = resourceLoadMgr.instance.getPrefab( zenName );
			if( zen == null ) continue;
        
			GameObject obj = Object.Instantiate( zen, spawnPoint[randomPoint].position, Quaternion.identity);
			obj.transform.parent = GameObject.Find("game Root").transform;
			obj.transform.localScale = gameMgr.instance.getCharacterSize(zen.name);
			obj.name = zen.name;
			characterCtrl characterOder = obj.GetComponent<characterCtrl>();
			characterOder.oderSort(randomPoint);
			characterOder._aniMgr._skeletonAni.timeScale = gameMgr.instance.gameSpeed;
			characterOder.setCharState(arrayZenListArray[step]);
			gameMgr.instance.monsterPool.Add(obj);
		}//for

		string startMsg = string.Format("{0}{1}", (step+1), stringMgr.instance.getJsonToStringData("stoneStepStart")); 
		gameMgr.instance.systemMessage( startMsg, 1 );
		
	}//createStoneDefenceZenMonster

	/// <summary>
	/// Spawns the next player stone at spawn point orderPos and returns its drop time, or returns 0
	/// without spawning when no slot is left. The scan resumes at stoneDefencePotalIndex and stops
	/// after the first slot with a grade above 0. Example: slots [0,3,0,2,0,0,0,0] give grade 3
	/// (cursor now 2), then grade 2 (cursor 4), then 0. Grade minus one picks the skin, the
	/// stoneList level and the stoneStateList row.
	/// </summary>
	private float createDungeonMyPotal( int orderPos, bool start = false ){
		potalDungeonPoints = GameObject.Find("/root/game Root/gameMap/stoneDefenceSpawnPoint").GetComponentsInChildren<Transform>();
		string path;
        
		path = "/DB/tables/user/history/stoneDefence".Substring(4);
		JSONNode jsonStoneDefence = CDTables.instance.GetData(path);
		JSONArray jsonStoneComponentList =jsonStoneDefence["stoneCompomentList"].AsArray;
		JSONArray jsonStoneList = jsonStoneDefence["stoneList"].AsArray;

		path = "/DB/stoneState/stoneStateList".Substring(4);
		JSONNode jsonStoneStateList = CDTables.instance.GetData(path);
		JSONArray stoneStateListArray = jsonStoneStateList.AsArray;
        
        int stoneGrade = 0;
        while( stoneDefencePotalIndex<8 ){
			if( jsonStoneComponentList[stoneDefencePotalIndex].AsInt > 0 ){
				stoneGrade = jsonStoneComponentList[stoneDefencePotalIndex].AsInt;
                stoneDefencePotalIndex ++;
				stoneDefencePotalCreateCount ++;
				break;		
			}//if
			stoneDefencePotalIndex++;
		}//while
        
        if( stoneGrade == 0 ){
            return 0;
        }//if
        
        int skinIndex = stoneGrade-1;
        
        GameObject potal = resourceLoadMgr.instance.gargoyle;
		Spine.Unity.SkeletonAnimation skeletonAni = potal.GetComponent<Spine.Unity.SkeletonAnimation>();
		skeletonAni.initialSkinName = skinIndex.ToString();
		
		GameObject obj = Object.Instantiate( potal, potalDungeonPoints[orderPos].position, Quaternion.identity);
        obj.transform.parent = GameObject.Find("game Root").transform;
        obj.transform.localScale = new Vector3(70, 70, 70);
        obj.name = "gargoyle";

		// Point 1 gets order 1 and any other point order 5; stoneDefenceNextStageClear maps these
		// back to spawn points 1 and 2.
		int positionValue = 1;
		if( orderPos == 1 ){
			positionValue = 1;
		}else{
			positionValue = 5;
		}
		
		int stoneLevel = jsonStoneList[skinIndex]["lv"].AsInt;
		
        characterCtrl potalCom = obj.GetComponent<characterCtrl>();
		potalCom.characterType(characterCtrl.ECHARACTERTYPE.playerPotal, positionValue );
        potalCom.oderSort( positionValue );
		potalCom.stopSpeech();
        potalCom._aniMgr._skeletonAni.timeScale = gameMgr.instance.gameSpeed;
		potalCom._attackSpeed = 1.0f;//스톤 텀    = attackSpeed
		// Each stat is the base value plus the per-level value times the stone's lv, e.g. damage
		// 100 with damageValue 10 at lv 3 gives 130.
		numUnitAlphabet attack = new numUnitAlphabet( stoneStateListArray[skinIndex]["damage"].Value ) + new numUnitAlphabet( stoneStateListArray[skinIndex]["damageValue"].Value ) * stoneLevel;
		numUnitAlphabet hp = new numUnitAlphabet( stoneStateListArray[skinIndex]["hp"].Value ) + new numUnitAlphabet( stoneStateListArray[skinIndex]["hpValue"].Value ) * stoneLevel;
		potalCom._hp = hp;
		potalCom._totalHp = hp;
		potalCom._damage = attack;

		potalCom._critical = stoneStateListArray[skinIndex]["critical"].AsFloat + stoneStateListArray[skinIndex]["criticalValue"].AsFloat * stoneLevel;
		potalCom._deadly = stoneStateListArray[skinIndex]["deadly"].AsFloat + stoneStateListArray[skinIndex]["deadlyValue"].AsFloat * stoneLevel;
		potalCom._evasion = stoneStateListArray[skinIndex]["evasion"].AsFloat + stoneStateListArray[skinIndex]["evasionlValue"].AsFloat * stoneLevel;
		
        // Stones are added to playerPool, the pool whose emptiness stoneDefenceIng checks.
        gameMgr.instance.playerPool.Add(obj);
		 //야수의 문 드랍 처리
		skeletonAni = obj.GetComponent<Spine.Unity.SkeletonAnimation>();
		skeletonAni.timeScale = gameMgr.instance.gameSpeed;
		Spine.TrackEntry trackEntry = skeletonAni.state.SetAnimation (0, "drop", false);
		return trackEntry.endTime;
		
	}//createDungeonMyPotal
	
    //탑 생성, 몬스터 생성
	private IEnumerator stoneDefenceStart(){
		

		// Door sequence, then both UI roots are labelled with wave 1 and the stage and live-stone
		// count are reset. The first two stones drop at points 1 and 2, wave 0 spawns and the run
		// becomes active. If only one slot holds a stone, the second call spawns nothing and the
		// count stays 1.
		float endTime = 0;
		gameMgr.instance.doorObj.SetActive(true);
		Spine.Unity.SkeletonAnimation skeletonAni = gameMgr.instance.doorObj.transform.FindChild("door").GetComponent<Spine.Unity.SkeletonAnimation>();
		Spine.TrackEntry trackEntry = skeletonAni.state.SetAnimation (0, "close", false);
		endTime = trackEntry.endTime;
		gameMgr.instance.isStageClear = true;
		yield return new WaitForSeconds(endTime/gameMgr.instance.gameSpeed);

		skeletonAni.state.SetAnimation (0, "idle", false);
		yield return new WaitForSeconds(0.6f/gameMgr.instance.gameSpeed);
		trackEntry = skeletonAni.state.SetAnimation (0, "open", false);
		gameMgr.instance.endDoorAniStart(trackEntry.endTime);
		gameMgr.instance.isStageClear = false;
		
		string title = stringMgr.instance.getJsonToStringData("stoneDefence");
		GameObject topUiTitle = GameObject.Find ("/root/UI Root/uiCamera/main/topUi/topTextBg/titleLabel");
		UILabel topUiTitleLabel = topUiTitle.GetComponent<UILabel>();
		topUiTitleLabel.text = title;
		
		GameObject topUiStage = GameObject.Find ("/root/UI Root/uiCamera/main/topUi/topTextBg/missionLabel");
		topUiStage.SetActive(true);
		UILabel topUiStageTitleLabel = topUiStage.GetComponent<UILabel>();
		topUiStageTitleLabel.text = "1" + stringMgr.instance.getJsonToStringData("stoneStep"); 
		
		topUiTitle = GameObject.Find ("/root/UI Root_width/uiCamera/main/topUi/topTextBg/titleLabel");
		topUiTitleLabel = topUiTitle.GetComponent<UILabel>();
		topUiTitleLabel.text = title;
		
		topUiStage = GameObject.Find ("/root/UI Root_width/uiCamera/main/topUi/topTextBg/missionLabel");
		topUiStage.SetActive(true);
		topUiStageTitleLabel = topUiStage.GetComponent<UILabel>();
		topUiStageTitleLabel.text = "1" + stringMgr.instance.getJsonToStringData("stoneStep");
		
		gameMgr.instance.stageClear();	//스테이지 초기화
		
		// Reset before the spawns because each createDungeonMyPotal call adds one.
		stoneDefencePotalCreateCount = 0;
		
		createDungeonMyPotal( 1, true ); //1번 지릉이
		createDungeonMyPotal( 2, true ); //5번 흙무인
		createStoneDefenceZenMonster( 0 );
		startStoneDefenceDungeon();
		
		if( gameMgr.instance.resolutionelusPortrait ){
			followCam.instance.setStoneDefencePos( new Vector3(390.0f, 320.0f, 0.0f ));
		}else{
			followCam.instance.setStoneDefencePos( new Vector3(390.0f, 0.0f, 0.0f ));
		}

		fileMgr.instance.fileSave();

	}//stoneDefenceStart

	/// <summary>
	/// Saves, drops a replacement stone at stoneDefencePotalPosition and waits for its drop plus
	/// 0.4, divided by gameSpeed. It is started by name so endDungeon can stop it.
	/// </summary>
	private IEnumerator stoneDefenceNextStage(){
		
		fileMgr.instance.fileSave();
		
		float endTime = createDungeonMyPotal( stoneDefencePotalPosition ) + 0.4f;
		yield return new WaitForSeconds(endTime/gameMgr.instance.gameSpeed);
	}

	/// <summary>
	/// Wave clock for stone defence. zenTime is a running deadline: when the elapsed count reaches
	/// it, step advances, the next wave spawns and that wave's zenTime is added. With zenTime [30,
	/// 40, 50], wave 1 starts at 30 and wave 2 at 70, and at 120 step 3 equals the row count, so
	/// the run succeeds. Each advance pays row step - 1, the wave just survived, plus its best
	/// reward when step beats bestStage.
	/// </summary>
	private IEnumerator stoneDefenceIng(){
		string path = "/DB/tables/user/history/stoneDefence".Substring(4);
		JSONNode jsonStoneDefence = CDTables.instance.GetData(path);
		
		path = "/DB/stoneDefenceMonsterList/arrayZenList".Substring(4);
		JSONNode jsonArrayZenList = CDTables.instance.GetData(path);
		JSONArray arrayZenListArray = jsonArrayZenList.AsArray;

		int step = 0;
		int zenTime = arrayZenListArray[0]["zenTime"].AsInt;
		int maxStage = arrayZenListArray.Count;
		
		gameMgr.instance.stoneDefenceRewardViewUiUpdate( step, arrayZenListArray );
		// currentStage in user data tracks the wave index and restarts at 0 on each run.
		jsonStoneDefence["currentStage"].AsInt = step;
		
		path = string.Format("/root/UI Root/uiCamera/main/topUi/topTextBg/stageLabel");
		
		GameObject topUiTime = GameObject.Find(path);
		UILabel timeLabel = topUiTime.GetComponent<UILabel>();
		topUiTime.SetActive(true);
		
		path = string.Format("/root/UI Root_width/uiCamera/main/topUi/topTextBg/stageLabel");
		
		GameObject topUiTime1 = GameObject.Find(path);
		UILabel timeLabel1 = topUiTime1.GetComponent<UILabel>();
		topUiTime1.SetActive(true);
		
		globalGameData.payType rewardType = globalGameData.payType.gold;

		int currentTime = 0;
		while( true ){
			// Only the label of the active layout is refreshed each tick.
			if( gameMgr.instance.resolutionelusPortrait ){
				timeLabel1.text = gameMgr.instance.getStringTime2(currentTime);
			}else{
				timeLabel.text = gameMgr.instance.getStringTime2(currentTime);
			}
			
			currentTime++;
			yield return new WaitForSeconds(1.0f/gameMgr.instance.gameSpeed);
			if( (zenTime - currentTime) <= 0 ){
				step++;
				
				int rewardValue = 0;
				
				// Final branch, where no further wave is spawned. A new best here stores maxStage
				// + 1 (4 for three rows), whereas the normal branch stores step.
				if( step >= maxStage ){
					int bestStage = jsonStoneDefence["bestStage"].AsInt;
					if( bestStage < step ){
						jsonStoneDefence["bestStage"] = (maxStage+1).ToString();
						
						rewardType = (globalGameData.payType)arrayZenListArray[step-1]["bestPayType"].AsInt;
						rewardValue = arrayZenListArray[step-1]["bestPayValue"].AsInt;
						
						// Only cash, mapae, jungsu, mileage and soulStone are tallied; any other
						// type is still paid through payRise but not counted.
						switch( rewardType ){
						 case globalGameData.payType.cash:
							firstTakeCash += rewardValue;
							break;
						 case globalGameData.payType.mapae:
							firstTakeMapae += rewardValue;
							break;
						 case globalGameData.payType.jungsu:
							firstTakeJungsu += rewardValue;
							break;
						 case globalGameData.payType.mileage:
							firstTakeMileage += rewardValue;
							break;
						 case globalGameData.payType.soulStone:
							firstTakeSoulStone += rewardValue;
							break;
						}//switch	
						
						gameMgr.instance.payRise(rewardType, rewardValue, string.Empty, false, 3 );
					}//if
					
					rewardType = (globalGameData.payType)arrayZenListArray[step-1]["payType"].AsInt;
					rewardValue = arrayZenListArray[step-1]["payValue"].AsInt;

					switch( rewardType ){
					 case globalGameData.payType.cash:
						takeCash += rewardValue;
						break;
					 case globalGameData.payType.mapae:
						takeMapae += rewardValue;
						break;
					 case globalGameData.payType.jungsu:
						takeJungsu += rewardValue;
						break;
					 case globalGameData.payType.mileage:
						takeMileage += rewardValue;
						break;
					 case globalGameData.payType.soulStone:
						takeSoulStone += rewardValue;
						break;
					}//switch	
					
					gameMgr.instance.payRise(rewardType, rewardValue, string.Empty, false, 3 );
					
					fileMgr.instance.fileSave();
					gameMgr.instance.systemMessage( stringMgr.instance.getJsonToStringData("stoneDefenceSuccess"), 1.0f ); 
					dungeonGameOver();
					yield break;
				}//if
				
				
				gameMgr.instance.stoneDefenceRewardViewUiUpdate( step, arrayZenListArray );
				createStoneDefenceZenMonster( step );
				// Adds the new wave's own time to the deadline, so the deadlines are cumulative.
				zenTime += arrayZenListArray[step]["zenTime"].AsInt;//다음 스테이지 시간 추가

				jsonStoneDefence["currentStage"].AsInt = step;
				
				{
					int bestStage = jsonStoneDefence["bestStage"].AsInt;
					if( bestStage < step ){
						jsonStoneDefence["bestStage"] = step.ToString();
						
						rewardType = (globalGameData.payType)arrayZenListArray[step-1]["bestPayType"].AsInt;
						rewardValue = arrayZenListArray[step-1]["bestPayValue"].AsInt;
					
						switch( rewardType ){
						 case globalGameData.payType.cash:
							firstTakeCash += rewardValue;
							break;
						 case globalGameData.payType.mapae:
							firstTakeMapae += rewardValue;
							break;
						 case globalGameData.payType.jungsu:
							firstTakeJungsu += rewardValue;
							break;
						 case globalGameData.payType.mileage:
							firstTakeMileage += rewardValue;
							break;
						 case globalGameData.payType.soulStone:
							firstTakeSoulStone += rewardValue;
							break;
						}//switch	
						gameMgr.instance.payRise(rewardType, rewardValue, string.Empty, false, 3 );				
						
                        // This player-pool check sits inside the new-best branch, so it runs only
                        // on steps that raise bestStage.
                        if( gameMgr.instance.playerPool.Count == 0 ){
							dungeonGameOver();
						}//if
					}//if
				}

				
				rewardType = (globalGameData.payType)arrayZenListArray[step-1]["payType"].AsInt;
				rewardValue = arrayZenListArray[step-1]["payValue"].AsInt;

				switch( rewardType ){
				 case globalGameData.payType.cash:
					takeCash += rewardValue;
					break;
				 case globalGameData.payType.mapae:
					takeMapae += rewardValue;
					break;
				 case globalGameData.payType.jungsu:
					takeJungsu += rewardValue;
					break;
				 case globalGameData.payType.mileage:
					takeMileage += rewardValue;
					break;
				 case globalGameData.payType.soulStone:
					takeSoulStone += rewardValue;
					break;
				}//switch	

				gameMgr.instance.payRise(rewardType, rewardValue, string.Empty, false, 3 );
				
				// Only the landscape root's mission label is updated here.
				GameObject topUiStage = GameObject.Find ("/root/UI Root/uiCamera/main/topUi/topTextBg/missionLabel");
				UILabel topUiStageTitleLabel = topUiStage.GetComponent<UILabel>();
				topUiStageTitleLabel.text = (step+1).ToString() + stringMgr.instance.getJsonToStringData("stoneStep"); 
				
				fileMgr.instance.fileSave();
				

			}//if
		}//while	
	}//stoneDefenceIng
	
#endregion

#region 패키지던전
    /// <summary>
    /// Called when a package stage is cleared. It rolls a fellow drop and a relic drop from the
    /// current page's row, then starts packageDungeonNextStage for currency, experience and the
    /// page advance.
    /// </summary>
    public void packageDungeonNextStageClear(){
		int normalCurrentPage = 0;
        if(_hardMode) {
            normalCurrentPage = _jsonCartoonNormalDungeon["hardCurrentPage"].AsInt;
        }else{
            normalCurrentPage = _jsonCartoonNormalDungeon["currentPage"].AsInt;
        }//if
		
		JSONNode jsonStageDataArrayNode = _jsonPackageDungeon["stageDataArray"][normalCurrentPage];
		
		//동료 획득 처리
        float takeFellowChance = jsonStageDataArrayNode["takeFellowRatio"].AsFloat * 100.0f;
        // With ints, Random.Range(1, 10000) yields 1–9999, so takeFellowRatio acts as a percent:
        // 5.0 becomes 500 and rolls of 1–499 win, about 5%.
        int random = Random.Range (1, 10000 );
        if( random < takeFellowChance ){
            string path = "/DB/baseStateFellowList/arrayFellow".Substring(4);
            JSONNode jsonArrayFellow = CDTables.instance.GetData(path);
            JSONClass arrayFellow = jsonArrayFellow as JSONClass;
			string fellowName = jsonStageDataArrayNode["takeFellowName"].Value;
            string fellowNameStr = CDTables.rootJson["language"]["arrayTranslation"][arrayFellow[fellowName]["charName"].Value][globalGameData.getLanguage()].Value;
            int fellowMaxUpgrade = arrayFellow[fellowName]["maxUpgrade"].AsInt;
            int fellowGrade = arrayFellow[fellowName]["grade"].AsInt;
            int upgradeValue = 0;
            JSONNode saveFellow = gameMgr.instance.findMyFellowInfo(fellowName);
            if( saveFellow != null ) {
                upgradeValue = saveFellow["upgradeValue"].AsInt;
            }
            
            // A fellow already at maxUpgrade is not added; grade 4 converts to 10 mileage and
            // other grades give nothing.
            if( fellowMaxUpgrade <= upgradeValue){
                if( fellowGrade == 4 ){
                    gameMgr.instance.payRise(globalGameData.payType.mileage, 10, string.Empty, true, 3);
                }
            }else{
                string getMsg = stringMgr.instance.getJsonToStringData("fellowTakeMsg");
                gameMgr.instance.fellowRelicTakeMessage(string.Empty, fellowName, fellowGrade, fellowNameStr + getMsg );
                takeFellowList.Add(fellowName);
                gameMgr.instance.addTakeFellow(fellowName);
            }
        }//if
        
		//유물 획득 처리
		int relicRatio = jsonStageDataArrayNode["takeRelicRatio"].AsInt;
        // takeRelicRatio packs four two-digit cumulative thresholds, normal in the lowest digits.
        // Example 2103050 gives normal 50, ancient 30, legend 10 and mythical 2. With a 0–99 roll,
        // 0–1 picks mythical, 2–9 legend, 10–29 ancient and the rest normal.
        if( relicRatio > 0 ){
            // 잠재 계산
            int posNormal = relicRatio % 100;
            int posAncient = (relicRatio %10000 )/100;
            int posLegend = (relicRatio %1000000 )/10000;
            int posMythical = (relicRatio %100000000 )/1000000;

            // 잠재 단계
            long relicRateStep = jsonStageDataArrayNode["takeRelicNum"].AsLong;
            // takeRelicNum packs four three-digit relic indices stored plus one, normal lowest.
            // Example 4003002001 decodes to normal 0, ancient 1, legend 2 and mythical 3; a zero
            // field yields -1.
            long posStepNormal = (relicRateStep %1000) - 1;
            long posStepAncient = (relicRateStep %1000000 )/1000 - 1;
            long posStepLegend = (relicRateStep %1000000000 )/1000000 - 1;
            long posStepMythical = (relicRateStep %1000000000000 )/1000000000  - 1 ;

            string path = "/DB/relicInfo/relicArray";
            JSONNode jsonRelicInfo = CDTables.instance.GetData(path.Substring(4));
            JSONArray arrayRelic = jsonRelicInfo.AsArray;

            random = Random.Range (0, 100 );
            int findRelic = 0;
            if( posMythical > random ){
                findRelic = (int)posStepMythical;
            }else if( posLegend > random ){
                findRelic = (int)posStepLegend;
            }else if( posAncient > random ){
                findRelic = (int)posStepAncient;
            }else{//노말
                findRelic = (int)posStepNormal;
            }//if
            
            string nameStr = CDTables.rootJson["language"]["arrayTranslation"][arrayRelic[findRelic]["name"].Value][globalGameData.getLanguage()].Value;
            string iconStr = arrayRelic[findRelic]["icon"].Value;
            
            string getRelicMsg = stringMgr.instance.getJsonToStringData("relicTakeMsg");
            gameMgr.instance.fellowRelicTakeMessage(iconStr, string.Empty, 0, nameStr + getRelicMsg );
            takeRelicList.Add( findRelic );
            gameMgr.instance.relicAddAndLevelup(findRelic);
        }//if
        
        // Drops are granted before packageDungeonNextStage, which may end the run on the last
        // page.
        StartCoroutine(packageDungeonNextStage());
    }
	
	//패키지 던전 다음 스테이지
	private IEnumerator packageDungeonNextStage(){
        // Pays the page's reward, experience and soul stones, then either finishes the dungeon on
        // the last page or fades to black. In the second case it advances the page, saves and
        // builds the next stage. isStageClear is held through the fade, so dungeonGameOver ignores
        // calls until the next stage starts.
        int normalCurrentPage = 0;
        
        if(_hardMode) {
            normalCurrentPage = _jsonCartoonNormalDungeon["hardCurrentPage"].AsInt;
        }else{
            normalCurrentPage = _jsonCartoonNormalDungeon["currentPage"].AsInt;
        }//if

        
        JSONNode stageDataArrayJson = _jsonPackageDungeon["stageDataArray"];
        globalGameData.payType rewardType = (globalGameData.payType)stageDataArrayJson[normalCurrentPage]["rewardType"].AsInt;
        int rewardValue = stageDataArrayJson[normalCurrentPage]["rewardValue"].AsInt;

        switch( rewardType ){
         case globalGameData.payType.gold:
            break;
         case globalGameData.payType.cash:
            takeCash += rewardValue;
            break;
         case globalGameData.payType.mapae:
            takeMapae += rewardValue;
            break;
         case globalGameData.payType.jungsu:
            takeJungsu += rewardValue;
            break;
         case globalGameData.payType.mileage:
            takeMileage += rewardValue;
            break;
         case globalGameData.payType.exp:
			break;
         case globalGameData.payType.soulStone:
            takeSoulStone += rewardValue;
            break;
        }//switch
        
		if( rewardType != globalGameData.payType.gold && rewardType != globalGameData.payType.exp ){
			// The reward animation starts at enemyPotalObj's ice effect. Gold and exp rewards are
			// neither animated nor paid through payRise.
			gameMgr.instance.getUpAni( (int)rewardType, rewardValue.ToString(), gameMgr.instance.enemyPotalObj._iceEffectTransform.position );
			gameMgr.instance.payRise(rewardType, rewardValue, string.Empty, false, 3 );
		}//if

		string userExpPath = "/DB/tables/user/player/exp".Substring(4);
		JSONNode userCurrentExpJs = CDTables.instance.GetData(userExpPath);
		long userCurrentExp = userCurrentExpJs.AsLong;
		int stageClearExp = stageDataArrayJson[normalCurrentPage]["clearExp"].AsInt;
		// Experience is scaled by the relic bonus and truncated: clearExp 200 with expPlusPer 1.5
		// adds 300.
		long userExp = userCurrentExp + (int)( stageClearExp * relicManager.instance.expPlusPer );
		CDTables.instance.SetData(userExpPath, userExp.ToString() );
		
		int soulStone = stageDataArrayJson[normalCurrentPage]["soulStone"].AsInt;
        gameMgr.instance.payRise(globalGameData.payType.soulStone, soulStone, string.Empty, false, 3 );

		if( gameMgr.instance.enemyPotalObj != null ){
			gameMgr.instance.getUpAni((int)globalGameData.payType.soulStone, soulStone.ToString(), gameMgr.instance.enemyPotalObj._fireEffectTransform.position );
		}//if

		takeSoulStone += soulStone;

        // Last page: with 100 rows, page 99 is saved as 100 and the run ends, and
        // packageDungeonEnter then refuses entry because page equals the row count. bestPage is a
        // single field shared by normal and hard runs.
        if(_maxPackageDungeonStage-1 <= normalCurrentPage ){
            if(_hardMode) {
                _jsonCartoonNormalDungeon["hardCurrentPage"].AsInt = normalCurrentPage + 1;
            }else{
                _jsonCartoonNormalDungeon["currentPage"].AsInt = normalCurrentPage + 1;
            }//if
			
            if( normalCurrentPage + 1 > _jsonCartoonNormalDungeon["bestPage"].AsInt )
				_jsonCartoonNormalDungeon["bestPage"].AsInt = normalCurrentPage + 1;
			
            dungeonGameOver();
            yield break;
        }//if

		characterStateDataMgr.instance.updateFellowStat();

		GameObject skillBtn = GameObject.Find ("/root/UI Root/uiCamera/main/ui/skillBtn");
		skillBtn.SetActive(true);

		// The fade's delay 0.2 plus duration 0.4 add up to the 0.6 wait below, all divided by
		// gameSpeed.
		TweenAlpha tween = gameMgr.instance.nextStageBlackBg.GetComponent<TweenAlpha>();
        gameMgr.instance.nextStageBlackBg.SetActive(true);
        tween.delay = 0.2f / gameMgr.instance.gameSpeed;
        tween.duration = 0.4f / gameMgr.instance.gameSpeed;
        tween.from = 0.0f;
        tween.to = 1.0f;
        tween.ResetToBeginning();
        tween.enabled = true;
        gameMgr.instance.isStageClear = true;
        gameMgr.instance.isSkillStart = false;
        gameMgr.instance.specialSkillBg.SetActive(false);
        gameMgr.instance.stageClearMonsterAllDie();

        // The page advances only after the rewards above were read from the old page.
        normalCurrentPage++;
		
        if ( normalCurrentPage > _jsonCartoonNormalDungeon["bestPage"].AsInt)
            _jsonCartoonNormalDungeon["bestPage"].AsInt = normalCurrentPage;
        if (_hardMode) {
            _jsonCartoonNormalDungeon["hardCurrentPage"].AsInt = normalCurrentPage;
        }else{
            _jsonCartoonNormalDungeon["currentPage"].AsInt = normalCurrentPage;
        }//if

        fileMgr.instance.fileSave();
		
		yield return new WaitForSeconds(0.6f/gameMgr.instance.gameSpeed);
	
        // Runs after the 0.6 wait, once the fade has reached full black.
        gameMgr.instance.stageClear();  //스테이지 초기화
        soundMgr.instance.PlaySound("next", globalGameData.soundVolume);
        gameMgr.instance.startBrushAni();
        
		gameMgr.instance.userLevelUpdate();//유저 레벨업 체크
        
        gameMgr.instance.isStageClear = false;
        gameMgr.instance.setFellowInfo();
        startPackageDungeonStage();
        followCam.instance.setStartPos();
    }//packageDungeonNextStage
#endregion

	//리그 진입
    private bool saintLeageEnter(){
        // Starts a league run. It closes entry popups, shows the reward view and spends one
        // enterTicket (3 becomes 2). It then starts the door coroutine and writes both nicknames
        // into the landscape league panel. It always returns true.
        _isSaintLeage = true;

        //팝업 닫기
        GameObject noticePopup = GameObject.Find("openDungeonPopup");
        Destroy(noticePopup);

        GameObject relicPopup = GameObject.Find("relicInfoPopup");
        Destroy(relicPopup);

        GameObject dungeonRewardView = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/dungeonTab/dungeonRewardView");
        dungeonRewardView.gameObject.SetActive(true);

        //동료 버프 텍스트 표기 잠금
        gameMgr.instance.buffLabel.gameObject.SetActive(false);
        
        //실제 던전으로 보내기
        
        string path = "/DB/tables/user/history/saintLeage";
        JSONNode jsonSaintLeage = CDTables.instance.GetData(path.Substring(4));

        int enterTicket = jsonSaintLeage["enterTicket"].AsInt;
        jsonSaintLeage["enterTicket"].AsInt = (enterTicket-1);
        
        StartCoroutine(saintLeageStart());

        GameObject saintLeaguePanel = GameObject.Find("/root/UI Root/uiCamera/main/saintLeage");
        Transform playerNickNameTf = saintLeaguePanel.transform.FindChild("playerNickName");
        Transform enemyNickNameTf = saintLeaguePanel.transform.FindChild("enemyNickName");

        string playerNickName = string.Empty;

        playerNickName = CDTables.rootJson["tables"]["user"]["nickname"].Value;
        
        gameObjectSetMgr.instance.setGameObjectLabel( playerNickNameTf, playerNickName );
        gameObjectSetMgr.instance.setGameObjectLabel( enemyNickNameTf, _saintTagetStatNode["nickname"].Value );

        //소리 교체
		soundMgr.instance.StopSound("bgmStage", 0f);
		soundMgr.instance.PlaySound("bgmDungeon", globalGameData.soundVolume );

        
        
        return true;
    }//saintLeageEnter

    /// <summary>
    /// Closes the league popup and switches the HUD before the door sequence. It then clears the
    /// stage, refreshes cash, builds both league sides, centers the camera and saves.
    /// </summary>
    private IEnumerator saintLeageStart(){

		//팝업 닫기
		GameObject saintLeaguePopup = GameObject.Find("saintLeagePopup");
		Destroy( saintLeaguePopup );

		dungeonUIChange( true );

        float endTime = 0;
		gameMgr.instance.doorObj.SetActive(true);
		Spine.Unity.SkeletonAnimation skeletonAni = gameMgr.instance.doorObj.transform.FindChild("door").GetComponent<Spine.Unity.SkeletonAnimation>();
		Spine.TrackEntry trackEntry = skeletonAni.state.SetAnimation (0, "close", false);
		endTime = trackEntry.endTime;
		gameMgr.instance.isStageClear = true;
		yield return new WaitForSeconds(endTime/gameMgr.instance.gameSpeed);

		skeletonAni.state.SetAnimation (0, "idle", false);
		yield return new WaitForSeconds(0.6f/gameMgr.instance.gameSpeed);
		trackEntry = skeletonAni.state.SetAnimation (0, "open", false);
		gameMgr.instance.endDoorAniStart(trackEntry.endTime);
		gameMgr.instance.isStageClear = false;
		
		gameMgr.instance.stageClear();	//스테이지 초기화
		
		gameMgr.instance.userCashUpdate();
		
		startSaintLeage();
		followCam.instance.setStartPos();
		fileMgr.instance.fileSave();
	}
	
	/// <summary>
	/// Marks the league active and stops the zen coroutine. It also sets the bg/bg_05 background
	/// and the title in both roots, blanks the time label and hides the mission label.
	/// </summary>
	private void startSaintLeage(){
        gameMgr.instance.isDungeon = true;
		gameMgr.instance.stopCoroutineZen();
        
        UnityEngine.Texture tex;
        UITexture[] objs = GameObject.Find("game Root/gameMap").GetComponentsInChildren<UITexture>();
        for(int i = 0; i < objs.Length; i++) {
            tex = Resources.Load("bg/bg_05", typeof(Texture)) as Texture;
            objs[i].mainTexture = tex;
        }//for
		
		string title = stringMgr.instance.getJsonToStringData("leageTitle");
		GameObject topUiTitle = GameObject.Find ("/root/UI Root/uiCamera/main/topUi/topTextBg/titleLabel");
		UILabel topUiTitleLabel = topUiTitle.GetComponent<UILabel>();
		topUiTitleLabel.text = title;
		
		GameObject topUiTime = GameObject.Find("/root/UI Root/uiCamera/main/topUi/topTextBg/stageLabel");
		UILabel timeLabel = topUiTime.GetComponent<UILabel>();
		timeLabel.text = string.Empty;
		topUiTime.SetActive(true);
		
		GameObject topUiStage = GameObject.Find ("/root/UI Root/uiCamera/main/topUi/topTextBg/missionLabel");
		topUiStage.SetActive(false);
		
		topUiTitle = GameObject.Find ("/root/UI Root_width/uiCamera/main/topUi/topTextBg/titleLabel");
		topUiTitleLabel = topUiTitle.GetComponent<UILabel>();
		topUiTitleLabel.text = title;
		
		topUiTime = GameObject.Find("/root/UI Root_width/uiCamera/main/topUi/topTextBg/stageLabel");
		timeLabel = topUiTime.GetComponent<UILabel>();
		timeLabel.text = string.Empty;
		topUiTime.SetActive(true);
		
		topUiStage = GameObject.Find ("/root/UI Root_width/uiCamera/main/topUi/topTextBg/missionLabel");
		topUiStage.SetActive(false);
		
		JSONNode jsonSaint = CDTables.instance.GetData("tables/user/history/saintLeage");
		JSONNode jsonPlaySaint = CDTables.instance.GetData("playData/satinLeage");
		
		// enterTicket was already lowered in saintLeageEnter, so adding 1 gives the count before
		// entry. With a maximum of 5, entering from 5 starts the recharge clock at LOCAL_SECOND,
		// while entering from 4 keeps the clock already running.
		if( jsonSaint["enterTicket"].AsInt + 1 >= jsonPlaySaint["ticketMaxCount"].AsInt ){
			jsonSaint["ticketChargeStartTime"].AsInt = gameMgr.instance.LOCAL_SECOND;
		}
		
		gameMgr.instance.createMySaintLeage();
		gameMgr.instance.createEnemySaintLeage( _saintTagetStatNode );
	}
//======================================================== PROC START packageDungeonEnter
    private bool packageDungeonEnter(bool freeEnter, bool hardMode, string name, int index){
        //초기화
        takeFellowList.Clear();	//보상에서 획득한 동료 리스트
		// Entry for the five package dungeons: name is the progress key and index selects
		// packageDungeon{index} or hardPackageDungeon{index], so "indieDungeon", 3 in hard mode
		// loads "hardPackageDungeon3". It returns false after unlocking the former button in three
		// cases: the page already equals the row count, hard mode is chosen before normal bestPage
		// reaches 100, or payment fails. Tallies are reset and _isPackageDungeon is set before
		// these checks.
		takeMapae = 0;
		takeCash = 0;
		takeMileage = 0;
		takeJungsu = 0;
		takeSoulStone = 0;
        takeRelicList.Clear();
        
        _isPackageDungeon = true;
        
        string path = "/DB/tables/user/cartoonNormalDungeon/"+ name;
        _jsonCartoonNormalDungeon = CDTables.instance.GetData(path.Substring(4));
        path = "/DB/playData/cartoonNormalDungeon/"+ name;
        _jsonPlayDataCartoonNormalDungeon = CDTables.instance.GetData(path.Substring(4));
        if(!hardMode) {
            path = "/DB/packageDungeon"+ index;
        }else{
            path = "/DB/hardPackageDungeon"+ index;
        }//if
        _jsonPackageDungeon = CDTables.instance.GetData(path.Substring(4));//데이터 가져옴
        
        int normalCurrentPage = 0;
        // Reads the page through _hardMode, which dungeonEnter set from the same hardMode
        // argument.
        if(_hardMode) {
            normalCurrentPage = _jsonCartoonNormalDungeon["hardCurrentPage"].AsInt;
        }else{
            normalCurrentPage = _jsonCartoonNormalDungeon["currentPage"].AsInt;
        }//if
		
        _maxPackageDungeonStage = _jsonPackageDungeon["stageDataArray"].Count;
        
        //최대층 돌파 체크
        if(_maxPackageDungeonStage == normalCurrentPage) {
			
			string errorStr = stringMgr.instance.getJsonToStringData("dungeonClearEnd");
            gameMgr.instance.systemMessage( errorStr, 1.0f );
			
            gameMgr.instance.formerBtnLock.SetActive(false);
            return false;
        }//if

        //일반 돌파 클리어 체크
        if(hardMode && _jsonCartoonNormalDungeon["bestPage"].AsInt < 100) {
			
			string errorStr = stringMgr.instance.getJsonToStringData("normalDunugeonClear");
            gameMgr.instance.systemMessage( errorStr, 3.0f );
			
            gameMgr.instance.formerBtnLock.SetActive(false);
            return false;
        }//if

        //도전비 차감
        if(freeEnter==false){
            int cash = 0;
            path = "/DB/playData/cartoonNormalDungeon/"+ name;
            JSONNode js = CDTables.instance.GetData( path.Substring(4) );
            cash = js["challengeCash"].AsInt;

            int challengeCount;
            if(!hardMode) {
                // Price is challengeCash times the entries beyond the free ones, counting this
                // one. Example: 50 cash, 4 past entries and 3 free give 50 × 2 = 100. With fewer
                // past entries than free ones the factor is 0 or negative, and that amount is
                // passed to payment unchanged.
                challengeCount = _jsonCartoonNormalDungeon["currentEnterCount"].AsInt +1 - _jsonCartoonNormalDungeon["freeEnterCount"].AsInt;
                cash *= challengeCount;
            }else{
                challengeCount = _jsonCartoonNormalDungeon["hardCurrentEnterCount"].AsInt + 1 -_jsonCartoonNormalDungeon["hardFreeEnterCount"].AsInt;
                cash *= challengeCount;
            }//if
            
            if(gameMgr.instance.payment(globalGameData.payType.cash, cash)==false){
                gameMgr.instance.formerBtnLock.SetActive(false);
                return false;
            }//if
        }//if
		
		//팝업 닫기
		GameObject noticePopup = GameObject.Find("openDungeonPopup");
		Destroy( noticePopup );

		GameObject noticePopup1 = GameObject.Find("relicInfoPopup");
		Destroy( noticePopup1 );

		GameObject dungeonRewardView = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/dungeonTab/dungeonRewardView");
		dungeonRewardView.gameObject.SetActive(true);
		
        // Stored so startPackageDungeonStage can find this dungeon's title in the
        // cartoonSaintDungeon play data.
        _saintDungeonName = name;
        
        int currentEnterCount;
        if(!hardMode) {
            currentEnterCount = _jsonCartoonNormalDungeon["currentEnterCount"].AsInt;
            currentEnterCount++;
            _jsonCartoonNormalDungeon["currentEnterCount"] = currentEnterCount.ToString();
        }else{
            currentEnterCount = _jsonCartoonNormalDungeon["hardCurrentEnterCount"].AsInt;
            currentEnterCount++;
            _jsonCartoonNormalDungeon["hardCurrentEnterCount"] = currentEnterCount.ToString();
        }//if
        
        StartCoroutine(packageDungeonStart());
        dungeonUIChange(true);
        
		//소리 교체
		soundMgr.instance.StopSound("bgmStage", 0f);
		soundMgr.instance.PlaySound("bgmDungeon", globalGameData.soundVolume );
        
        return true;
    }//packageDungeonEnter

    private IEnumerator packageDungeonStart() {
		float endTime = 0;
		gameMgr.instance.doorObj.SetActive(true);
		Spine.Unity.SkeletonAnimation skeletonAni = gameMgr.instance.doorObj.transform.FindChild("door").GetComponent<Spine.Unity.SkeletonAnimation>();
		Spine.TrackEntry trackEntry = skeletonAni.state.SetAnimation (0, "close", false);
		endTime = trackEntry.endTime;
		gameMgr.instance.isStageClear = true;
		yield return new WaitForSeconds(endTime/gameMgr.instance.gameSpeed);

		skeletonAni.state.SetAnimation (0, "idle", false);
		yield return new WaitForSeconds(0.6f/gameMgr.instance.gameSpeed);
		trackEntry = skeletonAni.state.SetAnimation (0, "open", false);
		gameMgr.instance.endDoorAniStart(trackEntry.endTime);
		gameMgr.instance.isStageClear = false;
		
		gameMgr.instance.stageClear();	//스테이지 초기화
		gameMgr.instance.userCashUpdate();

        startPackageDungeonStage();
        followCam.instance.setStartPos();
		fileMgr.instance.fileSave();	//저장
    }
	
    /// <summary>
    /// Builds the current page's stage. It updates the reward view, sets the background from
    /// stageName, writes the titles and page counter in both roots and sets the clear reward. It
    /// then spawns player, portal and fellows, the dungeon saint from bossList[0], and the boss
    /// with its enemy group. Finally it resumes a summoned saint if its effect time is still
    /// running.
    /// </summary>
    private void startPackageDungeonStage() {
		gameMgr.instance.isDungeon = true;
        
		int normalCurrentPage = 0;
        if(_hardMode) {
            normalCurrentPage = _jsonCartoonNormalDungeon["hardCurrentPage"].AsInt;
        }else{
            normalCurrentPage = _jsonCartoonNormalDungeon["currentPage"].AsInt;
        }//if
        
        gameMgr.instance.packageDungeonRewardViewUiUpdate(normalCurrentPage, _jsonPackageDungeon["stageDataArray"].AsArray); 
        JSONNode currentStageJson = _jsonPackageDungeon["stageDataArray"][normalCurrentPage];

        UnityEngine.Texture tex;
        UITexture[] objs = GameObject.Find("game Root/gameMap").GetComponentsInChildren<UITexture>();
        for(int i = 0; i < objs.Length; i++) {
            tex = Resources.Load( "bg/"+ currentStageJson["stageName"].Value, typeof(Texture)) as Texture;
            objs[i].mainTexture = tex;
        }//for

		int currentEnemyGroup = currentStageJson["enemyGroup"].AsInt;
		JSONArray enemyGroupJson = _jsonPackageDungeon["enemyGroup"][currentEnemyGroup]["enemy"].AsArray;

		string path = "/DB/playData/cartoonSaintDungeon".Substring(4);
		JSONNode satinData = CDTables.instance.GetData(path);
		string titleKey = satinData[_saintDungeonName]["title"].Value;
		string saintName = stringMgr.instance.getJsonToStringData(titleKey);
		
		GameObject topUiTitle = GameObject.Find ("/root/UI Root/uiCamera/main/topUi/topTextBg/titleLabel");
		UILabel topUiTitleLabel = topUiTitle.GetComponent<UILabel>();
		topUiTitleLabel.text = saintName;
		
		GameObject topUiMission = GameObject.Find ("/root/UI Root/uiCamera/main/topUi/topTextBg/stageLabel");
		UILabel topUiMissionLabel = topUiMission.GetComponent<UILabel>();
		// Shows page + 1 over globalGameData.maxStageCount, not over the table's row count.
		topUiMissionLabel.text = (normalCurrentPage + 1).ToString() + "/" + globalGameData.maxStageCount + stringMgr.instance.getJsonToStringData("zzog");
		topUiMission.SetActive(true);
		
		GameObject topUiStage = GameObject.Find ("/root/UI Root/uiCamera/main/topUi/topTextBg/missionLabel");
		topUiStage.SetActive(false);

		topUiTitle = GameObject.Find ("/root/UI Root_width/uiCamera/main/topUi/topTextBg/titleLabel");
		topUiTitleLabel = topUiTitle.GetComponent<UILabel>();
		topUiTitleLabel.text = saintName;
		
		topUiMission = GameObject.Find ("/root/UI Root_width/uiCamera/main/topUi/topTextBg/stageLabel");
		topUiMissionLabel = topUiMission.GetComponent<UILabel>();
		topUiMissionLabel.text = (normalCurrentPage + 1).ToString() + "/" + globalGameData.maxStageCount + stringMgr.instance.getJsonToStringData("zzog");
		topUiMission.SetActive(true);
		
		topUiStage = GameObject.Find ("/root/UI Root_width/uiCamera/main/topUi/topTextBg/missionLabel");
		topUiStage.SetActive(false);
		
		string stageClearGold = currentStageJson["clearGold"].Value;
        numUnitAlphabet rewardGold = new numUnitAlphabet( stageClearGold );
		
		
		globalGameData.payType rewardType = (globalGameData.payType)currentStageJson["rewardType"].AsInt;
		int rewardValue = currentStageJson["rewardValue"].AsInt;
		gameMgr.instance.stageClearRewardUpdate( rewardType, rewardValue,string.Empty );
		

		path = "/DB/playData/cartoonNormalDungeon".Substring(4);
		JSONNode normalData = CDTables.instance.GetData(path);
		
		
        JSONArray bossArray = _jsonPlayDataCartoonNormalDungeon["bossList"].AsArray;
        
		gameMgr.instance.createPlayer();
		gameMgr.instance.createPotal(_jsonPackageDungeon["arrayPotal"].AsArray, normalCurrentPage );
		gameMgr.instance.createFellow();

        //수호신 생성      
        gameMgr.instance.createPackageDungeonSaint( normalCurrentPage, bossArray[0].Value, _saintDungeonName, _jsonPackageDungeon["arraySaint"].AsArray );
        gameMgr.instance.createBossEnemy( currentStageJson, currentStageJson["bossList"].AsArray, enemyGroupJson, _jsonPackageDungeon["arrayBoss"].AsArray, _jsonPackageDungeon["arrayEnemy"].AsArray, normalCurrentPage );
        
		//수호신 버프 타임 계산
		path = "/DB/tables/user/player/skillSummonEndCollTime";
		// The two lines below reduce to summonTime = stored end value - summonCoolTime. Example:
		// cooldown 60, summon 20, relic add 5 and stored 70 give collTimeEnd = 85 - 70 = 15 and
		// summonTime = 25 - 15 = 10, so the saint is summoned for 10. Zero or less clears the buff
		// label and saint buff.
		JSONNode jsonCooltimeEndSecond = CDTables.instance.GetData(path.Substring(4));
		
		//기본시간 + 스킬 추가쿨
		int collTimeEnd = (globalGameData.summonCoolTime + relicManager.instance.summonSecAdd + globalGameData.summonTime) - jsonCooltimeEndSecond.AsInt;
		//굴려진 시간 + 텀 - 쿨끝나는 시간 = 남은 효과시간
		int summonTime = globalGameData.summonTime + relicManager.instance.summonSecAdd - collTimeEnd;
		
		if( summonTime > 0 ){
			
			//수호신 생성
			if( gameMgr.instance.playerCharacterObj != null )
				gameMgr.instance.createFellowSaint( gameMgr.instance.playerCharacterObj.transform.position, false, summonTime );
			
		}else{
			gameMgr.instance.buffLabel.gameObject.SetActive(false);
			gameMgr.instance.setSaintBuff(string.Empty);
		}//if
		
    }//startPackageDungeonStage
	
//======================================================== PROC END
	private void saintDungeonEnter(bool freeEnter, string name, int index){
        //초기화
        takeFellowList.Clear();	//보상에서 획득한 동료 리스트
		// Entry for a saint boss dungeon: stage data comes from packageDungeon{index}, and the
		// saint's stats from the saintDungeon{index} row at the user's lv. It refuses entry when
		// the saved currentHp is zero or payment fails, and since it returns nothing, dungeonEnter
		// still reports success. On success it stores prefab and name and counts the entry. It
		// then sets _isSaintDungeon before dungeonUIChange so the saint HP bar shows.
		takeMapae = 0;
		takeCash = 0;
		takeMileage = 0;
		takeJungsu = 0;
		takeSoulStone = 0;
        takeRelicList.Clear();
        string path;
		
        path = "/DB/tables/user/cartoonSaintDungeon/"+ name;
        JSONNode statData = CDTables.instance.GetData(path.Substring(4));
        path = "/DB/packageDungeon"+ index;
        _jsonPackageDungeon = CDTables.instance.GetData(path.Substring(4));//baseData
        path = "/DB/saintDungeon"+ index;
        JSONNode dungeonStat = CDTables.instance.GetData(path.Substring(4));
		JSONArray arraySaintJson = dungeonStat["arraySaint"].AsArray;
        
        numUnitAlphabet currentHp = new numUnitAlphabet( statData["currentHp"].Value );
        // checkEndSaintDungeon writes "0" here after a kill, and that value is refused by this
        // check.
        if(currentHp.IsZero()) {
            
			
			string errorStr = stringMgr.instance.getJsonToStringData("dungeonClearEnd");
			gameMgr.instance.systemMessage( errorStr, 1.0f );
			gameMgr.instance.formerBtnLock.SetActive(false);
            return;
        }//if

        if(freeEnter==false){
            int cash = 0;
            path = "/DB/playData/cartoonSaintDungeon/"+ name +"/"+ "challengeCash";
            JSONNode cashNode = CDTables.instance.GetData( path.Substring(4) );
            cash = cashNode.AsInt;
            if(gameMgr.instance.payment(globalGameData.payType.cash, cash) == false){
                gameMgr.instance.formerBtnLock.SetActive(false);
				return;
			}//if
        }//if

		GameObject noticePopup1 = GameObject.Find("raidInfoPopup");
		Destroy( noticePopup1 );

		GameObject upgradeNoticePopUp = GameObject.Find("raidBossUpgradePopup");
		Destroy( upgradeNoticePopUp );

		//팝업 닫기
		GameObject noticePopup = GameObject.Find("raidPopup");
		Destroy( noticePopup );
		
        _saintDungeonPrefabName = statData["prefab"].Value;
        _saintDungeonName = name;
        
        int currentLevel = statData["lv"].AsInt;
        // lv indexes arraySaint directly: lv 0 uses row 0, and each win moves to the next row.
        _saintDungeonStat = arraySaintJson[currentLevel];
        
        int currentEnterCount = statData["currentEnterCount"].AsInt;
        currentEnterCount++;
        statData["currentEnterCount"] = currentEnterCount.ToString();

        _isSaintDungeon = true;
        StartCoroutine(satinDungeonStart());
		
		Destroy( GameObject.Find("raidPopup") );
		
        
		dungeonUIChange(true);
		
		//소리 교체
		soundMgr.instance.StopSound("bgmStage", 0f);
		soundMgr.instance.PlaySound("bgmDungeon", globalGameData.soundVolume );
        
	}
	
	/// <summary>
	/// Saint dungeon door sequence, then stage reset, cash refresh, startSaintDungeon, camera and
	/// save.
	/// </summary>
	private IEnumerator satinDungeonStart() {
		float endTime = 0;
		gameMgr.instance.doorObj.SetActive(true);
		Spine.Unity.SkeletonAnimation skeletonAni = gameMgr.instance.doorObj.transform.FindChild("door").GetComponent<Spine.Unity.SkeletonAnimation>();
		Spine.TrackEntry trackEntry = skeletonAni.state.SetAnimation (0, "close", false);
		endTime = trackEntry.endTime;
		gameMgr.instance.isStageClear = true;
		yield return new WaitForSeconds(endTime/gameMgr.instance.gameSpeed);

		skeletonAni.state.SetAnimation (0, "idle", false);
		yield return new WaitForSeconds(0.6f/gameMgr.instance.gameSpeed);
		trackEntry = skeletonAni.state.SetAnimation (0, "open", false);
		gameMgr.instance.endDoorAniStart(trackEntry.endTime);
		gameMgr.instance.isStageClear = false;
		
		string path = "/DB/tables/user".Substring(4);
		JSONNode jsonUser = CDTables.instance.GetData(path);
		
		gameMgr.instance.stageClear();	//스테이지 초기화
		gameMgr.instance.userCashUpdate();

        startSaintDungeon();
        followCam.instance.setStartPos();
		fileMgr.instance.fileSave();	//저장
    }
	
	/// <summary>
	/// The background comes from the package table row at gameMgr.currentStage, the main stage
	/// index, not a dungeon page. Player, saint-mode fellows and the saint boss are then spawned.
	/// </summary>
	private void startSaintDungeon(){
        
        gameMgr.instance.stopCoroutineZen();

        gameMgr.instance.isDungeon = true;
        
        JSONNode stage = _jsonPackageDungeon["stageDataArray"][gameMgr.instance.currentStage];
        
        UnityEngine.Texture tex;
        UITexture[] objs = GameObject.Find("game Root/gameMap").GetComponentsInChildren<UITexture>();
        for(int i = 0; i < objs.Length; i++) {
            tex = Resources.Load( "bg/"+ stage["stageName"].Value, typeof(Texture)) as Texture;
            objs[i].mainTexture = tex;
        }//for
        
        gameMgr.instance.createPlayer();
        gameMgr.instance.createFellow_Saint();
        gameMgr.instance.createSaintBoss( _saintDungeonPrefabName, _saintDungeonName, _saintDungeonStat );

	}
    
    /// <summary>
    /// Ends the saint run once either pool is empty, and a player wipe counts as a loss even when
    /// both are empty. A loss saves the boss's remaining HP. A win raises lv and the four stats by
    /// one, marks currentHp "0" and updates saintBestLevel. It then pays jungsu and cash equal to
    /// the new level, each capped by its global. Example: lv 7 becomes 8, and caps of 5 and 10 pay
    /// 5 jungsu and 8 cash.
    /// </summary>
    public void checkEndSaintDungeon(){
        bool playerAllDie = false;
        bool monsterAllDie = false;
        if(gameMgr.instance.playerPool.Count == 0) {
            playerAllDie = true;
        }//if
        
        if(gameMgr.instance.monsterPool.Count == 0) {
            monsterAllDie = true;
        }//if

        if(playerAllDie || monsterAllDie) {
            if(playerAllDie) {
                saveSaintDungeonHp();
            }else if(monsterAllDie) {
                string path = "/DB/tables/user/cartoonSaintDungeon/"+ _saintDungeonName;
                JSONNode json = CDTables.instance.GetData(path.Substring(4));
                int currentLevel = json["lv"].AsInt;
                json["lv"].AsInt = currentLevel + 1;
                json["currentHp"] = "0";

                //미션 갱신
                int bestCount = CDTables.rootJson["tables"]["user"]["history"]["saintBestLevel"].AsInt;
                if (bestCount < currentLevel+1) {
                    CDTables.rootJson["tables"]["user"]["history"]["saintBestLevel"].AsInt = currentLevel+1;
					
					//이벤트 
					if( eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1 ){
						eventMgr.instance.eventStep1CompleteCheck( eventMgr.EEVENTSTEP1_TYPE.saintLevel, currentLevel+1 );
					}//if
                    
                }//if
                
				
				int currentStat = json["statHp"].AsInt;
				json["statHp"].AsInt = (currentStat + 1);
				
				currentStat = json["statDamage"].AsInt;
				json["statDamage"].AsInt = (currentStat + 1);
				
				currentStat = json["statCritical"].AsInt;
				json["statCritical"].AsInt = (currentStat + 1);
				
				currentStat = json["statSkillChance"].AsInt;
				json["statSkillChance"].AsInt = (currentStat + 1);
				
				currentLevel++;
				
                takeJungsu = currentLevel;
                if(currentLevel > globalGameData.saintRewardJungsu){

                	takeJungsu = globalGameData.saintRewardJungsu;

                }//if
				
                takeCash = currentLevel;
                if(currentLevel > globalGameData.saintRewardCash){

                	takeCash = globalGameData.saintRewardCash;

                }//if

				//이벤트 2차
				if( eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2 && eventMgr.instance.eventStep1Day == 5 ){
					// The event doubling applies after the cap, so a capped 5 becomes 10.
					takeJungsu = takeJungsu * 2;
				}//if
				
                gameMgr.instance.payRise(globalGameData.payType.jungsu, takeJungsu, string.Empty, false, 3 );
                gameMgr.instance.payRise(globalGameData.payType.cash, takeCash, string.Empty, false, 3 );
				
                saintRelicIndex = gameMgr.instance.relicDrop();
                gameMgr.instance.relicAddAndLevelup(saintRelicIndex);
            }//if
            // dungeonGameOver calls saveSaintDungeonHp again; after a win monsterPool is empty, so
            // it returns early and the "0" stays.
            dungeonGameOver();
        }//if
    }//checkEndSaintDungeon
    
    /// <summary>
    /// Saves monsterPool[0]'s HP string as the saint's currentHp. It writes nothing when the pool
    /// is empty or its first entry is null.
    /// </summary>
    private void saveSaintDungeonHp() {
        string path = "/DB/tables/user/cartoonSaintDungeon/"+ _saintDungeonName;
		
		JSONNode statDataNode = CDTables.instance.GetData(path.Substring(4));
        if(gameMgr.instance.monsterPool.Count == 0 || gameMgr.instance.monsterPool[0] == null) {
            return;
        }//if

		characterCtrl character = gameMgr.instance.monsterPool[0].GetComponent<characterCtrl>();

        statDataNode["currentHp"].Value = character._hp.getNumToString();
    }//saveHp

	/// <summary>
	/// Shows a notice popup with the exit text and dungeonGameOverBtn as its callback.
	/// </summary>
	public void dungeonExitBtn() {
        
		string msg = stringMgr.instance.getJsonToStringData("dungeonExit");
		gameMgr.instance.loadNoticePopupPrefab( msg, dungeonGameOverBtn );
		
	}//dungeonExitBtn
	
	/// <summary>
	/// Leaving a league run counts as a loss; other modes simply end.
	/// </summary>
	private void dungeonGameOverBtn(){

		if( _isSaintLeage == true ){
            saintLeageLoseClear();
		}else{
			dungeonGameOver();
		}//if
		
	}
    
    /// <summary>
    /// Ignored during transitions. Score gains winScore plus the streak before this win, capped at
    /// winwinBonusMax: winScore 20, streak 3 and cap 5 add 23, while streak 7 adds 25. Win count
    /// and streak rise by one, the result goes to the rank request for targetId, and the run ends.
    /// </summary>
    public void saintLeageWinClear (){

        if( gameMgr.instance.isStageClear )
            return;
        
        string path = "/DB/playData/satinLeage";
        JSONNode jsonPlaySaint = CDTables.instance.GetData( path.Substring(4) );
        
		path = "/DB/tables/user/history/saintLeage";
        JSONNode jsonSaintLeage = CDTables.instance.GetData( path.Substring(4) );
        int score = jsonSaintLeage["score"].AsInt;
        int win = jsonSaintLeage["win"].AsInt;
        int lose = jsonSaintLeage["lose"].AsInt;
        int winWin = jsonSaintLeage["winwin"].AsInt;

        int addWinScore = jsonPlaySaint["winScore"].AsInt;
        int addLoseScore = jsonPlaySaint["loseScore"].AsInt;
        int winWinBonusMax = jsonPlaySaint["winwinBonusMax"].AsInt;
        int addScore = 0;
        int addWinWinScore = winWin;

        if( addWinWinScore > winWinBonusMax )
            addWinWinScore = winWinBonusMax;
        addScore = addWinScore + addWinWinScore;
		
        jsonSaintLeage["score"].AsInt = score + addScore;
        jsonSaintLeage["win"].AsInt = win+1;
        jsonSaintLeage["winwin"].AsInt = winWin+1;
        
        string id = jsonSaintLeage["targetId"].Value;
        CDnetworkMgr.instance.setMyRankRequest( true, id );
        
        dungeonGameOver();
    }
    
    /// <summary>
    /// Loss: score drops by loseScore but not below 0 (15 with loseScore 20 becomes 0). lose rises
    /// by one and the streak resets.
    /// </summary>
    public void saintLeageLoseClear (){

        if( gameMgr.instance.isStageClear ) return;

        string path = "/DB/playData/satinLeage";
        JSONNode jsonPlaySaint = CDTables.instance.GetData( path.Substring(4) );
        
		path = "/DB/tables/user/history/saintLeage";
        JSONNode jsonSaintLeage = CDTables.instance.GetData( path.Substring(4) );
        int score = jsonSaintLeage["score"].AsInt;
        int win = jsonSaintLeage["win"].AsInt;
        int lose = jsonSaintLeage["lose"].AsInt;
        int winWin = jsonSaintLeage["winwin"].AsInt;
        
        int addWinScore = jsonPlaySaint["winScore"].AsInt;
        int addLoseScore = jsonPlaySaint["loseScore"].AsInt;
        int winWinBonusMax = jsonPlaySaint["winwinBonusMax"].AsInt;
        
        int downScore = score - addLoseScore;
        if( downScore <= 0 ) downScore = 0;
        
        jsonSaintLeage["score"].AsInt = downScore;
        jsonSaintLeage["lose"].AsInt = lose+1;
        jsonSaintLeage["winwin"].AsInt = 0;
        
        string id = jsonSaintLeage["targetId"].Value;
        CDnetworkMgr.instance.setMyRankRequest( false, id );
        
        dungeonGameOver();
    }
    
    /// <summary>
    /// Common exit. While isStageClear is set during a door or fade, it only unlocks the former
    /// button and returns, so a second call during endDungeon's fade is dropped. Otherwise it saves
    /// saint HP and closes any noticePopup. It then clears isDungeon, stores the saint HP through
    /// gameMgr and starts endDungeon.
    /// </summary>
    public void dungeonGameOver() {
        
        if(gameMgr.instance.isStageClear){
            gameMgr.instance.formerBtnLock.SetActive(false);
            return;
        }//if
        
        if(_isSaintDungeon){
            saveSaintDungeonHp();
        }//if

        GameObject noticePopup = GameObject.Find("noticePopup");
        if(noticePopup!=null) {
            Destroy(noticePopup);
        }//if

        gameMgr.instance.isDungeon = false;
        gameMgr.instance.saintHpSave();

		soundMgr.instance.PlaySound("buttonSound", globalGameData.soundVolume);
		StartCoroutine(endDungeon());
    }//dungeonGameOver
    
	/// <summary>
	/// Stops the named run coroutines and fades to black with isStageClear held. After 0.6 /
	/// gameSpeed it opens the result popup: always for stone modes, and for package and saint runs
	/// only when something was gained. It then restores the HUD, clears the mode state, re-enables
	/// both skill button sets and hides the reward view. Last, it restarts normal stage play, may
	/// show an ad, and unlocks and saves.
	/// </summary>
	private IEnumerator endDungeon(){
		
		gameMgr.instance.stopWarningCoroutine();
		
		//소리 교체
		soundMgr.instance.StopSound("bgmDungeon", 0f);
		soundMgr.instance.PlaySound("bgmStage", globalGameData.soundVolume );
		
        // StopCoroutine by name only reaches coroutines started by name, as dungeonIng,
        // stoneDestroyNextStage, stoneDefenceIng and stoneDefenceNextStage are in this class.
        base.StopCoroutine("dungeonIng");
        base.StopCoroutine("dungeonBossFightingDieCheck");
        base.StopCoroutine("stoneDestroyNextStage");

        base.StopCoroutine("stoneDefenceIng");
        base.StopCoroutine("stoneDefenceNextStage");
		
        TweenAlpha tween = gameMgr.instance.nextStageBlackBg.GetComponent<TweenAlpha>();
        gameMgr.instance.nextStageBlackBg.SetActive(true);
        tween.delay = 0.2f / gameMgr.instance.gameSpeed;
        tween.duration = 0.4f / gameMgr.instance.gameSpeed;
        tween.from = 0.0f;
        tween.to = 1.0f;
        tween.ResetToBeginning();
        tween.enabled = true;
        // Stays set until the end of this coroutine, so dungeonGameOver calls during the fade are
        // dropped.
        gameMgr.instance.isStageClear = true;
		
		gameMgr.instance.dungeonInit();
		
        yield return new WaitForSeconds( 0.6f / gameMgr.instance.gameSpeed );	
		
        if(dungeonType == EDUNGEONTYPE.stoneDestroy) {
            
			gameMgr.instance.loadDungeonResultPopupPrefab();
			
        }else if( dungeonType == EDUNGEONTYPE.stoneDefence ){
			
			gameMgr.instance.loadStoneDefenceResultPopupPrefab();
			
        }else if( _isPackageDungeon ){
			
			if( takeFellowList.Count > 0 || takeMapae > 0 || takeCash > 0 || takeMileage > 0 || takeJungsu > 0 || takeSoulStone > 0 ){
				gameMgr.instance.packageDungeonResultPopup();
			}//if
			
        }else if( _isSaintDungeon ){
			
			// takeFellowList is not part of the saint check. A saint loss leaves all tallies at
			// the zeros set on entry, so no popup appears.
			if( takeMapae > 0 || takeCash > 0 || takeMileage > 0 || takeJungsu > 0 || takeSoulStone > 0 ){
				gameMgr.instance.saintDungeonResultPopup();
			}//if
			
        }//if
		

		// _isSaintLeage is cleared before dungeonUIChange(false) so the league panels hide and the
		// fever bar returns. The saint and package flags and dungeonType are cleared after it, so
		// that call still restores their buttons and locks.
		_isSaintLeage = false;

        dungeonUIChange(false);
        
        _isSaintDungeon = false;
        _isPackageDungeon = false;
        dungeonType = EDUNGEONTYPE.none;
		
		string path = "/root/UI Root/uiCamera/main/ui/skillBtn";
		GameObject skillBtn = GameObject.Find (path);
		skillBtn.SetActive (true);
		
		path = "/root/UI Root_width/uiCamera/main/ui/skillBtn";
		skillBtn = GameObject.Find (path);
		skillBtn.SetActive (true);

		GameObject dungeonRewardView = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/dungeonTab/dungeonRewardView");
		dungeonRewardView.gameObject.SetActive(false);
        
        gameMgr.instance.startBrushAni();
        gameMgr.instance.isStageClear = false;
		gameMgr.instance.stageInit();
        
		//AdMob 삽입 위치     
		if( UnityEngine.Random.Range(0, 2) == 1 ){
			// With ints, Random.Range(0, 2) returns 0 or 1, so cfadmob runs on about half of
			// exits.
			gameMgr.instance.cfadmob();
		}//if
		

        gameMgr.instance.formerBtnLock.SetActive(false);
		fileMgr.instance.fileSave();	//저장
	}//endDungeon
	
	
}//class
