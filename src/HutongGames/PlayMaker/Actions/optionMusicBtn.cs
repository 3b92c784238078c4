/*
 * Toggles the music option stored in PlayerPrefs, swaps the musicBtn sprites to match and writes
 * "ON" or "OFF" into musicBtnText.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class optionMusicBtn : FsmStateAction
    {
        public optionMusicBtn()
        {
        }

        public override void OnEnter()
        {
            GameObject gameObj = GameObject.Find("musicBtn");
            UIButton optionBtn = gameObj.GetComponent<UIButton>();

            string str;
            int value = 0;
            bool on = false;

            // A stored 1 becomes 0 (OFF). Any other value, including the 0 GetInt returns for a
            // missing key, becomes 1 (ON).
            int option = PlayerPrefs.GetInt(globalGameData.musicOption);
            if (option == 1)
            {
                value = 0;
                on = false;
                str = "OFF";

                optionBtn.normalSprite = "26_dead_normal_05";
                optionBtn.pressedSprite = "26_dead_select_06";
            }
            else
            {
                value = 1;
                on = true;
                str = "ON";

                optionBtn.normalSprite = "26_dead_normal_02";
                optionBtn.pressedSprite = "26_dead_select_03";
            }

            PlayerPrefs.SetInt(globalGameData.musicOption, value);
            PlayerPrefs.Save();
            // Receives true when the stored value has just become 1 and false when it has become
            // 0.
            soundMgr.instance.setMusicMute(on);

            GameObject flagSp = GameObject.Find("musicBtnText");
            UILabel textFlag = flagSp.GetComponent<UILabel>();
            textFlag.text = str;

            Finish();
        }
    }
}
