/*
 * Plays Spine skeleton animations on the character this component sits on, and spawns pooled
 * effect and floating-text objects around it. Effect methods take an object from resourceLoadMgr,
 * parent it under "game Root", then set its scale, position, flip, timeScale (gameMgr's gameSpeed)
 * and sorting order. They start a named clip and then either hand the object back to
 * resourceLoadMgr with the clip's end time or return it to the caller. Character methods set track
 * 0 of _skeletonAni, often queue a looping follow-up, and return the clip end time so callers can
 * time the next step. The debuff, heal and buff fields keep the latest effect object, so
 * endDebuffEffectAni acts on whatever startDebuffEffectAni stored last.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using Spine;

public class animationMgr : MonoBehaviour
{
	/// <summary>
	/// Coarse state read through _aniState; none is -1, so idle starts at 0. In this class only
	/// walk, idle, skill and timestop are ever assigned.
	/// </summary>
	public enum EANISTATE {
		none = -1,
		idle,
		walk,
		attack,
		damage,
		skill,
		skillEfc,
		die,
		timestop,
	};

	/// <summary>
	/// Chooses which effect clip, text pool, colour or debuff clip a call uses; each method's
	/// switch handles its own subset, and unmatched values fall through with no clip set.
	/// </summary>
	public enum ESKILLTYPE {
		none = -1,
		fire,
		ice,
		poison,
		stun,
		damage,
		critical,
		deadly,
		criDeadly,
		evasion,
		fireDamage,
		playerFireSpecialSkill,
		playerIceSpecialSkill,
		playerPoisonSpecialSkill,
		playerStunSpecialSkill,
	};

	/// <summary>
	/// Clip names for normal attacks. setAttackAni picks one index at random, and the same index
	/// chooses the player's hit sound, so entries 0 to 2 pair with heroDamage1 to heroDamage3.
	/// </summary>
	[SpineAnimation()]
	public string[]			attackAni;				//포효, 베기, 일격
	/// <summary>
	/// End time of the last attack clip, written by setAttackAni and read back through
	/// getAttackAniEndTime.
	/// </summary>
	public float			attackEndTime;

	public EANISTATE 		_aniState;

	/// <summary>
	/// Name of the last clip chosen by the walk, idle, attack and skill setters; it is only written
	/// within this class.
	/// </summary>
	private string 			_prevAniState;
	private characterCtrl 	_characterCtrl;

	public SkeletonAnimation _upgradeEfcAni;		//강화 이펙트 에니
	public SkeletonAnimation _skeletonAni;			//스핀 애니 변수

	/// <summary>
	/// Debuff effect stored by the latest startDebuffEffectAni; endDebuffEffectAni plays its end
	/// clip on this one object, so starting a second debuff replaces the reference to the first.
	/// </summary>
	private SkeletonAnimation _debuffEffectAni;
	private SkeletonAnimation _healEffectAni;
	private SkeletonAnimation _buffEffectAni;
	/// <summary>
	/// Filled and cleared within setSpecialSkillEffectAni, so it holds nothing between calls.
	/// </summary>
	private GameObject specialSkillEffectAni;

	#region 초기화
	/// <summary>
	/// Starts in walk state and caches the sibling characterCtrl and SkeletonAnimation; the rest of
	/// the class assumes both are present on this GameObject.
	/// </summary>
	void Awake() {
		_aniState = EANISTATE.walk;

		_characterCtrl = GetComponent<characterCtrl>();

		_skeletonAni = GetComponent<SkeletonAnimation>();
	}

	/// <summary>
	/// Drops cached references when the component is destroyed.
	/// </summary>
	void OnDestroy() {
		_characterCtrl = null;
		_skeletonAni = null;
		_debuffEffectAni = null;
		_buffEffectAni = null;
		specialSkillEffectAni = null;
	}

	void Start() {

	}
	#endregion

	public void filpX(bool x) {
		_skeletonAni.skeleton.FlipX = x;
	}

	//level up Effect Ani
	public GameObject levelUpEffect(Vector3 position, int order = 0) {
		// Plays lvup_00 once at the given world position. Sorting is applied only when order is
		// above 0, so the default of 0 keeps whatever order the pooled object already had.
		GameObject newDamageEffectItem = resourceLoadMgr.instance.getDamageEffectItem(); 
		if( newDamageEffectItem ) {
			newDamageEffectItem.transform.parent = GameObject.Find("game Root").transform;
			newDamageEffectItem.transform.localScale = new Vector3(80, 80, 80);
			newDamageEffectItem.transform.position = position;
			SkeletonAnimation skeletonAni = newDamageEffectItem.GetComponent<SkeletonAnimation>();
			skeletonAni.timeScale = gameMgr.instance.gameSpeed;
			skeletonAni.state.SetAnimation (0, "lvup_00", false);

			if(order > 0) {
				effectAniOderSort(skeletonAni, order, 2);
			}
			//사운드 출력
			soundMgr.instance.PlaySound("levelup", globalGameData.soundVolume);
			// The end time is read after SetAnimation, so it is lvup_00's. The item is handed back
			// with that time, and the same object is still returned to the caller.
			TrackEntry currentAni = skeletonAni.state.GetCurrent(0);
			resourceLoadMgr.instance.setDamageEffectItem(newDamageEffectItem, currentAni.endTime);
		}

		return newDamageEffectItem;
	}
		
	/// <summary>
	/// Shows a special-skill effect near the player and returns its clip end time. It returns 0
	/// when type is none, when no pooled item is free, or when there is no player object.
	/// </summary>
	public float setSpecialSkillEffectAni(ESKILLTYPE type, string skillName = "") {
		if(type == ESKILLTYPE.none) {
			return 0.0f;
		} 

		specialSkillEffectAni = resourceLoadMgr.instance.getSpecialSkillItem();
		if(specialSkillEffectAni == null) {
			return 0.0f;
		}

		if(gameMgr.instance.playerCharacterObj == null) {
			return 0.0f;
		}
		// Only x follows the player, taken from its local position; y is fixed at 220. The effect
		// is placed with localPosition under game Root.
		Vector3 basePos = new Vector3(gameMgr.instance.playerCharacterObj.transform.localPosition.x, 220.0f, 0);

		specialSkillEffectAni.transform.parent = GameObject.Find("game Root").transform;
		specialSkillEffectAni.transform.localScale = new Vector3(90, 90, 90);
		specialSkillEffectAni.transform.localPosition = basePos;
		SkeletonAnimation skeletonAni = specialSkillEffectAni.GetComponent<SkeletonAnimation>();
		skeletonAni.timeScale = gameMgr.instance.gameSpeed;

		TrackEntry currentAni;
		float endTime = 0.0f;
		string aniName = string.Empty;
		// A non-empty skillName wins over type. Otherwise each player special skill maps to a
		// clip, swapped for a numbered clip when gameMgr.checkBouCostum reports the matching
		// number; for example fire with 102 or 104 plays "102". Any other type leaves aniName
		// empty.
		if(skillName.Length > 0) {
			aniName = skillName;
		} else {
			switch(type) {
			case ESKILLTYPE.playerFireSpecialSkill:
				aniName = "fire";
				if(gameMgr.instance.checkBouCostum(102) || gameMgr.instance.checkBouCostum(104)) {
					aniName = "102";
				}
				break;
			case ESKILLTYPE.playerIceSpecialSkill:
				aniName = "frozen";
				if(gameMgr.instance.checkBouCostum(103)) {
					aniName = "103";
				}
				break;
			case ESKILLTYPE.playerPoisonSpecialSkill:
				aniName = "poison";
				if(gameMgr.instance.checkBouCostum(101)) {
					aniName = "101";
				}
				break;
			case ESKILLTYPE.playerStunSpecialSkill:
				aniName = "stun";
				if(gameMgr.instance.checkBouCostum(100)) {
					aniName = "100";
				}
				break;
			}
		}

		// An exception from setting the clip is swallowed. GetCurrent then decides the result:
		// with no current track, endTime stays 0 and the item is still handed back with that 0.
		try {
			skeletonAni.state.SetAnimation (0, aniName, false);
		} catch {
		}
		currentAni = skeletonAni.state.GetCurrent(0);
		if(currentAni != null) {
			endTime = currentAni.EndTime;
		}
		resourceLoadMgr.instance.setspecialSkillItem(specialSkillEffectAni, endTime);
		specialSkillEffectAni = null;
		return endTime;
	}

	//스킬 이펙트 시작
	public float startEffectAni(ESKILLTYPE type, Vector3 position, int orderPos, bool flip) {
		// Returns the played clip's end time. A type of none returns 0 before the pool is touched.
		if(type == ESKILLTYPE.none) {
			return 0.0f;
		} 

		GameObject newDamageEffectItem = resourceLoadMgr.instance.getDamageEffectItem(); 
		if(newDamageEffectItem == null) {
			return 0.0f;
		}
		newDamageEffectItem.transform.parent = GameObject.Find("game Root").transform;
		newDamageEffectItem.transform.localScale = new Vector3(100, 100, 100);
		newDamageEffectItem.transform.position = position;
		SkeletonAnimation skeletonAni = newDamageEffectItem.GetComponent<SkeletonAnimation>();
		skeletonAni.skeleton.FlipX = flip;
		skeletonAni.timeScale = gameMgr.instance.gameSpeed;
		// Offset 2 puts the effect just above a character on the same pos. For example, pos 2
		// gives 15 - 2 = 13, while oderSort gives a player 12 and others 11.
		effectAniOderSort(skeletonAni, orderPos, 2);

		string aniName;
		TrackEntry currentAni;
		float endTime = 0.0f;

		switch(type) {
		case ESKILLTYPE.damage:
			// Random.Range with ints excludes the upper bound, so this picks damage_efc_1 or
			// damage_efc_2.
			aniName = string.Format("damage_efc_{0}", UnityEngine.Random.Range(1, 3));
			skeletonAni.state.SetAnimation (0, aniName, false);
			currentAni = skeletonAni.state.GetCurrent(0);
			endTime = currentAni.EndTime;
			break;
		case ESKILLTYPE.critical:
			// A random z component in -1..1 with w of 1 tilts the hit effect around the z axis.
			// The smaller scale replaces the 100 set above.
			newDamageEffectItem.transform.localRotation = new Quaternion(0, 0, UnityEngine.Random.Range(-1.0f, 1.0f), 1.0f);
			newDamageEffectItem.transform.localScale = new Vector3(60, 60, 60);
			skeletonAni.state.SetAnimation (0, "critical_efc_2", false);
			currentAni = skeletonAni.state.GetCurrent(0);
			endTime = currentAni.EndTime;
			break;
		case ESKILLTYPE.deadly: case ESKILLTYPE.criDeadly:
			newDamageEffectItem.transform.localRotation = new Quaternion(0, 0, UnityEngine.Random.Range(-1.0f, 1.0f), 1.0f);
			newDamageEffectItem.transform.localScale = new Vector3(70, 70, 70);
			skeletonAni.state.SetAnimation (0, "critical_efc_1", false);
			currentAni = skeletonAni.state.GetCurrent(0);
			endTime = currentAni.EndTime;
			break;
		case ESKILLTYPE.fireDamage:
			skeletonAni.state.SetAnimation (0, "damage_fire", false);
			currentAni = skeletonAni.state.GetCurrent(0);
			endTime = currentAni.EndTime;
			break;
		}
		// Types without a case, such as fire or evasion, play nothing and hand the item back with
		// an end time of 0.
		resourceLoadMgr.instance.setDamageEffectItem(newDamageEffectItem, endTime);
		return endTime;
	}

	//버프종류의 경우 종료하는 에니 호출.
	public float endDebuffEffectAni(ESKILLTYPE type) {

		// Works only on the effect stored by the last startDebuffEffectAni. With none stored it
		// returns 0, and a type outside the four debuffs also returns 0 with no clip change.
		if(_debuffEffectAni == null) {
			return 0.0f;
		}

		TrackEntry currentAni;
		float endTime = 0.0f;

		switch(type) {
		case ESKILLTYPE.fire:
			// SetAnimation replaces the looping idle queued at start, and the returned value is
			// this end clip's end time.
			_debuffEffectAni.state.SetAnimation (0, "fire_efc_end", false);
			currentAni = _debuffEffectAni.state.GetCurrent(0);
			endTime = currentAni.EndTime;
			break;
		case ESKILLTYPE.ice:
			_debuffEffectAni.state.SetAnimation (0, "frozen_efc_end", false);
			currentAni = _debuffEffectAni.state.GetCurrent(0);
			endTime = currentAni.EndTime;
			break;
		case ESKILLTYPE.poison:
			_debuffEffectAni.state.SetAnimation (0, "poison_efc_end", false);
			currentAni = _debuffEffectAni.state.GetCurrent(0);
			endTime = currentAni.EndTime;
			break;
		case ESKILLTYPE.stun:
			_debuffEffectAni.state.SetAnimation (0, "stun_efc_end", false);
			currentAni = _debuffEffectAni.state.GetCurrent(0);
			endTime = currentAni.EndTime;
			break;
		}
		return endTime;
	}
	//버프종류 이펙트 시작
	public GameObject startHealEffectAni(ESKILLTYPE type, Vector3 position, int orderPos, bool flip) {
		// Takes its object from the fever-effect pool, not the damage pool. The object is returned
		// to the caller and is not handed back to resourceLoadMgr here.
		if(type == ESKILLTYPE.none) {
			return null;
		} 

		GameObject newDamageEffectItem = resourceLoadMgr.instance.getFever_efcItem(); 
		if(newDamageEffectItem == null) {
			return null;
		}
		newDamageEffectItem.transform.parent = GameObject.Find("game Root").transform;
		// In the saint dungeon, scale depends on the owning character's type: 50 for player,
		// fellow and player portal, and 150 for boss, enemy and enemy portal. Any other type keeps
		// the pooled object's scale. Outside that dungeon the scale is 50.
		if(dungeonManager.instance._isSaintDungeon) {
			switch(_characterCtrl._cType) {
			case characterCtrl.ECHARACTERTYPE.player:
			case characterCtrl.ECHARACTERTYPE.fellow:
			case characterCtrl.ECHARACTERTYPE.playerPotal:
				newDamageEffectItem.transform.localScale = new Vector3(50, 50, 50);
				break;
			case characterCtrl.ECHARACTERTYPE.boss:
			case characterCtrl.ECHARACTERTYPE.enemy:
			case characterCtrl.ECHARACTERTYPE.enemyPotal:
				newDamageEffectItem.transform.localScale = new Vector3(150, 150, 150);
				break;
			}
		} else {
			newDamageEffectItem.transform.localScale = new Vector3(50, 50, 50);
		}
		newDamageEffectItem.transform.position = position;
		_healEffectAni = newDamageEffectItem.GetComponent<SkeletonAnimation>();
		_healEffectAni.skeleton.FlipX = flip;
		_healEffectAni.timeScale = gameMgr.instance.gameSpeed;
		effectAniOderSort(_healEffectAni, orderPos, 2);

		TrackEntry currentAni;
		float endTime = 0.0f;

		_healEffectAni.state.SetAnimation (0, "heal_efc0", false);
		currentAni = _healEffectAni.state.GetCurrent(0);
		endTime = currentAni.EndTime;
		return newDamageEffectItem;
	}
	/// <summary>
	/// Starts a debuff aura: a one-shot start clip followed by a looping idle clip on the same
	/// track. It keeps the SkeletonAnimation in _debuffEffectAni for endDebuffEffectAni and returns
	/// the object rather than handing it back.
	/// </summary>
	public GameObject startDebuffEffectAni(ESKILLTYPE type, Vector3 position, int orderPos, bool flip) {
		if(type == ESKILLTYPE.none) {
			return null;
		} 

		GameObject newdamageEffectItem = resourceLoadMgr.instance.getDamageEffectItem(); 
		if(newdamageEffectItem == null) {
			return null;
		}
		newdamageEffectItem.transform.parent = GameObject.Find("game Root").transform;
		// Same type-based scaling as the heal effect, but outside the saint dungeon the default is
		// 110.
		if(dungeonManager.instance._isSaintDungeon) {
			switch(_characterCtrl._cType) {
			case characterCtrl.ECHARACTERTYPE.player:
			case characterCtrl.ECHARACTERTYPE.fellow:
			case characterCtrl.ECHARACTERTYPE.playerPotal:
				newdamageEffectItem.transform.localScale = new Vector3(50, 50, 50);
				break;
			case characterCtrl.ECHARACTERTYPE.boss:
			case characterCtrl.ECHARACTERTYPE.enemy:
			case characterCtrl.ECHARACTERTYPE.enemyPotal:
				newdamageEffectItem.transform.localScale = new Vector3(150, 150, 150);
				break;
			}
		} else {
			newdamageEffectItem.transform.localScale = new Vector3(110, 110, 110);
		}
		newdamageEffectItem.transform.position = position;
		_debuffEffectAni = newdamageEffectItem.GetComponent<SkeletonAnimation>();
		_debuffEffectAni.skeleton.FlipX = flip;
		_debuffEffectAni.timeScale = gameMgr.instance.gameSpeed;
		effectAniOderSort(_debuffEffectAni, orderPos, 2);

		TrackEntry currentAni;
		float endTime = 0.0f;

		switch(type) {
		case ESKILLTYPE.fire:
			_debuffEffectAni.state.SetAnimation (0, "fire_efc_start", false);
			// AddAnimation with delay 0 queues the idle to begin when the start clip finishes, so
			// the aura keeps looping until another clip is set on it.
			_debuffEffectAni.state.AddAnimation(0, "fire_efc_idle", true, 0);
			currentAni = _debuffEffectAni.state.GetCurrent(0);
			endTime = currentAni.EndTime;
			break;
		case ESKILLTYPE.ice:
			_debuffEffectAni.state.SetAnimation (0, "frozen_efc_start", false);
			_debuffEffectAni.state.AddAnimation(0, "frozen_efc_idle", true, 0);
			// Ice replaces whichever scale was chosen above with 80, the saint-dungeon ones
			// included.
			newdamageEffectItem.transform.localScale = new Vector3(80, 80, 80);
			currentAni = _debuffEffectAni.state.GetCurrent(0);
			endTime = currentAni.EndTime;
			break;
		case ESKILLTYPE.poison:
			_debuffEffectAni.state.SetAnimation (0, "poison_efc_start", false);
			_debuffEffectAni.state.AddAnimation(0, "poison_efc_idle", true, 0);
			currentAni = _debuffEffectAni.state.GetCurrent(0);
			endTime = currentAni.EndTime;
			break;
		case ESKILLTYPE.stun:
			_debuffEffectAni.state.SetAnimation (0, "stun_efc_start", false);
			_debuffEffectAni.state.AddAnimation(0, "stun_efc_idle", true, 0);
			currentAni = _debuffEffectAni.state.GetCurrent(0);
			endTime = currentAni.EndTime;
			break;
		}
		return newdamageEffectItem;
	}

	//성인버프 이펙트 시작
	public GameObject startBuffEffectAni(gameMgr.ESAINTBUFF type, Vector3 position, int orderPos) {
		// Loops a buff clip chosen by saint buff type at scale 40. Offset 4 places it behind a
		// player on the same pos: pos 2 gives 11 against the player's 12. Types other than the
		// three listed get the object but no clip.
		if(type == gameMgr.ESAINTBUFF.none) {
			return null;
		} 

		GameObject newDamageEffectItem = resourceLoadMgr.instance.getFever_efcItem(); 
		if(newDamageEffectItem == null) {
			return null;
		}
		newDamageEffectItem.transform.parent = GameObject.Find("game Root").transform;
		newDamageEffectItem.transform.localScale = new Vector3(40, 40, 40);
		newDamageEffectItem.transform.position = position;
		_buffEffectAni = newDamageEffectItem.GetComponent<SkeletonAnimation>();
		_buffEffectAni.timeScale = gameMgr.instance.gameSpeed;
		effectAniOderSort(_buffEffectAni, orderPos, 4);

		switch(type) {
		case gameMgr.ESAINTBUFF.animal:
			_buffEffectAni.state.SetAnimation (0, "genius_buff_atc", true);
			break;
		case gameMgr.ESAINTBUFF.religiousBody:
			_buffEffectAni.state.SetAnimation (0, "genius_buff_speed", true);
			break;
		case gameMgr.ESAINTBUFF.indie:
			_buffEffectAni.state.SetAnimation (0, "genius_buff_skill", true);
			break;
		}
		return newDamageEffectItem;
	}

	//회복 에니
	public void healTextAni(numUnitAlphabet heal, Vector3 position) {
		// Does nothing while gameMgr has damage effects turned off.
		if(!gameMgr.instance.isDamageEffectOn) {
			return;
		}

		GameObject newDamageEffectItem = null; 

		newDamageEffectItem = resourceLoadMgr.instance.getDamageTextItem();

		// The item is handed back with 0.5 right after it is taken, and the label on that same
		// object is filled in afterwards.
		resourceLoadMgr.instance.setDamageTextItem(newDamageEffectItem, 0.5f);

		if(newDamageEffectItem == null)
			return;

		newDamageEffectItem.transform.parent = GameObject.Find("game Root").transform;
		newDamageEffectItem.transform.localScale = new Vector3(1, 1, 1);
		newDamageEffectItem.transform.position = position;

		UILabel dText = newDamageEffectItem.GetComponentInChildren<UILabel>();
		dText.text = heal.getAlphabetStr();
		// Pale green at size 30 marks healing.
		dText.color = new Color(0.72f, 1.0f, 0.72f);
		dText.fontSize = 30;
	}
	//대미지 텍스트 에니
	public void damageTextAni(ESKILLTYPE type, numUnitAlphabet damage, Vector3 position) {
		if(!gameMgr.instance.isDamageEffectOn) {
			return;
		}

		GameObject newDamageEffectItem = null; 

		// Plain hits, debuff ticks, fire damage and evasion use the normal text pool; critical,
		// deadly and criDeadly use the critical pool. Player special-skill types match no case, so
		// nothing is shown for them.
		switch(type) {
		case ESKILLTYPE.none: case ESKILLTYPE.fire: case ESKILLTYPE.ice: case ESKILLTYPE.poison: case ESKILLTYPE.stun: case ESKILLTYPE.damage:
		case ESKILLTYPE.evasion: case ESKILLTYPE.fireDamage:
			newDamageEffectItem = resourceLoadMgr.instance.getDamageTextItem();
			resourceLoadMgr.instance.setDamageTextItem(newDamageEffectItem, 0.5f);
			break;
		case ESKILLTYPE.critical: case ESKILLTYPE.deadly: case ESKILLTYPE.criDeadly:
			newDamageEffectItem = resourceLoadMgr.instance.getCriticalDamageTextItem();
			resourceLoadMgr.instance.setCriticalDamageTextItem(newDamageEffectItem, 0.5f);
			break;
		}

		if(newDamageEffectItem == null)
			return;

		newDamageEffectItem.transform.parent = GameObject.Find("game Root").transform;
		newDamageEffectItem.transform.localScale = new Vector3(1, 1, 1);
		newDamageEffectItem.transform.position = position;

		UILabel dText = newDamageEffectItem.GetComponentInChildren<UILabel>();
		dText.text = damage.getAlphabetStr();
		// Colour and size rank the hit: 30 for debuffs and fire damage, 35 for plain damage, 55
		// for critical, 60 for deadly and 70 for criDeadly. Evasion swaps the number for the
		// localised evasion string at size 40. A type of none keeps the label's pooled colour and
		// size.
		switch(type) {
		case ESKILLTYPE.fire:
			dText.color = new Color(1.0f, 0.61f, 0.2f);
			dText.fontSize = 30;
			break;
		case ESKILLTYPE.ice:
			dText.color = new Color(0.4f, 0.83f, 1.0f);
			dText.fontSize = 30;
			break;
		case ESKILLTYPE.poison:
			dText.color = new Color(0.26f, 1.0f, 0.26f);
			dText.fontSize = 30;
			break;
		case ESKILLTYPE.stun:
			dText.color = new Color(1.0f, 0.93f, 0.023f);
			dText.fontSize = 30;
			break;
		case ESKILLTYPE.damage:
			dText.color = new Color(1.0f, 0.89f, 0.56f);
			dText.fontSize = 35;
			break;
		case ESKILLTYPE.critical:
			dText.color = new Color(1.0f, 0.3f, 0.3f);
			dText.fontSize = 55;
			break;
		case ESKILLTYPE.deadly:
			dText.color = new Color(0.36f, 0.74f, 1.0f);
			dText.fontSize = 60;
			break;
		case ESKILLTYPE.criDeadly:
			dText.color = new Color(1.0f, 0.42f, 0.89f);
			dText.fontSize = 70;
			break;
		case ESKILLTYPE.evasion:
			dText.color = new Color(1.0f, 1.0f, 1.0f);
			dText.text = stringMgr.instance.getJsonToStringData("evasion");
			dText.fontSize = 40;
			break;
		case ESKILLTYPE.fireDamage:
			dText.color = new Color(1.0f, 0.31f, 0.31f);
			dText.fontSize = 30;
			break;
		}
	}

	#region 에니호출
	public float getAttackAniEndTime() {
		return attackEndTime;
	}

	/// <summary>
	/// Plays start_ani once on the character with the back sound and returns its end time.
	/// </summary>
	public float setFormerAni() {
		TrackEntry currentAni = _skeletonAni.state.SetAnimation (0, "start_ani", false);
		float aniEndTime = currentAni.endTime;

		soundMgr.instance.PlaySound("back", globalGameData.soundVolume);
		return aniEndTime;
	}

	//캐릭터 스킬 에니
	public void setCharacterSpecialSkillAni() {
		// Loops skill_01 with nothing queued after it, so it runs until another setter replaces
		// it.
		_skeletonAni.state.SetAnimation (0, "skill_01", true);
		_aniState = EANISTATE.skill;
	}

	/// <summary>
	/// Plays the same summon or release clip on a pooled effect and on the character, then queues a
	/// looping walk on the character. Returns the effect clip's end time, or 0 when the pool gives
	/// nothing, in which case the character's clip is left unchanged.
	/// </summary>
	public float setSummonAni(bool summon, Vector3 position) {
		string summonStr = string.Empty;
		if(summon) {
			summonStr = "summon";
		} else {
			summonStr = "release";
		}

		GameObject newDamageEffectItem = resourceLoadMgr.instance.getDamageEffectItem(); 
		if(newDamageEffectItem) {
			newDamageEffectItem.transform.parent = GameObject.Find("game Root").transform;
			newDamageEffectItem.transform.localScale = new Vector3(50, 50, 50);
			newDamageEffectItem.transform.position = position;
			SkeletonAnimation skeletonAni = newDamageEffectItem.GetComponent<SkeletonAnimation>();
			skeletonAni.timeScale = gameMgr.instance.gameSpeed;
			skeletonAni.state.SetAnimation (0, summonStr, false);
			TrackEntry currentAniEffect = skeletonAni.state.GetCurrent(0);
			resourceLoadMgr.instance.setDamageEffectItem(newDamageEffectItem, currentAniEffect.endTime);

			TrackEntry currentAni = _skeletonAni.state.SetAnimation (0, summonStr, false);
			float aniEndTime = currentAni.endTime;
			_skeletonAni.state.AddAnimation (0, "walk", true, 0);

			// The coroutine waits on the character clip's end time, not on the effect's.
			StartCoroutine(charSummonEnd(aniEndTime));
			return currentAniEffect.endTime;
		}
		return 0.0f;

	}

	IEnumerator charSummonEnd(float endTime) {
		// Divides animation time by gameSpeed, so a clip ending at 2 at speed 2 waits 1 second
		// before characterCtrl's _isSummon is cleared.
		yield return new WaitForSeconds (endTime / gameMgr.instance.gameSpeed);

		_characterCtrl._isSummon = false;
	}

	/// <summary>
	/// A boss gets a looping bosspoint clip at its damage text transform with scale 1.8. Other
	/// characters get reinforce_efc30 only from _upgradeValue 30 up. Offset 1 places the effect at
	/// pos*5+4 (14 at pos 2), above both the character and hit effects.
	/// </summary>
	public void setUpgradeEfc(int order) {
		if(_upgradeEfcAni  != null) {
			if(_characterCtrl._cType == characterCtrl.ECHARACTERTYPE.boss) {
				if(_upgradeEfcAni.state != null) {
					//보스
					_upgradeEfcAni.state.SetAnimation (0, "bosspoint", true);
					_upgradeEfcAni.transform.position = _characterCtrl._damageTextTransform.position;
					_upgradeEfcAni.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
				}
			} else {

				if (_characterCtrl._upgradeValue >= 30) {
					_upgradeEfcAni.state.SetAnimation (0, "reinforce_efc30", true);
				}
			}
			effectAniOderSort (_upgradeEfcAni, order, 1);
		}
	}
	//걷기
	public void setWalkAni() {
		_skeletonAni.state.SetAnimation (0, "walk", true);
		_aniState = EANISTATE.walk;
		_prevAniState = "walk";
	}
	//대기 모션.
	public void setIdleAni() {
		_aniState = EANISTATE.idle;
		_skeletonAni.state.SetAnimation (0, "idle", true);
		_prevAniState = "idle";
	}
	//공격
	public void setAttackAni() {
		// Range excludes the upper bound, so every index of attackAni can be picked and none past
		// its end.
		int randomNum = UnityEngine.Random.Range (0, attackAni.Length);

		TrackEntry currentAni = _skeletonAni.state.SetAnimation (0, attackAni [randomNum], false);

		attackEndTime = currentAni.endTime;

		string _soundName = getAttackSound(this.gameObject.name, randomNum);

		soundMgr.instance.PlaySound(_soundName, globalGameData.soundVolume);

		// Idle is queued after the attack and _aniState is set to idle immediately, so the state
		// reads idle while the attack clip is still playing; attackEndTime gives its true end.
		_skeletonAni.state.AddAnimation(0, "idle", true, 0);

		_aniState = EANISTATE.idle;
		_prevAniState = "idle";
	}
	//데메지 입었을때
	public void setDamageAni() {
		// Plays damage, then returns to looping idle; any exception is swallowed.
		try{
			_skeletonAni.state.SetAnimation (0, "damage", false);

			_skeletonAni.state.AddAnimation(0, "idle", true, 0);
		}catch {

		}
	}

	//스킬
	public float setSkillAni() {
		// Plays skill_01 once, then a looping walk, with the object's skill sound. Returns the
		// clip end time, or 0 on any exception.
		try{
			TrackEntry currentAni = _skeletonAni.state.SetAnimation (0, "skill_01", false);
			_skeletonAni.state.AddAnimation(0, "walk", true, 0);

			_prevAniState = "skill_01";

			string _soundName = getSkillSound(this.gameObject.name);

			soundMgr.instance.PlaySound(_soundName, globalGameData.soundVolume);

			return currentAni.endTime;
		}catch {
			return 0;
		}
	}

	public float setPlayerPotalSkillAni(int type) {
		try{
			string aniName = string.Empty;
			// Values 1, 2 and 3 choose skill_start, skill_idle and skill_end, each played once
			// with nothing queued. Any other value leaves the name empty, and 0 comes back if
			// setting it throws.
			switch(type) {
			case 1:
				aniName = "skill_start";
				break;
			case 2:
				aniName = "skill_idle";
				break;
			case 3:
				aniName = "skill_end";
				break;
			}

			TrackEntry currentAni = _skeletonAni.state.SetAnimation (0, aniName, false);

			_prevAniState = aniName;

			return currentAni.endTime;
		}catch {
			return 0;
		}
	}

	//스킬
	public float setSkillAni2() {
		try{
			// Same as setSkillAni, but plays skill_02 and falls back to idle rather than walk.
			TrackEntry currentAni = _skeletonAni.state.SetAnimation (0, "skill_02", false);
			_skeletonAni.state.AddAnimation(0, "idle", true, 0);

			_prevAniState = "skill_02";

			string _soundName = getSkillSound(this.gameObject.name);

			soundMgr.instance.PlaySound(_soundName, globalGameData.soundVolume);

			return currentAni.endTime;
		}catch {
			return 0;
		}
	}

	#region 신들린타임
	public void setTimeStopAni() {
		try{
			// Loops timestop until another setter replaces it.
			_aniState = EANISTATE.timestop;
			_skeletonAni.state.SetAnimation (0, "timestop", true);
		}catch {
		}
	}
	#endregion

	//전생 스킬 에니
	public float setformerLifeAni() {
		//전생 스킬 에니 재생.
		try{
			// The effect goes to the centre of UI Root at scale 130 while the character plays the
			// clip of the same name; the returned time is the effect's. If the pool gives null,
			// the first access throws and 0 is returned.
			GameObject damageEffectForm = resourceLoadMgr.instance.getDamageEffectItem(); 
			damageEffectForm.transform.parent = GameObject.Find("/root/UI Root").transform;
			damageEffectForm.transform.localScale = new Vector3(130, 130, 130);
			damageEffectForm.transform.localPosition = new Vector3(0, 0, 0);
			SkeletonAnimation skeletonAniDamageForm
			= damageEffectForm.GetComponent<SkeletonAnimation>();
			skeletonAniDamageForm.timeScale = gameMgr.instance.gameSpeed;
			skeletonAniDamageForm.state.SetAnimation (0, "Past life", false);

			TrackEntry currentAni = _skeletonAni.state.SetAnimation (0, "Past life", false);
			TrackEntry currentAniDamageForm = skeletonAniDamageForm.state.GetCurrent (0);
			resourceLoadMgr.instance.setDamageEffectItem(damageEffectForm, currentAniDamageForm.endTime);

			return currentAniDamageForm.EndTime;
		}catch {
			return 0;
		}
	}

	public void setGargoyleSkill(bool player) {
	}

	public float setDieAni() {
		try{
			// Plays dead once with nothing queued after it, so the final pose stays until another
			// clip is set.
			TrackEntry currentAni = _skeletonAni.state.SetAnimation (0, "dead", false);
			return currentAni.EndTime;
		}catch {
			return 0;
		}
	}
	#endregion

	#region 헬퍼모드
	/// <summary>
	/// Plays summon once, then after its end time divided by gameSpeed starts the random freeView
	/// loop.
	/// </summary>
	public void setFreeViewSummonAni() {
		TrackEntry currentAni = _skeletonAni.state.SetAnimation (0, "summon", false);
		float aniEndTime = currentAni.endTime;
		StartCoroutine(freeViewSummonAniEnd(aniEndTime));
	}

	IEnumerator freeViewSummonAniEnd(float endTime) {
		yield return new WaitForSeconds (endTime / gameMgr.instance.gameSpeed);

		startFreeView();
	}

	public void startFreeView() {
		StartCoroutine(freeView());
	}

	IEnumerator freeView() {
		int randomNum = 0;
		// The loop has no exit of its own and ends only when Unity stops the coroutine, as when
		// the object is destroyed or deactivated. Each pass picks 0 to 3 and holds for a fixed
		// wait not divided by gameSpeed: idle 3 s, attack 1 s, skill 3 s, walk 2 s.
		while(true) {
			//대기, 공격, 스킬, 걷기 에니 중 임의로 실행.
			randomNum = UnityEngine.Random.Range(0, 4);

			if(randomNum == 0) {
				setIdleAni();
				yield return new WaitForSeconds (3);
			}
			else if(randomNum == 1) {
				setAttackAni();
				yield return new WaitForSeconds (1);
			}
			else if(randomNum == 2) {
				setSkillAni();
				yield return new WaitForSeconds (3);
			}
			else if(randomNum == 3) {
				setWalkAni();
				yield return new WaitForSeconds (2);
			}
		}
	}
	#endregion

	#region 애니 순서
	public void oderSort(int pos, bool playerType) {
		// Offset is 3 for the player side and 4 otherwise, and pos 0 to 5 maps to 5*(pos+1) -
		// offset. For example, pos 3 gives 17 for a player and 16 for others. Any other pos is
		// used as the order itself.
		int offset = (playerType) ? 3 : 4;
	
		Renderer currentRenderer = _skeletonAni.GetComponent<Renderer>();

		switch(pos) {
		case 0:
			currentRenderer.sortingOrder = 5 - offset;
			break;
		case 1:
			currentRenderer.sortingOrder = 10 - offset;
			break;
		case 2:
			currentRenderer.sortingOrder = 15 - offset;
			break;
		case 3:
			currentRenderer.sortingOrder = 20 - offset;
			break;
		case 4:
			currentRenderer.sortingOrder = 25 - offset;
			break;
		case 5:
			currentRenderer.sortingOrder = 30 - offset;
			break;
		default:
			currentRenderer.sortingOrder = pos;
			break;
		}
	}

	/// <summary>
	/// Uses the same mapping as oderSort with the offset passed in, so effects sort relative to a
	/// character on the same pos; pos outside 0 to 5 becomes the raw order.
	/// </summary>
	void effectAniOderSort(SkeletonAnimation skeletonAni, int pos, int offset = 2) {
		//effect 처리.
		Renderer currentRenderer = skeletonAni.GetComponent<Renderer>();
		switch(pos) {
		case 0:
			currentRenderer.sortingOrder = 5 - offset;
			break;
		case 1:
			currentRenderer.sortingOrder = 10 - offset;
			break;
		case 2:
			currentRenderer.sortingOrder = 15 - offset;
			break;
		case 3:
			currentRenderer.sortingOrder = 20 - offset;
			break;
		case 4:
			currentRenderer.sortingOrder = 25 - offset;
			break;
		case 5:
			currentRenderer.sortingOrder = 30 - offset;
			break;
		default:
			currentRenderer.sortingOrder = pos;
			break;
		}
	}
	#endregion

	#region 오브젝트 이름 별로 스킬,공격 사운드
	/// <summary>
	/// Maps the GameObject name to a hit sound. The player uses attackIndex 0 to 2; a higher index
	/// or an unlisted name yields an empty string. Several later bosses and enemies reuse earlier
	/// sounds, for example boss15 uses boss0_hit.
	/// </summary>
	string getAttackSound (string objName, int attackIndex) {
		string _returnStr = string.Empty;

		switch (objName) {
		case "player":
			if(attackIndex == 0) {
				_returnStr = "heroDamage1";
			}
			if(attackIndex == 1) {
				_returnStr = "heroDamage2";
			}
			if(attackIndex == 2) {
				_returnStr = "heroDamage3";
			}
			break;
		case "boss0":
			_returnStr = "boss0_hit";
			break;
		case "boss1":
			_returnStr = "boss1_hit";
			break;
		case "boss2":
			_returnStr = "boss2_hit";
			break;
		case "boss3":
			_returnStr = "boss3_hit";
			break;
		case "boss4":
			_returnStr = "boss4_hit";
			break;
		case "boss5":
			_returnStr = "boss5_hit";
			break;
		case "boss6":
			_returnStr = "boss6_hit";
			break;
		case "boss7":
			_returnStr = "boss7_hit";
			break;
		case "boss8":
			_returnStr = "boss8_hit";
			break;
		case "boss9":
			_returnStr = "boss9_hit";
			break;
		case "boss10":
			_returnStr = "boss10_hit";
			break;
		case "boss11":
			_returnStr = "boss11_hit";
			break;
		case "boss12":
			_returnStr = "boss12_hit";
			break;
		case "boss13":
			_returnStr = "boss13_hit";
			break;
		case "boss14":
			_returnStr = "boss14_hit";
			break;
		case "boss15":
			_returnStr = "boss0_hit";
			break;
		case "boss16":
			_returnStr = "boss1_hit";
			break;
		case "boss17":
			_returnStr = "boss2_hit";
			break;
		case "boss18":
			_returnStr = "boss3_hit";
			break;
		case "boss19":
			_returnStr = "boss4_hit";
			break;
		case "boss20":
			_returnStr = "boss5_hit";
			break;
		case "boss21":
			_returnStr = "boss6_hit";
			break;
		case "boss22":
			_returnStr = "boss7_hit";
			break;
		case "boss23":
			_returnStr = "boss23_hit";
			break;
		case "boss24":
			_returnStr = "boss9_hit";
			break;
		case "boss25":
			_returnStr = "boss10_hit";
			break;
		case "boss26":
			_returnStr = "boss11_hit";
			break;
		case "boss27":
			_returnStr = "boss12_hit";
			break;
		case "boss28":
			_returnStr = "boss28_hit";
			break;
		case "boss29":
			_returnStr = "boss29_hit";
			break;
		case "boss30":
			_returnStr = "boss7_hit";
			break;
		case "boss31":
			_returnStr = "boss29_hit";
			break;
		case "boss32":
			_returnStr = "boss32_hit";
			break;
		case "boss33":
			_returnStr = "boss13_skill";
			break;
		case "boss34":
			_returnStr = "heroDamage1";
			break;
		case "boss35":
			_returnStr = "heroDamage2";
			break;
		case "boss36":
			_returnStr = "boss36_hit";
			break;
		case "boss37":
			_returnStr = "boss9_hit";
			break;
		case "boss38":
			_returnStr = "boss4_skill";
			break;
		case "boss39":
			_returnStr = "boss28_hit";
			break;
		case "boss1000":
			_returnStr = "boss1000_hit";
			break;
		case "boss1001":
			_returnStr = "boss1001_hit";
			break;
		case "boss1002":
			_returnStr = "boss7_hit";
			break;
		case "boss1003":
			_returnStr = "boss1003_hit";
			break;
		case "enemy0":
			_returnStr = "enemy0_hit";
			break;
		case "enemy1":
			_returnStr = "enemy1_hit";
			break;
		case "enemy2":
			_returnStr = "enemy2_hit";
			break;
		case "enemy3":
			_returnStr = "enemy3_hit";
			break;
		case "enemy4":
			_returnStr = "enemy4_hit";
			break;
		case "enemy5":
			_returnStr = "enemy5_hit";
			break;
		case "enemy6":
			_returnStr = "enemy6_hit";
			break;
		case "enemy7":
			_returnStr = "boss30_hit";
			break;
		case "enemy8":
			_returnStr = "enemy6_hit";
			break;
		case "enemy9":
			_returnStr = "heroDamage2";
			break;
		case "enemy10":
			_returnStr = "heroDamage1";
			break;
		case "enemy11":
			_returnStr = "enemy3_hit";
			break;
		case "enemy12":
			_returnStr = "enemy0_hit";
			break;
		}

		return _returnStr;
	}

	/// <summary>
	/// Maps the GameObject name to a skill sound in the same way; an unlisted name without gargoyle
	/// yields an empty string.
	/// </summary>
	string getSkillSound (string objName) {
		string _returnStr = string.Empty;
		switch (objName) {
		case "boss0":
			_returnStr = "boss0_skill";
			break;
		case "boss1":
			_returnStr = "boss1_skill";
			break;
		case "boss2":
			_returnStr = "boss2_skill";
			break;
		case "boss3":
			_returnStr = "boss3_skill";
			break;
		case "boss4":
			_returnStr = "boss4_skill";
			break;
		case "boss5":
			_returnStr = "boss5_skill";
			break;
		case "boss6":
			_returnStr = "boss6_skill";
			break;
		case "boss7":
			_returnStr = "boss7_skill";
			break;
		case "boss8":
			_returnStr = "boss8_skill";
			break;
		case "boss9":
			_returnStr = "boss9_skill";
			break;
		case "boss10":
			_returnStr = "boss10_skill";
			break;
		case "boss11":
			_returnStr = "boss11_skill";
			break;
		case "boss12":
			_returnStr = "boss12_skill";
			break;
		case "boss13":
			_returnStr = "boss13_skill";
			break;
		case "boss14":
			_returnStr = "boss14_skill";
			break;
		case "boss15":
			_returnStr = "boss0_skill";
			break;
		case "boss16":
			_returnStr = "boss1_skill";
			break;
		case "boss17":
			_returnStr = "boss2_skill";
			break;
		case "boss18":
			_returnStr = "boss3_skill";
			break;
		case "boss19":
			_returnStr = "boss4_skill";
			break;
		case "boss20":
			_returnStr = "boss5_skill";
			break;
		case "boss21":
			_returnStr = "boss6_skill";
			break;
		case "boss22":
			_returnStr = "boss7_skill";
			break;
		case "boss23":
			_returnStr = "boss23_skill";
			break;
		case "boss24":
			_returnStr = "boss9_skill";
			break;
		case "boss25":
			_returnStr = "boss10_skill";
			break;
		case "boss26":
			_returnStr = "boss11_skill";
			break;
		case "boss27":
			_returnStr = "boss12_skill";
			break;
		case "boss28":
			_returnStr = "boss28_skill";
			break;
		case "boss29":
			_returnStr = "boss29_skill";
			break;
		case "boss30":
			_returnStr = "boss4_skill";
			break;
		case "boss31":
			_returnStr = "boss29_skill";
			break;
		case "boss32":
			_returnStr = "boss32_skill";
			break;
		case "boss33":
			_returnStr = "boss23_skill";
			break;
		case "boss34":
			_returnStr = "heroDamage3";
			break;
		case "boss35":
			_returnStr = "boss35_skill";
			break;
		case "boss36":
			_returnStr = "boss2_skill";
			break;
		case "boss37":
			_returnStr = "boss12_skill";
			break;
		case "boss38":
			_returnStr = "boss9_skill";
			break;
		case "boss39":
			_returnStr = "heroDamage3";
			break;
		case "boss1000":
			_returnStr = "boss1000_skill";
			break;
		case "boss1001":
			_returnStr = "boss1001_skill";
			break;
		case "boss1002":
			_returnStr = "boss1002_skill";
			break;
		case "boss1003":
			_returnStr = "back";
			break;
		}

		// Checked after the switch, so any name containing gargoyle gets laser even if it also
		// matched a case above.
		if(objName.Contains("gargoyle")) {
			_returnStr = "laser";
		}

		return _returnStr;
	}
	#endregion
}
