/*
 * Toggles the sound option stored in PlayerPrefs, swaps the soundBtn sprites to match and writes
 * "ON" or "OFF" into soundBtnText.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class optionSoundBtn : FsmStateAction
    {
        public optionSoundBtn()
        {
        }

        public override void OnEnter()
        {
            GameObject gameObj = GameObject.Find("soundBtn");
            UIButton optionBtn = gameObj.GetComponent<UIButton>();

            string str;
            bool on = false;
            int value = 0;

            // A stored 1 becomes 0 (OFF). Any other value, including the 0 GetInt returns for a
            // missing key, becomes 1 (ON).
            int option = PlayerPrefs.GetInt(globalGameData.soundOption);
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

            PlayerPrefs.SetInt(globalGameData.soundOption, value);
            PlayerPrefs.Save();
            // Receives true when the stored value has just become 1 and false when it has become
            // 0.
            soundMgr.instance.setSoundMute(on);

            GameObject flagSp = GameObject.Find("soundBtnText");
            UILabel textFlag = flagSp.GetComponent<UILabel>();
            textFlag.text = str;

            Finish();
        }
    }
}
