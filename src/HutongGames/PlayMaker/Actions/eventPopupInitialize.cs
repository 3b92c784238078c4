/*
 * Opens the event popup for the user's current event step. It reads the eventInfo node and picks
 * the sub-node for that step. The first time a step is shown, it stamps the start flag and
 * deadline seconds. It then calls the game manager's popup update for that step and saves through
 * fileMgr.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class eventPopupInitialize : FsmStateAction
    {
        public FsmInt testEventType;

        public eventPopupInitialize()
        { }

        public override void OnEnter()
        {

            JSONNode rootJson = JsonPlaymaker.GetJsonFromKey("/DB/tables/user/eventInfo", Fsm);
            JSONNode eventJson = null;

            int eventStep = rootJson["eventStep"].AsInt;

            // Step 1 is never shown as itself: it is promoted to 2, and the new step is written
            // back into eventInfo.
            if (eventStep == 1)
            {
                eventStep = 2;
                rootJson["eventStep"].AsInt = 2;
            }

            string jsonStr = string.Format("eventStep{0}", eventStep);
            eventJson = rootJson[jsonStr];

			// Steps 3 and 4 replace the node name built above: step 3 reads eventStep1 and step 4
			// reads eventStep3.
			if(eventStep == 3)
				eventJson = rootJson["eventStep1"];

			if(eventStep == 4)
				eventJson = rootJson["eventStep3"];
			
            switch (eventStep)
            {
                case 0:
                    if (eventJson["start"].AsBool == false)
					
                    {
                        eventJson["start"].AsBool = true;
                    }

                    gameMgr.instance.updateEventPopStep0();
				break;
                // On first display, the three day counters are reset and three deadlines are set
                // one, two and three eventTimeDay periods after LOCAL_SECOND. With LOCAL_SECOND
                // 1000 and a period of 100, they become 1100, 1200 and 1300.
                case 2:
                    if (eventJson["start"].AsBool == false)
                    {
                        eventJson["start"].AsBool = true;
                        eventJson["dayCount1"].AsInt = 0;
                        eventJson["eventEndDay1Sec"].AsInt = gameMgr.instance.LOCAL_SECOND + globalGameData.eventTimeDay ; 
                        eventJson["dayCount2"].AsInt = 0;
                        eventJson["eventEndDay2Sec"].AsInt = gameMgr.instance.LOCAL_SECOND + globalGameData.eventTimeDay * 2; 
                        eventJson["dayCount3"].AsInt = 0;
                        eventJson["eventEndDay3Sec"].AsInt = gameMgr.instance.LOCAL_SECOND + globalGameData.eventTimeDay * 3;    
                    }

                    gameMgr.instance.updateEventPopStep2();
                    break;

       		// The start time is stamped on first display. A node marked started but with a zero
       		// start time is reset to not started, so the next entry stamps it.
       		case 3:
                    if (eventJson["start"].AsBool == false)
					
                    {
                        eventJson["start"].AsBool = true;
					eventJson["eventStartDaySec"].AsInt = gameMgr.instance.LOCAL_SECOND; 
                    }
				else if(eventJson["eventStartDaySec"].AsInt == 0)
					eventJson["start"].AsBool = false;

                    gameMgr.instance.updateEventPopStep1();
                    break;

		// A single deadline is set three eventTimeDay periods after the current LOCAL_SECOND.
		case 4:
                    if (eventJson["start"].AsBool == false)
					
                    {
                        eventJson["start"].AsBool = true;
                        eventJson["eventEndDaySec"].AsInt = gameMgr.instance.LOCAL_SECOND + globalGameData.eventTimeDay * 3; 
                    }

                    gameMgr.instance.updateEventPopStep3();
                    break;

                // Any other step changes nothing and opens no popup, but the save below still
                // runs.
                default:
                    break;
            }

            // Writes out the event data changed above through fileMgr.
            fileMgr.instance.fileSave();

            Finish();
        }

    }
}
