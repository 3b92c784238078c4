/*
 * Decides which side a character fights on and adds colliding opponents as attack targets. Awake
 * caches the characterCtrl and sorts its type into player side or enemy side. Each trigger
 * re-sorts it, and tagType then checks the other collider's tag against the opposing side.
 */
using UnityEngine;

public class bossCtrl : MonoBehaviour {
	public characterCtrl _characterCtrl;

	private bool bPlayerType;

	void OnDestroy(){
		_characterCtrl = null;
	}


	void Awake(){
		_characterCtrl = GetComponent<characterCtrl>();
		characterType ();

	}

	void Update() {
		
	}

	public void characterType(){
		// player, fellow and playerPotal count as player side; boss, enemy and enemyPotal count as
		// enemy side. Any other type keeps the previous value, which starts as false.
		switch (_characterCtrl._cType) {
		case (characterCtrl.ECHARACTERTYPE.player):
			bPlayerType = true;
			break;
		case (characterCtrl.ECHARACTERTYPE.fellow):
			bPlayerType = true;
			break;
		case (characterCtrl.ECHARACTERTYPE.boss):
			bPlayerType = false;
			break;
		case (characterCtrl.ECHARACTERTYPE.enemy):
			bPlayerType = false;
			break;
		case (characterCtrl.ECHARACTERTYPE.playerPotal):
			bPlayerType = true;
			break;
		case (characterCtrl.ECHARACTERTYPE.enemyPotal):
			bPlayerType = false;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Player side targets the "ENEMY" and "ENEMYPOTAL" tags; enemy side targets "PLAYER" and
	/// "PLAYERPOTAL".
	/// </summary>
	bool tagType(string tagName){
		if (bPlayerType) {			//플레이어 또는 펠로우
			if (tagName.Equals ("ENEMY") ||
				tagName.Equals ("ENEMYPOTAL")) {
				return true;
			} else {
				return false;
			}
		} else if(tagName.Equals ("PLAYER") ||
			tagName.Equals ("PLAYERPOTAL")) {		//적
			return true;
		}
		return false;
	}

	void OnTriggerEnter2D(Collider2D coll){			//기본공격 충돌
		// Re-sorted on every trigger so that a change to _cType after Awake takes effect.
		characterType ();
		if (tagType (coll.tag)) {
			_characterCtrl.addTarget (coll.gameObject);
		}

		// An enemy-side object touched by a "SKILLCOLLIDER" adds its own GameObject to gameMgr's
		// playerSkillColliderPool.
		if (!bPlayerType && coll.gameObject.CompareTag ("SKILLCOLLIDER")) {
			gameMgr.instance.playerSkillColliderPool.Add (gameObject);
		}
	}

}
