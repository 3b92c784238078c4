/*
 * Drives a staged event whose state lives in the user table's eventInfo node. Each frame, Update
 * works out the current day of step one from its start second. When the current step has started,
 * its condition holds and its end second has passed, that step is ended. Ending a step marks it
 * "end", advances the step number and saves the file. eventStep1CompleteCheck marks a step-zero
 * mission complete once a value reaches the table's target.
 */
using UnityEngine;
using DMSimpleJSON;

public class eventMgr : MonoBehaviour {

	public enum EEVENTSTEP {
		STEP0,
		eventStep1,
		eventStep2,
		eventStep3,
		eventStep4,
		eventStep5,
	}

	public enum EEVENTSTEP1_TYPE {
		fellowUpgrade,
		stoneDungeon,
		saintLevel,
		former,
		relic,
	}

	private static eventMgr _instance;
	public static eventMgr instance {
		get {
			if (_instance == null) {
				// AddComponent runs Awake, which also sets the instance, so either path leaves it
				// set.
				_instance = new GameObject ("eventMgr", typeof(eventMgr)).GetComponent<eventMgr>();
			}
			return _instance;
		}
	}

	public int eventStep1Day;

	JSONNode eventInfo {
		get { return CDTables.rootJson ["tables"] ["user"] ["eventInfo"]; }
	}

	public EEVENTSTEP currentEventStep {
		get { return (EEVENTSTEP)eventInfo ["eventStep"].AsInt; }
		set { eventInfo ["eventStep"].AsInt = (int)value; }
	}

	void Awake(){
		_instance = this;
	}

	void Update(){
		if (gameMgr.instance == null)
			return;
		int now = gameMgr.instance.LOCAL_SECOND;
		JSONNode info = eventInfo;
		int startDaySec = info ["eventStep1"] ["eventStartDaySec"].AsInt;
		// With a start of 1000 and now at 1000 + 2 × dayTime24Hour + 5, the result is day 3; a
		// start of 0 gives day 0.
		eventStep1Day = startDaySec > 0 ? (now - startDaySec) / globalGameData.dayTime24Hour + 1 : 0;

		// The step-three case checks step one's data and ends seven days after its start.
		// eventStep1 and eventStep5 have no case, so they are never advanced here.
		switch (currentEventStep) {
		case EEVENTSTEP.STEP0:
			stepEnd (info ["eventStep0"], missionsDone (info ["eventStep0"]), 0, now);
			break;
		case EEVENTSTEP.eventStep2:
			stepEnd (info ["eventStep2"], true, info ["eventStep2"] ["eventEndDay3Sec"].AsInt, now);
			break;
		case EEVENTSTEP.eventStep3:
			stepEnd (info ["eventStep1"], startDaySec > 0, startDaySec + globalGameData.dayTime24Hour * 7, now);
			break;
		case EEVENTSTEP.eventStep4:
			stepEnd (info ["eventStep3"], true, info ["eventStep3"] ["eventEndDaySec"].AsInt, now);
			break;
		}
	}

	void stepEnd(JSONNode step, bool started, int endSec, int now){
		// An end second of 0, as step zero passes, means only "start" and the condition are
		// checked.
		if (!step ["start"].AsBool || !started || now < endSec)
			return;
		step ["end"].AsBool = true;
		nextStep ();
	}

	void nextStep(){
		currentEventStep = currentEventStep + 1;
		fileMgr.instance.fileSave ();
	}

	bool missionsDone(JSONNode step){
		// Counts missions in the table's eventInfo but reads the reward flags from the user's
		// step. Every flag from "reward0" onward must be true, and a count of zero returns true.
		int count = CDTables.rootJson ["eventInfo"] ["eventStep0"].Count;
		for (int i = 0; i < count; i++) {
			if (!step ["reward" + i].AsBool)
				return false;
		}
		return true;
	}

	public void eventStep1CompleteCheck(EEVENTSTEP1_TYPE type, int value, int addValue = 0, bool forceComplete = false){
		int index = (int)type;
		// The enum's order gives the index, so relic uses table entry 4 and its "value".
		if (forceComplete || value + addValue >= CDTables.rootJson ["eventInfo"] ["eventStep0"] [index] ["value"].AsInt)
			eventInfo ["eventStep0"] ["complete" + index].AsBool = true;
	}
}
