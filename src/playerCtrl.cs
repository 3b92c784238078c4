/*
 * Drives the player character: it copies stat totals from characterStateDataMgr into the attached
 * characterCtrl, picks weapon and armor skins, shows the fever effect and plays the four element
 * special skills. A skill button starts specialSkillEffectAniStart, which sets gameMgr's skill
 * flag and locks, plays the effect and starts skillEndTime to clear them. It then hits every
 * object in gameMgr.playerSkillColliderPool, which potalCtrl fills when enemy-side objects touch a
 * skill collider. Start must run before a skill, because it fetches the animationMgr that the
 * coroutine needs.
 */
using UnityEngine;
using System.Collections;
using DMSimpleJSON;
using Spine.Unity;

public class playerCtrl : MonoBehaviour {

	private animationMgr _aniMgr;

	public characterCtrl _characterCtrl;



	public SkeletonAnimation _fever_efc;

	GameObject _levelUpEffect;

	/// <summary>
	/// Also clears the skill flag and background here, because Unity stops this object's coroutines
	/// when it is destroyed and skillEndTime would never reset them.
	/// </summary>
	void OnDestroy(){
		_characterCtrl = null;
		_aniMgr = null;

		_fever_efc = null;

		gameMgr.instance.isSkillStart = false;
		gameMgr.instance.specialSkillBg.SetActive (false);
	}

	// Use this for initialization
	void Start () {
		_aniMgr = GetComponent<animationMgr> ();

		// The fever effect is drawn one sorting step above the character, so a character order of
		// 5 gives the fever effect order 6.
		var charRenderer = _characterCtrl.GetComponent<Renderer> ();
		if (_fever_efc != null)
		{
			var feverRenderer = _fever_efc.GetComponent<Renderer> ();
			feverRenderer.sortingOrder = charRenderer.sortingOrder + 1;
		}
		
		// Fever shows only while the stored fever value is positive, and then it plays the
		// animation for the saved step.
		if (globalGameData.feverValue <= 0f)
		{
			setFeverActive (false);
		} else
		{
			setFeverActive (true);
			setFeverAni (globalGameData.feverCurrentStep);
		}


		playerCos ();

		criticalUpdate ();

		deadlyUpdate ();

		evasionUpdate ();
	}

	public void criticalUpdate(){
		_characterCtrl._critical = characterStateDataMgr.instance.getPlayerTotalCritical ();
	}
	public void deadlyUpdate(){
		_characterCtrl._deadly = characterStateDataMgr.instance.getPlayerTotalDeadly ();
	}

	public void damageUpdate(){
		if (_characterCtrl._damage == null) {
			return;
		}
		_characterCtrl._damage = characterStateDataMgr.instance.getPlayerTotalDamageState ();
		gameMgr.instance.updatePlayerStat ();
	}

	/// <summary>
	/// Replaces total HP but keeps the current HP ratio: 50 of 200 gives 0.25, so a new total of
	/// 400 sets HP to 100. With a zero total the ratio stays 1 and HP is filled to the new total.
	/// </summary>
	public void armorUpdate(){
		float per = 1;
		if (_characterCtrl._totalHp == null) {
			return;
		}
		if (!_characterCtrl._totalHp.IsZero ()) {
			per = _characterCtrl._hp / _characterCtrl._totalHp;
		}

		numUnitAlphabet totalHp = characterStateDataMgr.instance.getPlayerTotalHpState ();
		_characterCtrl._hp =  totalHp * per;
		_characterCtrl._totalHp = totalHp;
		gameMgr.instance.updatePlayerStat ();
	}

	public void evasionUpdate(){
		_characterCtrl._evasion = characterStateDataMgr.instance.getPlayerTotalEvasionState ();
		gameMgr.instance.updatePlayerStat ();
	}

	/// <summary>
	/// A cosIndex of 0 means the saved currentDungeonCos is used. A positive costume number is
	/// 1-based and gives the same index to both weapon and armor.
	/// </summary>
	public void playerCos(int cosIndex = 0){

		int weaponIndex = 0;
		int armorIndex = 0;
		// Substring(4) strips the leading "/DB/", so the table key is "tables/user/player".
		var playerData = CDTables.instance.GetData ("/DB/tables/user/player".Substring (4));
		var equipData = CDTables.instance.GetData ("/DB/equip".Substring (4));

		if (cosIndex == 0) {
			cosIndex = playerData["currentDungeonCos"].AsInt;
		}

		if (cosIndex > 0) {

			cosIndex -= 1;

			weaponIndex = cosIndex;
			armorIndex = cosIndex;
		} else {

			// Without a costume, skins follow equipment level. The level minus one is capped at
			// the table size, forced to 0 in dungeons, divided by equipMaxLevel and capped at 17.
			// With weaponLv 51 and equipMaxLevel 10 the index is 5 and the skin is 6.
			int weaponLevel = playerData["weaponLv"].AsInt-1;
			int armorLevel = playerData["armorLv"].AsInt-1;

			if(equipData["weaponInfo"].AsArray.Count < weaponLevel){
				weaponLevel = equipData["weaponInfo"].AsArray.Count;
			}
			if(equipData["armorInfo"].AsArray.Count < armorLevel){
				armorLevel = equipData["armorInfo"].AsArray.Count;
			}

			if(gameMgr.instance.isDungeon){
				weaponLevel = 0;
				armorLevel = 0;
			}

			int equipMaxLevel = globalGameData.equipMaxLevel;

			weaponIndex = weaponLevel/equipMaxLevel;
			if(weaponIndex >= 18){
				weaponIndex = 17;
			}

			armorIndex = armorLevel/equipMaxLevel;
			if(armorIndex >= 18){
				armorIndex = 17;
			}
		}

		var spineAttachment = this.GetComponent<MadSpineAttachmentControl> ();
		spineAttachment.WeaponSkinIndex = weaponIndex+1;
		spineAttachment.ArmorSkinIndex = armorIndex+1;

		damageUpdate ();
		armorUpdate ();
	}

	public void setFeverAni(int step){

		if (_fever_efc == null) {
			return;
		}

		// The step is zero-padded to two digits, so step 3 plays "fever_03". A missing animation
		// is swallowed by the empty catch.
		string aniName = string.Format ("fever_{0:00}", step);
		try {
			_fever_efc.state.SetAnimation (0, aniName, true);
		} catch {}
	}

	public void setFeverActive(bool active){
		if (_fever_efc != null) {
			_fever_efc.transform.gameObject.SetActive (active);
		}
	}

	void LateUpdate () {

		// LateUpdate runs after movement, so a spawned level-up effect stays on the player each
		// frame.
		if (_levelUpEffect!=null) {
			_levelUpEffect.transform.position = this.transform.position;	
		}			
	}

	public void attack(){
		_characterCtrl.userClickAttackStart ();
	}

	public void levelUpEffect(){
		_levelUpEffect = _aniMgr.levelUpEffect (this.transform.position,0);
	}

	/// <summary>
	/// Runs alongside the skill coroutine. Once the effect's length has passed, scaled by game
	/// speed, it clears the skill flag, the background and both locks, then refreshes the attack
	/// animation.
	/// </summary>
	IEnumerator skillEndTime(float endTime){

		yield return new WaitForSeconds (endTime/gameMgr.instance.gameSpeed);

		gameMgr.instance.isSkillStart = false;
		gameMgr.instance.specialSkillBg.SetActive (false);
		gameMgr.instance.skillSilinceLock.SetActive (false);
		gameMgr.instance.skillSilinceLock_width.SetActive (false);

		_characterCtrl.attackAniRefresh ();
	}

	IEnumerator specialSkillEffectAniStart(animationMgr.ESKILLTYPE type,string skillName=""){
		// Nothing happens if Start has not yet fetched the animationMgr.
		if (_aniMgr == null) {
			yield break;
		}
		_aniMgr.setCharacterSpecialSkillAni ();

		// The flag and locks go up before the 0.6666 s wind-up, which is scaled by game speed like
		// every wait here.
		gameMgr.instance.isSkillStart = true;
		gameMgr.instance.skillSilinceLock.SetActive (true);
		gameMgr.instance.skillSilinceLock_width.SetActive (true);

		yield return new WaitForSeconds (0.6666f/gameMgr.instance.gameSpeed);

		gameMgr.instance.specialSkillBg.SetActive (true);

		soundMgr.instance.PlaySound ("heroSkill", globalGameData.soundVolume);

		followCam.instance.setCameraShake(1.667f/gameMgr.instance.gameSpeed);

		float endTime = _aniMgr.setSpecialSkillEffectAni (type,skillName);

		// The end timer is started, not awaited, so it counts from now while this routine goes on;
		// damage follows 1.46 s later.
		StartCoroutine (skillEndTime (endTime));

		yield return new WaitForSeconds (1.46f/gameMgr.instance.gameSpeed);

		_aniMgr.setWalkAni ();

		string statSkillName = string.Empty;

		animationMgr.ESKILLTYPE skillType = animationMgr.ESKILLTYPE.none;
		characterCtrl.EATTRIBUTETYPE attributeType = characterCtrl.EATTRIBUTETYPE.none;

		Vector3 effectPosition = Vector3.zero;

		// Maps the special-skill type to its stat name, hit skill type and attribute. Any other
		// type leaves an empty name and none types.
		switch (type) {
		case animationMgr.ESKILLTYPE.playerFireSpecialSkill:
			statSkillName = "skillFire";
			skillType = animationMgr.ESKILLTYPE.fire;
			attributeType = characterCtrl.EATTRIBUTETYPE.fire;
			break;
		case animationMgr.ESKILLTYPE.playerIceSpecialSkill:
			statSkillName = "skillIce";
			skillType = animationMgr.ESKILLTYPE.ice;
			attributeType = characterCtrl.EATTRIBUTETYPE.ice;
			break;
		case animationMgr.ESKILLTYPE.playerPoisonSpecialSkill:
			statSkillName = "skillPoison";
			skillType = animationMgr.ESKILLTYPE.poison;
			attributeType = characterCtrl.EATTRIBUTETYPE.poison;
			break;
		case animationMgr.ESKILLTYPE.playerStunSpecialSkill:
			statSkillName = "skillStun";
			skillType = animationMgr.ESKILLTYPE.stun;
			attributeType = characterCtrl.EATTRIBUTETYPE.stun;
			break;
		default:
			break;
		}

		_characterCtrl._skillDamage = characterStateDataMgr.instance.getPlayerStateSkillDamageState (statSkillName);

		// Null entries are skipped, and each live entry is hit at the effect transform of the
		// chosen element.
		for(int i=0;i<gameMgr.instance.playerSkillColliderPool.Count;i++){
			GameObject monster = gameMgr.instance.playerSkillColliderPool [i];
			if (monster != null) {
				characterCtrl monsterCtrl = monster.GetComponent<characterCtrl> ();

				switch (type) {
				case animationMgr.ESKILLTYPE.playerFireSpecialSkill:
					effectPosition = monsterCtrl._fireEffectTransform.position;
					break;
				case animationMgr.ESKILLTYPE.playerIceSpecialSkill:
					effectPosition = monsterCtrl._iceEffectTransform.position;
					break;
				case animationMgr.ESKILLTYPE.playerPoisonSpecialSkill:
					effectPosition = monsterCtrl._poisonEffectTransform.position;
					break;
				case animationMgr.ESKILLTYPE.playerStunSpecialSkill:	
					effectPosition = monsterCtrl._stunEffectTransform.position;
					break;
				default:
					break;
				}

				monsterCtrl.skillUnderAttack(0f,skillType, attributeType, effectPosition, true,_characterCtrl, _characterCtrl._skillDamage, monsterCtrl._damageTextTransform.position);
			}
		}
	}

	//special Skill
	public void fireBtn(string skillName = ""){		
		StartCoroutine (specialSkillEffectAniStart (animationMgr.ESKILLTYPE.playerFireSpecialSkill,skillName));
	}
	
	public void iceBtn(string skillName = ""){
		StartCoroutine (specialSkillEffectAniStart (animationMgr.ESKILLTYPE.playerIceSpecialSkill,skillName));
	}

	public void poisonBtn(string skillName = ""){
		StartCoroutine (specialSkillEffectAniStart (animationMgr.ESKILLTYPE.playerPoisonSpecialSkill,skillName));
	}

	public void stunBtn(string skillName = ""){
		StartCoroutine (specialSkillEffectAniStart (animationMgr.ESKILLTYPE.playerStunSpecialSkill,skillName));
	}

	/// <summary>
	/// The two formulas reduce to skillSummonEndCollTime minus summonCoolTime, because summonTime
	/// and summonSecAdd cancel. With a cool time of 60 and a stored value of 90, the fellow lasts
	/// 30; a result of zero or less summons nothing.
	/// </summary>
	public void summonBtn(){
		string path = "/DB/tables/user/player/skillSummonEndCollTime";
		var summonEndCollTimeData = CDTables.instance.GetData (path.Substring (4));
		int time = globalGameData.summonCoolTime + relicManager.instance.summonSecAdd + globalGameData.summonTime - summonEndCollTimeData.AsInt;
		int createFellowTimeData = globalGameData.summonTime + relicManager.instance.summonSecAdd - time;
		if (createFellowTimeData > 0) {
			gameMgr.instance.createFellowSaint (this.transform.position, true, createFellowTimeData);
		}

	}

	/// <summary>
	/// Enemies and enemy portals that touch the player become attack targets.
	/// </summary>
	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.gameObject.CompareTag ("ENEMY") ||
		    coll.gameObject.CompareTag ("ENEMYPOTAL")) {
			
			_characterCtrl.addTarget (coll.gameObject);
		}
	}
}
