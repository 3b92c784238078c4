using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DMSimpleJSON;

public partial class gameMgr : MonoBehaviour {

	void Start() {
		JSONNode user = CDTables.instance.GetData("tables/user");
		currentMission = user["currentMission"].AsInt;
		currentStage = user["currentStage"].AsInt;
		bestStage = user["bestStage"].AsInt;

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

		StartCoroutine("skillCoolTimeCount");
		StartCoroutine("questTimeCount");
		stageInit();
		iapInit();
		dayInit(false);
	}

	//퀘스트: remainTime 이 끝나면 rewardGold 지급, 다시 time 부터
	IEnumerator questTimeCount() {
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
				if(remain <= 0) {
					payRise(globalGameData.payType.gold, 0, userQuest[i]["rewardGold"].Value, false, 3);
					remain = time;
				}
				userQuest[i]["remainTime"].AsInt = remain;

				Transform quest = uiMainFind("ui/questPanel/questScroll/" + i)[0];
				gameObjectSetMgr.instance.setGameObjectLabel(quest.FindChild("time"), string.Format("{0:00}:{1:00}:{2:00}", remain / 3600, remain % 3600 / 60, remain % 60));
				quest.FindChild("barBg").GetComponent<UISlider>().value = 1.0f - (float)remain / time;
			}
		}
	}

	#region 스테이지

	public int getCurrentStageStep() {
		return currentMission * globalGameData.maxStageCount + currentStage;
	}

	//가로, 세로 UI 두 곳
	Transform[] uiMainFind(string path) {
		return new Transform[] {
			GameObject.Find("/root/UI Root/uiCamera/main").transform.Find(path),
			GameObject.Find("/root/UI Root_width/uiCamera/main").transform.Find(path)
		};
	}

	void saveStageProgress() {
		JSONNode user = CDTables.rootJson["tables"]["user"];
		user["currentMission"].AsInt = currentMission;
		user["currentStage"].AsInt = currentStage;
		user["bestStage"].AsInt = bestStage;
	}

	//일반 스테이지 구성: 배경, 영웅, 동료, 석상, 보스와 적, 젠
	public void stageInit() {
		stopCoroutineZen();
		stopWarningCoroutine();
		stageClear();	//스테이지 초기화
		isStageClear = false;

		int step = getCurrentStageStep();
		JSONNode stageData = CDTables.instance.GetData("stageDataArray");
		JSONNode stageJson = stageData["stageDataArray"][step];

		Texture tex = Resources.Load("bg/" + stageJson["stageName"].Value, typeof(Texture)) as Texture;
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

		createPlayer();
		createFellow();
		createPotal(enemyState["arrayPotal"].AsArray, step);
		createBossEnemy(stageJson, stageJson["bossList"].AsArray, enemyGroup, enemyState["arrayBoss"].AsArray, enemyState["arrayEnemy"].AsArray, step);

		//수호신 버프 타임 계산
		int collTimeEnd = (globalGameData.summonCoolTime + relicManager.instance.summonSecAdd + globalGameData.summonTime) - CDTables.rootJson["tables"]["user"]["player"]["skillSummonEndCollTime"].AsInt;
		int summonTime = globalGameData.summonTime + relicManager.instance.summonSecAdd - collTimeEnd;
		if(summonTime > 0) {
			createFellowSaint(playerCharacterObj.transform.position, false, summonTime);
		} else {
			buffLabel.gameObject.SetActive(false);
			setSaintBuff(string.Empty);
		}

		StartCoroutine("enemyZen");
		StartCoroutine("warningCoroutine");
		followCam.instance.setStartPos();
	}

	//스테이지 초기화
	public void stageClear() {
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

		numUnitAlphabet gold = new numUnitAlphabet(stageJson["clearGold"].Value) * characterStateDataMgr.instance.stageClearGoldUpAdd;
		payRise(globalGameData.payType.gold, 0, gold.getNumToString(), false, 3);
		payRise(globalGameData.payType.soulStone, stageJson["soulStone"].AsInt, string.Empty, false, 3);
		payRise(globalGameData.payType.exp, (long)(stageJson["clearExp"].AsInt * relicManager.instance.expPlusPer), string.Empty, false, 3);

		currentStage++;
		if(currentStage >= globalGameData.maxStageCount) {
			currentStage = 0;
			currentMission++;
		}
		if(bestStage < getCurrentStageStep()) {
			bestStage = getCurrentStageStep();
			CDsocial.instance.onSendLeaderboardBestStage(bestStage);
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
		tween.delay = 0.2f / gameSpeed;
		tween.duration = 0.4f / gameSpeed;
		tween.from = 0.0f;
		tween.to = 1.0f;
		tween.ResetToBeginning();
		tween.enabled = true;
		isStageClear = true;
		isSkillStart = false;
		specialSkillBg.SetActive(false);
		fileMgr.instance.fileSave();

		yield return new WaitForSeconds(0.6f / gameSpeed);

		soundMgr.instance.PlaySound("next", globalGameData.soundVolume);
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
			StopCoroutine("playerAutoZen");
			StartCoroutine("playerAutoZen");
		} else {
			playerRevivePopupView(true);
		}
	}

	IEnumerator playerAutoZen() {
		yield return new WaitForSeconds(3.0f / gameSpeed);
		if(playerCharacterObj == null && !isStageClear) {
			createPlayer();
		}
	}

	public void playerRevivePopupView(bool show) {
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
		int newLv = CDTables.GetLv(CDTables.rootJson["exp"] as JSONClass, (int)player["exp"].AsLong);
		if(newLv > lv) {
			player["lv"].AsInt = newLv;
			player["currentStatPoint"].AsInt = player["currentStatPoint"].AsInt + (newLv - lv);
			if(playerCharacterObj != null) {
				playerCharacterObj.levelUpEffect();
			}
			achievementMgr.instance.levelAchievmentCheck(newLv + 1);
			CDsocial.instance.onSendLeaderboardLevel(newLv + 1);
			userStatPointUpdate();
		}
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
		if(isBalance) {
			mapae /= 2;
		}
		payRise(globalGameData.payType.mapae, mapae, string.Empty, false, 3);
		payRise(globalGameData.payType.cash, diamond, string.Empty, false, 3);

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
		diamond = step / 10 * type;
		if(type == 1) {
			mapae = step;
		} else if(type == 2) {
			mapae = step * 2;
		}
		mapae = (long)(mapae * relicManager.instance.mapaePlusPer);
		isBalance = step < bestStage;
	}

	#endregion

	#region 영웅, 동료, 몬스터

	public Vector3 getCharacterSize(string prefabName) {
		if(prefabName.StartsWith("enemy")) {
			return new Vector3(80, 80, 80);
		}
		return new Vector3(100, 100, 100);
	}

	//캐릭터 생성
	characterCtrl createCharacter(GameObject prefab, Vector3 position, characterCtrl.ECHARACTERTYPE type, int orderPos) {
		GameObject obj = (GameObject)Instantiate(prefab, position, Quaternion.identity);
		obj.transform.parent = GameObject.Find("game Root").transform;
		obj.transform.localScale = getCharacterSize(prefab.name);
		obj.name = prefab.name;
		characterCtrl character = obj.GetComponent<characterCtrl>();
		character.characterType(type, orderPos);
		character.oderSort(orderPos);
		character._aniMgr._skeletonAni.timeScale = gameSpeed;
		return character;
	}

	public void createPlayer() {
		StopCoroutine("playerAutoZen");
		dungeonManager.instance.createDungeonPlayer();
		skillSilinceLock.SetActive(false);
		skillSilinceLock_width.SetActive(false);
	}

	//석상 생성: 내 석상과 적 석상
	public void createPotal(JSONArray arrayPotal, int page) {
		Transform[] potalPoint = GameObject.Find("/root/game Root/gameMap/DungeonPotalSpawnPoint").GetComponentsInChildren<Transform>();
		playerPotalObj = createGate(potalPoint[1].position, characterCtrl.ECHARACTERTYPE.playerPotal, 1, "0", arrayPotal[page]);
		playerPool.Add(playerPotalObj.gameObject);
		enemyPotalObj = createGate(potalPoint[2].position, characterCtrl.ECHARACTERTYPE.enemyPotal, 3, (page / 4).ToString(), arrayPotal[page]);
		monsterPool.Add(enemyPotalObj.gameObject);
	}

	characterCtrl createGate(Vector3 position, characterCtrl.ECHARACTERTYPE type, int orderPos, string skin, JSONNode stat) {
		GameObject potal = resourceLoadMgr.instance.gargoyle;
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
		_zenEnemyGroup = enemyGroup;
		_zenArrayEnemy = arrayEnemy;
		_zenPage = page;
	}

	void createMonster(string prefabName, characterCtrl.ECHARACTERTYPE type, JSONNode stat, Transform[] spawnPoint) {
		GameObject prefab = resourceLoadMgr.instance.getPrefab(prefabName);
		if(prefab == null) {
			return;
		}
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
			btn.GetComponent<UIButton>().isEnabled = coolTime <= 0;
		}
	}

	//스킬 사용: 쿨타임 시작 (tables/user/player/<skill>EndCollTime 에 남은 초)
	public void startSkillBtn(string skill) {
		int coolTime = CDTables.rootJson["playData"]["playerState"]["skillCoolTime"].AsInt;
		switch(skill) {
		case "skillFire":		coolTime -= relicManager.instance.fireSkillCoolTimeMinus;		break;
		case "skillIce":		coolTime -= relicManager.instance.iceSkillCoolTimeMinus;		break;
		case "skillPoison":		coolTime -= relicManager.instance.poisonSkillCoolTimeMinus;		break;
		case "skillStun":		coolTime -= relicManager.instance.stunSkillCoolTimeMinus;		break;
		case "skillSummon":		coolTime = globalGameData.summonCoolTime + relicManager.instance.summonSecAdd + globalGameData.summonTime;	break;
		}
		CDTables.rootJson["tables"]["user"]["player"][skill + "EndCollTime"].AsInt = coolTime;
		skillBtnUpdate(skill, coolTime);
	}

	IEnumerator skillCoolTimeCount() {
		string[] skills = { "skillFire", "skillIce", "skillPoison", "skillStun", "skillSummon", "skillGargoyle" };
		while(true) {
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
		return payment(globalGameData.payType.soulStone, count);
	}

	#endregion

	#region 옵션, 속도

	public void pauseUnity(bool pause) {
		Time.timeScale = pause ? 0.0f : 1.0f;
	}

	public void speechOn(bool on) {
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
		fileMgr.instance.fileSave();
		UnityEngine.SceneManagement.SceneManager.LoadScene("mainTitle");
	}

	//자동 진행 (seconds 동안)
	public void autoGameStart(bool on, int seconds) {
		isAutoGame = on;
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
		_autoGameCo = null;
		autoGameStart(false, 0);
	}

	//속도 증가 (seconds 가 0 이면 끝나지 않음)
	public void iapSpeedGameStart(int seconds) {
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
		List<GameObject> units = new List<GameObject>(playerPool);
		units.AddRange(monsterPool);
		for(int i = 0; i < units.Count; i++) {
			if(units[i] != null) {
				units[i].GetComponent<characterCtrl>()._aniMgr._skeletonAni.timeScale = speed;
			}
		}
	}

	#endregion
}
