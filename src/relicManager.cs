/*
 * Totals the bonuses from the player's owned relics into public fields that other code reads, such
 * as summonSecAdd in playerCtrl.summonBtn. relicUpdate resets every field with initVal and reads
 * each owned relic's level from the user relic table. It computes the relic's value from the relic
 * info table and passes the id and value to getRelicType, which adds it to one field. Awake
 * publishes the instance and Start runs the first update, so the fields hold their defaults until
 * then.
 */
using UnityEngine;
using DMSimpleJSON;

public class relicManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake; the last relicManager to wake is the one kept. It is null before any Awake.
	/// </summary>
	public static relicManager instance = null;

	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start () {
		relicUpdate ();
	}

	/// <summary>
	/// Fields that start at 1 are multipliers, and a percent value is added to them as a fraction,
	/// so 9 makes 1.09. Fields that start at 0 collect either raw values or fractions, depending on
	/// their case in getRelicType.
	/// </summary>
	public float mapaePlusPer = 1f;
	public float fellowCriticalDamagePlusPer = 1f;
	public float bossDamageMinusPer = 1f;
	public float fellowHpPlusPer = 1f;
	public float fellowDamagePlusPer = 1f;
	public float fellowCriticalRatePlusPer = 0f; 
	public float questGoldPlusPer = 1f;
	public float armorUpgradePlusPer = 1f;
	public float weaponUpgradePlusPer = 1f;
	public float characterHpPlusPer = 1f;
	public float fellowStageDamagePlus30Per = 1f;
	public float characterStageDamagePlus30Per = 1f;
	public float fellowStageDamagePlus1Per = 1f;
	public float fellowStageDamagePlus10Per = 1f;
	public float fellowStageDamagePlus20Per = 1f;
	public float fellowDeadlyRatePlusPer = 0f;
	public float characterCriticalRatePlusPer = 0f; 
	public float bossAttackDamagePlusPer = 1f;
	public float characterStageDamagePlus1Per = 1f;
	public float characterStageDamagePlus10Per = 1f;
	public float characterStageDamagePlus20Per = 1f;
	public float fellowDeadlyDamagePlusPer = 1f;
	public float characterCriticalDamagePlusPer = 1f;
	public float characterDeadlyDamagePlusPer = 1f;
	public float enemyAttackDamagePer = 1f;
	public float characterDeadlyRatePlusPer = 0f;
	public float skillCaritialDamagePlusPer = 1f;
	/// <summary>
	/// Cool-time reductions and summonSecAdd are ints, so relic values are truncated into them.
	/// </summary>
	public int stunSkillCoolTimeMinus = 0;
	public int poisonSkillCoolTimeMinus = 0;
	public int iceSkillCoolTimeMinus = 0;
	public int fireSkillCoolTimeMinus = 0;
	public float weaponAttackPlusPer = 1f;
	public float skillCaritialRatePlusPer = 0f;
	public float expPlusPer = 1f;
	public float autoAttackPlusPer = 0f;
	public float packageDunEnterAddDamagePlusPer = 0f;
	public float packageDunEnterAddHpPlusPer = 0f;
	public float packageDunPlayerDamagePlusPer = 0f;
	public float packageDunPlayerHpPlusPer = 0f;
	public float packageDunFellowdamagePlusPer = 0f;
	public float packageDunFellowHpPlusPer = 0f;
	public float saintDunPlayerDamagePlusPer = 0f;
	public float saintDunPlayerHpPlusPer = 0f;
	public float saintDunFellowDamagePlusPer = 0f;
	public float saintDunFellowHpPlusPer = 0f;
	public float saintFireBuffAddPer = 1f;
	public float saintIceBuffAddPer = 1f;
	public float saintPoisonBuffAddPer = 1f;
	public float saintStunBuffAddPer = 1f;
	public float questOpenStep = 0f;
	public int summonSecAdd = 0;
	public float playerMoveSpeed = 0f;
	public float playerStatStr = 1f;
	public float playerStatCon = 1f;
	public float haveEffect = 1f;
	public float fellowBufEffect = 1f;
	public float eventCharacterDamagePlusPer = 0f;
	public float eventCharacterHpPlusPer = 0f;
	public float characterStageDamagePlus70Per = 0f;
	public float skillResistance = 0f;
	public float fellowStageDamagePlus70Per = 0f;
	public float dungeonTeamDamagePlusPer = 0f;
	public float enemyDamageMinus = 0f;
	public float enemySkillDamageResistance = 0f;
	public float stoneNormalAttackUp = 1f;
	public float characterNormalDamageUp = 1f;
	public float teamHpUp = 0f;
	public float poisonSkillAuto = 0f;
	public float saintHeroAttackUp = 0f;
	public float iceDubufResistance = 0f;
	public float dungeonStoneAttackUp = 0f;
	public float saintLeageAttackUp = 0f;
	public float saintLeageHpUp = 0f;
	public float heroHpUp = 0f;
	public float teamHpUp2 = 0f;
	public float saintLeageUnderAttakUp = 0f;
	public float enemySkillResistance = 0f;
	public float teamAttackUp = 0f;

	/// <summary>
	/// Mirrors the field initializers. relicUpdate calls it first so that a repeated update starts
	/// from defaults and does not add every relic a second time.
	/// </summary>
	void initVal(){

		mapaePlusPer = 1f;
		fellowCriticalDamagePlusPer = 1f;
		bossDamageMinusPer = 1f;
		fellowHpPlusPer = 1f;
		fellowDamagePlusPer = 1f;
		fellowCriticalRatePlusPer = 0f; 
		questGoldPlusPer = 1f;
		armorUpgradePlusPer = 1f;
		weaponUpgradePlusPer = 1f;
		characterHpPlusPer = 1f;
		fellowStageDamagePlus30Per = 1f;
		characterStageDamagePlus30Per = 1f;
		fellowStageDamagePlus1Per = 1f;
		fellowStageDamagePlus10Per = 1f;
		fellowStageDamagePlus20Per = 1f;
		fellowDeadlyRatePlusPer = 0f;
		characterCriticalRatePlusPer = 0f; 
		bossAttackDamagePlusPer = 1f;
		characterStageDamagePlus1Per = 1f;
		characterStageDamagePlus10Per = 1f;
		characterStageDamagePlus20Per = 1f;
		fellowDeadlyDamagePlusPer = 1f;
		characterCriticalDamagePlusPer = 1f;
		characterDeadlyDamagePlusPer = 1f;
		enemyAttackDamagePer = 1f;
		characterDeadlyRatePlusPer = 0f;
		skillCaritialDamagePlusPer = 1f;
		stunSkillCoolTimeMinus = 0;
		poisonSkillCoolTimeMinus = 0;
		iceSkillCoolTimeMinus = 0;
		fireSkillCoolTimeMinus = 0;
		weaponAttackPlusPer = 1f;
		skillCaritialRatePlusPer = 0f;
		expPlusPer = 1f;
		autoAttackPlusPer = 0f;
		packageDunEnterAddDamagePlusPer = 0f;
		packageDunEnterAddHpPlusPer = 0f;
		packageDunPlayerDamagePlusPer = 0f;
		packageDunPlayerHpPlusPer = 0f;
		packageDunFellowdamagePlusPer = 0f;
		packageDunFellowHpPlusPer = 0f;
		saintDunPlayerDamagePlusPer = 0f;
		saintDunPlayerHpPlusPer = 0f;
		saintDunFellowDamagePlusPer = 0f;
		saintDunFellowHpPlusPer = 0f;
		saintFireBuffAddPer = 1f;
		saintIceBuffAddPer = 1f;
		saintPoisonBuffAddPer = 1f;
		saintStunBuffAddPer = 1f;
		questOpenStep = 0f;
		summonSecAdd = 0;
		playerMoveSpeed = 0f;
		playerStatStr = 1f;
		playerStatCon = 1f;
		haveEffect = 1f;
		fellowBufEffect = 1f;
		eventCharacterDamagePlusPer = 0f;
		eventCharacterHpPlusPer = 0f;
		characterStageDamagePlus70Per = 0f;
		skillResistance = 0f;
		fellowStageDamagePlus70Per = 0f;
		dungeonTeamDamagePlusPer = 0f;
		enemyDamageMinus = 0f;
		enemySkillDamageResistance = 0f;
		stoneNormalAttackUp = 1f;
		characterNormalDamageUp = 1f;
		teamHpUp = 0f;
		poisonSkillAuto = 0f;
		saintHeroAttackUp = 0f;
		iceDubufResistance = 0f;
		dungeonStoneAttackUp = 0f;
		saintLeageAttackUp = 0f;
		saintLeageHpUp = 0f;
		heroHpUp = 0f;
		teamHpUp2 = 0f;
		saintLeageUnderAttakUp = 0f;
		enemySkillResistance = 0f;
		teamAttackUp = 0f;
	}


	/// <summary>
	/// Public so it can run again after relics change; each call rebuilds all totals from scratch.
	/// </summary>
	public void relicUpdate(){

		initVal ();

		string path = "/DB/relicInfo/relicArray";
		// Substring(4) drops the leading "/DB/", which gives the key "relicInfo/relicArray".
		var relicInfoData = CDTables.instance.GetData (path.Substring (4));

		path = "/DB/tables/user/relic";
		var relicData = CDTables.instance.GetData (path.Substring (4));

		// Owned relics must be a JSON object keyed by relic id; anything else leaves every field
		// at its default.
		JSONClass relicClass = relicData as JSONClass;
		if (relicClass == null)
		{
			return;
		}


		string key;
		int exLv = 0;
		int count = relicData.Count;
		float init_value;
		float upgrade_value;
		float value;
		int relicID = 0;

		for (int i = 0; i < count; i++)
		{
			// Each key is a relic id written as text, for example "12". int.Parse throws on a
			// non-numeric key, which stops the loop with only the earlier relics applied.
			key = relicClass.GetKey(i);
			exLv = relicData[key]["lv"].AsInt;
			relicID = int.Parse(key);
			// Negative ids are skipped.
			if (relicID < 0) {
				continue;
			}

			// The id indexes the relic info array by position, so the info for id 12 is its
			// thirteenth entry.
			init_value = relicInfoData[relicID]["initValue"].AsFloat;
			upgrade_value = relicInfoData[relicID]["upgradeValue"].AsFloat;
			// Level 1 gives initValue alone, and each further level adds upgradeValue once: init
			// 5, upgrade 2 and level 3 give 5 + 2 × 2 = 9.
			value = init_value + (upgrade_value * (exLv - 1));

			getRelicType(relicID,value);
		}
	}

	/// <summary>
	/// Adds one relic's value to the field chosen by its id, and ids with no case are ignored. Most
	/// cases add value/100, so a value of 9 adds 0.09.
	/// </summary>
	public void getRelicType(int type,float relicValue){

		switch (type) {
		case 0:
			mapaePlusPer += (relicValue/100);
			break;
		case 1:
			fellowCriticalDamagePlusPer += (relicValue/100);
			break;
		case 2:
			// This is the only case that subtracts: a value of 9 takes bossDamageMinusPer from 1
			// to 0.91.
			bossDamageMinusPer -= (relicValue/100);
			break;
		case 3:
			fellowHpPlusPer += (relicValue/100);
			break;
		case 4:
			fellowDamagePlusPer += (relicValue/100);
			break;
		case 5:
			// Rate fields like this one take the raw value with no division, so a value of 9 adds
			// 9.
			fellowCriticalRatePlusPer += relicValue;
			break;
		case 6:
			questGoldPlusPer += (relicValue/100);
			break;
		case 7:
			armorUpgradePlusPer += (relicValue/100);
			break;
		case 8:
			weaponUpgradePlusPer += relicValue/100;
			break;
		case 9:
			characterHpPlusPer += relicValue/100;
			break;
		case 10:
			fellowStageDamagePlus30Per += relicValue/100;
			break;
		case 11:
			characterStageDamagePlus30Per += relicValue/100;
			break;
		case 12:
			fellowStageDamagePlus1Per += relicValue/100;
			break;
		case 13:
			fellowStageDamagePlus10Per += relicValue/100;
			break;
		case 14:
			fellowStageDamagePlus20Per += relicValue/100;
			break;
		case 15:
			// Deadly and critical rates, here and in cases 16, 25 and 32, also add raw values.
			fellowDeadlyRatePlusPer += relicValue;
			break;
		case 16:
			characterCriticalRatePlusPer += relicValue;
			break;
		case 17:
			bossAttackDamagePlusPer += relicValue/100;
			break;
		case 18:
			characterStageDamagePlus1Per += relicValue/100;
			break;
		case 19:
			characterStageDamagePlus10Per += relicValue/100;
			break;
		case 20:
			characterStageDamagePlus20Per += relicValue/100;
			break;
		case 21:
			fellowDeadlyDamagePlusPer += relicValue/100;
			break;
		case 22:
			characterCriticalDamagePlusPer += relicValue/100;
			break;
		case 23:
			characterDeadlyDamagePlusPer += relicValue/100;
			break;
		case 24:
			enemyAttackDamagePer += relicValue/100;
			break;
		case 25:
			characterDeadlyRatePlusPer += relicValue;
			break;
		case 26:
			skillCaritialDamagePlusPer += relicValue/100;
			break;
		case 27:
			// The cast truncates toward zero, so a value of 2.7 lowers the stun cool time by 2.
			stunSkillCoolTimeMinus += (int)relicValue;
			break;
		case 28:
			poisonSkillCoolTimeMinus += (int)relicValue;
			break;
		case 29:
			iceSkillCoolTimeMinus += (int)relicValue;
			break;
		case 30:
			fireSkillCoolTimeMinus += (int)relicValue;
			break;
		case 31:
			weaponAttackPlusPer += (relicValue/100);
			break;
		case 32:
			skillCaritialRatePlusPer += relicValue;
			break;
		case 33:
			expPlusPer += (relicValue/100);
			break;
		case 34:
			autoAttackPlusPer += relicValue/100;
			break;
		case 35:
			// Package and saint dungeon bonuses start at 0 and hold only the added fraction, so a
			// value of 20 gives 0.2.
			packageDunEnterAddDamagePlusPer += relicValue/100;
			break;
		case 36:
			packageDunEnterAddHpPlusPer += relicValue/100;
			break;
		case 37:
			packageDunPlayerDamagePlusPer += relicValue/100;
			break;
		case 38:
			packageDunPlayerHpPlusPer += relicValue/100;
			break;
		case 39:
			packageDunFellowdamagePlusPer += relicValue/100;
			break;
		case 40:
			packageDunFellowHpPlusPer += relicValue/100;
			break;
		case 41:
			saintDunPlayerDamagePlusPer += relicValue/100;
			break;
		case 42:
			saintDunPlayerHpPlusPer += relicValue/100;
			break;
		case 43:
			saintDunFellowDamagePlusPer += relicValue/100;
			break;
		case 44:
			saintDunFellowHpPlusPer += relicValue/100;
			break;
		case 45:
			// The saint buff fields start at 1, so like the early fields they end up as
			// multipliers such as 1.2.
			saintFireBuffAddPer += relicValue/100;
			break;
		case 46:
			saintIceBuffAddPer += relicValue/100;
			break;
		case 47:
			saintPoisonBuffAddPer += relicValue/100;
			break;
		case 48:
			saintStunBuffAddPer += relicValue/100;
			break;
		case 49:
			// questOpenStep and playerMoveSpeed take raw values.
			questOpenStep += relicValue;
			break;
		case 50:
			// summonSecAdd enters both formulas in playerCtrl.summonBtn, where it cancels out of
			// the summon length.
			summonSecAdd += (int)relicValue;
			break;
		case 51:
			playerMoveSpeed += relicValue;
			break;
		case 52:
			playerStatStr += relicValue/100;
			break;
		case 53:
			playerStatCon += relicValue/100;
			break;
		case 54:
			haveEffect += relicValue/100;
			break;
		case 55:
			fellowBufEffect += relicValue/100;
			break;
		case 56:
			eventCharacterDamagePlusPer += relicValue/100;
			break;
		case 57:
			eventCharacterHpPlusPer += relicValue/100;
			break;
		case 58:
			// From here on most fields start at 0 and hold only the fraction, so a value of 9
			// gives 0.09. stoneNormalAttackUp and characterNormalDamageUp start at 1 instead.
			characterStageDamagePlus70Per += relicValue/100;
			break;
		case 59:
			skillResistance += relicValue/100;
			break;
		case 60:
			fellowStageDamagePlus70Per += relicValue/100;
			break;
		case 61:
			dungeonTeamDamagePlusPer += relicValue/100;
			break;
		case 62:
			enemyDamageMinus += relicValue/100;
			break;
		case 63:
			enemySkillDamageResistance += relicValue/100;
			break;
		case 64:
			stoneNormalAttackUp += relicValue/100;
			break;
		case 65:
			characterNormalDamageUp += relicValue/100;
			break;
		case 66:
			teamHpUp += relicValue/100;
			break;
		case 67:
			poisonSkillAuto += relicValue/100;
			break;
		case 68:
			saintHeroAttackUp += relicValue/100;
			break;
		case 69:
			iceDubufResistance += relicValue/100;
			break;
		case 70:
			dungeonStoneAttackUp += relicValue/100;
			break;
		case 71:
			saintLeageAttackUp += relicValue/100;
			break;
		case 72:
			saintLeageHpUp += relicValue/100;
			break;
		case 73:
			heroHpUp += relicValue/100;
			break;
		case 74:
			teamHpUp2 += relicValue/100;
			break;
		case 75:
			saintLeageUnderAttakUp += relicValue/100;
			break;
		case 76:
			enemySkillResistance += relicValue/100;
			break;
		case 77:
			teamAttackUp += relicValue/100;
			break;
		default:
			break;
		}
	}
}
