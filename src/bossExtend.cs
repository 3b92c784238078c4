/*
 * Adds boss extras on top of characterCtrl: a summon countdown with its slider and, in saint
 * dungeons, two top-bar HP sliders. Awake marks the character as saint, sets its debuff time,
 * hides the summon slider and, only in a saint dungeon, finds the saintHp widget under both UI
 * roots. Update copies HP into those widgets every frame. summonSet starts a countdown coroutine
 * that ends the summon through characterCtrl.summonRelease.
 */
using UnityEngine;
using System.Collections;

public class bossExtend : MonoBehaviour {

	public characterCtrl _characterCtrl;
	public animationMgr _aniMgr;

	public float summonRemainTimeSec;		//소환몹 사용시 남은 시간
	public float summonTotalTimeSec;		//소환몹 시간 제한 

	UISlider _summonSlider;
	UISlider saintHpSlider1;
	UISlider saintHpSlider2;

	Transform hpTextlTr1;
	Transform hpTextlTr2;

	void OnDestroy(){
		_characterCtrl = null;
	}

	void Awake(){
		_characterCtrl = GetComponent<characterCtrl>();
		_aniMgr = GetComponent<animationMgr>();
		// Set for every object carrying this component, whether or not the dungeon is a saint
		// dungeon.
		_characterCtrl._isSaint = true;

		characterType ();
		debufSet ();

		// The object needs a child named "summonTime" that carries a UISlider.
		Transform summonT = transform.FindChild ("summonTime");
		_summonSlider = summonT.GetComponent<UISlider> ();
		_summonSlider.gameObject.SetActive (false);

		if (dungeonManager.instance._isSaintDungeon) {
			// Both the normal and the width UI roots are looked up by fixed path and kept showing
			// the same HP.
			GameObject topUIs1 = GameObject.Find ("/root/UI Root/uiCamera/main/topUi");
			GameObject topUIs2 = GameObject.Find ("/root/UI Root_width/uiCamera/main/topUi");

			GameObject SaintHpGo1 = topUIs1.transform.FindChild ("saintHp").gameObject;
			GameObject SaintHpGo2 = topUIs2.transform.FindChild ("saintHp").gameObject;

			saintHpSlider1 = SaintHpGo1.GetComponent<UISlider> ();
			saintHpSlider2 = SaintHpGo2.GetComponent<UISlider> ();

			hpTextlTr1 = SaintHpGo1.transform.FindChild ("text");
			hpTextlTr2 = SaintHpGo2.transform.FindChild ("text");
		}


	}

	void Update() {
		// saintHpSlider1 is assigned only in a saint dungeon, so outside one this does nothing.
		if (saintHpSlider1 != null && dungeonManager.instance._isSaintDungeon) {
			saintHpSlider2.value = saintHpSlider1.value = _characterCtrl._hp / _characterCtrl._totalHp;
			string hpText = string.Format("{0} / {1}", _characterCtrl._hp.getAlphabetStr(), _characterCtrl._totalHp.getAlphabetStr());			
			gameObjectSetMgr.instance.setGameObjectLabel(hpTextlTr1, hpText);
			gameObjectSetMgr.instance.setGameObjectLabel(hpTextlTr2, hpText);
		}
	}

	public void summonSet(float sec, float totalTimeSec){
		// Stops any running countdown first, so a repeated call restarts the countdown instead of
		// running two at once.
		StopCoroutine ("summonTime");
		summonRemainTimeSec = sec;
		summonTotalTimeSec = totalTimeSec;

		// When sec is zero or less, the values are only stored and no countdown starts.
		if (summonRemainTimeSec > 0) {
			_summonSlider.gameObject.SetActive (true);
			_aniMgr.setSummonAni (true, this.transform.position);
			_characterCtrl._isSummon = true;
			StartCoroutine ("summonTime");

			_summonSlider.value = 1; 
		}
	}

	IEnumerator summonTime(){
		while (true) {
			yield return new WaitForSeconds (1 / gameMgr.instance.gameSpeed);
			// The slider shows the ratio before the decrement, so it lags one tick: with 10 of 10
			// seconds, the first tick shows 1 and leaves 9. After the count reaches 0, one more
			// tick passes, the slider shows 0, and the end animation's returned time goes to
			// summonRelease.
			_summonSlider.value = summonRemainTimeSec/summonTotalTimeSec;
			summonRemainTimeSec--;

			if (summonRemainTimeSec <= 0) {
				yield return new WaitForSeconds (1 / gameMgr.instance.gameSpeed);
				_summonSlider.value = summonRemainTimeSec/summonTotalTimeSec;
				float endTime = _aniMgr.setSummonAni (false, this.transform.position);
				_characterCtrl.summonRelease (endTime);					
				yield break;
			}
		}
	}
		
	public void debufSet(){
		// Copies the shared boss debuff duration from globalGameData onto this character.
		_characterCtrl._debuffTime = globalGameData.bossDebuffTime;
	}

	public void characterType(){
	}

}
