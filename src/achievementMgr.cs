/*
 * A singleton that marks achievements complete in the user part of CDTables.rootJson and reports
 * them to CDsocial by kind and index. Thresholds come from rootJson["achievement"][kind] and
 * complete flags from the same index under tables/user/achievement, so the two lists must line up.
 */
using UnityEngine;
using DMSimpleJSON;

public class achievementMgr : MonoBehaviour {

	private static achievementMgr _instance;
	public static achievementMgr instance {
		get {
			if (_instance == null) {
				_instance = new GameObject ("achievementMgr", typeof(achievementMgr)).GetComponent<achievementMgr>();
			}
			return _instance;
		}
	}

	public string[] level { get { return achievementIds ("level"); } }
	public string[] page { get { return achievementIds ("page"); } }
	public string[] touch { get { return achievementIds ("touch"); } }

	void Awake(){
		_instance = this;
	}

	string[] achievementIds(string kind){
		string[] ids = new string[CDTables.rootJson ["achievement"] [kind].Count];
		for (int i = 0; i < ids.Length; i++)
			ids [i] = string.Format ("YOUR_{0}_ACHIEVEMENT_ID_{1}", kind.ToUpper (), i);
		return ids;
	}

	//업적 확인: 완료된 업적을 플랫폼에 보낸다
	public void completeCheck(){
		string[] kinds = { "level", "page", "touch" };
		foreach (string kind in kinds) {
			JSONNode userNode = CDTables.rootJson ["tables"] ["user"] ["achievement"] [kind];
			for (int i = 0; i < userNode.Count; i++) {
				if (userNode [i] ["complete"].AsBool)
					send (kind, i);
			}
		}
	}

	public void levelAchievmentCheck(int lv){
		achievmentCheck ("level", lv);
	}

	//최고 도달 페이지(1부터)
	public void pageAchievmentCheck(int page){
		achievmentCheck ("page", page);
	}

	void achievmentCheck(string kind, int value){
		JSONNode achNode = CDTables.rootJson ["achievement"] [kind];
		JSONNode userNode = CDTables.rootJson ["tables"] ["user"] ["achievement"] [kind];
		for (int i = 0; i < achNode.Count; i++) {
			// The complete flag keeps an entry from being sent twice here. With thresholds 5, 10
			// and 20, level 12 sends entries 0 and 1 unless they are already done, and each such
			// entry also runs the new-badge check.
			if (value >= achNode [i] ["value"].AsInt && !userNode [i] ["complete"].AsBool) {
				userNode [i] ["complete"].AsBool = true;
				send (kind, i);
				gameMgr.instance.achievementBtnNewImgCheck ();
			}
		}
	}

	void send(string kind, int index){
		if (kind == "level")
			CDsocial.instance.onSendLevleAchievement (kind, index);
		else if (kind == "page")
			CDsocial.instance.onSendPageAchievement (kind, index);
		else
			CDsocial.instance.onSendTouchAchievement (kind, index);
	}
}
