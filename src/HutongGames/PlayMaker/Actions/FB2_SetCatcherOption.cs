/*
 * Computes a catcher option value from abilityValue and the catcher level, formats it with the
 * string at stringFormatJs, and stores the text at storeOptionJs.
 */
using System.Collections.Generic;
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/Game")]
	public class FB2_SetCatcherOption : FsmStateAction
	{
        //情報
		public FsmString abilityValue;//キャッチャーレベルに依存する変数や定数、固定値
        public FsmString catcherLvJs;//キャッチャーのレベル
        public FsmString stringFormatJs;//文字列にする際のフォーマット
        public FsmString storeOptionJs;

        //処理
		public override void Reset()
		{
            abilityValue = "/JS/";
            stringFormatJs = new FsmString { UseVariable = true };
			storeOptionJs = new FsmString { UseVariable = true };
		}

        public override void OnEnter()
        {
			object option;
            JSONNode data = JsonPlaymaker.GetJsonFromKey(abilityValue.Value, Fsm);
            
            // An array means a level-scaled value: element 0 is the base, element 2 the per-level
            // step, and the result is base + level*step. Element 1 is not read, and each element
            // is a key resolved through GetStringFromKey.
            if(data.GetType() == typeof(JSONArray))
            {
                JSONArray array = data.AsArray;
                object val = DMData.String2Object(JsonPlaymaker.GetStringFromKey(array[0].Value, Fsm));
                object lv = DMData.String2Object(JsonPlaymaker.GetStringFromKey(catcherLvJs.Value, Fsm));
                object basic = DMData.String2Object(JsonPlaymaker.GetStringFromKey(array[2].Value, Fsm));
                // Whether the base parses as a float picks float or int arithmetic for all three
                // values. For example, base 5, level 3 and step 2 give 11.
                if (val.GetType() == typeof(float))
                {
                    option = DMData.toFloat(val) + (DMData.toFloat(lv) * DMData.toFloat(basic));
                }
                else
                {
                    option = DMData.toInt(val) + (DMData.toInt(lv) * DMData.toInt(basic));
                }
            } else
            {
				// A non-array node is parsed directly as the option value.
				option = DMData.String2Object(data.Value);
            }

            //オプション値がどれかを判定
            if (option.GetType() == typeof(float))
            {
                // Floats are shown as percentages, so 0.25 becomes "25%".
                option = (float)option * 100 + "%" ;
            }
            // The format string fills {0} with the option, so "+{0}" turns 11 into "+11".
            option = string.Format(JsonPlaymaker.GetStringFromKey(stringFormatJs.Value, Fsm), option);
			JsonPlaymaker.SetStringFromKey(Fsm, storeOptionJs.Value, option.ToString());
            Finish();
        }
        public override void OnExit ()
		{
			JsonPlaymaker.jsonList.Remove (Fsm);
		}

    }
}
