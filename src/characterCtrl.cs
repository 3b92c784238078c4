/*
 * Runs one combatant in a side-scrolling battle: the player, a fellow, a boss, an enemy, or either
 * side's portal. Awake finds the HP bar and effect anchor children, applies type-based tag, layer,
 * stats and facing, then starts looping coroutines for walking, HP and target upkeep, random skill
 * use and speech bubbles. Damage is pulled by the defender: hpUpdate scans this character's target
 * list and, for each target whose fight target is this character, starts underAttacks, which runs
 * the normal-hit formula in underAttack and subtracts HP after an effect delay. Skills, heals,
 * debuffs and buffs enter through public methods and set shared fields (_debuff, _buff and the
 * multipliers) that the walking and attack loops read. When HP reaches zero, die and dieDestroy
 * notify the game and dungeon managers, update the pools and destroy the object.
 */
using DMSimpleJSON;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class characterCtrl : MonoBehaviour
{
	/// <summary>
	/// The "skillBox" child. Awake hides it; it is shown only while a multi-target skill runs, from
	/// skillUsingCheck enabling it until endUsingSkill hides it again.
	/// </summary>
	public Transform _skillColier;
	public float _moveSpeed = 5.0f;
	/// <summary>
	/// Seconds from the start of a normal attack cycle to the hit in underAttacks; the rest of
	/// _attackSpeed is waited after the hit.
	/// </summary>
	public float _attackOnDelay;
	/// <summary>
	/// Read from the caster or healer in skillUnderAttackStart and skillUnderHealStart as the wait
	/// before the skill damage or heal is applied.
	/// </summary>
	public float _skillAttackOnDelay;
	public numUnitAlphabet _totalHp;
	public numUnitAlphabet _hp;
	public float _attackRange;
	public float _attackSpeed;
	public numUnitAlphabet _damage;
	public numUnitAlphabet _skillDamage;
	/// <summary>
	/// Percent chance per skillUsingCheck tick: it is compared as _skillChance * 100 against
	/// Random.Range(0, 10000), so 15 gives 1500 out of 10000, which is 15%.
	/// </summary>
	public float _skillChance;
	public float _skillCoolTime;
	/// <summary>
	/// _critical, _deadly and _evasion are percents on the same 0–10000 scale as _skillChance. For
	/// example, a _critical of 12.5 means a 1250 in 10000 roll.
	/// </summary>
	public float _critical;
	public float _deadly;
	public float _evasion;
	public int _grade;
	public int _upgradeValue;
	/// <summary>
	/// Summons never walk or play the start walk animation. Their underAttacks loops only idle, so
	/// normal hits do not reach them, and they always play the damage animation when hit.
	/// </summary>
	public bool _isSummon;
	public bool _isSaint;

	public ESKILLATTACKTYPE _skillAttackType = ESKILLATTACKTYPE.single;
	public EATTRIBUTETYPE _attribute = EATTRIBUTETYPE.none;
	public EATTRIBUTETYPE _debuff = EATTRIBUTETYPE.none;
	public ESKILLHEALTYPE _healType = ESKILLHEALTYPE.none;

	public enum EATTRIBUTETYPE : int
	{
		none = 0,
		fire,
		ice,
		stun,
		poison,
	}

	public enum ESKILLATTACKTYPE : int
	{
		single = 0,
		multi,
	}

	public enum ESKILLHEALTYPE : int
	{
		none = 0,
		heal,
	}

	public enum ECHARACTERTYPE : int
	{
		player = 0,
		fellow,
		boss,
		enemy,
		playerPotal,
		enemyPotal,
	}

	/// <summary>
	/// While set, playerMove does not walk the character and speechBubble does not open random
	/// bubbles.
	/// </summary>
	public bool _playerStartAni;
	public GameObject _thisObj;
	/// <summary>
	/// Copied from the first entry of _targetObjList in hpUpdate. Other characters compare their
	/// own fight target with this object to decide who is attacking whom.
	/// </summary>
	public GameObject _fightTargetObj;
	/// <summary>
	/// Order matters: index 0 becomes the fight target, and hpUpdate removes null entries in place.
	/// </summary>
	public List<GameObject> _targetObjList = new List<GameObject> ();
	/// <summary>
	/// Set on an attacker by the character it attacks, when that character starts an underAttacks
	/// loop for it, so only one loop starts per attacker. It is cleared when the attacker loses its
	/// target.
	/// </summary>
	public bool _bFight;
	/// <summary>
	/// True while an attackAniSpeed loop is running for the current fight target; it keeps hpUpdate
	/// and attackAniRefresh from restarting that loop on every tick.
	/// </summary>
	public bool _bFightAni;
	public ECHARACTERTYPE _cType;
	/// <summary>
	/// A snapshot of _targetObjList.Count taken in hpUpdate; playerMove uses it to stop walking
	/// while any target is in the list.
	/// </summary>
	public int _fightTargetTotalCount;

	public UISlider _hpSlider;

	public Transform _damageEffectTransform;
	public Transform _damageTextTransform;
	public Transform _shadowEffectTransform;
	public Transform _fireEffectTransform;
	public Transform _iceEffectTransform;
	public Transform _stunEffectTransform;
	public Transform _poisonEffectTransform;

	/// <summary>
	/// Sort position handed to animationMgr for effects and ordering; characterType and oderSort
	/// set it.
	/// </summary>
	public int _orderPos;
	public animationMgr _aniMgr;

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
	/// Cast from gameMgr.ESAINTBUFF by its numeric value in startBuff. animal and hsiYuChi scale
	/// normal hits, religiousBody speeds walking and attacks, and indie scales skill damage and
	/// heals.
	/// </summary>
	public ESAINTBUFF _buff = ESAINTBUFF.none;
	/// <summary>
	/// The multiplier for the active buff; 1.0 means no change.
	/// </summary>
	public float _buffValue = 1.0f;

	private GameObject _debuffEffectAni;
	private GameObject _healEffectAni;
	private GameObject _buffEffectAni;
	/// <summary>
	/// Both are set to 0.5 by startDeBuff and reset to 1.0 when the debuff ends. Poison halves the
	/// normal-hit damage this character deals. Stun halves walk speed and doubles attack intervals.
	/// </summary>
	float _poisonDeBuffValue = 1.0f;
	float _stunDeBuffValue = 1.0f;

	private UISprite _hpImageBackGround;
	private UISprite _hpImageForeground;
	private UILabel _hpLabel;
	private bool _skillUsing;
	private bool _bRightDirection;
	private float _fireDebuffTick;
	/// <summary>
	/// Seconds between random speech rolls; speechBubble recomputes it each loop around the global
	/// base value.
	/// </summary>
	private float _speechZenTime = globalGameData.speechBubbleZenTime;
	private int _hpRatio = 100;

	/// <summary>
	/// Length of a debuff in seconds, and the limit for fire damage ticks in startDeBuffDamage.
	/// </summary>
	public float _debuffTime = globalGameData.debuffTime;

	private GameObject _speechBubblePrefab;

	/// <summary>
	/// Scratch value for damage and heal maths. Several coroutines on this instance write to it in
	/// turn, and each one reads it within the same frame.
	/// </summary>
	public numUnitAlphabet _tempNum;

	/// <summary>
	/// Caches child components by fixed path names. When any required child is missing, the method
	/// returns before type setup and before any coroutine starts.
	/// </summary>
	void Awake ()
	{
		Transform hpTf = this.transform.FindChild ("hp");
		if (hpTf != null) {
			this._hpSlider = hpTf.GetComponent<UISlider> ();
		}

		this._aniMgr = GetComponent<animationMgr> ();
		this._skillColier = this.transform.FindChild ("skillBox");

		if (this._skillColier != null) {
			this._skillColier.gameObject.SetActive (false);	
		}
		
		Transform hpPosTf = this.gameObject.transform.FindChild ("hp/backGround");
		Transform hpFgPosTf = this.gameObject.transform.FindChild ("hp/Foreground");
		Transform hpTextPosTf = this.gameObject.transform.FindChild ("hp/text");
		
		// With no HP bar children, the effect anchors, type setup and every loop below are
		// skipped, so the character never moves or fights on its own.
		if (hpPosTf == null || hpFgPosTf == null || hpTextPosTf == null) {
			return;
		}
		
		this._hpImageBackGround = hpPosTf.GetComponent<UISprite> ();
		this._hpImageForeground = hpFgPosTf.GetComponent<UISprite> ();
		this._hpLabel = hpTextPosTf.GetComponent<UILabel> ();
		
		Transform damageEffectPosTf = this.transform.FindChild ("effectPos/damageEffect");
		Transform damageTextEffectPosTf = this.transform.FindChild ("effectPos/damageTextEffect");
		Transform shadowEffectPosTf = this.transform.FindChild ("effectPos/shadowEffect");
		Transform fireEffectPosTf = this.transform.FindChild ("effectPos/fireEffect");
		Transform iceEffectPosTf = this.transform.FindChild ("effectPos/iceEffect");
		Transform stunEffectPosTf = this.transform.FindChild ("effectPos/stunEffect");
		Transform poisonEffectPosTf = this.transform.FindChild ("effectPos/poisonEffect");
		
		// All seven effect anchors must exist, because later code reads their positions without
		// null checks.
		if (damageEffectPosTf == null || 
            damageTextEffectPosTf == null || 
            shadowEffectPosTf == null || 
            fireEffectPosTf == null || 
            iceEffectPosTf == null || 
            stunEffectPosTf == null ||
            poisonEffectPosTf == null) {
			return;
		}
		
		this._damageEffectTransform = damageEffectPosTf.GetComponent<Transform> ();
		this._damageTextTransform = damageTextEffectPosTf.GetComponent<Transform> ();
		this._shadowEffectTransform = shadowEffectPosTf.GetComponent<Transform> ();
		this._fireEffectTransform = fireEffectPosTf.GetComponent<Transform> ();
		this._iceEffectTransform = iceEffectPosTf.GetComponent<Transform> ();
		this._stunEffectTransform = stunEffectPosTf.GetComponent<Transform> ();
		this._poisonEffectTransform = poisonEffectPosTf.GetComponent<Transform> ();

		// Applies the type that is already set on the component, with order position 0. This sets
		// tag, layer, HP colour, stats and facing before the loops start.
		characterType (this._cType, 0);
		
		StartCoroutine (playerMove ());
		// Started by name so that stopHpUpdate can stop it; Unity's StopCoroutine(string) only
		// matches coroutines started with a string.
		StartCoroutine ("hpUpdate");
		StartCoroutine (skillUsingCheck ());
		// The random speech loop is not started in the saint dungeon or when speech is turned off.
		if ((!dungeonManager.instance._isSaintDungeon && gameMgr.instance.isSpeechOn)) {
			StartCoroutine ("speechBubble");
		}
	}

	/// <summary>
	/// Predicate for RemoveAll in OnDestroy: it returns true for each non-null entry, so those
	/// entries are removed and any null entries are left for the Clear that follows.
	/// </summary>
	private bool removeCharacter (GameObject obj)
	{
		if (obj != null) {
			obj = null;
			return true;
		}
		
		return false;
	}

	public void stopHpUpdate ()
	{
		StopCoroutine ("hpUpdate");
	}

	/// <summary>
	/// Returns every pooled effect and the speech bubble held by this character to resourceLoadMgr,
	/// so that destroying the character does not leave them on screen.
	/// </summary>
	void OnDestroy ()
	{
		if (_debuffEffectAni) {
			resourceLoadMgr.instance.setDamageEffectItem (_debuffEffectAni);
			_debuffEffectAni = null;
		}

		if (_healEffectAni) {
			resourceLoadMgr.instance.setFever_efcItem (_healEffectAni);
			_healEffectAni = null;
		}

		if (_buffEffectAni) {
			resourceLoadMgr.instance.setFever_efcItem (_buffEffectAni);
			_buffEffectAni = null;
		}

		if (_speechBubblePrefab) {
			resourceLoadMgr.instance.setSpeechBubbleItem (_speechBubblePrefab);
			_speechBubblePrefab = null;
		}

		_totalHp = null;
		_hp = null;
		_damage = null;
		_skillDamage = null;

		// _targetObjList is set to null afterward, so no code may use the list after destruction.
		_targetObjList.RemoveAll (removeCharacter);
		_targetObjList.Clear ();
		_targetObjList = null;

		_thisObj = null;
		_fightTargetObj = null;
		_aniMgr = null;
	}

	void Start ()
	{
		float ran = UnityEngine.Random.Range (-7f, 7f);
		this._speechZenTime += ran;
		// Characters that play a start animation, and summons, are left in their current animation
		// instead of walking.
		if (!this._playerStartAni && !this._isSummon) {
			this._aniMgr.setWalkAni ();
		}
	}

	/// <summary>
	/// Multiplies HP, max HP, normal damage and skill damage by the same factor, so the HP ratio is
	/// unchanged. For example, 1.5 turns 40/100 HP into 60/150. Factors below 1 are ignored.
	/// </summary>
	public void powerUp (float powerUp)
	{
		if (powerUp < 1.0f) {
			//did not powerUp  so do not have to calculation
			return;
		}

		this._hp *= powerUp;
		this._totalHp *= powerUp;
		this._damage *= powerUp;
		this._skillDamage *= powerUp;
	}

	/// <summary>
	/// Loads base stats for this type, object name, current stage step and saint flag, with an
	/// optional JSON override. It sets HP to full and does nothing when gameMgr is not available
	/// yet.
	/// </summary>
	public void setCharState (JSONNode node = null)
	{
		if (gameMgr.instance == null) {
			return;
		}
		Transform characterTransform = this.transform;
		string name = characterTransform.name;
		int stageStep = gameMgr.instance.getCurrentStageStep ();
		globalGameData.characterState state = characterStateDataMgr.instance.getCharacterBaseState (this._cType, name, stageStep, node, this._isSaint);

		this._moveSpeed = state.moveSpeed;
		this._totalHp = state.hp;
		this._hp = state.hp;
		this._attackRange = state.attackRange;
		this._attackSpeed = state.attackSpeed;
		this._damage = state.damage;
		this._skillDamage = state.skillDamage;
		this._skillChance = state.skillChance;
		this._skillCoolTime = state.skillCoolTime;
		this._evasion = state.evasion;
		this._critical = state.critical;
		this._deadly = state.deadly;
		this._grade = state.grade;
		this._upgradeValue = state.upgradeValue;
		this._attackOnDelay = state.attackOnDelay;
		this._skillAttackOnDelay = state.skillAttackOnDelay;

		// The upgrade effect is drawn at the current order position, so characterType sets
		// _orderPos before it calls this method.
		this._aniMgr.setUpgradeEfc (this._orderPos);
	}
	/// <summary>
	/// Player-side types get layer 8 and enemy-side types layer 9. Each portal has its own tag,
	/// separate from ordinary fighters.
	/// </summary>
	void setTagAndLayer ()
	{
		switch (this._cType) {
		case ECHARACTERTYPE.player:
		case ECHARACTERTYPE.fellow:
			this.gameObject.tag = "PLAYER";
			this.gameObject.layer = 8;
			break;

		case ECHARACTERTYPE.playerPotal:
			this.gameObject.tag = "PLAYERPOTAL";
			this.gameObject.layer = 8;
			break;

		case ECHARACTERTYPE.boss:
		case ECHARACTERTYPE.enemy:
			this.gameObject.tag = "ENEMY";
			this.gameObject.layer = 9;
			break;

		case ECHARACTERTYPE.enemyPotal:
			this.gameObject.tag = "ENEMYPOTAL";
			this.gameObject.layer = 9;
			break;
		}
	}
	/// <summary>
	/// Player-side HP bars are green and enemy-side bars red, on a shared black background.
	/// </summary>
	void setHpImage ()
	{
		if (this._hpImageBackGround == null || this._hpImageForeground == null) {
			return;
		}

		this._hpImageBackGround.spriteName = "hp-bar_black";

		switch (this._cType) {
		case ECHARACTERTYPE.playerPotal:
		case ECHARACTERTYPE.player:
		case ECHARACTERTYPE.fellow:
			this._hpImageForeground.spriteName = "hp-bar_green";
			break;
		
		case ECHARACTERTYPE.enemyPotal:
		case ECHARACTERTYPE.boss:
		case ECHARACTERTYPE.enemy:
			this._hpImageForeground.spriteName = "hp-bar_red";
			break;
		}
	}

	public void setSpeechText (string str, float time)
	{
		StartCoroutine (setSpeechTextIenum (str, time));
	}

	/// <summary>
	/// Shows caller-supplied text in a pooled bubble for the given time, replacing any bubble
	/// already open. Unlike random bubbles, this wait is not divided by gameSpeed.
	/// </summary>
	IEnumerator setSpeechTextIenum (string str, float time)
	{
		if (_speechBubblePrefab) {
			resourceLoadMgr.instance.setSpeechBubbleItem (_speechBubblePrefab);
			_speechBubblePrefab = null;
		}

		_speechBubblePrefab = resourceLoadMgr.instance.getSpeechBubbleItem ();
		if (_speechBubblePrefab != null) {
			_speechBubblePrefab.transform.position = _stunEffectTransform.position;
			Transform imgTr = _speechBubblePrefab.transform.FindChild ("img");
			Transform textLabelTr = _speechBubblePrefab.transform.FindChild ("img/textLabel");
			UISprite spr = imgTr.GetComponent<UISprite> ();
			UILabel label = textLabelTr.GetComponent<UILabel> ();

			label.text = str;
			// The bubble sprite is the label size plus 60 pixels in each direction, which gives
			// padding around the text.
			spr.width = label.width + 60;
			spr.height = label.height + 60;

			yield return new WaitForSeconds (time);
			if (_speechBubblePrefab) {
				resourceLoadMgr.instance.setSpeechBubbleItem (_speechBubblePrefab);
				_speechBubblePrefab = null;
			}
		}
	}

	/// <summary>
	/// Restarts the random speech loop; it is stopped by name first so that two loops never run at
	/// once.
	/// </summary>
	public void startSpeech ()
	{
		StopCoroutine ("speechBubble");
		StartCoroutine ("speechBubble");
	}

	public void stopSpeech ()
	{
		StopCoroutine ("speechBubble");
		if (_speechBubblePrefab) {
			resourceLoadMgr.instance.setSpeechBubbleItem (_speechBubblePrefab);
			_speechBubblePrefab = null;
		}
	}
	 
	/// <summary>
	/// Each loop waits the base time plus a random offset from -5 to 7 seconds, divided by
	/// gameSpeed. It then opens a bubble with a chance of speechBubbleRate out of 100. Portals
	/// never speak.
	/// </summary>
	IEnumerator speechBubble ()
	{
		while (true) {
			float offsetTime = UnityEngine.Random.Range (-5f, 7f);
			_speechZenTime = globalGameData.speechBubbleZenTime + offsetTime;
			yield return new WaitForSeconds (_speechZenTime / gameMgr.instance.gameSpeed);
			if (UnityEngine.Random.Range (0, 100) < globalGameData.speechBubbleRate) {
				if (!_playerStartAni) {
					switch (_cType) {
					case ECHARACTERTYPE.player:
					case ECHARACTERTYPE.fellow:
					case ECHARACTERTYPE.boss:
					case ECHARACTERTYPE.enemy:
						StartCoroutine (startSpeechBubble ());
						break;
					}
				}
			}
		}
	}
 
	/// <summary>
	/// Opens one random line for this side. Any open bubble is returned to the pool first, so each
	/// character holds at most one bubble. playerMove keeps the bubble over the stun anchor.
	/// </summary>
	IEnumerator startSpeechBubble ()
	{
		if (_speechBubblePrefab) {
			resourceLoadMgr.instance.setSpeechBubbleItem (_speechBubblePrefab);
			_speechBubblePrefab = null;
		}

		_speechBubblePrefab = resourceLoadMgr.instance.getSpeechBubbleItem ();
		if (_speechBubblePrefab != null) {
			_speechBubblePrefab.transform.position = _stunEffectTransform.position;
			bool playerType = false;
			switch (_cType) {
			case ECHARACTERTYPE.player:
			case ECHARACTERTYPE.fellow:
				playerType = true;
				break;

			case ECHARACTERTYPE.boss:
			case ECHARACTERTYPE.enemy:
				playerType = false;
				break;
			}
			string text = gameMgr.instance.getSpeechBubbleString (playerType);

			Transform imgTr = _speechBubblePrefab.transform.FindChild ("img");
			Transform textLabelTr = _speechBubblePrefab.transform.FindChild ("img/textLabel");
			UISprite spr = imgTr.GetComponent<UISprite> ();
			UILabel label = textLabelTr.GetComponent<UILabel> ();

			label.text = text;
			spr.width = label.width + 60;
			spr.height = label.height + 60;

			yield return new WaitForSeconds (globalGameData.speechBubbleTime / gameMgr.instance.gameSpeed);
			if (_speechBubblePrefab) {
				resourceLoadMgr.instance.setSpeechBubbleItem (_speechBubblePrefab);
				_speechBubblePrefab = null;
			}
		}
	}

	/// <summary>
	/// Runs once HP reaches zero, with the death animation length. Side effects depend on object
	/// name and type, then dieDestroy finishes the removal after the animation.
	/// </summary>
	public void die (float dieTime)
	{
		if (gameObject.name.Equals ("player")) {
			gameMgr.instance.isSkillStart = false;
			gameMgr.instance.specialSkillBg.SetActive (false);
			// In the spacetime dungeon the player's death ends the run; elsewhere it resets fever
			// and queues an automatic respawn.
			if (gameMgr.instance.isDungeon && dungeonManager.instance.dungeonType == dungeonManager.EDUNGEONTYPE.spacetime) {
				dungeonManager.instance.dungeonGameOver ();
			} else {
				globalGameData.feverValue = 0;
				gameMgr.instance.createPlayerAutoZen ();
				if (this._cType == ECHARACTERTYPE.player) {
					gameMgr.instance.skillSilinceLock.SetActive (true);
					gameMgr.instance.skillSilinceLock_width.SetActive (true);
				} 
				// A lifetime death counter kept in the user history table and capped at 200000000.
				// Exactly on the 3rd, 10th and 20th death, package popup 1, 2 or 3 opens if that
				// package has not been bought.
				int heroDieCount = CDTables.rootJson ["tables"] ["user"] ["history"] ["heroDieCount"].AsInt;
				heroDieCount++;
				if (heroDieCount > 200000000) {
					heroDieCount = 200000000;
				}

				if (heroDieCount == 3) {
					if (CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["package1"].AsInt == 0) {
						gameMgr.instance.loadIapPackagePopupPrefab (1);
					}
				} else if (heroDieCount == 10) {
					if (CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["package2"].AsInt == 0) {
						gameMgr.instance.loadIapPackagePopupPrefab (2);
					}
				} else if (heroDieCount == 20) {
					if (CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["package3"].AsInt == 0) {
						gameMgr.instance.loadIapPackagePopupPrefab (3);
					}
				}

				CDTables.rootJson ["tables"] ["user"] ["history"] ["heroDieCount"].AsInt = heroDieCount;

			}
		}

		if (gameObject.name.Contains ("gargoyle")) {
			gameMgr.instance.dungeonPanelLock.SetActive (true);
			soundMgr.instance.PlaySound ("stone", globalGameData.soundVolume);
		}

		// A destroyed enemy portal outside dungeons marks the stage cleared right away, which
		// makes the other characters' loops exit on their next check.
		if (!gameMgr.instance.isDungeon && _cType == ECHARACTERTYPE.enemyPotal) {
			gameMgr.instance.isStageClear = true;
		}

		StartCoroutine (this.dieDestroy (dieTime));
	}

	public void summonRelease (float releaseTime)
	{
		StartCoroutine (this.dieDestroy (releaseTime));
	}

	/// <summary>
	/// Waits the death time plus 0.02 seconds, scaled by gameSpeed. It then removes this object
	/// from the pools for its type, runs the type's stage or dungeon result, moves the camera off
	/// it, and destroys it.
	/// </summary>
	IEnumerator dieDestroy (float dieTime)
	{
		yield return new WaitForSeconds ((dieTime + 0.02f) / gameMgr.instance.gameSpeed);

		switch (this._cType) {
		case ECHARACTERTYPE.player:
			if (gameMgr.instance.playerCharacterObj) {
				gameMgr.instance.playerCharacterObj.setFeverActive (false);
				gameMgr.instance.playerCharacterObj = null;
			}

			gameMgr.instance.playerPool.Remove (this._thisObj);
			break;

		case ECHARACTERTYPE.fellow:
			if (_isSaint) {
				// Substring(4) removes the leading "/DB/", so the lookup key is
				// "tables/user/player". A dead saint's stored HP becomes "0" before the saint buff
				// is recomputed.
				string path = "/DB/tables/user/player";
				JSONNode jsonUserPlayer = CDTables.instance.GetData (path.Substring (4));
				JSONNode jsonUserPlayerSaintHp = jsonUserPlayer ["saintHp"];
				soundMgr.instance.PlaySound ("suhosin_out", globalGameData.soundVolume);
				jsonUserPlayerSaintHp.Value = "0";
				gameMgr.instance.setSaintBuff ();
			}

			if (_isSaint && dungeonManager.instance._isSaintLeage) {
				soundMgr.instance.PlaySound ("suhosin_out", globalGameData.soundVolume);
				dungeonManager.instance.saintLeageLoseClear ();
			}

			gameMgr.instance.fellowDieCount ();
			gameMgr.instance.playerPool.Remove (this._thisObj);
			break;

		case ECHARACTERTYPE.playerPotal:
			gameMgr.instance.playerPool.Remove (this._thisObj);
			gameMgr.instance.playerPotalObj = null;
			if (gameMgr.instance.isDungeon) {

				if (dungeonManager.instance.dungeonType == dungeonManager.EDUNGEONTYPE.stoneDefence) {
					dungeonManager.instance.stoneDefenceNextStageClear (this._orderPos);
				} else {
					dungeonManager.instance.dungeonGameOver ();
				}
			} else {
				gameMgr.instance.prevStageClear ();
			}
			break;

		case ECHARACTERTYPE.enemyPotal:
			gameMgr.instance.playerSkillColliderPool.Remove (this._thisObj);
			gameMgr.instance.monsterPool.Remove (this._thisObj);
			gameMgr.instance.stopWarningCoroutine ();
			if (gameMgr.instance.isDungeon) {
				if (dungeonManager.instance.dungeonType == dungeonManager.EDUNGEONTYPE.spacetime) {
					dungeonManager.instance.dungeonNextStageClear ();
				} else if (dungeonManager.instance._isPackageDungeon) {
					dungeonManager.instance.packageDungeonNextStageClear ();
				}
			} else {
				gameMgr.instance.nextStageClear ();
			}
			break;

		case ECHARACTERTYPE.boss:
		case ECHARACTERTYPE.enemy:
			gameMgr.instance.playerSkillColliderPool.Remove (this._thisObj);
			gameMgr.instance.monsterPool.Remove (this._thisObj);
			if ((_isSaint && dungeonManager.instance._isSaintLeage)) {
				soundMgr.instance.PlaySound ("suhosin_out", globalGameData.soundVolume);
				dungeonManager.instance.saintLeageWinClear ();
			}
			break;

		default:
			gameMgr.instance.playerSkillColliderPool.Remove (this._thisObj);
			gameMgr.instance.playerPool.Remove (this._thisObj);
			gameMgr.instance.monsterPool.Remove (this._thisObj);
			break;
		}

		// The saint dungeon checks for its end after every death, whatever the type.
		if (gameMgr.instance.isDungeon && dungeonManager.instance._isSaintDungeon) {
			dungeonManager.instance.checkEndSaintDungeon ();
		}

		// The stone-defence dungeon keeps the camera target unchanged; every other mode passes
		// this object to cameraTargetChange.
		if (gameMgr.instance.isDungeon && dungeonManager.instance.dungeonType == dungeonManager.EDUNGEONTYPE.stoneDefence) {

		} else {
			followCam.instance.cameraTargetChange (this._thisObj);
		}

		Destroy (this._thisObj.gameObject);
	}

	/// <summary>
	/// Runs every 0.2 seconds of game time. It refreshes the HP bar, starts death at zero HP, picks
	/// the fight target, prunes destroyed targets, and starts an underAttacks loop for each target
	/// attacking this character. It stops for good on game over, stage clear or death.
	/// </summary>
	IEnumerator hpUpdate ()
	{
		while (true) {
			if (this._hpSlider == null || gameMgr.instance.isGameOver || gameMgr.instance.isStageClear) {
				yield break;
			}
			yield return new WaitForSeconds (0.2f / gameMgr.instance.gameSpeed);
			if (this._thisObj == null) {
				yield break;
			}
			// continue goes back to the top, which waits again, so pausing only skips the work and
			// does not spin.
			if (gameMgr.instance.isGamePause) {
				continue;
			}

			this._fightTargetTotalCount = this._targetObjList.Count;
	
			// The label shows the truncated percent, but any HP left shows at least 1%. For
			// example, 3/1000 gives a slider value of 0.003, which becomes 0 and is raised to 1%.
			this._hpSlider.value = this._hp / this._totalHp;
			this._hpRatio = (int)(this._hpSlider.value * 100);
			if (this._hpRatio == 0 && this._hpSlider.value > 0) {
				this._hpRatio = 1;
			}
			this._hpLabel.text = (this._hpRatio).ToString () + "%";

			if (this._hp.IsZero ()) {
				this._hpSlider.value = 0;
				this._hpLabel.text = (0) + "%";
				
				float endTime = this._aniMgr.setDieAni ();
				this.die (endTime);
				yield break;
			}
	
			// With no targets, an idle character that is not casting goes back to walking.
			if (this._fightTargetTotalCount == 0) {
				if (!this._skillUsing && this._aniMgr._skeletonAni.AnimationName == "idle") {
					this._aniMgr.setWalkAni ();
				}
				continue;
			}

			// The first listed target is always the one this character attacks.
			this._fightTargetObj = this._targetObjList [0];

			if (this._fightTargetObj != null && !this._bFightAni) {
				StopCoroutine ("attackAniSpeed");
				StartCoroutine ("attackAniSpeed");
				this._bFightAni = true;
			}

			// Null entries are removed in place, and the index steps back so the next element is
			// not skipped. Losing the current target, or emptying the list, clears the fight flags
			// so a new attack loop can start later.
			bool find = false;
			for (int i = 0; i < this._targetObjList.Count; i++) {
				if (this._targetObjList [i] == null) {
					for (int j = 0; j < this._targetObjList.Count; j++) {
						if (this._targetObjList [j] == null) {
							continue;
						}
						if (this._fightTargetObj == this._targetObjList [j]) {
							find = true;
							break;
						}
					}

					if (!find) {
						this._bFight = false; 
						this._bFightAni = false;
					}

					this._targetObjList.RemoveAt (i);
					--i;
					if (this._targetObjList.Count == 0) {
						this._bFight = false; 
						this._bFightAni = false;
						this._fightTargetObj = null;
						if (this._debuff != EATTRIBUTETYPE.ice && !this._skillUsing) {
							this._aniMgr.setWalkAni ();
						}
					}
				} else {
					// The incoming damage loop runs on this character, but its pace and damage
					// come from the attacker; _bFight on the attacker keeps a second loop from
					// starting.
					characterCtrl targetObj = this._targetObjList [i].GetComponent<characterCtrl> ();
					if (targetObj._fightTargetObj == gameObject) {
						if (!targetObj._bFight) {
							targetObj._bFight = true;
							StartCoroutine (underAttacks (targetObj));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts the attack animation loop if a target exists and no loop is running. This is the same
	/// check that hpUpdate makes.
	/// </summary>
	public void attackAniRefresh ()
	{
		if (this._fightTargetObj != null && !this._bFightAni) {
			StopCoroutine ("attackAniSpeed");
			StartCoroutine ("attackAniSpeed");
			this._bFightAni = true;
		}
	}

	/// <summary>
	/// A tap deals one extra normal hit to the current fight target through the full underAttack
	/// formula, with this character as the attacker.
	/// </summary>
	public void userClickAttackStart ()
	{
		if (this._fightTargetObj) {
			this._fightTargetObj.GetComponent<characterCtrl> ().underAttack (GetComponent<characterCtrl> ());
			if (!this._skillUsing && this._debuff != EATTRIBUTETYPE.ice && !gameMgr.instance.isSkillStart) {
				this._aniMgr.setAttackAni ();
			}
		}
	}

	/// <summary>
	/// Direct damage with no critical, evasion or modifier rolls. It is ignored while paused, after
	/// game over or stage clear, or once this character is dead.
	/// </summary>
	public void userClieckUnderAttack (numUnitAlphabet damage)
	{
		if (this._thisObj == null) {
			return;
		}
		if (gameMgr.instance.isGameOver || gameMgr.instance.isStageClear) {
			return;
		}
		if (gameMgr.instance.isGamePause) {
			return;
		}
		if (this._hp.IsZero ()) {
			return;
		}

		Vector3 effectPos = this._damageEffectTransform.position;
		this.userClickCreateEffectAni (animationMgr.ESKILLTYPE.damage, damage, effectPos, false, this._damageTextTransform.position);
	}

	/// <summary>
	/// Subtracts the damage from HP at once. The effect and position parameters are not used here.
	/// </summary>
	void userClickCreateEffectAni (animationMgr.ESKILLTYPE skillType, numUnitAlphabet damage, Vector3 effectPoisition, bool bFlip, Vector3 textPoisition)
	{
		this._hp -= damage;
	}

	/// <summary>
	/// Computes one normal hit dealt by targetObj (the attacker) to this character. The attacker's
	/// damage is scaled by fever step, relic modifiers for both sides, critical and deadly rolls,
	/// poison, buffs and this character's evasion. createEffectAni then applies the result after a
	/// delay that depends on the attacker type.
	/// </summary>
	void underAttack (characterCtrl targetObj)
	{
		if (targetObj == null) {
			return;
		}
		if (this._thisObj == null) {
			return;
		}
		if (gameMgr.instance.isGameOver || gameMgr.instance.isStageClear) {
			return;
		}
		if (gameMgr.instance.isGamePause) {
			return;
		}
		if (this._hp.IsZero ()) {
			return;
		}
		bool criticalPlay = false;
		animationMgr.ESKILLTYPE aniType = animationMgr.ESKILLTYPE.damage;

		this._tempNum = targetObj._damage;

		// An attacker that is casting a skill or frozen by ice deals no normal hits.
		if (targetObj._skillUsing || targetObj._debuff == EATTRIBUTETYPE.ice) {
			return;
		}

		Vector3 offsetEffectPosition = this._damageEffectTransform.position;
		bool bFilpCheck = false;
		bool enemyDamageCheck = false;
		float effectDelay = this._aniMgr.getAttackAniEndTime ();
		float crit = targetObj._critical;
		float deadly = targetObj._deadly;

		float characterCriticalDamagePlusDelta = 1;
		float characterDeadlyDamagePlusDelta = 1;
		// Relic and fever modifiers do not apply in the saint league.
		if (!dungeonManager.instance._isSaintLeage) {
			switch (targetObj._cType) {
			case ECHARACTERTYPE.player:
				characterCriticalDamagePlusDelta = relicManager.instance.characterCriticalDamagePlusPer + characterStateDataMgr.instance.characterCriticalDamagePlusPer;
				characterDeadlyDamagePlusDelta = relicManager.instance.characterDeadlyDamagePlusPer;

				// Only the highest fever step reached applies, as a percent bonus. For example, a
				// step bonus of 20 gives (100 + 20) / 100 = 1.2 times the damage.
				float add = 100.0f;
				if (globalGameData.feverValue >= globalGameData.fourStepValue) {
					add += gameMgr.instance.getCostumFeverAddPer ();
					add /= 100.0f;
					this._tempNum *= add;
				} else if (globalGameData.feverValue >= globalGameData.threeStepValue) {
					add += globalGameData.threeStepAttackPer;
					add /= 100.0f;
					this._tempNum *= add;
				} else if (globalGameData.feverValue >= globalGameData.twoStepValue) {
					add += globalGameData.twoStepAttackPer;
					add /= 100.0f;
					this._tempNum *= add;
				} else if (globalGameData.feverValue >= globalGameData.oneStepValue) {
					add += globalGameData.oneStepAttackPer;
					add /= 100.0f;
					this._tempNum *= add;
				}
				break;

			case ECHARACTERTYPE.fellow:
				characterCriticalDamagePlusDelta = relicManager.instance.fellowCriticalDamagePlusPer + characterStateDataMgr.instance.fellowCriticalDamagePlusPer;
				characterDeadlyDamagePlusDelta = relicManager.instance.fellowDeadlyDamagePlusPer;
				break;

			case ECHARACTERTYPE.boss:
				this._tempNum = this._tempNum * relicManager.instance.bossDamageMinusPer;
				break;
			}

			// Multipliers here depend on this character (the defender) and on whether the attacker
			// is the player or a fellow. Saints being hit by the player side also add the saint
			// league bonus.
			switch (this._cType) {
			case ECHARACTERTYPE.boss:
				this._tempNum = this._tempNum * relicManager.instance.bossAttackDamagePlusPer;
                if (targetObj._cType == ECHARACTERTYPE.player) {
                    if (this._isSaint)
                    {
                        this._tempNum = this._tempNum * (relicManager.instance.characterNormalDamageUp + relicManager.instance.teamAttackUp + relicManager.instance.saintLeageUnderAttakUp);
                    }
                    else
                    {
                        this._tempNum = this._tempNum * (relicManager.instance.characterNormalDamageUp + relicManager.instance.teamAttackUp);
                    }
                }
                else if (targetObj._cType == ECHARACTERTYPE.fellow)
                {
                    if (this._isSaint)
                    {
                        this._tempNum = this._tempNum * (relicManager.instance.teamAttackUp + relicManager.instance.saintLeageUnderAttakUp + 1);
                    } else {
                        this._tempNum = this._tempNum * (relicManager.instance.teamAttackUp + 1);
                    }
				}
				break;

			case ECHARACTERTYPE.enemy:
				this._tempNum = this._tempNum * relicManager.instance.enemyAttackDamagePer;

				if (targetObj._cType == ECHARACTERTYPE.player) {
					this._tempNum = this._tempNum * (relicManager.instance.characterNormalDamageUp + relicManager.instance.teamAttackUp);
				} else if (targetObj._cType == ECHARACTERTYPE.fellow) {
					this._tempNum = this._tempNum * (relicManager.instance.teamAttackUp + 1);
				}
				break;
		
			case ECHARACTERTYPE.enemyPotal:

				if (dungeonManager.instance._isPackageDungeon) {
					this._tempNum = this._tempNum * (relicManager.instance.stoneNormalAttackUp + relicManager.instance.dungeonStoneAttackUp);
				} else {
					this._tempNum = this._tempNum * relicManager.instance.stoneNormalAttackUp;
				}
				break;
			}
		}
		
		bool bCritical = false;
		// A critical roll multiplies the damage by 2 and by the attacker's critical bonus, then
		// shakes the camera.
		if (UnityEngine.Random.Range (0, 10000) < (crit * 100)) {
			bCritical = true;
			this._tempNum = this._tempNum * 2 * characterCriticalDamagePlusDelta;
			aniType = animationMgr.ESKILLTYPE.critical;
			followCam.instance.setCameraShake (0.2f);
			criticalPlay = true;
		}
			
		// The deadly roll is independent of the critical roll and multiplies by 3 and the deadly
		// bonus. When both hit, the total is 6 times the two bonuses, and the critical-deadly
		// effect is shown.
		if (UnityEngine.Random.Range (0, 10000) < (deadly * 100)) {
			this._tempNum = this._tempNum * 3 * characterDeadlyDamagePlusDelta;
			aniType = animationMgr.ESKILLTYPE.deadly;
			followCam.instance.setCameraShake (0.2f);
			criticalPlay = true;
			if (bCritical) {
				aniType = animationMgr.ESKILLTYPE.criDeadly;
			}
		}

		if (criticalPlay) {
			soundMgr.instance.PlaySound ("critical", globalGameData.soundVolume);
		}


		// Fighters hit at once, while portal attacks land 0.1 seconds before the end of this
		// character's attack animation and use the fire effect at the shadow anchor. Enemy
		// attackers flip the effect.
		switch (targetObj._cType) {
		case ECHARACTERTYPE.player:
		case ECHARACTERTYPE.fellow:
			bFilpCheck = false;
			effectDelay = 0.0f;
			break;

		case ECHARACTERTYPE.playerPotal:
			effectDelay -= 0.1f;
			bFilpCheck = false;
			aniType = animationMgr.ESKILLTYPE.fireDamage;
			offsetEffectPosition = this._shadowEffectTransform.position;
			break;

		case ECHARACTERTYPE.boss:
		case ECHARACTERTYPE.enemy:
			enemyDamageCheck = true;
			effectDelay = 0.0f;
			bFilpCheck = true;
			break;
		
		case ECHARACTERTYPE.enemyPotal:
			enemyDamageCheck = true;
			effectDelay -= 0.1f;
			bFilpCheck = true;
			aniType = animationMgr.ESKILLTYPE.fireDamage;
			offsetEffectPosition = this._shadowEffectTransform.position;
			break;
		
		}

		// A poisoned attacker has _poisonDeBuffValue set to 0.5, so it deals half damage.
		this._tempNum = this._tempNum * targetObj._poisonDeBuffValue;

		if (targetObj._buff == ESAINTBUFF.animal || targetObj._buff == ESAINTBUFF.hsiYuChi) {
			this._tempNum *= targetObj._buffValue;
		}

		// Evasion uses this character's own _evasion and sets the damage to zero, but the hit
		// sound and effect still play.
		if (UnityEngine.Random.Range (0, 10000) < (_evasion * 100)) {
			this._tempNum.setZero ();
			aniType = animationMgr.ESKILLTYPE.evasion;
		}

		int ran = UnityEngine.Random.Range (0, 2);
		string soundName = string.Empty;

		if (ran == 0) {
			soundName = "hit_beat01";
		} else {
			soundName = "hit_beat02";
		}

		if (base.name.Contains ("gargoyle")) {
			soundName = "attack_stone";
		}

		soundMgr.instance.PlaySound (soundName, globalGameData.soundVolume);

		// For enemy-side attackers outside the saint league, relic reduction scales the damage by
		// (1 - enemyDamageMinus). A reduction of 1 or more leaves exactly 1 damage instead.
		if (enemyDamageCheck && !dungeonManager.instance._isSaintLeage) {
			float damagePer = 1 -  relicManager.instance.enemyDamageMinus;
			if (damagePer <= 0f) {
				this._tempNum = new numUnitAlphabet ("1");
			} else {
				this._tempNum = this._tempNum * (damagePer);
			}
		}

		StartCoroutine (createEffectAni (effectDelay, aniType, this._tempNum, offsetEffectPosition, bFilpCheck, this._damageTextTransform.position));
	}
	
	/// <summary>
	/// Runs on the defender, one loop per attacker. Each cycle waits the attacker's _attackOnDelay,
	/// applies underAttack, then waits the rest of the attacker's interval. It ends when either
	/// side dies or leaves, or on game over or stage clear.
	/// </summary>
	public IEnumerator underAttacks (characterCtrl targetObj)
	{
		while (true) {
			if (targetObj == null) {
				yield break;
			}
			if (this._thisObj == null) {
				yield break;
			}
			if (targetObj._hp.IsZero ()) {
				yield break;
			}
			if (gameMgr.instance.isGameOver || gameMgr.instance.isStageClear) {
				yield break;
			}
			if (this._hp.IsZero ()) {
				yield break;
			}
			// While the player's special skill is running, the player's hits are held back; a
			// summon defender holds back every hit. Both cases poll every 0.02 seconds without
			// scaling.
			if ((gameMgr.instance.isSkillStart && targetObj._cType == ECHARACTERTYPE.player) || this._isSummon) {
				yield return new WaitForSeconds (0.02f);
				continue;
			} 
			if (gameMgr.instance.isGamePause) {
				yield return new WaitForSeconds (0.5f);
				continue;
			}
			yield return new WaitForSeconds ((targetObj._attackOnDelay) / gameMgr.instance.gameSpeed);
			this.underAttack (targetObj);

			// For example, with _attackSpeed 1.2, _attackOnDelay 0.4, gameSpeed 2 and a stunned
			// attacker (0.5), the hit comes after 0.2 seconds and the next cycle after (0.8 / 2) /
			// 0.5 = 0.8 seconds. A religiousBody value of 1.25 shortens that to 0.64.
			float attackSpeed = (targetObj._attackSpeed - targetObj._attackOnDelay) / gameMgr.instance.gameSpeed / targetObj._stunDeBuffValue;

			if (targetObj._buff == ESAINTBUFF.religiousBody) {
				attackSpeed /= targetObj._buffValue;
			}
			yield return new WaitForSeconds (attackSpeed);
		}
	}

	/// <summary>
	/// Applies damage after the delay, unless this character has already died, and plays the hurt
	/// animation, hit effect and floating number.
	/// </summary>
	IEnumerator createEffectAni (float delay, 
	                             animationMgr.ESKILLTYPE skillType, 
	                             numUnitAlphabet damage, Vector3 effectPoisition, 
	                             bool bFlip, Vector3 textPoisition)
	{
		yield return new WaitForSeconds (delay / gameMgr.instance.gameSpeed);

		if (!this._hp.IsZero ()) {
			this._hp -= damage;
			// The hurt animation is skipped while casting, frozen, taking zero damage or during
			// the special skill; summons always play it.
			if ((!this._skillUsing && this._debuff != EATTRIBUTETYPE.ice && !damage.IsZero () && !gameMgr.instance.isSkillStart) || _isSummon) {
				this._aniMgr.setDamageAni ();
			}
			float endTime = this._aniMgr.startEffectAni (skillType, effectPoisition, this._orderPos, bFlip);
			this._aniMgr.damageTextAni (skillType, damage, textPoisition);
		}
	}

	/// <summary>
	/// Every 0.03 seconds of game time, moves a walking character along x: right for the player
	/// side, left for enemies. Moving effect objects are placed at their anchors on the same tick.
	/// </summary>
	IEnumerator playerMove ()
	{
		while (true) {
			if (_speechBubblePrefab) {
				_speechBubblePrefab.transform.position = _stunEffectTransform.position;
			}
			yield return new WaitForSeconds (0.03f / gameMgr.instance.gameSpeed);
			// No step is taken while fighting, with targets listed, casting, during the special
			// skill, while frozen, during the start animation, or for summons.
			if ((this._bFight ||
				 this._fightTargetTotalCount > 0 ||
				 this._skillUsing ||
				 gameMgr.instance.isSkillStart ||
				 this._debuff == EATTRIBUTETYPE.ice) || this._playerStartAni || this._isSummon) {
				continue;
			}
			// The character moves only while its walk animation is playing, which keeps movement
			// in step with the animation state.
			if ((this._aniMgr && this._aniMgr._skeletonAni.AnimationName != "walk")) {
				continue;
			}
			if (gameMgr.instance.isGamePause) {
				continue;
			}
			if (this._thisObj == null) {
				yield break;
			}
			if (gameMgr.instance.isGameOver || gameMgr.instance.isStageClear) {
				yield break;
			}

			Vector3 playerPosition = this._thisObj.transform.localPosition;
			switch (this._cType) {
			case ECHARACTERTYPE.playerPotal:
			case ECHARACTERTYPE.player:
			case ECHARACTERTYPE.fellow:
				this._bRightDirection = true;
				break;
				
			case ECHARACTERTYPE.boss:
			case ECHARACTERTYPE.enemy:
			case ECHARACTERTYPE.enemyPotal:
				this._bRightDirection = false;
				break;
			}

			float moveSpeedAddPer = 1.0f;
			if (this._buff == ESAINTBUFF.religiousBody) {
				moveSpeedAddPer = this._buffValue;
			}

			if (this._bRightDirection) {
				// The step is per tick, not per second. For example, a _moveSpeed of 0.05 while
				// stunned (0.5) and with no buff moves 0.025 units each tick.
				playerPosition.x += this._moveSpeed * this._stunDeBuffValue * moveSpeedAddPer;
			} else {
				playerPosition.x -= this._moveSpeed * this._stunDeBuffValue * moveSpeedAddPer;
			}

			this._thisObj.transform.localPosition = playerPosition;

			// Effect objects are moved only on ticks where the character walks.
			if (this._buffEffectAni != null) {
				this._buffEffectAni.transform.position = _shadowEffectTransform.position;
			}

			if (this._debuffEffectAni != null) {
				Vector3 offsetPosition = this._fireEffectTransform.position;
				switch (this._debuff) {
				case EATTRIBUTETYPE.fire:
					offsetPosition = this._fireEffectTransform.position;
					break;

				case EATTRIBUTETYPE.ice:
					offsetPosition = this._iceEffectTransform.position;
					break;

				case EATTRIBUTETYPE.poison:
					offsetPosition = this._poisonEffectTransform.position;
					break;

				case EATTRIBUTETYPE.stun:
					offsetPosition = this._stunEffectTransform.position;
					break;
				}
				this._debuffEffectAni.transform.position = offsetPosition;
			}

			if (this._healEffectAni != null) {
				this._healEffectAni.transform.position = this._iceEffectTransform.position;
			}
		}
	}

	/// <summary>
	/// Repeats the attack animation at this character's attack interval, slowed by stun and sped up
	/// by religiousBody. Damage comes from the defender's underAttacks loop, so this loop only
	/// drives the visuals.
	/// </summary>
	IEnumerator attackAniSpeed ()
	{
		while (true) {
			if (this._fightTargetObj == null) {
				yield break;
			}
			if (this._thisObj == null) {
				yield break;
			}
			if (gameMgr.instance.isGameOver || gameMgr.instance.isStageClear) {
				yield break;
			}
			if (this._hp.IsZero ()) {
				yield break;
			}
			if (gameMgr.instance.isGamePause) {
				yield return new WaitForSeconds (0.5f);
				continue;
			}

			if (this._debuff != EATTRIBUTETYPE.ice && !this._skillUsing && !gameMgr.instance.isSkillStart && !_isSummon) {
				this._aniMgr.setAttackAni ();
			} 
				
			float attackSpeed = this._attackSpeed / gameMgr.instance.gameSpeed / this._stunDeBuffValue;
			if (this._buff == ESAINTBUFF.religiousBody) {
				attackSpeed /= this._buffValue;
			}
			yield return new WaitForSeconds (attackSpeed);
		}
	}

	/// <summary>
	/// Handles this character being hit by another character's skill collider. The caster's
	/// attribute picks the effect type and the anchor on this character, the caster's skill damage
	/// is used, and enemy casters flip the effect.
	/// </summary>
	void skillUnderAttackInfo (characterCtrl targetObj)
	{
		Vector3 effectPoisition = new Vector3 ();
		animationMgr.ESKILLTYPE skillType = animationMgr.ESKILLTYPE.damage;
		switch (targetObj._attribute) {
		case EATTRIBUTETYPE.fire:
			skillType = animationMgr.ESKILLTYPE.fire;
			effectPoisition = this._fireEffectTransform.position;
			break;

		case EATTRIBUTETYPE.ice:
			skillType = animationMgr.ESKILLTYPE.ice;
			effectPoisition = this._iceEffectTransform.position;
			break;

		case EATTRIBUTETYPE.stun:
			skillType = animationMgr.ESKILLTYPE.stun;
			effectPoisition = this._stunEffectTransform.position;
			break;

		case EATTRIBUTETYPE.poison:
			skillType = animationMgr.ESKILLTYPE.poison;
			effectPoisition = this._poisonEffectTransform.position;
			break;

		default:
			effectPoisition = this._damageEffectTransform.position;
			break;
		}

		bool bFilpCheck = false;

		switch (targetObj._cType) {
		case ECHARACTERTYPE.player:
		case ECHARACTERTYPE.fellow:
			bFilpCheck = false;
			break;

		case ECHARACTERTYPE.playerPotal:
			bFilpCheck = false;
			break;

		case ECHARACTERTYPE.boss:
		case ECHARACTERTYPE.enemy:
			bFilpCheck = true;
			break;

		case ECHARACTERTYPE.enemyPotal:
			bFilpCheck = true;
			break;
		}

		this.skillUnderAttack (0.0f, 
		                       skillType, 
		                       targetObj._attribute, 
		                       effectPoisition, 
		                       bFilpCheck, 
		                       targetObj, 
		                       targetObj._skillDamage, 
		                       this._damageTextTransform.position);
	}

	/// <summary>
	/// Heals targetObj with this character's skill amount. Attributed heals are drawn at the
	/// target's ice anchor; attribute none uses its damage anchor.
	/// </summary>
	void skillHealInfo (characterCtrl targetObj)
	{
		Vector3 effectPoisition = targetObj._iceEffectTransform.position;
		animationMgr.ESKILLTYPE skillType = animationMgr.ESKILLTYPE.damage;
		switch (this._attribute) {
		case EATTRIBUTETYPE.fire:
			skillType = animationMgr.ESKILLTYPE.fire;
			break;
			
		case EATTRIBUTETYPE.ice:
			skillType = animationMgr.ESKILLTYPE.ice;
			break;
			
		case EATTRIBUTETYPE.stun:
			skillType = animationMgr.ESKILLTYPE.stun;
			break;
			
		case EATTRIBUTETYPE.poison:
			skillType = animationMgr.ESKILLTYPE.poison;
			break;
			
		default:
			effectPoisition = targetObj._damageEffectTransform.position;
			break;
		}
		
		bool bFilpCheck = false;
		
		switch (this._cType) {
		case ECHARACTERTYPE.player:
		case ECHARACTERTYPE.fellow:
			bFilpCheck = false;
			break;
			
		case ECHARACTERTYPE.playerPotal:
			bFilpCheck = false;
			break;
			
		case ECHARACTERTYPE.boss:
		case ECHARACTERTYPE.enemy:
			bFilpCheck = true;
			break;
			
		case ECHARACTERTYPE.enemyPotal:
			bFilpCheck = true;
			break;
		}

		targetObj.skillUnderHeal (0.0f, 
		                          skillType, 
		                          this._attribute, 
		                          effectPoisition, 
		                          bFilpCheck, 
		                          this, 
		                          this._skillDamage, 
		                          targetObj._damageTextTransform.position);
	}

	/// <summary>
	/// Single-target skill: sends this character's attribute, skill damage and effect anchor on the
	/// target to targetObj.skillUnderAttack.
	/// </summary>
	void skillAttackInfo (characterCtrl targetObj)
	{
		Vector3 effectPoisition = new Vector3 ();
		animationMgr.ESKILLTYPE skillType = animationMgr.ESKILLTYPE.damage;
		switch (this._attribute) {
		case EATTRIBUTETYPE.fire:
			skillType = animationMgr.ESKILLTYPE.fire;
			effectPoisition = targetObj._fireEffectTransform.position;
			break;
    
		case EATTRIBUTETYPE.ice:
			skillType = animationMgr.ESKILLTYPE.ice;
			effectPoisition = targetObj._iceEffectTransform.position;
			break;
    
		case EATTRIBUTETYPE.stun:
			skillType = animationMgr.ESKILLTYPE.stun;
			effectPoisition = targetObj._stunEffectTransform.position;
			break;
    
		case EATTRIBUTETYPE.poison:
			skillType = animationMgr.ESKILLTYPE.poison;
			effectPoisition = targetObj._poisonEffectTransform.position;
			break;
    
		default:
			effectPoisition = targetObj._damageEffectTransform.position;
			break;
		}

		bool bFilpCheck = false;

		switch (this._cType) {
		case ECHARACTERTYPE.player:
		case ECHARACTERTYPE.fellow:
			bFilpCheck = false;
			break;

		case ECHARACTERTYPE.playerPotal:
			bFilpCheck = false;
			break;

		case ECHARACTERTYPE.boss:
		case ECHARACTERTYPE.enemy:
			bFilpCheck = true;
			break;

		case ECHARACTERTYPE.enemyPotal:
			bFilpCheck = true;
			break;
		}
		
		targetObj.skillUnderAttack (0.0f, 
		                            skillType, 
		                            this._attribute, 
		                            effectPoisition, 
		                            bFilpCheck, 
		                            this, 
		                            this._skillDamage, 
		                            targetObj._damageTextTransform.position);
	}

	/// <summary>
	/// Rolls for a skill once per attack interval of game time while this character has a target
	/// and is not frozen or casting. Enemies never roll. The player also may trigger one of the
	/// four player skill buttons automatically.
	/// </summary>
	IEnumerator skillUsingCheck ()
	{
		while (true) {
			if (gameMgr.instance.isGameOver || gameMgr.instance.isStageClear) {
				yield break;
			}
			yield return new WaitForSeconds ((this._attackSpeed) / gameMgr.instance.gameSpeed);
			if (gameMgr.instance.isGamePause) {
				continue;
			}

			if (this._skillUsing || this._fightTargetObj == null || this._debuff == EATTRIBUTETYPE.ice || this._cType == ECHARACTERTYPE.enemy) {
				continue;
			}
			if (this._cType == ECHARACTERTYPE.player) {
				// When the auto-skill relic roll succeeds (poisonSkillAuto is a fraction of
				// 10000), up to four random picks, repeats allowed, look for a skill that is off
				// cooldown and learned. If none is found, nothing is pressed.
				if (gameMgr.instance._autoSkillOn && gameMgr.instance.isAutoGame && UnityEngine.Random.Range (0, 10000) < (relicManager.instance.poisonSkillAuto * 10000.0f)) {
					string path = "/DB/tables/user/player";
					JSONNode jsonUserPlayerInfo = CDTables.instance.GetData (path.Substring (4));
					path = "/DB/tables/user/stateInfo";
					JSONNode jsonUserStateInfo = CDTables.instance.GetData (path.Substring (4));

					bool findSkill = false;
					int skillIndex = -1;
					for (int i = 0; i < 4; i++) {
						skillIndex = UnityEngine.Random.Range (0, 4);
						switch (skillIndex) {
						case 0:
							if (0 >= jsonUserPlayerInfo ["skillFireEndCollTime"].AsInt && jsonUserStateInfo ["skillFire"].AsInt > 0) {
								findSkill = true;	
							}
							break;
						
						case 1:
							if (0 >= jsonUserPlayerInfo ["skillIceEndCollTime"].AsInt && jsonUserStateInfo ["skillIce"].AsInt > 0) {
								findSkill = true;	
							}
							break;
						
						case 2:
							if (0 >= jsonUserPlayerInfo ["skillPoisonEndCollTime"].AsInt && jsonUserStateInfo ["skillPoison"].AsInt > 0) {
								findSkill = true;	
							}
							break;

						case 3:
							if (0 >= jsonUserPlayerInfo ["skillStunEndCollTime"].AsInt && jsonUserStateInfo ["skillStun"].AsInt > 0) {
								findSkill = true;	
							}
							break;
						}

						if (findSkill) {
							break;
						}
					}

					if (findSkill && gameMgr.instance.playerCharacterObj) {
						playerCtrl player = gameMgr.instance.playerCharacterObj;
						switch (skillIndex) {
						case 0:
							player.fireBtn ();
							gameMgr.instance.startSkillBtn ("skillFire");
							break;
						
						case 1:
							player.iceBtn ();
							gameMgr.instance.startSkillBtn ("skillIce");
							break;
						
						case 2:
							player.poisonBtn ();
							gameMgr.instance.startSkillBtn ("skillPoison");
							break;
						
						case 3:
							player.stunBtn ();
							gameMgr.instance.startSkillBtn ("skillStun");
							break;
						}
					}
				} else if (UnityEngine.Random.Range (0, 10000) < 800) {
					// Reached when auto-skill is off or its roll fails: with a chance of 800 in
					// 10000 (8%), the button is chosen from the stored currentDungeonCos value.
					// Values not listed press nothing.
					if (gameMgr.instance.playerCharacterObj) {

						int currentDungeonCos = CDTables.rootJson ["tables"] ["user"] ["player"] ["currentDungeonCos"].AsInt;
							
						playerCtrl player = gameMgr.instance.playerCharacterObj;
						switch (currentDungeonCos) {
						case 102:
						case 104:
							player.fireBtn ();
							break;
						
						case 103:
							player.iceBtn ();
							break;
						
						case 101:
							player.poisonBtn ();
							break;
						
						case 100:
							player.stunBtn ();
							break;
						}
					}
				}
			}

			// Every type except enemy rolls here, after the player's button logic.
			int skillChance = UnityEngine.Random.Range (0, 10000);
			if (skillChance < (this._skillChance * 100.0f)) {
				this._skillUsing = true;
				float skillEndTime = this._aniMgr.setSkillAni ();

				// The skill flag is cleared after the animation length even when that length is
				// zero, in which case no effect is applied.
				StartCoroutine (endUsingSkill (skillEndTime));
				if (skillEndTime > 0) {
					if (this._healType == ESKILLHEALTYPE.heal) {
						
						if (this._cType == ECHARACTERTYPE.fellow) {
							for (int i = 0; i < gameMgr.instance.playerPool.Count; i++) {
								// Heals at most the first seven pool entries (indices 0 to 6),
								// including the healer itself if it is listed. Fellows heal the
								// player pool and bosses heal the monster pool; other types do not
								// heal.
								if (i > 6) {
									break;
								}
								GameObject healTarget = gameMgr.instance.playerPool [i];
								characterCtrl targetObj = healTarget.GetComponent<characterCtrl> ();
								this.skillHealInfo (targetObj);	
							}
						} else if (this._cType == ECHARACTERTYPE.boss) {
							for (int i = 0; i < gameMgr.instance.monsterPool.Count; i++) {
								if (i > 6) {
									break;
								}
								GameObject healTarget = gameMgr.instance.monsterPool [i];
								characterCtrl targetObj = healTarget.GetComponent<characterCtrl> ();
								this.skillHealInfo (targetObj);
							}
						}
					} else if (this._skillAttackType == ESKILLATTACKTYPE.single) {
						// Single-target skills hit the current fight target; multi-target skills
						// show the skill collider for the length of the animation.
						characterCtrl targetObj = this._fightTargetObj.GetComponent<characterCtrl> ();
						this.skillAttackInfo (targetObj);
					} else if (this._skillAttackType == ESKILLATTACKTYPE.multi) {
						if (this._skillColier != null) {
							this._skillColier.gameObject.SetActive (true);	
						}
					}
				}
			} 
		}
	}

	/// <summary>
	/// Ends a skill after the given seconds, without gameSpeed scaling: the skill collider is
	/// hidden and casting is cleared, which lets normal hits and walking resume.
	/// </summary>
	IEnumerator endUsingSkill (float skillEndTime)
	{
		yield return new WaitForSeconds (skillEndTime);
		if (this._skillColier != null) {
			this._skillColier.gameObject.SetActive (false);	
		}
		this._skillUsing = false;
	}

	/// <summary>
	/// Percent-of-max-HP damage from a gargoyle attack. The attacker's side decides flipping, and a
	/// global flag chooses between one instant hit and five spaced ticks.
	/// </summary>
	public void gargoyleUnderAttack (float perDamage, characterCtrl targetObj)
	{
	
		bool bFilpCheck = false;
		switch (targetObj._cType) {
		case ECHARACTERTYPE.player:
		case ECHARACTERTYPE.fellow:
			bFilpCheck = false;
			break;
			
		case ECHARACTERTYPE.playerPotal:
			bFilpCheck = false;
			break;
			
		case ECHARACTERTYPE.boss:
		case ECHARACTERTYPE.enemy:
			bFilpCheck = true;
			break;
			
		case ECHARACTERTYPE.enemyPotal:
			bFilpCheck = true;
			break;
		}

		if (globalGameData.DHVer) {
			gargoyleUnderAttackStartDh (perDamage, bFilpCheck);
		} else {
			StartCoroutine (gargoyleUnderAttackStart (perDamage, bFilpCheck));
		}
	}

	/// <summary>
	/// Five ticks 0.08 seconds apart, each dealing 0.2% of max HP per point of perDamage, with a
	/// minimum of 1. For example, perDamage 10 on 1000 max HP gives 20 per tick, 100 in total,
	/// which is 10%. It stops early if HP reaches zero.
	/// </summary>
	IEnumerator gargoyleUnderAttackStart (float perDamage, bool bFlip)
	{
		int count = 0;
		numUnitAlphabet damage = this._totalHp * (perDamage * 0.002f);
		if (damage.IsZero ()) {
			damage = new numUnitAlphabet ("1");
		}
		
		while (true) {
			yield return new WaitForSeconds (0.08f / gameMgr.instance.gameSpeed);
			count += 1;
			if (count > 5 || this._hp.IsZero ()) {
				yield break;
			}
			this._hp -= damage;
			if ((!this._skillUsing && this._debuff != EATTRIBUTETYPE.ice && !damage.IsZero () && !gameMgr.instance.isSkillStart) || _isSummon) {
				this._aniMgr.setDamageAni ();
			}
			float endTime = this._aniMgr.startEffectAni (animationMgr.ESKILLTYPE.damage, _damageEffectTransform.position, _orderPos, bFlip);
			this._aniMgr.damageTextAni (animationMgr.ESKILLTYPE.damage, damage, _damageTextTransform.position);
		}
	}

	/// <summary>
	/// A single hit of perDamage percent of max HP, so the total matches the five-tick version. For
	/// example, perDamage 10 on 1000 max HP gives 100. There is no minimum.
	/// </summary>
	private void gargoyleUnderAttackStartDh (float perDamage, bool bFlip)
	{
		if (this._hp.IsZero ()) {
			return;
		}

		numUnitAlphabet damage = this._totalHp * (perDamage / 100.0f);
		
		this._hp -= damage;
		if ((!this._skillUsing && this._debuff != EATTRIBUTETYPE.ice && !damage.IsZero () && !gameMgr.instance.isSkillStart) || _isSummon) {
			this._aniMgr.setDamageAni ();
		}
		float endTime = this._aniMgr.startEffectAni (animationMgr.ESKILLTYPE.damage, _damageEffectTransform.position, _orderPos, bFlip);
		this._aniMgr.damageTextAni (animationMgr.ESKILLTYPE.damage, damage, _damageTextTransform.position);
	}

	public void skillUnderHeal (float delay, animationMgr.ESKILLTYPE skillType, EATTRIBUTETYPE attribute, Vector3 effectPoisition, bool bFlip, characterCtrl targetObj, numUnitAlphabet heal, Vector3 textPoisition)
	{
		StartCoroutine (skillUnderHealStart (delay, skillType, attribute, effectPoisition, bFlip, targetObj, heal, textPoisition));
	}

	/// <summary>
	/// targetObj is the healer. After the healer's skill delay, the heal amount is rolled for
	/// critical (with the player's relic bonuses outside the saint league) and deadly, then scaled
	/// by the healer's indie buff and applied.
	/// </summary>
	IEnumerator skillUnderHealStart (float delay, 
	                                 animationMgr.ESKILLTYPE skillType, 
	                                 EATTRIBUTETYPE attribute, 
	                                 Vector3 effectPoisition, 
	                                 bool bFlip, 
	                                 characterCtrl targetObj, 
	                                 numUnitAlphabet heal, 
	                                 Vector3 textPoisition)
	{
		yield return new WaitForSeconds (targetObj._skillAttackOnDelay / gameMgr.instance.gameSpeed);

		this._tempNum = heal;
		float criticalRate = targetObj._critical;
		
		float criticalAddHeal = 1.0f;

		switch (targetObj._cType) {
		case ECHARACTERTYPE.player:
			if (!dungeonManager.instance._isSaintLeage) {
				criticalRate += relicManager.instance.skillCaritialRatePlusPer;
				criticalAddHeal = relicManager.instance.skillCaritialDamagePlusPer;
			}
			break;

		case ECHARACTERTYPE.enemyPotal:
			break;

		}

		// A critical multiplies the base heal by 2 and the bonus; a deadly roll then triples the
		// current amount. For example, 50 becomes 100 and then 300.
		if (UnityEngine.Random.Range (0, 10000) < (criticalRate * 100)) {
			this._tempNum = heal * 2 * criticalAddHeal;
		}

		if (UnityEngine.Random.Range (0, 10000) < (targetObj._deadly * 100)) {
			this._tempNum = this._tempNum * 3;
		}

		float buffAddPer = 1.0f;
		if (targetObj._buff == ESAINTBUFF.indie) {
			buffAddPer = targetObj._buffValue;	
		}

		this._tempNum *= buffAddPer;

		StartCoroutine (createHealEffectAni (delay, skillType, effectPoisition, bFlip, textPoisition));
		this.startHeal (skillType, this._tempNum);
	}

	IEnumerator createHealEffectAni (float delay, animationMgr.ESKILLTYPE skillType, Vector3 effectPoisition, bool bFlip, Vector3 textPoisition)
	{
		yield return new WaitForSeconds (delay / gameMgr.instance.gameSpeed);

		if (this._healEffectAni) {
			resourceLoadMgr.instance.setFever_efcItem (_healEffectAni);
			_healEffectAni = null;
		}

		_healEffectAni = this._aniMgr.startHealEffectAni (skillType, effectPoisition, this._orderPos, bFlip);
	}

	/// <summary>
	/// Heals only when below full HP and clamps to max. For example, 80/100 healed by 30 reaches
	/// 110 and is set to 100. The floating heal number shows the full rolled amount either way.
	/// </summary>
	void startHeal (animationMgr.ESKILLTYPE skillType, numUnitAlphabet heal)
	{
		if (this._hp / this._totalHp < 1.0f) {
			this._hp += heal;
			if (this._hp / this._totalHp >= 1.0f) {
				this._hp = this._totalHp;
			}
		}

		this._aniMgr.healTextAni (heal, this._damageTextTransform.position);
	}

	public void skillUnderAttack (float delay, animationMgr.ESKILLTYPE skillType, EATTRIBUTETYPE attribute, Vector3 effectPoisition, bool bFlip, characterCtrl targetObj, numUnitAlphabet damage, Vector3 textPoisition)
	{
		StartCoroutine (skillUnderAttackStart (delay, skillType, attribute, effectPoisition, bFlip, targetObj, damage, textPoisition));
	}

	/// <summary>
	/// targetObj is the caster. After its skill delay, damage is rolled for critical, reduced by
	/// resistances when the caster is enemy-side, scaled by the caster's indie buff, and cut to 10%
	/// against an enemy portal. The caster's attribute then becomes this character's debuff.
	/// </summary>
	IEnumerator skillUnderAttackStart (float delay, 
	                                   animationMgr.ESKILLTYPE skillType, 
	                                   EATTRIBUTETYPE attribute, 
	                                   Vector3 effectPoisition, 
	                                   bool bFlip, 
	                                   characterCtrl targetObj, 
	                                   numUnitAlphabet damage, 
	                                   Vector3 textPoisition)
	{
		yield return new WaitForSeconds (targetObj._skillAttackOnDelay / gameMgr.instance.gameSpeed);

		this._tempNum = damage;
		float criticalRate = targetObj._critical;
		float criticalAddDamage = 1.0f;
		bool enemyType = false;

		switch (targetObj._cType) {
		case ECHARACTERTYPE.player:
			criticalRate += relicManager.instance.skillCaritialRatePlusPer;
			criticalAddDamage = relicManager.instance.skillCaritialDamagePlusPer;
			break;

		case ECHARACTERTYPE.boss:
		case ECHARACTERTYPE.enemy:
		case ECHARACTERTYPE.enemyPotal:
			enemyType = true;
			break;
		}

		if (UnityEngine.Random.Range (0, 10000) < (criticalRate * 100)) {
			this._tempNum = damage * 2 * criticalAddDamage;
		}

		// Only a buffed character resists enemy skills this way. A resistance of 1 or more leaves
		// exactly 1 damage.
		if (enemyType && this._buff != ESAINTBUFF.none) {
			float skillDamagePer = 1 - relicManager.instance.skillResistance;
			if (skillDamagePer <= 0f) {
				this._tempNum = new numUnitAlphabet ("1");
			} else {
				this._tempNum = this._tempNum * (skillDamagePer);
			}
		}

		// Both enemy skill resistances are added. For example, 0.2 + 0.3 scales the damage by 0.5,
		// and a sum of 1 or more leaves 1.
		if (enemyType) {
			float enemySkillDamagePer = 1 - (relicManager.instance.enemySkillDamageResistance + relicManager.instance.enemySkillResistance);
			if (enemySkillDamagePer <= 0f) {
				this._tempNum = new numUnitAlphabet ("1");
			} else {
				this._tempNum = this._tempNum * (enemySkillDamagePer);
			}
		}

		float buffAddPer = 1.0f;
		if (targetObj._buff == ESAINTBUFF.indie) {
			buffAddPer = targetObj._buffValue;	
		}

		this._tempNum *= buffAddPer;

		// Enemy portals take a tenth of skill damage, applied after every other factor.
		if (_cType == ECHARACTERTYPE.enemyPotal) {
			this._tempNum *= 0.1f;
		}

		// _debuff must be set before startDeBuff runs, because that coroutine reads it at once to
		// choose the effect.
		this._debuff = attribute;
		StartCoroutine (createDebuffEffectAni (delay, skillType, effectPoisition, bFlip, textPoisition));
		StartCoroutine (startDeBuffDamage (skillType, this._tempNum, 1.0f));
		// Restarting by name cancels the previous timer and its reset, so a new debuff replaces
		// the old one and gets a full duration.
		StopCoroutine ("startDeBuff");
		StartCoroutine ("startDeBuff");
	}

	/// <summary>
	/// Applies damage at once. Only fire repeats, every tick seconds, until _fireDebuffTick reaches
	/// _debuffTime. For example, a time of 3 with tick 1 gives three hits. The counter is shared by
	/// all fire loops on this character.
	/// </summary>
	IEnumerator startDeBuffDamage (animationMgr.ESKILLTYPE skillType, numUnitAlphabet damage, float tick)
	{
		while (true) {
			if (this._debuffTime <= this._fireDebuffTick) {
				this._fireDebuffTick = 0;
				yield break;
			}
			this._hp -= damage;
			this._aniMgr.damageTextAni (skillType, damage, this._damageTextTransform.position);
			switch (skillType) {
			case animationMgr.ESKILLTYPE.fire:
				yield return new WaitForSeconds (tick / gameMgr.instance.gameSpeed);
				this._fireDebuffTick += tick;
				break;

			default:
				yield break;
			}
		}
	}

	/// <summary>
	/// After the delay, plays the hurt animation unless this character is casting or frozen, and
	/// replaces any debuff effect it holds with a new one.
	/// </summary>
	IEnumerator createDebuffEffectAni (float delay, animationMgr.ESKILLTYPE skillType, Vector3 effectPoisition, bool bFlip, Vector3 textPoisition)
	{
		yield return new WaitForSeconds (delay / gameMgr.instance.gameSpeed);

		if (!this._skillUsing && this._debuff != EATTRIBUTETYPE.ice) {
			this._aniMgr.setDamageAni ();
		}

		if (this._debuffEffectAni) {
			resourceLoadMgr.instance.setDamageEffectItem (_debuffEffectAni);
			_debuffEffectAni = null;
		}

		_debuffEffectAni = this._aniMgr.startDebuffEffectAni (skillType, effectPoisition, this._orderPos, bFlip);
	}

	/// <summary>
	/// Applies the side effect of the current debuff, waits its duration in game time, then clears
	/// the effect and multipliers and returns to walking or attacking.
	/// </summary>
	IEnumerator startDeBuff ()
	{
		animationMgr.ESKILLTYPE type = animationMgr.ESKILLTYPE.none;
		float debuffTime = this._debuffTime;
		switch (this._debuff) {
		case EATTRIBUTETYPE.fire:
			type = animationMgr.ESKILLTYPE.fire;
			break;
			
		case EATTRIBUTETYPE.ice:
			
			if (this._cType == ECHARACTERTYPE.player) {
				gameMgr.instance.skillSilinceLock.SetActive (true);
				gameMgr.instance.skillSilinceLock_width.SetActive (true);
			}
			
			if (this._cType == ECHARACTERTYPE.player || this._cType == ECHARACTERTYPE.fellow || this._cType == ECHARACTERTYPE.playerPotal) {
				// Player-side characters shorten ice by the relic resistance, but never below 0.5
				// seconds. For example, 4 seconds with 0.3 resistance lasts 2.8 seconds.
				debuffTime = this._debuffTime * (1 - relicManager.instance.iceDubufResistance);
				if (debuffTime < 0.5f) {
					debuffTime = 0.5f;
				}
			}
			this._aniMgr.setTimeStopAni ();
			type = animationMgr.ESKILLTYPE.ice;
			break;
			
		case EATTRIBUTETYPE.poison:
			type = animationMgr.ESKILLTYPE.poison;
			// Poison halves this character's normal-hit damage, and on the player it also removes
			// 500 fever, never going below 0.
			this._poisonDeBuffValue = 0.5f;
			if (this._cType == ECHARACTERTYPE.player) {
				float fever = globalGameData.feverValue - 500;
				if (fever < 0) {
					fever = 0;
				}
				globalGameData.feverValue = fever;
			}
			break;
			
		case EATTRIBUTETYPE.stun:
			type = animationMgr.ESKILLTYPE.stun;
			// Stun halves walking speed and doubles attack intervals until the debuff ends.
			_stunDeBuffValue = 0.5f;
			break;
		}
			
		yield return new WaitForSeconds (debuffTime / gameMgr.instance.gameSpeed);

		if (this._cType == ECHARACTERTYPE.player) {
			gameMgr.instance.skillSilinceLock.SetActive (false);
			gameMgr.instance.skillSilinceLock_width.SetActive (false);
		}
		
		// The animation ends and the held effect is returned to the pool before the field is
		// cleared, so the effect object is not left in the scene.
		float endTime = this._aniMgr.endDebuffEffectAni (type);
		
		resourceLoadMgr.instance.setDamageEffectItem (_debuffEffectAni);
		
		if (this._fightTargetObj == null) {
			this._aniMgr.setWalkAni ();
		} else {
			this._aniMgr.setAttackAni ();
		}

		this._debuffEffectAni = null;
		this._debuff = EATTRIBUTETYPE.none;
		this._poisonDeBuffValue = 1.0f;
		this._stunDeBuffValue = 1.0f;
	}

	/// <summary>
	/// Replaces any active buff: the old effect goes back to the pool, a new one starts at the
	/// given position, and per becomes the multiplier.
	/// </summary>
	public void startBuff (gameMgr.ESAINTBUFF type, Vector3 position, float per)
	{
		this._buff = (characterCtrl.ESAINTBUFF)type;

		if (this._buffEffectAni != null) {
			resourceLoadMgr.instance.setFever_efcItem (_buffEffectAni);
			_buffEffectAni = null;
		}

		this._buffEffectAni = this._aniMgr.startBuffEffectAni (type, position, this._orderPos);
		this._buffValue = per;
	}

	/// <summary>
	/// Removes the buff type and returns its effect object to the pool.
	/// </summary>
	public void endBuff ()
	{
		this._buff = ESAINTBUFF.none;
		if (this._buffEffectAni != null) {
			resourceLoadMgr.instance.setFever_efcItem (_buffEffectAni);
			_buffEffectAni = null;
			this._buffValue = 1.0f;
		}
	}

	/// <summary>
	/// Marks this character as casting. Only an enemy portal plays the second skill animation;
	/// other types get a zero length, so casting ends on the next endUsingSkill resume.
	/// </summary>
	public void enemyPotalStartSkill ()
	{
		float skillEndTime = 0;
		this._skillUsing = true;
		if (this._cType == ECHARACTERTYPE.enemyPotal) {
			skillEndTime = this._aniMgr.setSkillAni2 ();
		}
		StartCoroutine (endUsingSkill (skillEndTime));
	}

	/// <summary>
	/// With the global flag set, a player portal plays the animation for types 1–3, and only type 3
	/// schedules endUsingSkill here. Without the flag, the normal skill animation plays and ends on
	/// its own.
	/// </summary>
	public void playerPotalStartSkill (int type)
	{
		float skillEndTime = 0;
		this._skillUsing = true;
		if (globalGameData.DHVer) {
			if (this._cType == ECHARACTERTYPE.playerPotal) {
				switch (type) {
				case 1:
				case 2:
					skillEndTime = this._aniMgr.setPlayerPotalSkillAni (type);
					break;

				case 3:
					skillEndTime = this._aniMgr.setPlayerPotalSkillAni (type);
					StartCoroutine (endUsingSkill (skillEndTime));
					break;
				}
			}
		} else {
			skillEndTime = this._aniMgr.setSkillAni ();
			StartCoroutine (endUsingSkill (skillEndTime));
		}
	}

	/// <summary>
	/// Appended targets are attacked only after every earlier entry is gone, because hpUpdate
	/// always fights index 0.
	/// </summary>
	public void addTarget (GameObject target)
	{
		this._targetObjList.Add (target);
	}

	public void removeTarget (GameObject target)
	{
		this._targetObjList.Remove (target);
	}

	/// <summary>
	/// A skill collider tagged "SKILLCOLLIDER_ETC" belongs to the character on its parent
	/// transform. A hit counts only when the two characters are on opposite sides, and it applies
	/// that character's skill to this one.
	/// </summary>
	void OnTriggerEnter2D (Collider2D coll)
	{
		if (coll.gameObject.CompareTag ("SKILLCOLLIDER_ETC")) {
			Transform parentTransform = coll.gameObject.transform.parent;
			characterCtrl targetObj = parentTransform.gameObject.GetComponent<characterCtrl> ();
			if (targetObj != null) {
				if (this._cType == ECHARACTERTYPE.player || this._cType == ECHARACTERTYPE.fellow || this._cType == ECHARACTERTYPE.playerPotal) {
					if (targetObj._cType == ECHARACTERTYPE.enemy || targetObj._cType == ECHARACTERTYPE.boss || targetObj._cType == ECHARACTERTYPE.enemyPotal) {
						this.skillUnderAttackInfo (targetObj);
					}
				} else if (targetObj._cType == ECHARACTERTYPE.player || targetObj._cType == ECHARACTERTYPE.fellow || targetObj._cType == ECHARACTERTYPE.playerPotal) {
					this.skillUnderAttackInfo (targetObj);
				}
			}
		}
	}

	/// <summary>
	/// Sets the type and order position, then tag and layer, HP colour and stats, in that order.
	/// The player and enemy types face one way; fellows and the player portal are flipped.
	/// </summary>
	public void characterType (ECHARACTERTYPE cType, int pos)
	{
		this._orderPos = pos;
		this._cType = cType;
		this.setTagAndLayer ();
		this.setHpImage ();
		this.setCharState ();
		switch (this._cType) {
		case ECHARACTERTYPE.player:
		case ECHARACTERTYPE.boss:
		case ECHARACTERTYPE.enemy:
		case ECHARACTERTYPE.enemyPotal:
			this._aniMgr.filpX (false);
			break;

		case ECHARACTERTYPE.fellow:
		case ECHARACTERTYPE.playerPotal:
			this._aniMgr.filpX (true);
			break;
		}
	}

	/// <summary>
	/// Stores the new order position and passes it with the side to animationMgr for sorting.
	/// </summary>
	public void oderSort (int pos)
	{
		this._orderPos = pos;
		bool playerType = false;
		switch (this._cType) {
		case ECHARACTERTYPE.player:
		case ECHARACTERTYPE.fellow:
		case ECHARACTERTYPE.playerPotal:
			playerType = true;
			break;
			
		case ECHARACTERTYPE.boss:
		case ECHARACTERTYPE.enemy:
		case ECHARACTERTYPE.enemyPotal:
			playerType = false;
			break;
		}

		this._aniMgr.oderSort (pos, playerType);
	}
}
