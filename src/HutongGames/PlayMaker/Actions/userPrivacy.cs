/*
 * Opens the privacy policy page in the user's language: the Korean page when gameLanguageType is
 * kr, and the English page for every other language. The state then finishes.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class userPrivacy : FsmStateAction
    {
        public userPrivacy()
        { }

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            if (globalGameData.gameLanguageType == globalGameData.languageType.kr)
            {
                Application.OpenURL("https://privacy.example/privacy_kr.html");
            }
            else
            {
                Application.OpenURL("https://privacy.example/privacy_en.html");
            }
            Finish();
        }
    }
}
