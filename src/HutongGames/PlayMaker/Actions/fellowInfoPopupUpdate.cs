/*
 * Fills the fellow info popup from a selected fellow JSON node, combining table values with the
 * player's owned copy when one exists. OnEnter resolves the node and picks the level, upgrade
 * value and grade. It then calls fellowInit, which writes level and upgradeValue back into the
 * node and fills each label, sprite and panel of the popup it finds by name in the scene. The stat
 * and drop buttons are rebound to handlers that only swap which text label and which of the two
 * buttons is visible. The model shown in the popup is kept in loadPrefab so the skill button's
 * handler can play its skill animation later.
 */
using UnityEngine;
using DMSimpleJSON;
using System.Text.RegularExpressions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class fellowInfoPopupUpdate : FsmStateAction
    {
        /// <summary>
        /// Key of the selected fellow's JSON node, resolved through JsonPlaymaker.GetJsonFromKey
        /// each time OnEnter or fellowInit needs it.
        /// </summary>
        [RequiredField]
        public FsmString jsSelectObj;

        /// <summary>
        /// When true, fellowInit leaves the skill button's click handler and visibility as they
        /// were.
        /// </summary>
        [RequiredField]
        public FsmBool levelUp;

        /// <summary>
        /// Model shown in the popup. fellowInit sets it and skillStart reads it, so it is usable
        /// only after fellowInit has run.
        /// </summary>
        private GameObject loadPrefab;

        /// <summary>
        /// Only the key is reset; levelUp keeps its previous value.
        /// </summary>
        public override void Reset()
        {
            jsSelectObj = string.Empty;
        }

        public override void OnEnter()
        {
            JSONNode jsSelect = JsonPlaymaker.GetJsonFromKey(jsSelectObj.Value, Fsm);

            string parentName = string.Empty;

            GameObject popobj;

            // The defaults describe an unowned fellow at level 0 with no upgrades and grade 1.
            // realGrade always comes from the selected node's own grade.
            string prefabName = jsSelect["prefab"].Value;
            int level = 0;
            int uv = 0;
            int grade = 1;
            int realGrade = jsSelect["grade"].AsInt;

            // When the player owns this prefab, its level, upgrade value and grade replace the
            // defaults, and the owned grade is stored in the node as userRealGrade.
            FellowObj getFellowObj = gameMgr.instance.getMyFellowObj(prefabName);
            if (getFellowObj != null)
            {
                level = getFellowObj.level;
                uv = getFellowObj.upgradeValue;
                grade = getFellowObj.grade;
                jsSelect["userRealGrade"] = grade.ToString();
            }

            parentName = string.Format("fellowInfoPopup");

            popobj = GameObject.Find(parentName);

            // A base popup shows table stats. Level and upgrade value go back to 0, and grade
            // comes from the node even for an owned fellow. The fellowInfoPopupFormer panel, which
            // holds the upgrade, change and sell buttons, is hidden.
            if (jsSelect["basePopup"].AsBool)
            {
                level = 0;
                uv = 0;
                grade = jsSelect["grade"].AsInt;

                Transform fellowInfoPopupFormer = popobj.transform.FindChild("fellowInfoPopupFormer");
                fellowInfoPopupFormer.gameObject.SetActive(false);
            }

            fellowInit(level, uv, grade, realGrade, prefabName, jsSelect, popobj);

            // Clearing before adding keeps one handler per button, since OnEnter can run again on
            // the same popup.
            UIButton statBtn = popobj.transform.FindChild("statBtn").GetComponent<UIButton>();
            statBtn.onClick.Clear();
            statBtn.onClick.Add(new EventDelegate(statBtnPush));

            UIButton dropBtn = popobj.transform.FindChild("dropBtn").GetComponent<UIButton>();
            dropBtn.onClick.Clear();
            dropBtn.onClick.Add(new EventDelegate(dropBtnPush));

            // The popup opens in the stat view: the description text and the drop button are
            // visible, and the drop text and the stat button are hidden. The two handlers below
            // flip these four objects.
            dropBtn.gameObject.SetActive(true);
            statBtn.gameObject.SetActive(false);

            popobj.transform.FindChild("text").gameObject.SetActive(true);
            popobj.transform.FindChild("dropText").gameObject.SetActive(false);

            Finish();
        }

        /// <summary>
        /// Switches to the drop view by hiding the description text and the drop button and showing
        /// the drop text and the stat button. The popup is looked up by name again because this
        /// runs later, from a click.
        /// </summary>
        void dropBtnPush()
        {
            GameObject popobj = GameObject.Find("fellowInfoPopup");
            UIButton statBtn = popobj.transform.FindChild("statBtn").GetComponent<UIButton>();
            UIButton dropBtn = popobj.transform.FindChild("dropBtn").GetComponent<UIButton>();

            popobj.transform.FindChild("text").gameObject.SetActive(false);
            popobj.transform.FindChild("dropText").gameObject.SetActive(true);

            dropBtn.gameObject.SetActive(false);
            statBtn.gameObject.SetActive(true);
        }

        /// <summary>
        /// Reverses dropBtnPush and restores the state that OnEnter leaves.
        /// </summary>
        void statBtnPush()
        {
            GameObject popobj = GameObject.Find("fellowInfoPopup");
            UIButton statBtn = popobj.transform.FindChild("statBtn").GetComponent<UIButton>();
            UIButton dropBtn = popobj.transform.FindChild("dropBtn").GetComponent<UIButton>();

            popobj.transform.FindChild("text").gameObject.SetActive(true);
            popobj.transform.FindChild("dropText").gameObject.SetActive(false);

            dropBtn.gameObject.SetActive(true);
            statBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Uses the model stored by fellowInit. A click that comes before fellowInit has run finds
        /// loadPrefab unset.
        /// </summary>
        void skillStart()
        {
            characterCtrl ctrl = loadPrefab.GetComponent<characterCtrl>();
            ctrl._aniMgr.setSkillAni();
        }

        /// <summary>
        /// Writes level and upgradeValue into the node as strings before reading it back. This way
        /// the level label, and any later reader of this node, see the values OnEnter chose. The
        /// cast expects the node to be a JSONClass.
        /// </summary>
        void fellowInit(int level, int upgradeValue, int grade, int realGrade, string prefabName, JSONNode jsonSelectObj, GameObject obj)
        {
            JSONClass json = jsonSelectObj as JSONClass;

            json["level"] = level.ToString();
            json["upgradeValue"] = upgradeValue.ToString();

            Transform attrT = obj.transform.FindChild("fellowBg/attr");
            UISprite attrSpr = attrT.GetComponent<UISprite>();
            attrSpr.spriteName = json["attribute"].Value;

            Transform modelT = obj.transform.FindChild("fellowBg/fellowModel");

            // A model already under the popup with the prefab's name is reused. A new one is
            // loaded at the fellowModel position only when none exists, so repeated updates do not
            // pile up copies.
            GameObject loadGo = GameObject.Find(string.Format("/fellowInfoPopup/fellowBg/fellowModel/{0}", json["prefab"].Value));
            if (loadGo == null)
            {
                loadPrefab = gameMgr.instance.loadFellowModelPrefab(prefabName, modelT.position);
            }
            else
            {
                loadPrefab = loadGo;
            }


            Transform gradeT = obj.transform.FindChild("grade");
            UILabel gradeLable = gradeT.GetComponent<UILabel>();

            gameMgr.instance.setCharacterGradeText(gradeLable, grade);

            Transform nameT = obj.transform.FindChild("name");
            UILabel nameLable = nameT.GetComponent<UILabel>();

            string charName = json["charName"].Value;
            // Names, descriptions and skill texts are localized through arrayTranslation, keyed
            // first by the string in the node and then by the current language.
            charName = CDTables.rootJson["language"]["arrayTranslation"][charName][globalGameData.getLanguage()].Value;

            // An upgraded fellow shows its upgrade count after the name, for example "name +2". At
            // 0 the plus part is left off.
            if (upgradeValue > 0)
                nameLable.text = string.Format("{0} +{1}", charName, upgradeValue);
            else
                nameLable.text = charName;

            Transform lvT = obj.transform.FindChild("fellowInfoPopupFormer/lv");
            UILabel lvLable = lvT.GetComponent<UILabel>();
            // The stored level starts at 0, so level 0 with maxLevel 10 reads "Lv. 1 / 10".
            lvLable.text = string.Format("Lv. {0} / {1}", json["level"].AsInt + 1, json["maxLevel"].AsInt);

            Transform textT = obj.transform.FindChild("text");
            UILabel text = textT.GetComponent<UILabel>();
            text.text = CDTables.rootJson["language"]["arrayTranslation"][json["charInfoStr"].Value][globalGameData.getLanguage()].Value;

            Transform dropTextT = obj.transform.FindChild("dropText");
            UILabel dropText = dropTextT.GetComponent<UILabel>();
            dropText.text = CDTables.rootJson["language"]["arrayTranslation"][json["fellowDrop"].Value][globalGameData.getLanguage()].Value;

            Transform skillBgT = obj.transform.FindChild("skillBg");
            Transform skillBg_NoT = obj.transform.FindChild("skillBg_no");
            // A positive skillChance shows the skillBg panel; otherwise skillBg_no is shown. Both
            // panels receive the same skill name and text below.
            float skillChance = json["skillChance"].AsFloat;
            skillBgT.gameObject.SetActive(skillChance > 0);
            skillBg_NoT.gameObject.SetActive(!(skillChance > 0));

            skillBg_NoT.gameObject.SetActive(!(skillChance > 0));
            if (!levelUp.Value)
            {
                UIButton skillButton = obj.transform.FindChild("fellowBg/skillBtn").GetComponent<UIButton>();
                skillButton.onClick.Clear();
                skillButton.onClick.Add(new EventDelegate(skillStart));
                skillButton.gameObject.SetActive(skillChance > 0);
            }

            Transform skillBgIconT = obj.transform.FindChild("skillBg/skillIcon");
            UISprite skillBgIconSpr = skillBgIconT.GetComponent<UISprite>();
            skillBgIconSpr.spriteName = json["skillIcon"].Value;

            Transform skillNameT = obj.transform.FindChild("skillBg/title");
            UILabel skillNameLabel = skillNameT.GetComponent<UILabel>();
            skillNameLabel.text = CDTables.rootJson["language"]["arrayTranslation"][json["skillName"].Value][globalGameData.getLanguage()].Value;

            Transform skillContentT = obj.transform.FindChild("skillBg/content");
            UILabel skillContentLabel = skillContentT.GetComponent<UILabel>();
            skillContentLabel.text = CDTables.rootJson["language"]["arrayTranslation"][json["skillString"].Value][globalGameData.getLanguage()].Value;

            skillNameT = obj.transform.FindChild("skillBg_no/title");
            skillNameLabel = skillNameT.GetComponent<UILabel>();
            skillNameLabel.text = CDTables.rootJson["language"]["arrayTranslation"][json["skillName"].Value][globalGameData.getLanguage()].Value;

            skillContentT = obj.transform.FindChild("skillBg_no/content");
            skillContentLabel = skillContentT.GetComponent<UILabel>();
            skillContentLabel.text = CDTables.rootJson["language"]["arrayTranslation"][json["skillString"].Value][globalGameData.getLanguage()].Value;

            // 스텟
            Transform stat1T = obj.transform.FindChild("statBg/stat1");
            // Captions for the four stat rows. The critical and skill chance captions get a
            // percent suffix.
            UILabel stat1 = stat1T.GetComponent<UILabel>();
            stat1.text = stringMgr.instance.getJsonToStringData("hp");

            stat1T = obj.transform.FindChild("statBg/stat2");
            stat1 = stat1T.GetComponent<UILabel>();

            stat1.text = stringMgr.instance.getJsonToStringData("damage");

            stat1T = obj.transform.FindChild("statBg/stat3");
            stat1 = stat1T.GetComponent<UILabel>();
            stat1.text = stringMgr.instance.getJsonToStringData("critical") + "(%)";

            stat1T = obj.transform.FindChild("statBg/stat4");
            stat1 = stat1T.GetComponent<UILabel>();
            stat1.text = stringMgr.instance.getJsonToStringData("skillchance") + "(%)";

            Transform hpT = obj.transform.FindChild("statBg/hp");
            UILabel hp = hpT.GetComponent<UILabel>();
            // The bonus is fellowGradeUpValue times the upgrade count, and it appears in an NGUI
            // color tag only when it is nonzero. If fellowGradeUpValue were 5, an upgradeValue of
            // 3 would show "(+15%)". Damage uses the same formula.
            float eqUpValue = globalGameData.fellowGradeUpValue * upgradeValue;
            numUnitAlphabet hpNum;
            hpNum = characterStateDataMgr.instance.getFellowHp(prefabName, level, upgradeValue, grade, realGrade);
            if (eqUpValue == 0)
                hp.text = string.Format("{0}", hpNum.getAlphabetStr());
            else
                hp.text = string.Format("{0} [FF5c5c](+{1}%)", hpNum.getAlphabetStr(), eqUpValue);

            Transform damageT = obj.transform.FindChild("statBg/damage");
            UILabel damage = damageT.GetComponent<UILabel>();
            float eqUpValueD = globalGameData.fellowGradeUpValue * upgradeValue;
            numUnitAlphabet damageValue;
            damageValue = characterStateDataMgr.instance.getFellowDamage(prefabName, level, upgradeValue, grade, realGrade);
            if (eqUpValueD == 0)
                damage.text = string.Format("{0}", damageValue.getAlphabetStr());
            else
                damage.text = string.Format("{0} [FF5c5c](+{1}%)", damageValue.getAlphabetStr(), eqUpValueD);

            Transform cirticalT = obj.transform.FindChild("statBg/critical");
            UILabel critical = cirticalT.GetComponent<UILabel>();
            // The critical and skill chance bonuses instead multiply the node's criticalValue or
            // skillChanceValue by the upgrade count, and they show without a percent sign. Their
            // base values come from characterStateDataMgr using only the prefab and the upgrade
            // value.
            float eqUpValueC = json["criticalValue"].AsFloat * upgradeValue;
            float criticalValue = characterStateDataMgr.instance.getFellowCritical(prefabName, upgradeValue);
            if (eqUpValueC == 0)
                critical.text = string.Format("{0}", criticalValue);
            else
                critical.text = string.Format("{0} [FF5c5c](+{1})", criticalValue, eqUpValueC);

            Transform skillChanceT = obj.transform.FindChild("statBg/skillChance");
            UILabel skillChanceLabel = skillChanceT.GetComponent<UILabel>();
            float eqUpValueS = json["skillChanceValue"].AsFloat * upgradeValue;
            float skillChanceValue = characterStateDataMgr.instance.getFellowSkillChance(prefabName, upgradeValue);
            if (eqUpValueS == 0)
                skillChanceLabel.text = string.Format("{0}", skillChanceValue);
            else
                skillChanceLabel.text = string.Format("{0} [FF5c5c](+{1})", skillChanceValue, eqUpValueS);

            // 옵션
            Transform statOption1Title = obj.transform.FindChild("statOptionBg/stat1Bg");
            Transform statT = statOption1Title.FindChild("title");
            Transform statT1 = statOption1Title.FindChild("content");
            Transform lockIconT = statOption1Title.FindChild("lockIcon");
            // Each option slot's lock icon is hidden once the grade reaches that slot's threshold:
            // 4 for the first slot, 5 for the second and 6 for the third.
            if (grade >= 4)
            {
                lockIconT.gameObject.SetActive(false);
            }
            UILabel statOption1TitleLabel = statT.GetComponent<UILabel>();
            UILabel statOption1ContentLabel = statT1.GetComponent<UILabel>();

            Transform statOption2Title = obj.transform.FindChild("statOptionBg/stat2Bg");
            statT = statOption2Title.FindChild("title");
            statT1 = statOption2Title.FindChild("content");
            lockIconT = statOption2Title.FindChild("lockIcon");
            if (grade >= 5)
            {
                lockIconT.gameObject.SetActive(false);
            }
            UILabel statOption2TitleLabel = statT.GetComponent<UILabel>();
            UILabel statOption2ContentLabel = statT1.GetComponent<UILabel>();

            Transform statOption3Title = obj.transform.FindChild("statOptionBg/stat3Bg");
            statT = statOption3Title.FindChild("title");
            statT1 = statOption3Title.FindChild("content");
            lockIconT = statOption3Title.FindChild("lockIcon");
            if (grade >= 6)
            {
                lockIconT.gameObject.SetActive(false);
            }
            UILabel statOption3TitleLabel = statT.GetComponent<UILabel>();
            UILabel statOption3ContentLabel = statT1.GetComponent<UILabel>();

            // The three option texts come from baseStateFellowList sub-tables, keyed by the node's
            // haveEffect, propertyEffect and fellowBufEffect names.
            JSONNode jsonBaseState = JsonPlaymaker.GetJsonFromKey("/DB/baseStateFellowList", Fsm);

            string fellowUpgradeHelpText1 = string.Empty;
            string fellowUpgradeHelpText2 = string.Empty;
            string fellowUpgradeHelpText3 = string.Empty;
            string comment1 = string.Empty;
            string comment2 = string.Empty;
            string comment3 = string.Empty;
            JSONNode json1 = jsonBaseState["haveEffect"][json["haveEffect"].Value];
            JSONNode json2 = jsonBaseState["propertyEffect"][json["propertyEffect"].Value];
            JSONNode json3 = jsonBaseState["fellowBufEffect"][json["fellowBufEffect"].Value];

            float value1 = json1["perValue"].AsFloat;
            float value2 = json2["perValue"].AsFloat;
            float value3 = json3["value"].AsFloat;

            // Option values scale with realGrade, the node's own grade. They stay unchanged for
            // grades 1 and 2 and for anything outside 1 to 4, double at 3 and triple at 4. For
            // example, a perValue of 1.5 at realGrade 4 becomes 4.5 before the relic multiplier.
            switch (realGrade)
            {
            case 1:
                break;
            case 2:
                break;
            case 3:
                value1 *= 2;
                value2 *= 2;
                value3 *= 2;
                break;
            case 4:
                value1 *= 3;
                value2 *= 3;
                value3 *= 3;
                break;
            default: break;
            }
            // Only the first and third values get relic multipliers; the second is scaled by grade
            // alone.
            value1 *= relicManager.instance.haveEffect;
            value3 *= relicManager.instance.fellowBufEffect;
            comment1 = string.Format(CDTables.rootJson["language"]["arrayTranslation"][json1["comment"].Value]
                                     [globalGameData.getLanguage()].Value,
                                     value1);
            // The second comment's format string takes the localized name as {0} and the value as
            // {1}.
            comment2 = string.Format(CDTables.rootJson["language"]["arrayTranslation"][json2["comment"].Value]
                                     [globalGameData.getLanguage()].Value, charName, value2);
            comment3 = string.Format(CDTables.rootJson["language"]["arrayTranslation"][json3["comment"].Value]
                                     [globalGameData.getLanguage()].Value,
                                     value3);
            fellowUpgradeHelpText1 = stringMgr.instance.getJsonToStringData("fellowUpgradeHelpText1");
            fellowUpgradeHelpText2 = stringMgr.instance.getJsonToStringData("fellowUpgradeHelpText2");
            fellowUpgradeHelpText3 = stringMgr.instance.getJsonToStringData("fellowUpgradeHelpText3");

            // Each title gets its own color tag and letter in front of the same help text.
            statOption1TitleLabel.text = string.Format("[ff57c2]S{0}", fellowUpgradeHelpText1);
            statOption2TitleLabel.text = string.Format("[ff7d2e]R{0}", fellowUpgradeHelpText1);
            statOption3TitleLabel.text = string.Format("[ffde00]U{0}", fellowUpgradeHelpText1);

            statOption1ContentLabel.text = string.Format("{0}\n{1}", fellowUpgradeHelpText2, comment1);
            statOption2ContentLabel.text = string.Format("{0}", comment2);
            statOption3ContentLabel.text = string.Format("{0}\n{1}", fellowUpgradeHelpText3, comment3);

            Transform fellowInfoPopupFormerT = obj.transform.FindChild("fellowInfoPopupFormer");
            UILabel fixText = fellowInfoPopupFormerT.FindChild("fixBtn/text").GetComponent<UILabel>();
            fixText.text = stringMgr.instance.getJsonToStringData("fellowUpgrade");
            UILabel changeText = fellowInfoPopupFormerT.FindChild("changeBtn/text").GetComponent<UILabel>();
            changeText.text = stringMgr.instance.getJsonToStringData("fellowChange");
            UILabel sellText = fellowInfoPopupFormerT.FindChild("sellBtn/text").GetComponent<UILabel>();
            sellText.text = stringMgr.instance.getJsonToStringData("fellowSellBtn");

            // The fellowInfoPopupFormer panel is filled even when basePopup has hidden it.
            int maxLevel = json["maxLevel"].AsInt;
            Transform mapaeParT = obj.transform.FindChild("fellowInfoPopupFormer");
            Transform btnT = mapaeParT.transform.FindChild("btn/mapae");
            UILabel requireMapaeCount = btnT.GetComponent<UILabel>();
            // The price label, its icon and an enabled button are set up first, and the max-level
            // check below turns them off when needed.
            requireMapaeCount.gameObject.SetActive(true);

            Transform btnL = mapaeParT.transform.FindChild("btn");
            UIButton btn = btnL.GetComponent<UIButton>();
            btn.isEnabled = true;

            Transform statOptionBgT = obj.transform.FindChild("statOptionBg");
            Transform saintBuffParT = obj.transform.FindChild("saintBuffBg");
            Transform saintBuffTitle = saintBuffParT.transform.FindChild("title");
            Transform saintBuffContent = saintBuffParT.transform.FindChild("content");

            gameObjectSetMgr.instance.setGameObjectLabel(saintBuffTitle, stringMgr.instance.getJsonToStringData("saintBuff"));
            string saintBuffCom = stringMgr.instance.getJsonToStringData("saintSummon");
            // comment3 is rebuilt for the saint buff panel from the raw value string in json3.
            // Unlike the option text, it has no realGrade scaling and no relic multiplier.
            comment3 = string.Format(CDTables.rootJson["language"]["arrayTranslation"][json3["comment"].Value][globalGameData.getLanguage()].Value, json3["value"].Value);
            saintBuffCom = string.Format("{0}\n{1}", saintBuffCom, comment3);
            gameObjectSetMgr.instance.setGameObjectLabel(saintBuffContent, saintBuffCom);

            // Strips letters, dots, spaces and the '|' character from the prefab name and parses
            // what is left, so "fellow1003" gives 1003. int.Parse throws if nothing, or any other
            // character, remains.
            string pn = Regex.Replace(prefabName, "[a-z|A-Z|.| ]", string.Empty);
            int index = int.Parse(pn);

            // An index of 1000 or above shows the saint buff panel instead of the option panel.
            saintBuffParT.gameObject.SetActive(index >= 1000);
            statOptionBgT.gameObject.SetActive(!(index >= 1000));

            int price = 0;
            int gradePrice = 0;
            int levelPrice = 0;


            // Sets the price parts per grade. Grades outside 1 to 6 leave both parts at 0, which
            // makes the price 0. fellowLevelUpBtn charges using the same table and formula, so the
            // two must change together.
            switch (grade)
            {
            case 1:
                gradePrice = 10;
                levelPrice = 10;
                break;
            case 2:
                gradePrice = 50;
                levelPrice = 50;
                break;
            case 3:
                gradePrice = 100;
                levelPrice = 100;
                break;
            case 4:
                gradePrice = 300;
                levelPrice = 300;
                break;
            case 5:
                gradePrice = 900;
                levelPrice = 900;
                break;
            case 6:
                gradePrice = 3000;
                levelPrice = 3000;
                break;
            }

            // For example, grade 3 at level 2 costs 100 + 3 * 100 = 400.
            price = gradePrice + (level + 1) * levelPrice;
            requireMapaeCount.text = price.ToString();

            Transform mapaeIconT = mapaeParT.transform.FindChild("btn/mapaeIcon");
            UISprite mapaeIconSpr = mapaeIconT.GetComponent<UISprite>();
            mapaeIconSpr.gameObject.SetActive(true);

            Transform maxLabelT = mapaeParT.transform.FindChild("btn/maxLabel");
            maxLabelT.gameObject.SetActive(false);

            // At the last level, for example level 9 with maxLevel 10, the button is disabled and
            // the price is replaced by the max label.
            if ((level + 1) >= maxLevel)
            {
                btn.isEnabled = false;
                requireMapaeCount.gameObject.SetActive(false);
                mapaeIconSpr.gameObject.SetActive(false);
                maxLabelT.gameObject.SetActive(true);
            }

            // At grade 6 the upgrade and change buttons are hidden; these are the parents of their
            // labels.
            if (grade == 6)
            {
                fixText.transform.parent.gameObject.SetActive(false);
                changeText.transform.parent.gameObject.SetActive(false);
            }
        }
    }
}
