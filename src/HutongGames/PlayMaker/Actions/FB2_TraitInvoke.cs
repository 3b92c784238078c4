/*
 * Fires the active traits in the play data at playJs that are registered for the timing
 * whenActivated. The keys of those that fired are stored under storeInvokeTraitArrayJs +
 * "/invoke". Conditions and effects come from the trait table: CheckTrait tests a trait's check
 * and invoke conditions, and Trait.ApplyAbility applies its ability or failed effects to play.
 */
using System.Collections.Generic;
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/Game")]
	public class FB2_TraitInvoke : FsmStateAction
	{
		public FsmString playJs;
		public FsmString whenActivated;//winningpitch等
        public FsmString storeInvokeTraitArrayJs;
        public override void Reset()
		{
			playJs = "/DB/";
			whenActivated = "WhenGameStart";
            storeInvokeTraitArrayJs = "/DB/";
        }

		public override void OnEnter()
		{
			JSONClass play = JsonPlaymaker.GetJsonFromKey(playJs.Value,Fsm).AsObject;
			JSONNode trait = CDTables.instance.GetData("trait");
			JSONArray whenTrait = trait["WhenActivated"][whenActivated.Value].AsArray;
			// Without an actTrait array nothing fires, and an empty invoke array is still stored.
			JSONArray actTrait = play["athlete"]["actTrait"] as JSONArray ?? new JSONArray();

            JSONArray invokeTraitArray = new JSONArray();
 
            foreach (JSONNode actKey in actTrait.Childs)
			{
				// Traits not registered for this timing are skipped.
				if( whenTrait.FindString (actKey.Value)  == -1 )continue;

				JSONClass thisTrait = trait[actKey.Value].AsObject;
                int checkTrait = CheckTrait(play, thisTrait);
                if (checkTrait == 0)
                {
                    Trait.ApplyAbility(play, thisTrait["ability"].AsArray);
                    invokeTraitArray.Add(actKey.Value);
                }else if (checkTrait == -1)
                {
                    // On a failed invoke condition, a trait with a failed entry applies it, and
                    // the property named by the trait key is removed from play's athlete object. A
                    // trait without a failed entry does nothing.
                    if (thisTrait.ContainsKey("failed"))
                    {
                        Trait.ApplyAbility(play,thisTrait["failed"].AsArray);
                        play["athlete"].Remove(actKey.Value);
                    }
                }
            }
            JsonPlaymaker.SetJsonFromKey(Fsm, storeInvokeTraitArrayJs.Value+"/invoke", invokeTraitArray);
            Finish();
		}

        /// <summary>
        /// Returns 1 when check fails, so the trait is skipped silently. Returns -1 when check
        /// passes or is absent but invoke fails, and 0 otherwise. Since check is tested first, a
        /// trait failing both returns 1 and never applies its failed effect.
        /// </summary>
        private int CheckTrait(JSONClass play,JSONClass trait)
        {
            if(trait.ContainsKey("check"))
            {
                if (!Trait.CheckWhere(play,trait["check"].AsObject))
                {
                    return 1;
                }
            }
            if (trait.ContainsKey("invoke"))
            {
                if (!Trait.CheckWhere(play,trait["invoke"].AsObject))
                {
                    return -1;
                }
            }
            return 0;
        }

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove (Fsm);
		}
	}
}
