/*
 * Gives a character's trigger collider its targeting. characterType sorts the characterCtrl type
 * into the player side or the enemy side, and on each trigger enter the other side's tagged
 * objects become targets. An enemy-side object touched by a skill collider adds itself to
 * gameMgr.playerSkillColliderPool, which playerCtrl's special skill hits.
 */
using UnityEngine;

public class potalCtrl : MonoBehaviour {

	public characterCtrl _characterCtrl;

	bool bPlayerType;

	void OnDestroy(){
		_characterCtrl = null;
	}

	void Awake(){
		characterType ();
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void characterType(){
		switch (_characterCtrl._cType) {
		case characterCtrl.ECHARACTERTYPE.player:
		case characterCtrl.ECHARACTERTYPE.fellow:
		case characterCtrl.ECHARACTERTYPE.playerPotal:
			bPlayerType = true;
			break;
		case characterCtrl.ECHARACTERTYPE.boss:
		case characterCtrl.ECHARACTERTYPE.enemy:
		case characterCtrl.ECHARACTERTYPE.enemyPotal:
			bPlayerType = false;
			break;
		default:
			break;
		}
	}

	bool tagType(string tagName){
		if (bPlayerType) {
			if (tagName.Equals ("ENEMY") || 
				tagName.Equals ("ENEMYPOTAL")) {
				return true;
			}
		} else {
			if (tagName.Equals ("PLAYER") || 
				tagName.Equals ("PLAYERPOTAL")) {
				return true;
			}
		}
		return false;
	}

	void OnTriggerEnter2D(Collider2D coll) {

		// The side is read again on each contact, so a type change after Awake is followed; an
		// unlisted type keeps the previous side.
		characterType ();

		if (tagType(coll.gameObject.tag)) {
			_characterCtrl.addTarget (coll.gameObject);
		}


		if (!bPlayerType && coll.gameObject.CompareTag ("SKILLCOLLIDER")) {
			gameMgr.instance.playerSkillColliderPool.Add (this.gameObject);
		}
	}
}
