/*
 * Sets up the options popup when its PlayMaker state is entered. OnEnter finds each scene object
 * by hierarchy path, wires NGUI click handlers to the private toggle methods, and draws every
 * toggle from the values saved in PlayerPrefs. Each handler plays the button sound, updates the
 * running game through gameMgr or soundMgr, redraws its buttons and writes the new value to
 * PlayerPrefs, so the stored value and the drawn state stay in step. On/off settings are stored as
 * 0 for on and 1 for off, and camera size is stored as 1, 2 or 3. The popup objects must already
 * be in the scene when the state is entered, since each looked-up object is used directly.
 */
using UnityEngine;
using DataSets.Scripts;
using MVCoverView;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class optionPopupInitialize : FsmStateAction
	{

		/// <summary>
		/// Copies the member ID to the system clipboard by loading the ID label's text into a new
		/// TextEditor and calling Copy. It reads the label, not the table, so it copies whatever
		/// OnEnter last wrote there.
		/// </summary>
		void clickCopy() {


			GameObject idLabelObj = GameObject.Find("optionPopup/memberID/value");
			UILabel idLabel = idLabelObj.GetComponent<UILabel>();
			TextEditor te = new TextEditor ();
			te.content = new GUIContent (idLabel.text);
			te.OnFocus ();
			te.Copy();
		}
		/// <summary>
		/// Turns speech on. It sets gameMgr's flag and calls speechOn(true), highlights the ON
		/// button, and saves 0, which OnEnter reads back as on.
		/// </summary>
		void speechOn() {
			soundMgr.instance.PlaySound("buttonSound",globalGameData.soundVolume);
			gameMgr.instance.isSpeechOn = true;
			gameMgr.instance.speechOn (true);
			GameObject onObj = GameObject.Find("optionPopup/btnInfo/speechOnBtn");
			GameObject offObj = GameObject.Find("optionPopup/btnInfo/speechOffBtn");
			onOffSprite (onObj.transform, offObj.transform, true);
			PlayerPrefs.SetInt(globalGameData.speechOnOff, 0);
			PlayerPrefs.Save ();
		}
		/// <summary>
		/// Mirror of speechOn. It saves 1, which OnEnter reads back as off.
		/// </summary>
		void speechOff() {
			soundMgr.instance.PlaySound("buttonSound",globalGameData.soundVolume);
			gameMgr.instance.isSpeechOn = false;
			gameMgr.instance.speechOn (false);

			GameObject onObj = GameObject.Find("optionPopup/btnInfo/speechOnBtn");
			GameObject offObj = GameObject.Find("optionPopup/btnInfo/speechOffBtn");
			onOffSprite (onObj.transform, offObj.transform, false);
			PlayerPrefs.SetInt(globalGameData.speechOnOff, 1);
			PlayerPrefs.Save ();
		}


		/// <summary>
		/// Unlike speechOn, this only sets gameMgr's flag and calls no gameMgr method.
		/// </summary>
		void damageOn() {
			soundMgr.instance.PlaySound("buttonSound",globalGameData.soundVolume);
			gameMgr.instance.isDamageEffectOn = true;
			GameObject onObj = GameObject.Find("optionPopup/btnInfo/damageOnBtn");
			GameObject offObj = GameObject.Find("optionPopup/btnInfo/damageOffBtn");
			onOffSprite (onObj.transform, offObj.transform, true);
			PlayerPrefs.SetInt(globalGameData.damageOnOff, 0);
			PlayerPrefs.Save ();
		}
		void damageOff() {
			soundMgr.instance.PlaySound("buttonSound",globalGameData.soundVolume);
			gameMgr.instance.isDamageEffectOn = false;
			GameObject onObj = GameObject.Find("optionPopup/btnInfo/damageOnBtn");
			GameObject offObj = GameObject.Find("optionPopup/btnInfo/damageOffBtn");
			onOffSprite (onObj.transform, offObj.transform, false);
			PlayerPrefs.SetInt(globalGameData.damageOnOff, 1);
			PlayerPrefs.Save ();
		}
		/// <summary>
		/// Saves 0 and then unmutes sound effects through soundMgr. OnEnter applies the same mute
		/// state from the saved value each time the state is entered.
		/// </summary>
		void soundOn() {
			soundMgr.instance.PlaySound("buttonSound",globalGameData.soundVolume);
			GameObject onObj = GameObject.Find("optionPopup/btnInfo/soundOnBtn");
			GameObject offObj = GameObject.Find("optionPopup/btnInfo/soundOffBtn");
			onOffSprite (onObj.transform, offObj.transform, true);
			PlayerPrefs.SetInt(globalGameData.soundOption, 0);
			PlayerPrefs.Save ();
			soundMgr.instance.setSoundMute (false);
		}
		/// <summary>
		/// The button sound is played before sound effects are muted, and 1 is saved so the next
		/// entry mutes again.
		/// </summary>
		void soundOff() {
			soundMgr.instance.PlaySound("buttonSound",globalGameData.soundVolume);
			GameObject onObj = GameObject.Find("optionPopup/btnInfo/soundOnBtn");
			GameObject offObj = GameObject.Find("optionPopup/btnInfo/soundOffBtn");
			onOffSprite (onObj.transform, offObj.transform, false);
			PlayerPrefs.SetInt(globalGameData.soundOption, 1);
			PlayerPrefs.Save ();
			soundMgr.instance.setSoundMute (true);
		}

		/// <summary>
		/// Same steps as soundOn, applied to the music option and to soundMgr's music mute.
		/// </summary>
		void musicOn() {
			soundMgr.instance.PlaySound("buttonSound",globalGameData.soundVolume);
			GameObject onObj = GameObject.Find("optionPopup/btnInfo/musicOnBtn");
			GameObject offObj = GameObject.Find("optionPopup/btnInfo/musicOffBtn");
			onOffSprite (onObj.transform, offObj.transform, true);
			PlayerPrefs.SetInt(globalGameData.musicOption, 0);
			PlayerPrefs.Save ();
			soundMgr.instance.setMusicMute (false);
		}
		void musicOff() {
			soundMgr.instance.PlaySound("buttonSound",globalGameData.soundVolume);
			GameObject onObj = GameObject.Find("optionPopup/btnInfo/musicOnBtn");
			GameObject offObj = GameObject.Find("optionPopup/btnInfo/musicOffBtn");
			onOffSprite (onObj.transform, offObj.transform, false);
			PlayerPrefs.SetInt(globalGameData.musicOption, 1);
			PlayerPrefs.Save ();
			soundMgr.instance.setMusicMute (true);
		}
		/// <summary>
		/// Stores option 1 and passes a scale of 0.8 to cameraSizeChanging. Across the three size
		/// handlers, stored values 1, 2 and 3 pair with scales 0.8, 1 and 1.2.
		/// </summary>
		void cameraSize1() {
			soundMgr.instance.PlaySound("buttonSound",globalGameData.soundVolume);
			GameObject btn1Obj = GameObject.Find("cameraSize/sizeBtn1");
			GameObject btn2Obj = GameObject.Find("cameraSize/sizeBtn2");
			GameObject btn3Obj = GameObject.Find("cameraSize/sizeBtn3");
			PlayerPrefs.SetInt(globalGameData.cameraSizeOption, 1);
			PlayerPrefs.Save ();
			cameraSizeSprite (btn1Obj.transform, btn2Obj.transform, btn3Obj.transform, 1);
			gameMgr.instance.cameraSizeChanging (0.8F);
		}
		void cameraSize2() {
			soundMgr.instance.PlaySound("buttonSound",globalGameData.soundVolume);
			GameObject btn1Obj = GameObject.Find("cameraSize/sizeBtn1");
			GameObject btn2Obj = GameObject.Find("cameraSize/sizeBtn2");
			GameObject btn3Obj = GameObject.Find("cameraSize/sizeBtn3");
			PlayerPrefs.SetInt(globalGameData.cameraSizeOption, 2);
			PlayerPrefs.Save ();
			cameraSizeSprite (btn1Obj.transform, btn2Obj.transform, btn3Obj.transform, 2);
			gameMgr.instance.cameraSizeChanging (1F);
		}
		void cameraSize3() {
			soundMgr.instance.PlaySound("buttonSound",globalGameData.soundVolume);
			GameObject btn1Obj = GameObject.Find("cameraSize/sizeBtn1");
			GameObject btn2Obj = GameObject.Find("cameraSize/sizeBtn2");
			GameObject btn3Obj = GameObject.Find("cameraSize/sizeBtn3");
			PlayerPrefs.SetInt(globalGameData.cameraSizeOption, 3);
			PlayerPrefs.Save ();
			cameraSizeSprite (btn1Obj.transform, btn2Obj.transform, btn3Obj.transform, 3);
			gameMgr.instance.cameraSizeChanging (1.2F);
		}

		/// <summary>
		/// Shows which side of an ON/OFF pair is selected. The chosen side gets the highlight
		/// colour tag in its label and the 01_nomal sprite; the other side gets the dimmed tag and
		/// the 01_disable sprite. Each transform needs a UIButton on itself and a child named text
		/// that carries a UILabel.
		/// </summary>
		void onOffSprite(Transform onTr, Transform offTr, bool on) {
			UILabel onText = onTr.FindChild ("text").GetComponent<UILabel> ();
			UILabel offText = offTr.FindChild ("text").GetComponent<UILabel> ();
			UIButton onBtn = onTr.GetComponent<UIButton> ();
			UIButton offBtn = offTr.GetComponent<UIButton> ();
			if (on) {
				onText.text = "[DBD283FF]ON";
				offText.text = "[888888FF]OFF";
				onBtn.normalSprite = "01_nomal";
				offBtn.normalSprite = "01_disable";
			} else {
				onText.text = "[888888FF]ON";
				offText.text = "[DBD283FF]OFF";
				onBtn.normalSprite = "01_disable";
				offBtn.normalSprite = "01_nomal";
			}
		}

		/// <summary>
		/// Highlights one of the three size buttons. num 0 is drawn like 2 because
		/// PlayerPrefs.GetInt returns 0 for a key never saved, so the middle size shows as selected
		/// until the player picks one. Any value outside 0 to 3 leaves all three buttons as they
		/// were.
		/// </summary>
		void cameraSizeSprite(Transform size1Tr, Transform size2Tr, Transform size3Tr, int num) {
			UIButton size1Btn = size1Tr.GetComponent<UIButton> ();
			UIButton size2Btn = size2Tr.GetComponent<UIButton> ();
			UIButton size3Btn = size3Tr.GetComponent<UIButton> ();

			UILabel size1Text = size1Tr.FindChild ("text").GetComponent<UILabel> ();
			UILabel size2Text = size2Tr.FindChild ("text").GetComponent<UILabel> ();
			UILabel size3Text = size3Tr.FindChild ("text").GetComponent<UILabel> ();

			if (num == 1) {
				size1Text.text = "[DBD283FF]1";
				size2Text.text = "[888888FF]2";
				size3Text.text = "[888888FF]3";
				size1Btn.normalSprite = "01_nomal";
				size2Btn.normalSprite = "01_disable";
				size3Btn.normalSprite = "01_disable";
			} else if (num == 2 || num == 0) {
				size1Text.text = "[888888FF]1";
				size2Text.text = "[DBD283FF]2";
				size3Text.text = "[888888FF]3";
				size1Btn.normalSprite = "01_disable";
				size2Btn.normalSprite = "01_nomal";
				size3Btn.normalSprite = "01_disable";
			} else if (num == 3) {
				size1Text.text = "[888888FF]1";
				size2Text.text = "[888888FF]2";
				size3Text.text = "[DBD283FF]3";
				size1Btn.normalSprite = "01_disable";
				size2Btn.normalSprite = "01_disable";
				size3Btn.normalSprite = "01_nomal";
			}
		}

		/// <summary>
		/// Wires and draws the whole popup in one pass, then calls Finish so the state completes on
		/// entry.
		/// </summary>
		public override void OnEnter()
		{
			// num is reused for each PlayerPrefs read below, and onOffBool is reused for each
			// on/off pair.
			int num = 0;
			string loginTypeString = string.Empty;
			bool onOffBool = false;

			GameObject copyBtnObj = GameObject.Find ("optionPopup/copyBtn");
			UIButton copyBtn = copyBtnObj.GetComponent<UIButton> ();


			// The copy handler is wired and the button is then hidden. The ID is therefore shown
			// but cannot be copied unless the button is activated again.
			copyBtn.onClick.Add (new EventDelegate (clickCopy));

			copyBtn.gameObject.SetActive (false);

			UILabel privacyText = GameObject.Find ("/optionPopup/fanSite/PrivacyBtn/text").GetComponent<UILabel> ();
			// Only the kr language gets the Korean privacy label; every other language gets the
			// English one.
			if(globalGameData.gameLanguageType==globalGameData.languageType.kr)
			{
				privacyText.text = "개인정보취급방침";
			}
			else
			{
				privacyText.text = "User's Privacy";
			}

			GameObject idObj = GameObject.Find ("/optionPopup/memberID/value");
			// The member ID comes from the user id in the loaded table root and is written to the
			// value label through gameObjectSetMgr.
			gameObjectSetMgr.instance.setGameObjectLabel (idObj.transform, CDTables.rootJson["tables"]["user"]["id"].Value);



			GameObject damageOnObj = GameObject.Find ("optionPopup/btnInfo/damageOnBtn");
			UIButton damageOnBtn = damageOnObj.GetComponent<UIButton> ();
			damageOnBtn.onClick.Add (new EventDelegate (damageOn));
			GameObject damageOffObj = GameObject.Find ("optionPopup/btnInfo/damageOffBtn");
			UIButton damageOffBtn = damageOffObj.GetComponent<UIButton> ();
			damageOffBtn.onClick.Add (new EventDelegate (damageOff));
			// A missing key reads as 0, so damage effects show as on until a choice is saved. This
			// only draws the buttons; unlike sound and music below, the saved value is not pushed
			// into gameMgr.
			num = PlayerPrefs.GetInt (globalGameData.damageOnOff);
			if (num == 0) {
				onOffBool = true;
			} else {
				onOffBool = false;
			}
			onOffSprite (damageOnObj.transform, damageOffObj.transform, onOffBool);



			GameObject speechOnObj = GameObject.Find ("optionPopup/btnInfo/speechOnBtn");
			UIButton speechOnBtn = speechOnObj.GetComponent<UIButton> ();
			speechOnBtn.onClick.Add (new EventDelegate (speechOn));
			GameObject speechOffObj = GameObject.Find ("optionPopup/btnInfo/speechOffBtn");
			UIButton speechOffBtn = speechOffObj.GetComponent<UIButton> ();
			speechOffBtn.onClick.Add (new EventDelegate (speechOff));
			// As with damage, the saved speech value is drawn but not applied to gameMgr here.
			num = PlayerPrefs.GetInt (globalGameData.speechOnOff);
			if (num == 0) {
				onOffBool = true;
			} else {
				onOffBool = false;
			}
			onOffSprite (speechOnObj.transform, speechOffObj.transform, onOffBool);




			GameObject soundOnObj = GameObject.Find ("optionPopup/btnInfo/soundOnBtn");
			UIButton soundOnBtn = soundOnObj.GetComponent<UIButton> ();
			soundOnBtn.onClick.Add (new EventDelegate (soundOn));
			GameObject soundOffObj = GameObject.Find ("optionPopup/btnInfo/soundOffBtn");
			UIButton soundOffBtn = soundOffObj.GetComponent<UIButton> ();
			soundOffBtn.onClick.Add (new EventDelegate (soundOff));
			num = PlayerPrefs.GetInt (globalGameData.soundOption);
			if (num == 0) {
				onOffBool = true;
			} else {
				onOffBool = false;
			}
			onOffSprite (soundOnObj.transform, soundOffObj.transform, onOffBool);
			// Applies the saved state. A stored 1 gives onOffBool false and mutes, while a missing
			// key reads as 0 and leaves sound unmuted.
			soundMgr.instance.setSoundMute (!onOffBool);


			GameObject musicOnObj = GameObject.Find ("optionPopup/btnInfo/musicOnBtn");
			UIButton musicOnBtn = musicOnObj.GetComponent<UIButton> ();
			musicOnBtn.onClick.Add (new EventDelegate (musicOn));
			GameObject musicOffObj = GameObject.Find ("optionPopup/btnInfo/musicOffBtn");
			UIButton musicOffBtn = musicOffObj.GetComponent<UIButton> ();
			musicOffBtn.onClick.Add (new EventDelegate (musicOff));
			num = PlayerPrefs.GetInt (globalGameData.musicOption);
			if (num == 0) {
				onOffBool = true;
			} else {
				onOffBool = false;
			}
			onOffSprite (musicOnObj.transform, musicOffObj.transform, onOffBool);
			// Music follows the same rule: a stored 1 mutes music, and 0 or a missing key leaves
			// it playing.
			soundMgr.instance.setMusicMute (!onOffBool);
			//Camera Size
			GameObject size1Obj = GameObject.Find ("cameraSize/sizeBtn1");
			UIButton size1Btn = size1Obj.GetComponent<UIButton> ();
			size1Btn.onClick.Add (new EventDelegate (cameraSize1));
			GameObject size2Obj = GameObject.Find ("cameraSize/sizeBtn2");
			UIButton size2Btn = size2Obj.GetComponent<UIButton> ();
			size2Btn.onClick.Add (new EventDelegate (cameraSize2));
			GameObject size3Obj = GameObject.Find ("cameraSize/sizeBtn3");
			UIButton size3Btn = size3Obj.GetComponent<UIButton> ();
			size3Btn.onClick.Add (new EventDelegate (cameraSize3));
			// The value is read as stored and passed straight through. A 0 from a missing key is
			// drawn as size 2, but no camera scale is applied here.
			num = PlayerPrefs.GetInt (globalGameData.cameraSizeOption);

			cameraSizeSprite (size1Obj.transform, size2Obj.transform, size3Obj.transform, num);

			GameObject coupon = GameObject.Find ("info/coupon");

			GameObject facebookBtnObj = GameObject.Find ("fbBtn");
			UIButton facebookBtn = facebookBtnObj.GetComponent<UIButton> ();
			UILabel facebookBtnLabel = facebookBtn.transform.FindChild ("text").GetComponent<UILabel> ();

			GameObject fanSiteObj = GameObject.Find ("optionPopup/fanSite");
			Transform naverBtn = fanSiteObj.transform.FindChild ("naverSiteBtn");
			Transform faceBookBtn = fanSiteObj.transform.FindChild ("faceBookSiteBtn");

			// The naver button is shown only for kr, and the Facebook fan-site button is hidden
			// only for cn.
			if(globalGameData.gameLanguageType!=globalGameData.languageType.kr)
			{
				naverBtn.gameObject.SetActive (false);
			}
			if(globalGameData.gameLanguageType==globalGameData.languageType.cn)
			{
				faceBookBtn.gameObject.SetActive (false);
			}

			GameObject gpgPanel = GameObject.Find ("gpgPanel");
			Transform gpgBtn = gpgPanel.transform.FindChild ("GPGBtn");
			Transform loadBtn = gpgPanel.transform.FindChild ("loadBtn");
			Transform saveBtn = gpgPanel.transform.FindChild ("saveBtn");
			UIButton gpgLoginBtn = gpgBtn.GetComponent<UIButton> ();

			UILabel gpgBtnLabel = gpgLoginBtn.transform.FindChild ("text").GetComponent<UILabel> ();

			// gpgLogin 0 shows the login button, and 1 shows the load and save buttons instead.
			// Any other value hides all three.
			num = PlayerPrefs.GetInt (globalGameData.gpgLogin);
			{
				gpgBtn.gameObject.SetActive (num == 0);
				loadBtn.gameObject.SetActive (num == 1);
				saveBtn.gameObject.SetActive (num == 1);
			}
			GameObject gcPanel = GameObject.Find ("gcPanel");
			Transform gcBtn = gcPanel.transform.FindChild ("GcBtn");
			Transform gcLoadBtn = gcPanel.transform.FindChild ("loadBtn");
			Transform gcSaveBtn = gcPanel.transform.FindChild ("saveBtn");
			UIButton gcLoginBtn = gcBtn.GetComponent<UIButton> ();
			UILabel gcBtnLabel = gcLoginBtn.transform.FindChild ("text").GetComponent<UILabel> ();

			num = PlayerPrefs.GetInt (globalGameData.gcLogin);

			// These visibility settings are overridden further down, where all three Game Center
			// buttons are hidden after the Facebook label is set.
			gcBtn.gameObject.SetActive (num == 0);
			gcLoadBtn.gameObject.SetActive (num == 1);
			gcSaveBtn.gameObject.SetActive (num == 1);

			string verString = stringMgr.instance.getJsonToStringData("gameVersion");
			GameObject gameVerObj = GameObject.Find ("optionPopup/info/gameVerText");
			// Example: with verString v, clientType A, clientVer 1.0 and clientVerNum 5, the label
			// reads "v : A1.0(5)", with no separator between type and version.
			gameVerObj.transform.GetComponent<UILabel> ().text = verString + " : "  + globalGameData.clientType + globalGameData.clientVer + "(" + globalGameData.clientVerNum + ")";

			string helpString = stringMgr.instance.getJsonToStringData("inquire");
			GameObject helpTextObj = GameObject.Find ("optionPopup/info/helpText");  
			helpTextObj.transform.GetComponent<UILabel> ().text = helpString + " : "  + globalGameData.email;

			num = PlayerPrefs.GetInt (globalGameData.fbLogin);

			// When connected, the Facebook button gets the on sprite and its click handlers are
			// cleared, so clicking it does nothing. The button is hidden at the end either way.
			if (num == 0) {
				loginTypeString = stringMgr.instance.getJsonToStringData ("notConnected");
				facebookBtn.normalSprite = "31_facebook_off";
			} else {
				loginTypeString = stringMgr.instance.getJsonToStringData ("connected");
				facebookBtn.normalSprite = "31_facebook_on";
				facebookBtn.onClick.Clear ();
			}
			facebookBtnLabel.text = loginTypeString;
			// The Game Center buttons end up hidden whatever gcLogin held above.
			gcBtn.gameObject.SetActive (false);
			gcLoadBtn.gameObject.SetActive (false);
			gcSaveBtn.gameObject.SetActive (false);

			num = PlayerPrefs.GetInt (globalGameData.gpgLogin);
			// A connected Google Play button keeps its connected label and on sprite but loses its
			// click handlers.
			if (num == 0) {
				loginTypeString = stringMgr.instance.getJsonToStringData ("notConnected");
				gpgLoginBtn.normalSprite = "31_googleplay_off";
			} else {
				loginTypeString = stringMgr.instance.getJsonToStringData ("connected");
				gpgLoginBtn.normalSprite = "31_googleplay_on";
				gpgLoginBtn.onClick.Clear ();
			}
			gpgBtnLabel.text = loginTypeString;

			// saveBtnLock takes precedence over the login state and hides both save buttons after
			// their visibility was set above.
			if (gameMgr.instance.saveBtnLock) {
				saveBtn.gameObject.SetActive (false);
				gcSaveBtn.gameObject.SetActive (false);
			}

			// The Facebook button is hidden whatever login state was drawn on it above.
			facebookBtn.gameObject.SetActive (false);
			Finish ();
		}


	}
}
