/*
 * Builds the equipment upgrade list on the hero panel. OnEnter reads the equip table and the
 * user's equip level from JSON paths held in FSM strings, and fills the help comments under the
 * weapon and armor scrolls. It then calls equipInit for each row object under gameObjectRootPath.
 * Each row covers MAXLEVEL consecutive table entries. From the user's level, equipInit decides
 * whether a row is finished, current or locked, and sets its icon, name, level text, value, price
 * and buttons. The MAXLEVEL and tempNum fields are shared by both methods.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class equipInitialize : FsmStateAction
    {
        [RequiredField]
        public FsmString jsEquipList;
        public FsmString jsUserEquipLv;
        public FsmGameObject findObj;
        public FsmString gameObjectRootPath;
        public FsmBool weapon;

        /// <summary>
        /// Read from jsUserEquipLv in OnEnter. equipInit splits it into a row number (division by
        /// MAXLEVEL) and a step within that row (remainder).
        /// </summary>
        private int userEquipLevel;
        /// <summary>
        /// Total number of entries in the equip table, used to detect the fully upgraded case.
        /// </summary>
        private int userEquipMaxLevel;

        /// <summary>
        /// Number of entries per row. equipInit changes it to 30 for the last row, so OnEnter
        /// reloads it from globalGameData on every entry.
        /// </summary>
        private int MAXLEVEL = globalGameData.equipMaxLevel;

        /// <summary>
        /// Reused converter: each value or gold string is loaded into it and turned into the
        /// alphabet-unit text shown on labels.
        /// </summary>
        private numUnitAlphabet tempNum = new numUnitAlphabet();

        public equipInitialize()
        {
          
        }


        /// <summary>
        /// Default JSON paths for the equip table and for the user's weapon level.
        /// </summary>
        public override void Reset()
        { 
            jsEquipList = "/DB/equip";
            jsUserEquipLv = "/DB/tables/user/player/weaponLv";
        }


        public override void OnEnter()
        {
            JSONNode equipList = JsonPlaymaker.GetJsonFromKey(jsEquipList.Value, Fsm);
            JSONArray equipArray = equipList.AsArray;

            JSONNode userEquipLv = JsonPlaymaker.GetJsonFromKey(jsUserEquipLv.Value, Fsm);

            userEquipLevel = userEquipLv.AsInt;

            GameObject heroPanel = GameObject.Find("/root/UI Root/uiCamera/main/ui/heroPanel");
            Transform findObj, tempObj;

            string str = string.Empty;

            str = string.Format("weaponScroll/commentHelp");
            Transform findObjForHelp = heroPanel.transform.FindChild(str);

            // The help comments are optional; a scroll without a "commentHelp" child is left
            // unchanged.
            if (findObjForHelp)
            {
                findObj = findObjForHelp.FindChild("comment1");
                tempObj = findObjForHelp.FindChild("comment2");

                gameObjectSetMgr.instance.setGameObjectLabel(findObj, stringMgr.instance.getJsonToStringData("playerDamageUp"));
                gameObjectSetMgr.instance.setGameObjectLabel(tempObj, stringMgr.instance.getJsonToStringData("equipComment1"));
            }

            str = string.Format("armorScroll/commentHelp");
            findObjForHelp = heroPanel.transform.FindChild(str);

            if (findObjForHelp)
            {

                findObj = findObjForHelp.FindChild("comment1");
                tempObj = findObjForHelp.FindChild("comment2");

                gameObjectSetMgr.instance.setGameObjectLabel(findObj, stringMgr.instance.getJsonToStringData("palyerHpUp"));
                gameObjectSetMgr.instance.setGameObjectLabel(tempObj, stringMgr.instance.getJsonToStringData("equipComment2"));
            }

            // Reloaded because an earlier equipInit call for the last row may have left MAXLEVEL
            // at 30.
            MAXLEVEL = globalGameData.equipMaxLevel;

            userEquipMaxLevel = equipArray.Count;

            // Number of rows to fill. With, say, 100 table entries and MAXLEVEL 5, this is 100/5 -
            // 5 = 15, so rows 0 to 14 are filled and row 14 is flagged as the last.
            int openBoxExtend = (userEquipMaxLevel / MAXLEVEL) - 5;
	
            for (int i = 0; i < openBoxExtend; i++)
            {
                str = string.Format("{0}/{1}", gameObjectRootPath.Value, i);
                GameObject ob = GameObject.Find(str);

                // Only the final row is flagged, and it is filled last, so the MAXLEVEL change it
                // makes reaches no other row in this pass.
                equipInit(i, equipArray, ob, i == openBoxExtend - 1);
            }

            Finish();
        }

        /// <summary>
        /// Sets up one row. index is the row number and node is the whole equip table; the row
        /// starts at entry index * MAXLEVEL.
        /// </summary>
        void equipInit(int index, JSONArray node, GameObject obj, bool lastEquip)
        {
            Transform findObj = obj.transform.FindChild("icon");
            UISprite sprite = findObj.GetComponent<UISprite>();

            // Icon and name come from the row's first entry. The name is looked up in the language
            // translation table for the current language.
            sprite.spriteName = node[index * MAXLEVEL]["icon"].Value;

            findObj = obj.transform.FindChild("name");
            UILabel nameLabel = findObj.GetComponent<UILabel>();

            string nameStr = CDTables.rootJson["language"]["arrayTranslation"][node[index * MAXLEVEL]["name"].Value][globalGameData.getLanguage()].Value;
            nameLabel.text = nameStr;

            // For example, with MAXLEVEL 5 and a user level of 12, MYLEVEL is 2 (the current row)
            // and MYLEVEL_ADDVALUE is 2 (steps taken in it).
            int MYLEVEL = userEquipLevel / MAXLEVEL;
            int MYLEVEL_ADDVALUE = userEquipLevel % MAXLEVEL;

            // The last row counts in steps of 30 from level 85. Level 100 gives step 15 and
            // MYLEVEL 17; level 115 gives step 0 and MYLEVEL 18. Below 85 the step is clamped to 0
            // and MYLEVEL keeps the value computed above.
            if (lastEquip)
            {
                MYLEVEL_ADDVALUE = (userEquipLevel - 85) % 30;
                if (MYLEVEL_ADDVALUE < 0)
                {
                    MYLEVEL_ADDVALUE = 0;
                }
                else
                {
                    MYLEVEL = 17;
                    
                    if (userEquipLevel == 115)
                    {
                        MYLEVEL = 18;
                    }
                }

                MAXLEVEL = 30;
            }
            else if(MYLEVEL == 18)
            {
                MYLEVEL = 17;
            }

            Transform findObjExtend = obj.transform.FindChild("extendBtn");
            UIButton uiBtnExtend = null;
            Transform findObjExtendCost = null;
            UILabel labelBtnExtend = null;
            if (findObjExtend)
            {
                uiBtnExtend = findObjExtend.GetComponent<UIButton>();

                // The extend button stays visible only when this row's button is the object in the
                // FSM findObj field and part of the current row has been bought.
                if (this.findObj.Value != findObjExtend.gameObject || MYLEVEL_ADDVALUE == 0 )
                {
                    findObjExtend.gameObject.SetActive(false);
                }

                findObjExtendCost = obj.transform.FindChild("extendBtn/gold");
                labelBtnExtend = findObjExtendCost.GetComponent<UILabel>();
            }

            Transform findObjLv = obj.transform.FindChild("lv");
            UILabel lvLabel = findObjLv.GetComponent<UILabel>();

            Transform findObjValue = obj.transform.FindChild("value");
            UILabel valueLabel = findObjValue.GetComponent<UILabel>();

            Transform findObjBtn = obj.transform.FindChild("btn");

            UIButton btn = findObjBtn.GetComponent<UIButton>();
            // Every control is first reset to the buyable state; the branches below disable or
            // swap what they need.
            btn.isEnabled = true;

            Transform findObjBtnValue = obj.transform.FindChild("btn/gold");
            UILabel btnValue = findObjBtnValue.GetComponent<UILabel>();
            btnValue.gameObject.SetActive(true);

            Transform findObjBtnIcon = obj.transform.FindChild("btn/goldIcon");
            UISprite btnIcon = findObjBtnIcon.GetComponent<UISprite>();
            btnIcon.gameObject.SetActive(true);

            Transform findObjBtnDisableBar = obj.transform.FindChild("disibleBar");
            UISprite disableBar = findObjBtnDisableBar.GetComponent<UISprite>();
            disableBar.gameObject.SetActive(false);

            Transform findObjBtnMaxLabel = obj.transform.FindChild("btn/maxLabel");
            findObjBtnMaxLabel.gameObject.SetActive(false);

            Transform findFellowValue = obj.transform.FindChild("fellowValue");
            UILabel fellowValueLabel = findFellowValue.GetComponent<UILabel>();

            int equipNum = 0;
            string values = "0";
            string golds = "0";

            // Rows before the current one are finished and show the last entry of their row; index
            // 2 with MAXLEVEL 5 reads entry 14. The buy button is disabled and the max label
            // replaces the price.
            if (index < MYLEVEL)
            {
                equipNum = ((index + 1 ) * MAXLEVEL) - 1;

                if (MYLEVEL == 18)
                {
                    equipNum = 114;
                }

                values = node[equipNum]["value"].Value;
                golds = node[equipNum]["gold"].Value;

                fellowValueLabel.text = string.Format("{0}%",node[equipNum]["fellowPer"].Value);

                btn.isEnabled = false;
                btnValue.gameObject.SetActive(false);
                btnIcon.gameObject.SetActive(false);
                findObjBtnMaxLabel.gameObject.SetActive(true);

                lvLabel.text = string.Format("Lv {0}/{1}", MAXLEVEL, MAXLEVEL);
            }
            else if (index > MYLEVEL)
            {

                // Rows after the current one are locked and show their first entry with the
                // previous entry's fellowPer. The row start uses globalGameData.equipMaxLevel, not
                // the MAXLEVEL field.
                equipNum = (index * globalGameData.equipMaxLevel);

                values = node[equipNum]["value"].Value;
                golds = node[equipNum]["gold"].Value;

                if (equipNum < 0)
                {
                    fellowValueLabel.text = string.Format("{0}%", 0);
                }
                else
                {
                    fellowValueLabel.text = string.Format("{0}%", node[equipNum-1]["fellowPer"].Value);
                }

                disableBar.gameObject.SetActive(true);

                btn.isEnabled = false;

                lvLabel.text = string.Format("Lv {0}/{1}", 0, MAXLEVEL);
            }
            else if (index == MYLEVEL || MYLEVEL_ADDVALUE == 0)
            {
                // Reached only when index equals MYLEVEL, because the two branches above cover
                // every other index.
                if (MYLEVEL_ADDVALUE == 0)
                {

                    // Nothing is bought in this row yet. It shows the row's first entry and the
                    // fellowPer of the entry before it, or 0% when that entry is the table's
                    // first.
                    equipNum = (MYLEVEL * globalGameData.equipMaxLevel);

                    values = node[equipNum]["value"].Value;
                    golds = node[equipNum]["gold"].Value;

                    if (equipNum <= 0)
                    {
                        fellowValueLabel.text = string.Format("{0}%", 0);
                    }
                    else
                    {
                        fellowValueLabel.text = string.Format("{0}%", node[equipNum-1]["fellowPer"].Value);
                    }
                }
                else if (userEquipLevel == userEquipMaxLevel)
                {
                    // Every table entry is bought, so the last entry is shown and the max label
                    // replaces the price; golds stays "0".
                    equipNum = userEquipLevel - 1;

                    values = node[equipNum]["value"].Value;

                    fellowValueLabel.text = string.Format("{0}%", node[equipNum]["fellowPer"].Value);

                    btnValue.gameObject.SetActive(false);
                    btnIcon.gameObject.SetActive(false);
                    findObjBtnMaxLabel.gameObject.SetActive(true);
                }
                else
                {
                    // Partly bought: the value comes from the entry last bought (level - 1) and
                    // the price from the next one (level).
                    values = node[userEquipLevel - 1]["value"].Value;
                    golds = node[userEquipLevel]["gold"].Value;
                    fellowValueLabel.text = string.Format("{0}%", node[userEquipLevel - 1]["fellowPer"].Value);

                    numUnitAlphabet sum = new numUnitAlphabet();
                    numUnitAlphabet tempValue  = new numUnitAlphabet();
                    
                    golds = node[userEquipLevel]["gold"].Value;
                    string str = string.Empty;

                    // The extend price is the total gold of the row's remaining steps. With
                    // MAXLEVEL 5 and level 12 (step 2), it adds entries 12, 13 and 14.
                    for (int i = 0; i < MAXLEVEL - MYLEVEL_ADDVALUE; i++)
                    {
                        str = node[userEquipLevel + i]["gold"].Value;
                        tempNum.setStringToNum(str);
                        sum += tempNum;
                    }

                    labelBtnExtend.text = sum.getAlphabetStr();
                }

                lvLabel.text = string.Format("Lv {0}/{1}", MYLEVEL_ADDVALUE, MAXLEVEL);
            }

            // Whatever the branches left in values and golds, including the "0" defaults, is
            // converted here for the value and price labels.
            tempNum.setStringToNum(values);
            valueLabel.text = tempNum.getAlphabetStr();

            tempNum.setStringToNum(golds);
            btnValue.text = tempNum.getAlphabetStr();
        }
    }
}
