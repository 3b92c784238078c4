/*
 * Opens the URL held in the openUrl FSM variable through Application.OpenURL, then finishes.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
	public class playMakerOpenUrl : FsmStateAction
	{
        [RequiredField]
        public FsmString openUrl;

        public playMakerOpenUrl() { }

        public override void OnEnter()
        {
            Application.OpenURL(openUrl.Value);

            Finish();
        }
	}
}
