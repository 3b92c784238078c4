/*
 * Sets up the video, interstitial and popup ad wrappers and gives the game entry points to show
 * them. Awake registers the singleton and initialises all three, using the device unique id. Start
 * keeps the object across scenes. startVideoAds uses the last reported ready state to choose
 * between showing a video and the game's fallback.
 */
using UnityEngine;

public class cfMgr : MonoBehaviour {
	static cfMgr _instance;
	MadVideoAds _videoAds;

	string _userId = string.Empty;
	/// <summary>
	/// Starts as true, so a video is attempted until the ready callback reports otherwise.
	/// </summary>
	bool videoAdsReadyOk = true;

	public static cfMgr instance {
		get{ 
			if (_instance == null) {
				_instance = new GameObject ("cfMgr", typeof(cfMgr)).GetComponent<cfMgr> ();
			}
			return _instance;
		}
	}

	void Awake() {  
		_instance = this;
		init ();
	}

	void init(){
		_userId = Mad.MadUtil.instance.getDeviceUniqueId ();

		initVideoAds ();
		initAdmob ();
		initIgaworks ();
	}

	void Start () {

		DMScene.DontDestroyOnScene (gameObject);
	}

	void initVideoAds(){
		string propertyId = string.Empty;

		propertyId = "VIDEO_ADS_PROPERTY_ID";

		// The googlePlus flag switches to a second property id.
		if (globalGameData.googlePlus)
			propertyId = "VIDEO_ADS_PROPERTY_ID_GOOGLE";

		_videoAds = MadVideoAds.instance;
		_videoAds.initAds (propertyId, _userId, new MadVideoAdsInterface.OnReady (onReadyVideoAds));
    
	}

	void onReadyVideoAds(bool readyOk){
		videoAdsReadyOk = readyOk;
	}

	public void startVideoAds(MadVideoAdsInterface.OnShowResult resultDelegate, bool gameSpeedUp){
		// Pauses the game and locks the menu before showing the ad, which reports its result to
		// resultDelegate. When not ready, gameMgr.videoFialAndcfadmob takes over with the
		// gameSpeedUp flag.
		if (videoAdsReadyOk) {
			gameMgr.instance.pauseUnity (true);

			gameMgr.instance.setMenuLock (true);
			_videoAds.showAds (resultDelegate);
		} else {
			gameMgr.instance.videoFialAndcfadmob (gameSpeedUp);
		}
	}

	void initAdmob(){
		DsAdmob.instance.initInterstitial ("ADMOB_INTERSTITIAL_UNIT_ID");
	}

	public void startAdmob(DsAdmob.AdmobInterstitialClosedDelegate interstitialClosedDelegate){
		DsAdmob.instance.showInterstitialAd (interstitialClosedDelegate);
	}

	void initIgaworks(){
		// Uses the same device unique id as _userId, set before initIgaworks runs.
		DsIgaworks.instance.userName = Mad.MadUtil.instance.getDeviceUniqueId ();
		DsIgaworks.instance.initIgaworks ();
	}

	public void showIgaworksNotiPopup(DsIgaworks.NotiPopupCloseDelegte notiPopupCloseDelegte){
		DsIgaworks.instance.showNotiPopup ("test_popup_space", notiPopupCloseDelegte);
	}
}
