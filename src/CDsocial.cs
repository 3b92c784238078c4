/*
 * Routes social logins and score reporting for Facebook, Google Play Games and iOS Game Center
 * through three static MadSocialInterface managers. Awake sets all three up together, but only
 * while the shared Facebook manager is still unset. Each login method plays a button sound, starts
 * the provider login with a private callback and turns on the network loading indicator. The
 * callback turns the indicator off and, on success, asks CDnetworkMgr to link the account under a
 * short provider tag with the provider's user id. Achievement, leaderboard and UI calls all go to
 * the Google Play Games manager and are skipped while it tests false.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Mad;

public class CDsocial : MonoBehaviour {
	
	/// <summary>
	/// Static, so the managers outlive any one CDsocial component and a later instance reuses them
	/// instead of initializing them again.
	/// </summary>
	static MadSocialInterface _fbMgr;
	static MadSocialInterface _gpgMgr;
	static MadSocialInterface _iosGcMgr;

	
	private static CDsocial _instance = null;

	/// <summary>
	/// Lazily creates a GameObject carrying CDsocial when none has registered; adding the component
	/// runs Awake, which also assigns _instance.
	/// </summary>
	public static CDsocial instance {
		get {
			if(_instance == null) {
				_instance = new GameObject("CDsocial", typeof(CDsocial)).GetComponent<CDsocial>();
			}
			return _instance;
		}
	}

	void Start () {
		
	}
	void Awake(){
		_instance = this;
		// The Facebook manager doubles as the first-run marker, so the three providers are
		// initialized only while it is still null.
		if(_fbMgr == null)
		{
			initFb();
			initGpg();
			initIOSGC();
		}
	}
	
	
	void initFb()
	{
		_fbMgr = MadFb.instance;
		_fbMgr.initialized(onFbInitializedResult);
	}
	
	void onFbInitializedResult(bool success)
	{

	}
	
	public void onFbLogin()
	{	
		soundMgr.instance.PlaySound ("buttonSound", globalGameData.soundVolume);
		_fbMgr.login(onFbLoginResult);
		
		if(CDnetworkMgr.instance){
			CDnetworkMgr.instance.networkLoading (true);
		}
	}
	
	private void onFbLoginResult(bool success)
	{
		if (CDnetworkMgr.instance) {
			CDnetworkMgr.instance.networkLoading (false);
		}
		if (success) {
			// The first argument tags the provider ("fb" here, "gp" and "gc" in the other
			// callbacks) and is sent together with that provider's user id.
			CDnetworkMgr.instance.requestAccountLink ("fb", _fbMgr.getUserId ());
			// On success the Facebook button, if it is in the scene, switches to its "on" sprite
			// and its child "text" label to the localized "connected" string.
			GameObject btn = GameObject.Find ("fbBtn");
			if(btn){
				UIButton button = btn.GetComponent<UIButton>();
				if(button){
					button.normalSprite = "31_facebook_on";
					UILabel label = button.transform.FindChild("text").GetComponent<UILabel>();
					if(label){
						label.text = stringMgr.instance.getJsonToStringData("connected");
					}
				}
			}
		}
	}
	
	void initGpg()
	{
		_gpgMgr = MadGpg.instance;
		_gpgMgr.initialized(onGpgInitializedResult);
		// Registers LoadAchievementInfo as the handler for achievement data, right after the init
		// callback.
		_gpgMgr.laodAchievementInfo (LoadAchievementInfo);
	}
	
	void onGpgInitializedResult(bool success)
	{
	}
	
	public void onGpgLogin()
	{
		soundMgr.instance.PlaySound ("buttonSound", globalGameData.soundVolume);
		_gpgMgr.login(onGpgLoginResult);	
		
		if(CDnetworkMgr.instance){
			CDnetworkMgr.instance.networkLoading (true);
		}
	}

	private void onGpgLoginResult(bool success)
	{
		if (CDnetworkMgr.instance) {
			CDnetworkMgr.instance.networkLoading (false);
		}
		if (success) {
			// A stored value of 0 under the globalGameData.gpgLogin key is taken as the first GPG
			// login and triggers the account link; any other value skips linking.
			if(PlayerPrefs.GetInt(globalGameData.gpgLogin) == 0)
			{//최초의 gpg 로그인
				CDnetworkMgr.instance.requestAccountLink("gp", _gpgMgr.getUserId ());
			}else
			{//두번이상의 gpg 로그인
				if(globalGameData.mainTitleScene)
				{//타이틀씬에만 게스트에서 넘어올 수있음.
					globalGameData.loadGusetID = true;
				}
			}

		}else{
			// A failed login on the title scene also sets loadGusetID, so both this path and a
			// repeat login end with the same flag.
			if(globalGameData.mainTitleScene)
			{
				globalGameData.loadGusetID = true;
			}

		}

	}

	void LoadAchievementInfo (IAchievement[] achievementInfo)
	{
		if(achievementInfo != null)
		{

			for( int i = 0; i < achievementInfo.Length; i++ )
			{
			}
		}
	}
	
	void initIOSGC()
	{
		_iosGcMgr = MadIOSGC.instance;
		_iosGcMgr.initialized(onIOSGCInitializedResult);
	}
	
	void onIOSGCInitializedResult(bool success)
	{
	}
	
	public void onIOSGCLogin()
	{
		soundMgr.instance.PlaySound ("buttonSound", globalGameData.soundVolume);
		if(CDnetworkMgr.instance){
			CDnetworkMgr.instance.networkLoading (true);
		}

		_iosGcMgr.login(onIOSGCLoginResult);
		
	}
	
	private void onIOSGCLoginResult(bool success)
	{
		if (CDnetworkMgr.instance) {
			CDnetworkMgr.instance.networkLoading (false);
		}
		if (success) {

			CDnetworkMgr.instance.requestAccountLink ("gc", _iosGcMgr.getUserId ());

			GameObject btn = GameObject.Find ("GcBtn");
			
			if(btn){
				UIButton button = btn.GetComponent<UIButton>();
				if(button){
					button.normalSprite = "31_gamecenter_on";
					UILabel label = button.transform.FindChild("text").GetComponent<UILabel>();
					if(label){
						label.text = stringMgr.instance.getJsonToStringData("connected");
					}
				}
			}
		}
	}
	
	public void onSendLevleAchievement(string name, int index)
	{
		if(_gpgMgr)
		{
			// Passes the value stored at achievementMgr.instance.level[index] and a fixed 0, so
			// index must lie inside that array; the page and touch variants below differ only in
			// the array they read.
			_gpgMgr.sendAchievement(name, achievementMgr.instance.level[index], 0, onSendLevelAchievementCallback);
		} 
	}

	private void onSendLevelAchievementCallback(bool success)
	{
	}

	///페이지
	public void onSendPageAchievement(string name, int index)
	{
		if(_gpgMgr)
		{
			_gpgMgr.sendAchievement(name, achievementMgr.instance.page[index], 0, onSendPageAchievementCallback);
		} 
	}

	private void onSendPageAchievementCallback(bool success)
	{
	}
	///터치
	public void onSendTouchAchievement(string name, int index)
	{
		if(_gpgMgr)
		{
			_gpgMgr.sendAchievement(name, achievementMgr.instance.touch[index], 0, onSendTouchAchievementCallback);
		} 
	}
	
	private void onSendTouchAchievementCallback(bool success)
	{
	}

	
	public void onShowAchievementUi()
	{
		if(_gpgMgr)
		{
			_gpgMgr.showAchievementUi();
		}
	}
	
	/*
	//리더보드
	====================================================
	*/	
	public void onSendLeaderboardLevel(int level)
	{
		if(_gpgMgr)
		{
			// Both leaderboard methods send through the same callback and differ only in the name,
			// id string and score they pass.
			_gpgMgr.sendLeaderboard("LevelRank", "YOUR_LEVELRANK_LEADERBOARD_ID", level, onSendLeaderboardCallback);
		}
	}
	
	public void onSendLeaderboardBestStage(int bestStage)
	{
		if(_gpgMgr)
		{
			_gpgMgr.sendLeaderboard("BestStage", "YOUR_BESTSTAGE_LEADERBOARD_ID", bestStage, onSendLeaderboardCallback);
		}
	}
	
	private void onSendLeaderboardCallback(bool success)
	{
	}
	
	public void onshowLeaderboardUi()
	{
		if(_gpgMgr)
		{
			_gpgMgr.showLeaderboardUi();
		}
	}
	//////////////////////////////////////////////////
}
