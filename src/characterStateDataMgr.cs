/*
 * Computes combat stats for the player, fellows, enemies, bosses and portal units. It combines
 * cached JSON tables with the user's saved levels read through CDTables, and with relic bonuses
 * from relicManager and mode flags from gameMgr and dungeonManager. Awake caches the static stat
 * tables, and Start and updateFellowStat reset the public bonus fields. updateFellowStat then adds
 * up owned-fellow effects into those fields, which the player and fellow formulas read later.
 * getCharacterBaseState builds a unit's base stats in the shared baseState field. For fellows it
 * goes through getFellowData, which either scales normal fellows by level, grade and equipment or
 * uses saint-dungeon stat rates.
 */
using UnityEngine;
using DMSimpleJSON;

public class characterStateDataMgr : MonoBehaviour {
	
	/// <summary>
	/// Set to the last instance that ran Awake. Other code, and getPlayerTotalCritical, reach this
	/// manager through it.
	/// </summary>
	public static characterStateDataMgr instance = null;
	
	public globalGameData.characterState state;
	/// <summary>
	/// Scratch result of getCharacterBaseState. Each call overwrites it, and getSkillDamage reads
	/// its damage value during that same call.
	/// </summary>
	public globalGameData.characterState baseState;
	/// <summary>
	/// The bonus fields that start at 0 are additive: rates in raw points, damage and HP as
	/// fractions. Those that start at 1f are multipliers. ininVal and updateFellowStat reset all of
	/// them to these values before anything is added.
	/// </summary>
	public float characterCriticalRatePlusPer = 0;
	public float characterCriticalDamagePlusPer = 0;
	public float characterDamagePlusPer = 0;
	public float characterHpPlusPer = 0;
	public float stageClearGoldUpAdd = 1f;
	public float fellowHpPlusPer = 1f;
	public float fellowDamagePlusPer = 1f;
	public float fellowAttackSpeedPlusPer = 1f;
	public float fellowCriticalRatePlusPer = 0;
	public float fellowCriticalDamagePlusPer = 0;
	
	/// <summary>
	/// Table nodes cached once in Awake. jsFellowState is also indexed by prefab name for attack
	/// delays and per-fellow growth values.
	/// </summary>
	DMSimpleJSON.JSONNode jsPlayerState;
	DMSimpleJSON.JSONNode jsBossState;
	DMSimpleJSON.JSONNode jsEnemyState;
	DMSimpleJSON.JSONNode jsFellowState;
	
	DMSimpleJSON.JSONNode jsFellowStateHaveEffect;
	DMSimpleJSON.JSONNode jsFellowStatePropertyEffect;
	DMSimpleJSON.JSONNode jsFellowStateFellowBufEffect;
	
	DMSimpleJSON.JSONNode jsPotalState;
	
	void Awake () 
	{
		// Every CDTables lookup below needs CDTables.instance to be set before this Awake runs, or
		// these calls throw.
		instance = this;
		string tableURL = "playData/playerState";
		jsPlayerState = CDTables.instance.GetData(tableURL);
		
		tableURL = "baseStateEnemyList/arrayBoss";
		jsBossState = CDTables.instance.GetData(tableURL);
		
		tableURL = "baseStateEnemyList/arrayEnemy";
		jsEnemyState = CDTables.instance.GetData(tableURL);
		
		
		tableURL = "baseStateEnemyList/arrayPotal";
		jsPotalState = CDTables.instance.GetData(tableURL);
		
		
		tableURL = "baseStateFellowList/arrayFellow";
		jsFellowState = CDTables.instance.GetData(tableURL);
		
		tableURL = "baseStateFellowList/haveEffect";
		jsFellowStateHaveEffect = CDTables.instance.GetData(tableURL);
		
		tableURL = "baseStateFellowList/propertyEffect";
		jsFellowStatePropertyEffect = CDTables.instance.GetData(tableURL);
		
		tableURL = "baseStateFellowList/fellowBufEffect";
		jsFellowStateFellowBufEffect = CDTables.instance.GetData(tableURL);
	}
	
	// Use this for initialization
	void Start () 
	{
		// Clears the bonus fields before any fellow effects are added to them.
		ininVal ();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	/// <summary>
	/// Resets the same fields to the same values as the start of updateFellowStat, so the two must
	/// be kept in step.
	/// </summary>
	void ininVal()
	{
		
		stageClearGoldUpAdd = 1f;
		characterCriticalRatePlusPer = 0;
		characterCriticalDamagePlusPer = 0;
		characterDamagePlusPer = 0;
		characterHpPlusPer = 0;
		fellowHpPlusPer = 1f;
		fellowDamagePlusPer = 1f;
		fellowCriticalRatePlusPer = 0;
		fellowCriticalDamagePlusPer = 0;
		fellowAttackSpeedPlusPer = 1f;
	}
	
	/// <summary>
	/// The result is (STR stat value × relic STR factor + weapon value × weapon bonus) ×
	/// damagePerValue. damagePerValue starts from stage relics outside dungeons, or from 1 inside
	/// them, and collects mode-specific relic bonuses on top.
	/// </summary>
	public numUnitAlphabet getPlayerTotalDamageState()
	{
		string tableURL = "/DB/tables/user/player/weaponLv";
		
		// Substring(4) drops the leading "/DB/", so the key passed is
		// "tables/user/player/weaponLv". The same pattern is used for every lookup in this file.
		DMSimpleJSON.JSONNode jsWeaponLv = CDTables.instance.GetData(tableURL.Substring(4));
		// Saved levels are 1-based and the info arrays are 0-based. Inside a dungeon the first
		// weapon entry is always used, whatever the saved level.
		int weaponLv = jsWeaponLv.AsInt - 1;
		if(gameMgr.instance.isDungeon)
		{
			weaponLv = 0;
		}
		
		tableURL = "/DB/equip/weaponInfo";
		
		DMSimpleJSON.JSONNode jsWeaponInfo = CDTables.instance.GetData(tableURL.Substring(4));
		DMSimpleJSON.JSONArray aryWeaponInfo = jsWeaponInfo.AsArray;
		string wStr = aryWeaponInfo[weaponLv]["value"].Value;
		
		
		tableURL = "/DB/tables/user/stateInfo";
		
		DMSimpleJSON.JSONNode jsStateLv = CDTables.instance.GetData(tableURL.Substring(4));
		int strLv = jsStateLv["stateStr"].AsInt;
		
		string strValue = "0";
		
		// A stat level of 0 means no points spent. The value stays "0", so the STR term adds
		// nothing.
		if(strLv > 0)
		{
			tableURL = "/DB/stateInfo/stateStr";
			
			DMSimpleJSON.JSONNode jsStateInfo = CDTables.instance.GetData(tableURL.Substring(4));
			DMSimpleJSON.JSONArray aryStateInfo = jsStateInfo.AsArray;
			
			strValue = aryStateInfo[strLv-1]["value"].Value;
		}
		
		
		float damagePerValue = 1;
		if(gameMgr.instance.isDungeon == false)
		{
			// Stage thresholds add up. At currentMission 3 the factor is Plus1 + Plus10 + Plus20 +
			// Plus30. The first check assigns rather than adds, replacing the starting 1, and a
			// negative mission leaves it at 1.
			if(gameMgr.instance.currentMission >= 0 )
			{
				damagePerValue = relicManager.instance.characterStageDamagePlus1Per;
			}
			if(gameMgr.instance.currentMission >= 1)
			{
				damagePerValue += relicManager.instance.characterStageDamagePlus10Per;
			}
			if(gameMgr.instance.currentMission >= 2)
			{
				damagePerValue += relicManager.instance.characterStageDamagePlus20Per;
			}
			if(gameMgr.instance.currentMission >= 3)
			{
				damagePerValue += relicManager.instance.characterStageDamagePlus30Per;
			}
			if(gameMgr.instance.currentMission >= 7)
			{
				damagePerValue += relicManager.instance.characterStageDamagePlus70Per;
			}
		}
		
		if(gameMgr.instance.isDungeon == true )
		{
			// Package dungeons add a flat relic bonus plus one bonus per entry. With 3 entries and
			// a per-entry relic value of 0.05, the factor rises by 0.15.
			if(dungeonManager.instance._isPackageDungeon)
			{
				damagePerValue += relicManager.instance.packageDunPlayerDamagePlusPer ;
				tableURL = "/DB/tables/user/cartoonNormalDungeon/" + dungeonManager.instance._saintDungeonName;
				DMSimpleJSON.JSONNode jsMissionInfo = CDTables.instance.GetData(tableURL.Substring(4));
				
				// The starting 1 is always replaced by the hard- or normal-mode entry count read
				// from the saved dungeon record.
				int enterCount = 1;
				if(dungeonManager.instance._hardMode)
				{
					enterCount = jsMissionInfo["hardCurrentEnterCount"].AsInt;
				}
				else
				{
					enterCount = jsMissionInfo["currentEnterCount"].AsInt;
				}
				
				float increaseEnterDamageValue = enterCount * relicManager.instance.packageDunEnterAddDamagePlusPer;
				
				damagePerValue += increaseEnterDamageValue;
			}
		}
		if(gameMgr.instance.isDungeon == true )
		{
			if(dungeonManager.instance._isSaintDungeon)
			{
				damagePerValue += relicManager.instance.saintDunPlayerDamagePlusPer + relicManager.instance.saintHeroAttackUp;
			}
		}
		
		
		
		if(gameMgr.instance.isDungeon == true)
		{
			if(dungeonManager.instance._isSaintDungeon || dungeonManager.instance._isPackageDungeon)
			{
				damagePerValue += relicManager.instance.dungeonTeamDamagePlusPer;
			}
		}
		
		// The auto bonus applies outside saint-league play only.
		if(gameMgr.instance.isAutoGame && dungeonManager.instance._isSaintLeage == false)
		{
			damagePerValue += relicManager.instance.autoAttackPlusPer;
		}
		
		damagePerValue += characterDamagePlusPer;
		
		// The relic weapon terms are summed, then 1 is taken off, so the weapon contributes only
		// its bonus above a neutral 1. A sum of 1.5 makes wPower half the weapon table value.
		float weaponPlusPer = relicManager.instance.weaponAttackPlusPer + relicManager.instance.weaponUpgradePlusPer	+ relicManager.instance.eventCharacterDamagePlusPer;
		
		weaponPlusPer -= 1;
		
		numUnitAlphabet wPower = new numUnitAlphabet(wStr) * weaponPlusPer;
		
		numUnitAlphabet powerValue = ((new numUnitAlphabet(strValue) * relicManager.instance.playerStatStr) 
		                              + wPower) * damagePerValue;
		
		// When gameMgr.instance.isChe is set, the computed value is replaced by this fixed very
		// large number.
		if(gameMgr.instance.isChe)
		{
			powerValue = new numUnitAlphabet("99999999999999999999999999999999999999999999999999999999");
		}
		return powerValue;
	}
	
	
	
	/// <summary>
	/// Mirrors getPlayerTotalDamageState for HP: (CON stat value × relic CON factor + armor value ×
	/// (HP relic sum − 1)) × armorPlusPer. armorPlusPer starts at 1 and gains dungeon, team and
	/// fellow-effect bonuses.
	/// </summary>
	public numUnitAlphabet getPlayerTotalHpState()
	{
		
		string tableURL = "/DB/tables/user/player/armorLv";
		
		DMSimpleJSON.JSONNode jsArmorLv = CDTables.instance.GetData(tableURL.Substring(4));
		// 1-based saved armor level becomes an array index. Inside dungeons the first entry is
		// always used.
		int armorLv = jsArmorLv.AsInt -1;
		if(gameMgr.instance.isDungeon)
		{
			armorLv = 0;
		}
		tableURL = "/DB/equip/armorInfo";
		
		DMSimpleJSON.JSONNode jsArmorInfo = CDTables.instance.GetData(tableURL.Substring(4));
		DMSimpleJSON.JSONArray aryArmorInfo = jsArmorInfo.AsArray;
		
		string aStr = aryArmorInfo[armorLv]["value"].Value;
		
		
		tableURL = "/DB/tables/user/stateInfo";
		
		DMSimpleJSON.JSONNode jsStateLv = CDTables.instance.GetData(tableURL.Substring(4));
		int conLv = jsStateLv["stateCon"].AsInt;
		
		
		string conValue = "0";
		
		if(conLv > 0)
		{
			tableURL = "/DB/stateInfo/stateCon";
			
			DMSimpleJSON.JSONNode jsStateInfo = CDTables.instance.GetData(tableURL.Substring(4));
			DMSimpleJSON.JSONArray aryStateInfo = jsStateInfo.AsArray;
			
			conValue = aryStateInfo[conLv-1]["value"].Value;
		}
		
		float armorPlusPer = 1;
		if(gameMgr.instance.isDungeon == true )
		{
			if(dungeonManager.instance._isPackageDungeon)
			{
				armorPlusPer += relicManager.instance.packageDunPlayerHpPlusPer ;
				tableURL = "/DB/tables/user/cartoonNormalDungeon/" + dungeonManager.instance._saintDungeonName;
				DMSimpleJSON.JSONNode jsMissionInfo = CDTables.instance.GetData(tableURL.Substring(4));
				
				int enterCount = 1;
				if(dungeonManager.instance._hardMode)
				{
					enterCount = jsMissionInfo["hardCurrentEnterCount"].AsInt;
				}
				else
				{
					enterCount = jsMissionInfo["currentEnterCount"].AsInt;
				}
				
				float increaseEnterHpValue = enterCount * relicManager.instance.packageDunEnterAddHpPlusPer;
				
				armorPlusPer += increaseEnterHpValue;
			}
		}
		if(gameMgr.instance.isDungeon == true )
		{
			if(dungeonManager.instance._isSaintDungeon)
			{
				armorPlusPer += relicManager.instance.saintDunPlayerHpPlusPer ;
			}
		}
		// Team HP relics apply in every mode, unlike the dungeon-only bonuses above.
		armorPlusPer += relicManager.instance.teamHpUp + relicManager.instance.teamHpUp2;
		
		// characterHpPlusPer holds the fraction added up from owned fellows' "heroHp" effects in
		// setSGradeEffect.
		armorPlusPer += characterHpPlusPer;
		
		float hpPlusPer = relicManager.instance.characterHpPlusPer + relicManager.instance.armorUpgradePlusPer
			+ relicManager.instance.eventCharacterHpPlusPer	+ relicManager.instance.heroHpUp;
		
		// Subtracting 1 leaves only the part above a neutral 1. Relic terms that sum to 1.2 scale
		// the armor value by 0.2.
		hpPlusPer -=1;
		
		numUnitAlphabet aPower = new numUnitAlphabet(aStr) * hpPlusPer;
		
		numUnitAlphabet powerValue = (new numUnitAlphabet(conValue) * relicManager.instance.playerStatCon 
		                              + aPower) * armorPlusPer;
		
		if(gameMgr.instance.isChe)
		{
			powerValue = new numUnitAlphabet("99999999999999999999999999999999999999999999999999999999");
		}
		return powerValue;
		
	}
	
	/// <summary>
	/// Evasion is just the AGI table value for the saved AGI level, or 0 when no points are spent.
	/// No relic or fellow bonus is added here.
	/// </summary>
	public float getPlayerTotalEvasionState()
	{
		string tableURL = "/DB/tables/user/stateInfo";
		
		DMSimpleJSON.JSONNode jsStateLv = CDTables.instance.GetData(tableURL.Substring(4));
		
		int agiLv = jsStateLv["stateAgi"].AsInt;
		
		
		string agiValue = "0";
		
		if(agiLv > 0)
		{
			tableURL = "/DB/stateInfo/stateAgi";
			
			DMSimpleJSON.JSONNode jsStateInfo = CDTables.instance.GetData(tableURL.Substring(4));
			DMSimpleJSON.JSONArray aryStateInfo = jsStateInfo.AsArray;
			
			agiValue = aryStateInfo[agiLv-1]["value"].Value;
		}
		
		// Invariant culture makes "." the decimal separator, whatever the device's locale.
		float powerValue =float.Parse(agiValue, System.Globalization.CultureInfo.InvariantCulture);
		
		return powerValue;
	}
	
	public float getPlayerTotalDeadly()
	{
		float powerValue = relicManager.instance.characterDeadlyRatePlusPer;
		
		return powerValue;
	}
	
	/// <summary>
	/// Adds the relic critical rate to the raw points from owned fellows' "heroCritical" effects.
	/// Those points only reach this field after updateFellowStat has run.
	/// </summary>
	public float getPlayerTotalCritical()
	{
		float powerValue = relicManager.instance.characterCriticalRatePlusPer + instance.characterCriticalRatePlusPer;
		
		return powerValue;
	}
	
	/// <summary>
	/// The skill multiplier is ((INT value + skill value) / 100) + 1, applied to the full player
	/// damage. With INT 20 and skill 30 the damage is scaled by 1.5. The result is then scaled once
	/// more by a costume or event factor.
	/// </summary>
	public numUnitAlphabet getPlayerStateSkillDamageState(string name)
	{
		string tableURL = "/DB/tables/user/stateInfo";
		
		DMSimpleJSON.JSONNode jsStateLv = CDTables.instance.GetData(tableURL.Substring(4));
		
		int intLv = jsStateLv["stateInt"].AsInt;
		
		
		// When the level is 0, intValue and skillValue each default to 1 rather than 0. Two
		// unspent levels still give a multiplier of 1.02.
		float intValue = 1;
		
		if(intLv > 0)
		{
			tableURL = "/DB/stateInfo/stateInt";
			
			DMSimpleJSON.JSONNode jsStateInfo = CDTables.instance.GetData(tableURL.Substring(4));
			DMSimpleJSON.JSONArray aryStateInfo = jsStateInfo.AsArray;
			
			intValue = aryStateInfo[intLv-1]["value"].AsFloat;
		}
		
		// The skill name doubles as the key of its level in the user's stateInfo record and as the
		// skillInfo table name.
		int skillLv = jsStateLv[name].AsInt;
		float skillValue = 1;
		if(skillLv > 0)
		{
			tableURL = string.Format("/DB/skillInfo/{0}", name);
			
			DMSimpleJSON.JSONNode jsStateInfo = CDTables.instance.GetData(tableURL.Substring(4));
			DMSimpleJSON.JSONArray aryStateInfo = jsStateInfo.AsArray;
			
			skillValue = aryStateInfo[skillLv - 1]["value"].AsFloat;
		}
		
		float statePowerValue = ((intValue + skillValue) / 100f) + 1f;
		
		numUnitAlphabet statePlusDamage = getPlayerTotalDamageState();
		numUnitAlphabet powerValue = statePlusDamage * statePowerValue;
		
		int costumCode = CDTables.rootJson["tables"]["user"]["player"]["currentDungeonCos"].AsInt;
		
		float costumSkillDamage = 1;
		// Only the four listed skill names can get the costume bonus, and each needs a specific
		// costume code to be owned or active per checkBouCostum. Any other name keeps a factor of
		// 1.
		switch(name)
		{
		case "fire":
			if(gameMgr.instance.checkBouCostum(102) || gameMgr.instance.checkBouCostum(104))
				costumSkillDamage = globalGameData.costumSkillAddDamage;
			break;
		case "frozen":
			if(gameMgr.instance.checkBouCostum(103))
				costumSkillDamage = globalGameData.costumSkillAddDamage;
			break;
		case "poison":
			if(gameMgr.instance.checkBouCostum(101))
				costumSkillDamage = globalGameData.costumSkillAddDamage;
			break;
		case "stun":
			if(gameMgr.instance.checkBouCostum(100))
				costumSkillDamage = globalGameData.costumSkillAddDamage;
			break;
		}
		
		// This event condition overrides the costume result for every skill name. It grows the
		// bonus part by half: an add-damage value of 1.2 becomes (0.2 × 1.5) + 1 = 1.3.
		if(eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2 && eventMgr.instance.eventStep1Day == 1)
		{
			costumSkillDamage = (globalGameData.costumSkillAddDamage - 1f) * 1.5f + 1f;
		}
		powerValue *= costumSkillDamage;
		return powerValue;
	}
	
	/// <summary>
	/// Picks a source node for the unit type and copies its fields into baseState. Portal, boss and
	/// enemy units are indexed by stage unless an explicit node is passed. Fellows get a freshly
	/// computed node, and unknown types fall back to the enemy array.
	/// </summary>
	public globalGameData.characterState getCharacterBaseState(characterCtrl.ECHARACTERTYPE type, string name, int stage, DMSimpleJSON.JSONNode node = null, bool isSaint = false)
	{
		// Any name containing "Clone" loses its last 7 characters, the length of Unity's "(Clone)"
		// suffix on instantiated objects. The result is then usable as a table key.
		if(name.Contains("Clone"))
		{
			name = name.Substring(0, name.Length - 7);
		}
		DMSimpleJSON.JSONArray aryStates;
		DMSimpleJSON.JSONNode jsStateData;
		
		float moveSpdPer = 0;
		switch(type)
		{
		case characterCtrl.ECHARACTERTYPE.player:
			jsStateData = jsPlayerState;
			moveSpdPer = relicManager.instance.playerMoveSpeed;
			break;
		case characterCtrl.ECHARACTERTYPE.playerPotal:
			if(node == null)
			{
				aryStates = jsPotalState.AsArray;
				jsStateData = aryStates[stage];
				
			}
			else
			{
				jsStateData = node;
			}
			
			break;
		case characterCtrl.ECHARACTERTYPE.fellow:
			jsStateData = getFellowData(name, isSaint);
			break;
		case characterCtrl.ECHARACTERTYPE.boss:
			if(node == null)
			{
				aryStates = jsBossState.AsArray;
				jsStateData = aryStates[stage];
				
			}
			else
			{
				jsStateData = node;
			}
			break;
		case characterCtrl.ECHARACTERTYPE.enemy:
			if(node == null)
			{
				aryStates = jsEnemyState.AsArray;
				jsStateData = aryStates[stage];
				
			}
			else
			{
				jsStateData = node;
			}
			break;
		case characterCtrl.ECHARACTERTYPE.enemyPotal:
			if(node == null)
			{
				aryStates = jsPotalState.AsArray;
				jsStateData = aryStates[stage];
			}
			else
			{
				jsStateData = node;
			}
			break;
		default:
			aryStates = jsEnemyState.AsArray;
			jsStateData = aryStates[stage];
			break;
		}
		
		baseState.hp = new numUnitAlphabet(jsStateData["hp"].Value);
		baseState.attackSpeed = jsStateData["attackSpeed"].AsFloat;
		// damage must be set before skillDamage, because getSkillDamage reads baseState.damage.
		baseState.damage = new numUnitAlphabet(jsStateData["damage"].Value);
		baseState.skillDamage = getSkillDamage(jsStateData["skillDamage"].AsFloat);
		baseState.skillChance = jsStateData["skillChance"].AsFloat;
		baseState.skillCoolTime = jsStateData["skillCoolTime"].AsFloat;
		baseState.skillType = 0;
		baseState.critical = jsStateData["critical"].AsFloat;
		baseState.deadly = jsStateData["deadly"].AsFloat;
		baseState.evasion = jsStateData["evasion"].AsFloat;
		baseState.moveSpeed = jsStateData["moveSpeed"].AsFloat + moveSpdPer;
		baseState.attackRange = jsStateData["attackRange"].AsFloat;
		baseState.grade = jsStateData["grade"].AsInt;
		baseState.upgradeValue = 0;
		// Fellows get the owned upgrade value. Every other type, and unowned fellows, keep 0.
		if(type == characterCtrl.ECHARACTERTYPE.fellow)
		{
			FellowObj fellow = gameMgr.instance.getMyFellowObj(name);
			if(fellow != null)
			{
				baseState.upgradeValue = fellow.upgradeValue;
			}
		}
		
		// Only the exact name "player" uses the fixed delays. Names containing "gargoyle" leave
		// both delay fields as they already were. Every other name, enemies included, is looked up
		// in the fellow table by name.
		if(name.Equals("player"))
		{
			baseState.attackOnDelay = 0.16666f;
			baseState.skillAttackOnDelay = 0;
		}
		else if(name.Contains("gargoyle"))
		{
			
		}
		else
		{
			baseState.attackOnDelay = jsFellowState[name]["attackOnDelay"].AsFloat;
			baseState.skillAttackOnDelay = jsFellowState[name]["skillAttackOnDelay"].AsFloat;
		}
		return baseState;
	}
	
	/// <summary>
	/// Skill damage is a percentage of the base damage. In saint-league play the percentage is cut
	/// to a twelfth, so 60 becomes 5. A zero result is raised to 1.
	/// </summary>
	numUnitAlphabet getSkillDamage(float percent)
	{
		numUnitAlphabet skillDamage =  new numUnitAlphabet();
		
		if(dungeonManager.instance._isSaintLeage)
		{
			percent = percent / 12;
		}
		
		skillDamage = baseState.damage * (percent / 100f);
		
		if(skillDamage.IsZero())
		{
			skillDamage.setStringToNum("1");
		}
		
		return skillDamage;
	}
	
	
	/// <summary>
	/// Copies the fellow's table row into a new node, so the cached table itself is not changed. It
	/// then overwrites hp, damage, critical and skill chance with values computed for this fellow.
	/// Normal fellows use owned level, grade and upgrades. Saint fellows use the equipped saint
	/// dungeon's stat rates.
	/// </summary>
	DMSimpleJSON.JSONNode getFellowData(string objName, bool isSaint)
	{
		DMSimpleJSON.JSONNode jsData = new DMSimpleJSON.JSONClass();
		DMSimpleJSON.JSONNode jsFellow = jsFellowState[objName];
		
		int grade = 1;
		
		numUnitAlphabet aryHpAdd = new numUnitAlphabet();
		numUnitAlphabet aryHp = new numUnitAlphabet();
		
		numUnitAlphabet aryDamageAdd = new numUnitAlphabet();
		numUnitAlphabet aryDamage = new numUnitAlphabet();
		
		jsData["hp"] = jsFellow["hp"].Value;
		jsData["attackSpeed"].AsFloat = jsFellow["attackSpeed"].AsFloat;
		jsData["damage"] = jsFellow["damage"].Value;
		jsData["skillDamage"].AsFloat = jsFellow["skillDamage"].AsFloat;
		jsData["skillChance"].AsFloat = jsFellow["skillChance"].AsFloat;
		jsData["skillCoolTime"].AsFloat = jsFellow["skillCoolTime"].AsFloat;
		jsData["critical"].AsFloat = jsFellow["critical"].AsFloat;
		jsData["deadly"].AsFloat = jsFellow["deadly"].AsFloat;
		jsData["evasion"].AsFloat = jsFellow["evasion"].AsFloat;
		jsData["moveSpeed"].AsFloat = jsFellow["moveSpeed"].AsFloat;
		jsData["attackRange"].AsFloat = jsFellow["attackRange"].AsFloat;
		jsData["grade"].AsInt = jsFellow["grade"].AsInt;
		grade = jsFellow["grade"].AsInt;
		
		// Unowned fellows are computed as level 0, grade 1, upgrade 0.
		int myLevel = 0, myGrade = 1,myUpgradeValue = 0;
		FellowObj myFellow = gameMgr.instance.getMyFellowObj(objName);
		if(myFellow != null)
		{
			myLevel = myFellow.level;
			myGrade = myFellow.grade;
			myUpgradeValue = myFellow.upgradeValue;
		}
		if(isSaint == false)
		{
			// myGrade is the owned grade and grade is the table's base grade. The growth formulas
			// take them in that order as grade and realGrade.
			jsData["hp"].Value = getFellowHp(objName, myLevel, myUpgradeValue, myGrade, grade).getNumToString();
			jsData["damage"].Value = getFellowDamage(objName, myLevel, myUpgradeValue, myGrade, grade).getNumToString();
			jsData["critical"].AsFloat = getFellowCritical(objName, myUpgradeValue);
			jsData["skillChance"].AsFloat = getFellowSkillChance(objName, myUpgradeValue);
			jsData["deadly"].AsFloat = jsData["deadly"].AsFloat + relicManager.instance.fellowDeadlyRatePlusPer;
			
			
			// At owned grade 5 or above the property effect can scale moveSpeed or attackSpeed on
			// this copy only. Other effect names, such as hpAdd or damageAdd, are handled inside
			// getFellowHp and getFellowDamage.
			if(myGrade >= 5)
			{
				string pEffect = jsFellowState[objName]["propertyEffect"].Value;
				float pEffectValue = jsFellowStatePropertyEffect[pEffect]["perValue"].AsFloat;
				setRGradeEffect(pEffect, jsData, pEffectValue, grade);
			}
			float attackSpeed = jsData["attackSpeed"].AsFloat;
			// attackSpeed is divided by the fellow attack-speed multiplier gathered in
			// updateFellowStat, so a bigger bonus gives a smaller value. With 1.2 / 1.2 the result
			// is 1.0.
			attackSpeed /= fellowAttackSpeedPlusPer;
			jsData["attackSpeed"].AsFloat = attackSpeed;
		}
		else
		{
			string saintHp, saintDamage;
			float saintCritical, saintSkillChance;
			
			
			// The saved saint-equip value names the record under cartoonSaintDungeon that holds
			// the stat rates. If getSaintStat returns false, the copied table values stay as they
			// are.
			string tableURL = "tables/user/player/saintEquip";
			DMSimpleJSON.JSONNode jsSaintEquip = CDTables.instance.GetData(tableURL);
			
			tableURL = "tables/user/cartoonSaintDungeon/" + jsSaintEquip.Value;
			DMSimpleJSON.JSONNode jsCartoonSaintDungeon = CDTables.instance.GetData(tableURL);
			if(getSaintStat(objName, true, jsCartoonSaintDungeon, out saintHp, out saintDamage, out saintCritical, out saintSkillChance))
			{
				jsData["hp"].Value = saintHp;
				jsData["damage"].Value = saintDamage;
				jsData["critical"].AsFloat = saintCritical;
				jsData["skillChance"].AsFloat = saintSkillChance;
			}
		}
		
		return jsData;
	}
	
	/// <summary>
	/// Each saint stat is the table base plus its per-step value times the rate from the dungeon
	/// record. HP and damage are then scaled by the equipment fellowPer, and, for the player's own
	/// saint, by league and event bonuses. It returns false, with defaults of "1", "1", 0, 0, when
	/// the record node is null.
	/// </summary>
	public bool getSaintStat(string objName, bool mySaint, DMSimpleJSON.JSONNode jsonCartoonSaintDungeon, out string saintHp, out string saintDamage, out float saintCritical, out float saintSkillChance)
	{
		numUnitAlphabet calcValue = new numUnitAlphabet();
		string tableURL = "baseStateFellowList/arrayFellow";
		// Reassigns the cached fellow table from CDTables each call, replacing what Awake stored.
		jsFellowState = CDTables.instance.GetData(tableURL);
		DMSimpleJSON.JSONNode jsFellow = jsFellowState[objName];
		
		saintHp = "1";
		saintDamage = "1";
		saintCritical = 0;
		saintSkillChance = 0;
		
		if(jsonCartoonSaintDungeon != null)
		{
			int hpRate = jsonCartoonSaintDungeon["statHp"].AsInt;
			int damRate = jsonCartoonSaintDungeon["statDamage"].AsInt ;
			int critRate = jsonCartoonSaintDungeon["statCritical"].AsInt ;
			int skillRate = jsonCartoonSaintDungeon["statSkillChance"].AsInt ;
			
			numUnitAlphabet tHp = new numUnitAlphabet(jsFellow["hp"].Value);
			numUnitAlphabet tHpValue = new numUnitAlphabet(jsFellow["hpValue"].Value);
			numUnitAlphabet tDam = new numUnitAlphabet(jsFellow["damage"].Value);
			numUnitAlphabet tDamValue = new numUnitAlphabet(jsFellow["damageValue"].Value);
			
			calcValue = tHp + (tHpValue * hpRate);
			
			tableURL = "/DB/equip/armorInfo";
			
			DMSimpleJSON.JSONNode jsArmorInfo = CDTables.instance.GetData(tableURL.Substring(4));
			
			tableURL = "/DB/tables/user/player/armorLv";
			DMSimpleJSON.JSONNode jsArmorLv = CDTables.instance.GetData(tableURL.Substring(4));
			
			DMSimpleJSON.JSONArray aryArmorInfo = jsArmorInfo.AsArray;
			
			int armorLv = jsArmorLv.AsInt - 1;
			// Saved levels past the end of the table are clamped to the last entry. With 100
			// entries a saved level of 150 uses index 99. Dungeons then force index 0.
			if(aryArmorInfo.Count <= armorLv)
			{
				armorLv = aryArmorInfo.Count - 1;
			}
			if(gameMgr.instance.isDungeon)
			{
				armorLv = 0;
			}
			// fellowPer is a percentage turned into a factor. 40 gives ×1.4.
			float hpPer = (aryArmorInfo[armorLv]["fellowPer"].AsFloat / 100f) + 1f;
			
			calcValue *= hpPer;
			
			if(mySaint)
			{
				if(dungeonManager.instance.dungeonType == dungeonManager.EDUNGEONTYPE.saintLeage)
				{
					calcValue *= (1 + relicManager.instance.saintLeageHpUp);
				}
			}
			saintHp = calcValue.getNumToString();
			
			calcValue = tDam + (tDamValue * damRate);
			
			if(mySaint)
			{
				// On this event day, only the player's own saint deals 30% more damage, applied
				// before the weapon factor.
				if(eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2 && eventMgr.instance.eventStep1Day == 5)
				{
					calcValue *= 1.3f;
				}
			}
			
			tableURL = "/DB/equip/weaponInfo";
			
			DMSimpleJSON.JSONNode jsWeaponInfo = CDTables.instance.GetData(tableURL.Substring(4));
			
			tableURL = "/DB/tables/user/player/weaponLv";
			
			DMSimpleJSON.JSONNode jsWeaponLv = CDTables.instance.GetData(tableURL.Substring(4));
			
			DMSimpleJSON.JSONArray aryWeaponInfo = jsWeaponInfo.AsArray;
			
			int weaponLv = jsWeaponLv.AsInt - 1;
			if(aryWeaponInfo.Count <= weaponLv)
			{
				weaponLv = aryWeaponInfo.Count - 1;
			}
			if(gameMgr.instance.isDungeon)
			{
				weaponLv = 0;
			}
			float damPer = (aryWeaponInfo[weaponLv]["fellowPer"].AsFloat / 100f) + 1f;
			
			calcValue *= damPer;
			
			if(mySaint)
			{
				if(dungeonManager.instance.dungeonType == dungeonManager.EDUNGEONTYPE.saintLeage)
				{
					calcValue *= (1 + relicManager.instance.saintLeageAttackUp);
				}
			}
			saintDamage = calcValue.getNumToString();
			
			float calcCritChance = jsFellow["critical"].AsFloat + (jsFellow["criticalValue"].AsFloat * critRate);
			saintCritical = calcCritChance;
			
			float calcSkillChance = jsFellow["skillChance"].AsFloat + (jsFellow["skillChanceValue"].AsFloat * skillRate);
			saintSkillChance = calcSkillChance;
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// HP = (base + level growth) × (1 + upgrades × grade-up value / 100) × (relicValue + addPer −
	/// 1) × (1 + armor fellowPer / 100 × CHA factor). relicValue and addPer each start near 1, so
	/// subtracting 1 keeps that neutral 1 from being counted twice.
	/// </summary>
	public numUnitAlphabet getFellowHp(string name, int level, int upgradeLevel, int grade, int realGrade)
	{
		string setEffectStr = string.Empty;
		float setEffectValue = 0;
		
		// grade here is the owned grade, so the hpAdd property effect only counts once the fellow
		// is owned at grade 5 or higher.
		if(grade >= 5)
		{
			setEffectStr = jsFellowState[name]["propertyEffect"].Value;
			float setEffect = jsFellowStatePropertyEffect[setEffectStr]["perValue"].AsFloat;
			switch(setEffectStr)
			{
			case "hpAdd":
				setEffectValue = setEffect / 100f;
				break;
			}
		}
		
		string tableURL = "/DB/equip/armorInfo";
		
		DMSimpleJSON.JSONNode jsArmorInfo = CDTables.instance.GetData(tableURL.Substring(4));
		
		tableURL = "/DB/tables/user/player/armorLv";
		DMSimpleJSON.JSONNode jsArmorLv = CDTables.instance.GetData(tableURL.Substring(4));
		
		DMSimpleJSON.JSONArray aryArmorInfo = jsArmorInfo.AsArray;
		
		int armorLv = jsArmorLv.AsInt - 1;
		if(aryArmorInfo.Count <= armorLv)
		{
			armorLv = aryArmorInfo.Count - 1;
		}
		if(gameMgr.instance.isDungeon)
		{
			armorLv = 0;
		}
		//player 스탯 영향
		
		tableURL = "/DB/tables/user/stateInfo/stateCha";
		DMSimpleJSON.JSONNode jsStateLv = CDTables.instance.GetData(tableURL.Substring(4));
		
		tableURL = "/DB/stateInfo/stateCha";
		
		DMSimpleJSON.JSONNode jsStateInfo = CDTables.instance.GetData(tableURL.Substring(4));
		DMSimpleJSON.JSONArray aryStateInfo = jsStateInfo.AsArray;
		
		float statePer = 1;
		if(jsStateLv.AsInt > 0)
		{
			// The CHA stat scales the armor bonus only. A CHA value of 20 turns a 50% armor
			// fellowPer into 0.5 × 1.2 = 0.6, a final factor of 1.6.
			statePer = (aryStateInfo[jsStateLv.AsInt-1]["value"].AsFloat / 100) + 1;
		}
		
		float hpPer = (aryArmorInfo[armorLv]["fellowPer"].AsFloat / 100f) ;
		hpPer *= statePer;
		
		numUnitAlphabet baseState = new numUnitAlphabet(jsFellowState[name]["hp"].Value);
		numUnitAlphabet stateValue = new numUnitAlphabet();
		
		int hpValue = 	jsFellowState[name]["hpValue"].AsInt;
		int subLevel = jsFellowState[name]["maxLevel"].AsInt;
		int plusValue = 0;
		int hei = 1;
		
		// Each grade above the table grade adds a full level range of growth, weighted 1, 2, 3 and
		// so on, and then the current level is weighted by the next step. With table grade 2,
		// owned grade 4, hpValue 10, maxLevel 20 and level 5: 200 + 400 + 10 × 3 × 6 = 780.
		for(int i = realGrade; i < grade; i++)
		{
			plusValue += hpValue * hei * subLevel;
			hei++;
		}
		
		plusValue += hpValue * hei * (level + 1);
		
		float gradeValue = (globalGameData.fellowGradeUpValue * upgradeLevel) / 100f;
		float relicValue = 1;
		// Outside dungeons the relic fellow-HP multiplier replaces the starting 1. Inside dungeons
		// it starts at 1 and gains dungeon-specific relics instead.
		if(gameMgr.instance.isDungeon == false)
		{
			relicValue = relicManager.instance.fellowHpPlusPer;
		}
		relicValue += relicManager.instance.teamHpUp + relicManager.instance.teamHpUp2;
		
		if(gameMgr.instance.isDungeon == true )
		{
			if(dungeonManager.instance._isPackageDungeon)
			{
				relicValue += relicManager.instance.packageDunFellowHpPlusPer ;
				tableURL = "/DB/tables/user/cartoonNormalDungeon/" + dungeonManager.instance._saintDungeonName;
				DMSimpleJSON.JSONNode jsMissionInfo = CDTables.instance.GetData(tableURL.Substring(4));
				
				int enterCount = 1;
				if(dungeonManager.instance._hardMode)
				{
					enterCount = jsMissionInfo["hardCurrentEnterCount"].AsInt;
				}
				else
				{
					enterCount = jsMissionInfo["currentEnterCount"].AsInt;
				}
				
				float increaseEnterHpValue = enterCount * relicManager.instance.packageDunEnterAddHpPlusPer;
				
				relicValue += increaseEnterHpValue;
			}
		}
		if(gameMgr.instance.isDungeon == true )
		{
			if(dungeonManager.instance._isSaintDungeon)
			{
				relicValue += relicManager.instance.saintDunFellowHpPlusPer ;
			}
		}
		
		stateValue.setStringToNum(plusValue.ToString());
		// addPer joins the property effect with the fellow-HP multiplier from updateFellowStat.
		// Table grades 3 and 4 double or triple all of it, the neutral 1 included. With 1.1 at
		// grade 3 that gives 2.2, and with relicValue 1.2 the factor is 1.2 + 2.2 − 1 = 2.4.
		float addPer = setEffectValue + fellowHpPlusPer;
		
		switch(realGrade)
		{
		case 1:
		case 2:
			break;
		case 3:
			addPer *= 2;
			break;
		case 4:
			addPer *= 3;
			break;
		}
		baseState = ((baseState + stateValue) * (gradeValue + 1f) * (relicValue + addPer - 1) * (hpPer + 1));
		return baseState;
	}
	
	/// <summary>
	/// Same structure as getFellowHp, using weapon fellowPer and damageValue growth. Outside
	/// dungeons relicValue begins at the relic multiplier minus 1, and the cumulative stage bonuses
	/// are added to it.
	/// </summary>
	public numUnitAlphabet getFellowDamage(string name, int level, int upgradeLevel, int grade, int realGrade)
	{
		string setEffectStr = string.Empty;
		float setEffectValue = 0;
		
		if(grade >= 5)
		{
			setEffectStr = jsFellowState[name]["propertyEffect"].Value;
			float setEffect = jsFellowStatePropertyEffect[setEffectStr]["perValue"].AsFloat;
			switch(setEffectStr)
			{
			case "damageAdd":
				setEffectValue = setEffect / 100f;
				break;
			}
		}
		
		string tableURL = "/DB/equip/weaponInfo";
		
		DMSimpleJSON.JSONNode jsWeaponInfo = CDTables.instance.GetData(tableURL.Substring(4));
		
		tableURL = "/DB/tables/user/player/weaponLv";
		DMSimpleJSON.JSONNode jsWeaponLv = CDTables.instance.GetData(tableURL.Substring(4));
		
		DMSimpleJSON.JSONArray aryWeaponInfo = jsWeaponInfo.AsArray;
		
		int weaponLv = jsWeaponLv.AsInt - 1;
		if(aryWeaponInfo.Count <= weaponLv)
		{
			weaponLv = aryWeaponInfo.Count - 1;
		}
		if(gameMgr.instance.isDungeon)
		{
			weaponLv = 0;
		}
		
		tableURL = "/DB/tables/user/stateInfo/stateCha";
		DMSimpleJSON.JSONNode jsStateLv = CDTables.instance.GetData(tableURL.Substring(4));
		
		tableURL = "/DB/stateInfo/stateCha";
		
		DMSimpleJSON.JSONNode jsStateInfo = CDTables.instance.GetData(tableURL.Substring(4));
		DMSimpleJSON.JSONArray aryStateInfo = jsStateInfo.AsArray;
		
		float statePer = 1;
		if(jsStateLv.AsInt > 0)
		{
			statePer = (aryStateInfo[jsStateLv.AsInt-1]["value"].AsFloat / 100) + 1;
		}
		
		float damageper = (aryWeaponInfo[weaponLv]["fellowPer"].AsFloat / 100f) ;
		damageper *= statePer;
		
		numUnitAlphabet baseState = new numUnitAlphabet(jsFellowState[name]["damage"].Value);
		numUnitAlphabet stateValue = new numUnitAlphabet();
		
		int damageValue = 	jsFellowState[name]["damageValue"].AsInt;
		int subLevel = jsFellowState[name]["maxLevel"].AsInt;
		int plusValue = 0;
		int hei = 1;
		
		for(int i = realGrade; i < grade; i++)
		{
			plusValue += damageValue * hei * subLevel;
			hei++;
		}
		
		plusValue += damageValue * hei * (level + 1);
		float gradeValue = (globalGameData.fellowGradeUpValue * upgradeLevel) / 100f;
		
		stateValue.setStringToNum(plusValue.ToString());
		float relicValue = 1;
		if(gameMgr.instance.isDungeon == false)
		{
			// Unlike getFellowHp, the 1 is removed here before stage bonuses are added. The Plus1
			// stage bonus then supplies the base whenever currentMission is 0 or more.
			relicValue = relicManager.instance.fellowDamagePlusPer - 1;
			if(gameMgr.instance.currentMission >= 0)
			{
				relicValue += relicManager.instance.fellowStageDamagePlus1Per;
			}
			if(gameMgr.instance.currentMission >= 1)
			{
				relicValue += relicManager.instance.fellowStageDamagePlus10Per;
			}
			if(gameMgr.instance.currentMission >= 2)
			{
				relicValue += relicManager.instance.fellowStageDamagePlus20Per;
			}
			if(gameMgr.instance.currentMission >= 3)
			{
				relicValue += relicManager.instance.fellowStageDamagePlus30Per;
			}
			if(gameMgr.instance.currentMission >= 7)
			{
				relicValue += relicManager.instance.fellowStageDamagePlus70Per;
			}
		}
		
		if(gameMgr.instance.isDungeon == true )
		{
			if(dungeonManager.instance._isPackageDungeon)
			{
				relicValue += relicManager.instance.packageDunFellowdamagePlusPer ;
				tableURL = "/DB/tables/user/cartoonNormalDungeon/" + dungeonManager.instance._saintDungeonName;
				DMSimpleJSON.JSONNode jsMissionInfo = CDTables.instance.GetData(tableURL.Substring(4));
				
				int enterCount = 1;
				if(dungeonManager.instance._hardMode)
				{
					enterCount = jsMissionInfo["hardCurrentEnterCount"].AsInt;
				}
				else
				{
					enterCount = jsMissionInfo["currentEnterCount"].AsInt;
				}
				
				float increaseEnterDamageValue = enterCount * relicManager.instance.packageDunEnterAddDamagePlusPer;
				
				relicValue += increaseEnterDamageValue;
			}
		}
		
		if(gameMgr.instance.isDungeon == true )
		{
			if(dungeonManager.instance._isSaintDungeon)
			{
				relicValue += relicManager.instance.saintDunFellowDamagePlusPer;
			}
		}
		
		
		
		if(gameMgr.instance.isDungeon == true)
		{
			// The team dungeon bonus applies in both saint and package dungeons, the same as for
			// the player in getPlayerTotalDamageState.
			if(dungeonManager.instance._isSaintDungeon || dungeonManager.instance._isPackageDungeon)
			{
				relicValue += relicManager.instance.dungeonTeamDamagePlusPer;
			}
		}
		// Grade 3 and 4 scaling matches getFellowHp, including scaling the neutral 1 inside
		// addPer.
		float addPer = setEffectValue + fellowDamagePlusPer;
		switch(realGrade)
		{
		case 1:
		case 2:
			break;
		case 3:
			addPer *= 2;
			break;
		case 4:
			addPer *= 3;
			break;
		}
		baseState =  ((baseState + stateValue) * (gradeValue + 1f) * (relicValue + addPer - 1) * (damageper + 1));
		return baseState;
	}
	
	/// <summary>
	/// Critical rate in raw points: table critical, plus per-upgrade growth, plus fellow-effect and
	/// relic critical bonuses. Skill chance below gets the growth term but no bonuses.
	/// </summary>
	public float getFellowCritical(string name, int upgradeLevel)
	{
		float gradeValue = 	jsFellowState[name]["criticalValue"].AsFloat * upgradeLevel;
		
		float baseState = jsFellowState[name]["critical"].AsFloat;
		return baseState + gradeValue + fellowCriticalRatePlusPer+ relicManager.instance.fellowCriticalRatePlusPer;
	}
	
	public float getFellowSkillChance(string name, int upgradeLevel)
	{
		float gradeValue = 	jsFellowState[name]["skillChanceValue"].AsFloat * upgradeLevel;
		
		float baseState = jsFellowState[name]["skillChance"].AsFloat;
		return baseState + gradeValue;
	}
	
	
	/// <summary>
	/// Resets every bonus field, then walks the saved fellow list and adds each fellow's grade
	/// effects. Results depend on this running again after the list or relics change. Fellows whose
	/// prefab is missing from the table are skipped.
	/// </summary>
	public void updateFellowStat()
	{
		stageClearGoldUpAdd = 1f;
		characterCriticalRatePlusPer = 0;
		characterCriticalDamagePlusPer = 0;
		characterDamagePlusPer = 0;
		characterHpPlusPer = 0;
		fellowHpPlusPer = 1f;
		fellowDamagePlusPer = 1f;
		fellowCriticalRatePlusPer = 0;
		fellowCriticalDamagePlusPer = 0;
		fellowAttackSpeedPlusPer = 1f;
		string tableURL = "/DB/tables/user/fellowInfo/fellowList";
		
		DMSimpleJSON.JSONNode jsFellowInfo = CDTables.instance.GetData(tableURL.Substring(4));
		DMSimpleJSON.JSONArray aryFellowInfo = jsFellowInfo.AsArray;
		
		int grade = 0;
		float statePer = 0;
		int combat = 0;
		string setEffectStr = string.Empty;
		string setEffectStr2 = string.Empty;
		string setEffectStr3 = string.Empty;
		string prefabName = string.Empty;
		DMSimpleJSON.JSONNode jsFellow = null;
		int realGrade = 1;
		for(int i = 0; i < aryFellowInfo.Count; i++)
		{
			prefabName = aryFellowInfo[i]["prefab"].Value;
			grade = aryFellowInfo[i]["grade"].AsInt;
			combat = aryFellowInfo[i]["combat"].AsInt;
			
			jsFellow = jsFellowState[prefabName];
			if(jsFellow == null)
				continue;
			realGrade = jsFellow["grade"].AsInt;
			// Saved grade thresholds: 4 or higher adds the ownership effect. 6 or higher adds the
			// team buff, but only for fellows whose saved combat flag is 1. The grade-5 property
			// effect is applied per fellow in getFellowData, not here.
			if(grade >= 4)
			{
				setEffectStr = jsFellowState[prefabName]["haveEffect"].Value;
				statePer = jsFellowStateHaveEffect[setEffectStr]["perValue"].AsFloat;
				
				setSGradeEffect(setEffectStr, statePer, realGrade);
			}
			if(grade >= 5)
			{
				setEffectStr2 = jsFellowState[prefabName]["propertyEffect"].Value;
				statePer = jsFellowStatePropertyEffect[setEffectStr2]["perValue"].AsFloat;
			}
			if(grade >= 6)
			{
				if(combat == 1)
				{
					setEffectStr3 = jsFellowState[prefabName]["fellowBufEffect"].Value;
					statePer = jsFellowStateFellowBufEffect[setEffectStr3]["value"].AsFloat;
					setUGradeEffect(setEffectStr3, statePer, realGrade);
				}
			}
		}
	}
	/// <summary>
	/// Scales an ownership effect by table grade, ×2 at 3 and ×3 at 4, then by the relic haveEffect
	/// factor, and adds it to the matching hero or gold field. With 10, grade 3 and a relic 1.5,
	/// "heroDamage" adds 0.3. Unknown names change nothing.
	/// </summary>
	void setSGradeEffect(string name, float per, int realGrade)
	{
		switch(realGrade)
		{
		case 1:
		case 2:
			break;
		case 3:
			per *= 2;
			break;
		case 4:
			per *= 3;
			break;
		}
		per *= relicManager.instance.haveEffect;
		switch(name)
		{
		case "goldAdd":
			// Gold and percentage stats are stored as fractions, while hero critical stays in raw
			// points, matching how getPlayerTotalCritical adds it to the relic rate.
			stageClearGoldUpAdd += (per/100f);
			break;
		case "heroCritical":
			characterCriticalRatePlusPer += per;
			break;
		case "heroCriticalDamage":
			characterCriticalDamagePlusPer += per/100f;
			break;
		case "heroDamage":
			characterDamagePlusPer += per/100f;
			break;
		case "heroHp":
			characterHpPlusPer += per/100f;
			break;
		}
	}
	/// <summary>
	/// Turns a percentage into a factor after grade scaling. With 10 at table grade 4 that is 30,
	/// so 1.3. It changes the fellow's own data node: moveSpeed is multiplied, and attackSpeed is
	/// divided so it shrinks.
	/// </summary>
	void setRGradeEffect(string name, DMSimpleJSON.JSONNode data, float per, int realGrade)
	{
		numUnitAlphabet calcValue = new numUnitAlphabet();
		float calc = 0;
		
		switch(realGrade)
		{
		case 1:
		case 2:
			break;
		case 3:
			per *= 2;
			break;
		case 4:
			per *= 3;
			break;
		}
		
		per = 1f + (per / 100f);
		
		switch(name)
		{
		case "moveSpeed":
			calc = data["moveSpeed"].AsFloat;
			
			calc *= per;
			data["moveSpeed"].AsFloat = calc;
			break;
		case "attackSpeed":
			calc = data["attackSpeed"].AsFloat;
			
			calc /= per;
			
			data["attackSpeed"].AsFloat = calc;
			break;
		}
	}
	/// <summary>
	/// Team buff from a fielded fellow. Table-grade scaling, then the relic fellowBufEffect factor,
	/// then added to the fellow bonus fields that every fellow's formulas read. Unknown names
	/// change nothing.
	/// </summary>
	void setUGradeEffect(string name, float per, int realGrade)
	{
		switch(realGrade)
		{
		case 1:
		case 2:
			break;
		case 3:
			per *= 2;
			break;
		case 4:
			per *= 3;
			break;
		}
		
		per *= relicManager.instance.fellowBufEffect;
		
		switch(name)
		{
		case "damageAdd":
			fellowDamagePlusPer += per / 100f;
			break;
		case "critialAdd":
			// Critical-rate buffs stay in raw points, matching getFellowCritical. The other buffs
			// become fractions added to multipliers that start at 1.
			fellowCriticalRatePlusPer += per;
			break;
		case "critialDamageAdd":
			fellowCriticalDamagePlusPer += per/100f;
			break;
		case "hpAdd":
			fellowHpPlusPer += per/100f;
			break;
		case "attackSpeed":
			fellowAttackSpeedPlusPer += per/100f;
			break;
		}
	}
}
