/*
 * Fills the fellow upgrade popup for the selected fellow, showing its current grade next to the
 * next grade with names, icons, frames and price. OnEnter resolves the selected fellow's JSON from
 * an FSM key path and asks gameMgr for the owned copy's level, upgradeValue and grade. The
 * changeUpgrade flag picks one of two layouts: a help text with the change price, or the regular
 * price with stat and passive-effect rows. In the second layout, stat() fills the comparison rows.
 * addEffect() then fills the passive lines, scaling them by realGrade and relic multipliers and
 * styling each by the owned grade.
 */
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
	public class fellowUpgradeInitilize : FsmStateAction
	{
        /// <summary>
        /// Holds a JsonPlaymaker key path, not JSON text; OnEnter resolves it with GetJsonFromKey.
        /// The resolved node is read for prefab, grade, charName, changeUpgrade, haveEffect,
        /// propertyEffect and fellowBufEffect.
        /// </summary>
        [RequiredField]
        public FsmString jsSelectObj;               //선택된 영웅 json
        [RequiredField]
        public FsmString jsPlayDataObj;             //playData json
        [RequiredField]
        public FsmString jsUserFellowListObj;       //유저 영웅리스트 object
        [RequiredField]
        public FsmString jsBaseStateFellowListObj;  //기본 영웅리스트 object

        public fellowUpgradeInitilize()
        {
        }

        /// <summary>
        /// Points the play data and base fellow list at their fixed database keys and clears the
        /// selection key, so the selection must be set in the state before it runs.
        /// </summary>
        public override void Reset()
        {
            jsSelectObj = string.Empty;
            jsPlayDataObj = "/DB/playData";
            jsBaseStateFellowListObj = "/DB/baseStateFellowList/arrayFellow";
        }

        public override void OnEnter()
        {
            UnityEngine.GameObject.Find("/fellowUpGradePopup/okBtn/text").GetComponent<UILabel>().text = stringMgr.instance.getJsonToStringData("ok");
            GameObject panelObj = GameObject.Find("/fellowUpGradePopup/panel");

            JSONNode js = JsonPlaymaker.GetJsonFromKey(jsSelectObj.Value, Fsm);
            JSONNode jsPlayData = JsonPlaymaker.GetJsonFromKey(jsPlayDataObj.Value, Fsm);
            JSONNode jsBaseStatefellowList = JsonPlaymaker.GetJsonFromKey(jsBaseStateFellowListObj.Value, Fsm);

            // True selects the change layout: stat rows hidden, help text shown, price from
            // fellowUpgradeChangePrice. False selects the upgrade layout with fellowUpgradePrice
            // and the stat and effect rows.
            bool changeUpgrade = js["changeUpgrade"].AsBool;

            string name = js["prefab"].Value;   //현재 상태의 스프라이트 이름
            int level = 0;                      //현재 상태의 레벨
            int upgradeValue = 0;               //현재 상태의 스텟업
            int grade = 1;                      //강화단계
            // realGrade comes from the selected fellow's data, while grade is the owned copy's
            // grade. stat() and addEffect() receive both, and realGrade alone picks the effect
            // multiplier.
            int realGrade = js["grade"].AsInt;

            // Looked up by prefab name. When the fellow is not owned, the defaults stand (level 0,
            // upgradeValue 0, grade 1), so the popup previews grade 1 to grade 2.
            FellowObj fellowObj = gameMgr.instance.getMyFellowObj(name);
            if (fellowObj != null)
            {
                level = fellowObj.level;
                upgradeValue = fellowObj.upgradeValue;
                grade = fellowObj.grade;
            }

            //가격
            Transform priceText = panelObj.transform.FindChild("pay/label");
            UILabel priceLbl = priceText.GetComponent<UILabel>();

            //스탯
            Transform statObj = panelObj.transform.FindChild("stat");

            //업그레이드 변경 설명문
            Transform helpText = panelObj.transform.FindChild("helpText/");

            //현재 보유 영웅
            Transform currentFellowName = panelObj.transform.FindChild("fellowIcon1/name");
            Transform nextFellowName = panelObj.transform.FindChild("fellowIcon2/name");
            UILabel currenceFellowNameLbl = currentFellowName.GetComponent<UILabel>();
            UILabel nextFellowNameLbl = nextFellowName.GetComponent<UILabel>();

            // Both labels are emptied before the grade text and name are written, so nothing from
            // an earlier opening remains.
            currenceFellowNameLbl.text = string.Empty;
            nextFellowNameLbl.text = string.Empty;

            gameMgr.instance.setCharacterGradeText(currenceFellowNameLbl, grade);
            // The display name comes from the language table, keyed first by charName and then by
            // the current language code. It is appended after the grade text behind an NGUI color
            // tag.
            string grdStr = CDTables.rootJson["language"]["arrayTranslation"][js["charName"].Value][globalGameData.getLanguage()].Value;
            currenceFellowNameLbl.text = currenceFellowNameLbl.text + "[00F4FF]" + grdStr;

            // The next label gets only its grade text here; the name is appended to it only in the
            // upgrade branch below.
            gameMgr.instance.setCharacterGradeText(nextFellowNameLbl, grade + 1);

            Transform currenceFellow = panelObj.transform.FindChild("fellowIcon1");
            UISprite currenceFellowSprite = currenceFellow.GetComponent<UISprite>();
            currenceFellowSprite.spriteName = js["prefab"].Value;

            Transform bg = panelObj.transform.FindChild("fellowIcon1/bg");
            UISprite currenceBgSprite = bg.GetComponent<UISprite>();
            Transform edge = panelObj.transform.FindChild("fellowIcon1/edge");
            UISprite currenceEdgeSprite = edge.GetComponent<UISprite>();

            // Variables are reused: the first icon's frame uses the owned grade, and after
            // reassignment the second icon's frame uses grade + 1.
            gameMgr.instance.setCharacterGradeFrameImg(grade, currenceBgSprite, currenceEdgeSprite);
            bg = panelObj.transform.FindChild("fellowIcon2/bg");
            currenceBgSprite = bg.GetComponent<UISprite>();
            edge = panelObj.transform.FindChild("fellowIcon2/edge");
            currenceEdgeSprite = edge.GetComponent<UISprite>();
            gameMgr.instance.setCharacterGradeFrameImg(grade + 1, currenceBgSprite, currenceEdgeSprite);

            if (changeUpgrade)
            {
                statObj.gameObject.SetActive(false);
                helpText.gameObject.SetActive(true);

                // Prices are indexed by grade - 1, so grade 1 reads element 0 and grade 3 reads
                // element 2.
                priceLbl.text = jsPlayData["fellowUpgradeChangePrice"][grade - 1].Value;

                UILabel helpLbl = helpText.FindChild("text").GetComponent<UILabel>();
                helpLbl.text = stringMgr.instance.getJsonToStringData("fellowUpgradeComment");
            }
            else
            {
                statObj.gameObject.SetActive(true);
                helpText.gameObject.SetActive(false);

                priceLbl.text = jsPlayData["fellowUpgradePrice"][grade - 1].Value;

                grdStr = CDTables.rootJson["language"]["arrayTranslation"][js["charName"].Value][globalGameData.getLanguage()].Value;
                nextFellowNameLbl.text = nextFellowNameLbl.text + "[00F4FF]" + grdStr;

                // The second icon gets the fellow's sprite only in this branch; in the change
                // layout it keeps whatever sprite it had.
                currenceFellow = panelObj.transform.FindChild("fellowIcon2");
                currenceFellowSprite = currenceFellow.GetComponent<UISprite>();
                currenceFellowSprite.spriteName = js["prefab"].Value;

                //스탯설명
                stat(name, panelObj, level, grade, realGrade, upgradeValue, js);

                //추가패시브설명
                addEffect(panelObj, grade, realGrade, js);
            }

            // Finishes at once; the popup keeps the values written above.
            Finish();
        }

        //더해지는 스탯 설명
        void stat(string name, GameObject obj, int level, int grade, int realGrade, int upgradeValue, JSONNode jsSelectObj)
        {
            //업그레이드 이전 스탯
            Transform stat1 = obj.transform.FindChild("stat/stat1");
            // Rows stat1 to stat4 get localized titles, with "(%)" added to critical and skill
            // chance. Rows stat1text to stat4text get "current > after upgrade" pairs.
            UILabel stat1Lbl = stat1.GetComponent<UILabel>();

            stat1Lbl.text = stringMgr.instance.getJsonToStringData("hp");

            Transform stat2 = obj.transform.FindChild("stat/stat2");
            UILabel stat2Lbl = stat2.GetComponent<UILabel>();

            stat2Lbl.text = stringMgr.instance.getJsonToStringData("damage");

            Transform stat3 = obj.transform.FindChild("stat/stat3");
            UILabel stat3Lbl = stat3.GetComponent<UILabel>();

            stat3Lbl.text = stringMgr.instance.getJsonToStringData("critical") + "(%)";

            Transform stat4 = obj.transform.FindChild("stat/stat4");
            UILabel stat4Lbl = stat4.GetComponent<UILabel>();

            stat4Lbl.text = stringMgr.instance.getJsonToStringData("skillchance") + "(%)";

            //현재 스탯
            numUnitAlphabet hp = characterStateDataMgr.instance.getFellowHp(name, level, upgradeValue, grade, realGrade);
            // Current hp and damage use the owned level, upgradeValue, grade and realGrade.
            numUnitAlphabet damage = characterStateDataMgr.instance.getFellowDamage(name, level, upgradeValue, grade, realGrade);
            float critical = characterStateDataMgr.instance.getFellowCritical(name, upgradeValue);
            float skillChance = characterStateDataMgr.instance.getFellowSkillChance(name, upgradeValue);

            //업그레이드 이후 스탯
            numUnitAlphabet hpUpgradeValue = characterStateDataMgr.instance.getFellowHp(name, 0, upgradeValue, grade + 1, realGrade);
            // The after-upgrade figures pass level 0 and grade + 1 and keep upgradeValue and
            // realGrade. Critical and skill chance take neither grade nor level, so the calls on
            // both sides of those rows use identical arguments.
            numUnitAlphabet damageUpgradeValue = characterStateDataMgr.instance.getFellowDamage(name, 0, upgradeValue, grade + 1, realGrade);
            float criticalUpgradeValue = characterStateDataMgr.instance.getFellowCritical(name, upgradeValue);
            float skillChanceUpgradeValue = characterStateDataMgr.instance.getFellowSkillChance(name, upgradeValue);

            stat1 = obj.transform.FindChild("stat/stat1text");
            stat1Lbl = stat1.GetComponent<UILabel>();
            // getAlphabetStr renders each numUnitAlphabet value; the two values are joined as
            // "current > next".
            stat1Lbl.text = hp.getAlphabetStr() + " > " + hpUpgradeValue.getAlphabetStr();

            stat2 = obj.transform.FindChild("stat/stat2text");
            stat2Lbl = stat2.GetComponent<UILabel>();
            stat2Lbl.text = damage.getAlphabetStr() + " > " + damageUpgradeValue.getAlphabetStr();

            stat3 = obj.transform.FindChild("stat/stat3text");
            stat3Lbl = stat3.GetComponent<UILabel>();
            stat3Lbl.text = critical.ToString() + " > " + criticalUpgradeValue.ToString();

            stat4 = obj.transform.FindChild("stat/stat4text");
            stat4Lbl = stat4.GetComponent<UILabel>();
            stat4Lbl.text = skillChance.ToString() + " > " + skillChanceUpgradeValue.ToString();
        }

        /// <summary>
        /// Fills stat5, stat6 and stat7 with the three passive effects (have, property, fellow
        /// buff). Each line shows its value after grade and relic scaling, and is styled by whether
        /// the owned grade has unlocked it.
        /// </summary>
        void addEffect(GameObject obj, int grade, int realGrade, JSONNode jsSelectObj)
        {
            Transform effect1 = obj.transform.FindChild("stat/stat5");
            UILabel effect1Lbl = effect1.GetComponent<UILabel>();

            Transform effect2 = obj.transform.FindChild("stat/stat6");
            UILabel effect2Lbl = effect2.GetComponent<UILabel>();

            effect2Lbl.text = string.Empty;
            Transform effect3 = obj.transform.FindChild("stat/stat7");
            UILabel effect3Lbl = effect3.GetComponent<UILabel>();

            effect3Lbl.text = string.Empty;

            // Reads the whole base fellow list from a fixed key rather than from the action's
            // field. The selected fellow's effect ids then index its haveEffect, propertyEffect
            // and fellowBufEffect tables.
            JSONNode jsBaseStatefellowList = JsonPlaymaker.GetJsonFromKey("/DB/baseStateFellowList", Fsm);

            string charName = jsSelectObj["charName"].Value;
            charName = CDTables.rootJson["language"]["arrayTranslation"][charName][globalGameData.getLanguage()].Value;
            string colorStr = "[888888]";
            string haveEffectStr = string.Empty;
            string preprotyEffectStr = string.Empty;
            string fellowEffectStr = string.Empty;
            string shiningStr = string.Empty;

            string haveEffectValueStr = string.Empty;
            string preprotyEffectValueStr = string.Empty;
            string fellowEffectValueStr = string.Empty;

            JSONNode haveEffect = jsBaseStatefellowList["haveEffect"][jsSelectObj["haveEffect"].Value];
            JSONNode preprotyEffect = jsBaseStatefellowList["propertyEffect"][jsSelectObj["propertyEffect"].Value];
            JSONNode fellowEffect = jsBaseStatefellowList["fellowBufEffect"][jsSelectObj["fellowBufEffect"].Value];

            // The have and property effects read perValue, while the fellow buff reads value.
            float haveEffectValue = haveEffect["perValue"].AsFloat;
            float preprotyEffectValue = preprotyEffect["perValue"].AsFloat;
            float fellowEffectValue = fellowEffect["value"].AsFloat;

            // realGrade 1 or 2 keeps the base values, 3 doubles them and 4 triples them; any other
            // value leaves them unchanged. For example, perValue 5 with realGrade 3 gives 10.
            switch (realGrade)
            {
                case 1:
                case 2:
                    break;
                case 3:
                    haveEffectValue *= 2.0f;
                    preprotyEffectValue *= 2.0f;
                    fellowEffectValue *= 2.0f;
                    break;
                case 4:
                    haveEffectValue *= 3.0f;
                    preprotyEffectValue *= 3.0f;
                    fellowEffectValue *= 3.0f;
                    break;
            }

            // Relic multipliers apply to the have effect and the fellow buff only; the property
            // effect keeps its grade-scaled value. Continuing the example, a relic haveEffect of
            // 1.5 turns 10 into 15.
            haveEffectValue *= relicManager.instance.haveEffect;
            fellowEffectValue *= relicManager.instance.fellowBufEffect;

            // Each effect's comment field is a translation key. The have and buff templates take
            // the value as {0}; the property template takes the translated character name as {0}
            // and the value as {1}.
            string strTemp = CDTables.rootJson["language"]["arrayTranslation"][haveEffect["comment"].Value][globalGameData.getLanguage()].Value;
            haveEffectValueStr = string.Format(strTemp, haveEffectValue);
            strTemp = CDTables.rootJson["language"]["arrayTranslation"][preprotyEffect["comment"].Value][globalGameData.getLanguage()].Value;
            preprotyEffectValueStr = string.Format(strTemp, charName, preprotyEffectValue);
            strTemp = CDTables.rootJson["language"]["arrayTranslation"][fellowEffect["comment"].Value][globalGameData.getLanguage()].Value;
            fellowEffectValueStr = string.Format(strTemp, fellowEffectValue);

            shiningStr = stringMgr.instance.getJsonToStringData("fellowUpgradeHelpText1");
            haveEffectStr = stringMgr.instance.getJsonToStringData("haveOption");
            preprotyEffectStr = stringMgr.instance.getJsonToStringData("preprotyOption");
            fellowEffectStr = stringMgr.instance.getJsonToStringData("fellowOption");

            // Every line is first drawn in the locked style: the first color tag, then a letter
            // (S, R or U) and the fellowUpgradeHelpText1 text in parentheses.
            effect1Lbl.text = string.Format("{0}{1} - {2}  ({3}{4})", colorStr, haveEffectStr, haveEffectValueStr, "S", shiningStr);
            effect2Lbl.text = string.Format("{0}{1} - {2}  ({3}{4})", colorStr, preprotyEffectStr, preprotyEffectValueStr, "R", shiningStr);
            effect3Lbl.text = string.Format("{0}{1} - {2}  ({3}{4})", colorStr, fellowEffectStr, fellowEffectValueStr, "U", shiningStr);
            
            // Owned grade 4, 5 and 6 respectively redraw the first, second and third line with the
            // second color tag and no suffix. At grade 5, for example, the first two lines are
            // unlocked and the buff line stays locked.
            colorStr = "[FFFFFF]";
            if (grade >= 4)
            {
                effect1Lbl.text = string.Format("{0}{1} - {2}", colorStr, haveEffectStr, haveEffectValueStr);
            }

            if (grade >= 5)
            {
                effect2Lbl.text = string.Format("{0}{1} - {2}", colorStr, preprotyEffectStr, preprotyEffectValueStr);
            }

            if (grade >= 6)
            {
                effect3Lbl.text = string.Format("{0}{1} - {2}", colorStr, fellowEffectStr, fellowEffectValueStr);
            }
        }
	}
}
