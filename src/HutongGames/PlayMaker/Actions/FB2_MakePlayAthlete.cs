/*
 * Assembles the in-play athlete object from the user data at userJs and stores it at
 * storeAthleteJs. It fetches the athlete and bat cards through FB2ID2CardDisplay.Key2Card and
 * merges their skills. It also recomputes the trait level from experience and derives the spare
 * trait points.
 */
using UnityEngine;
using System.Collections.Generic;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FB2/Game")]
    public class FB2_MakePlayAthlete : FsmStateAction
    {
        public FsmString userJs;
        public FsmString storeAthleteJs;

        public override void Reset()
        {
            userJs = "/DB/";
            storeAthleteJs = "/DB/";
        }

        public override void OnEnter()
        {
            JSONClass user = JsonPlaymaker.GetJsonFromKey(userJs.Value, Fsm).AsObject;
            JSONClass athlete = FB2ID2CardDisplay.Key2Card(userJs.Value, "athlete",false,Fsm).AsObject;
            JSONClass bat = FB2ID2CardDisplay.Key2Card(userJs.Value, "bat",false,Fsm).AsObject;
            JSONClass play = new JSONClass();
            play["card"] = athlete;
            play["bat"] = bat;
			play["skills"] = new JSONClass();
			// The pitcher's character skills are copied first and the bat's skills second, so a
			// skill key present in both ends up with the bat's value.
			foreach( KeyValuePair<string,JSONNode> skillsData in CDTables.instance.chaJson[ (string)athlete["pitcher"]["id"] ]["skills"].AsObject.Dict )
			{
				play["skills"][skillsData.Key] = skillsData.Value;
			}
			foreach( KeyValuePair<string,JSONNode> skillsData in bat["skills"].AsObject.Dict )
			{
				play["skills"][skillsData.Key] = skillsData.Value;
			}

			// The trait level is recomputed from exp with the upgrade/trait table and written back
			// onto the athlete card. traitPoint is that level minus the number of traits already
			// taken, so level 5 with 3 taken leaves 2.
			athlete["trait"]["lv"].AsInt = CDTables.GetLv(CDTables.instance.GetData("upgrade/trait").AsObject,athlete["trait"]["exp"].AsInt);
            play["traitPoint"].AsInt = athlete["trait"]["lv"].AsInt - athlete["trait"]["get"].AsArray.Count;
			// actTrait is created as an empty array on the user data when absent, so play always
			// carries an array there.
			if( !user.ContainsKey("actTrait") ){
				user["actTrait"] = new JSONArray ();
			}
			play["actTrait"] = user["actTrait"];

            JsonPlaymaker.SetJsonFromKey(Fsm, storeAthleteJs.Value, play);
			play["mult"] = new JSONClass ();
			play["add"] = new JSONClass ();
			play["keep"]["mult"] = new JSONClass ();
			play["keep"]["add"] = new JSONClass ();
            Finish();
        }

        /// <summary>
        /// Drops this FSM's entry from JsonPlaymaker.jsonList when the state exits.
        /// </summary>
        public override void OnExit()
        {
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
    }
}
