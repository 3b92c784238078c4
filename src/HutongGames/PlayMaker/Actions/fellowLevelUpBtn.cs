/*
 * Raises the selected owned fellow's level by one when it is below its max level and the mapae
 * payment succeeds. jsSelectObj holds an index into the user's fellowList rather than a JSON key,
 * and the fellow's table entry is looked up by its prefab. The price uses the same grade table and
 * formula as fellowInfoPopupUpdate, so the amount charged matches the amount shown. When the check
 * or the payment fails, the FSM event named in the code is sent instead.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class fellowLevelUpBtn : FsmStateAction
    {
        [RequiredField]
        public FsmString jsSelectObj;

        [RequiredField]
        public FsmString jsUserFellowInfo;

        [RequiredField]
        public FsmString jsFellowTable;

        public override void Reset()
        {
            jsUserFellowInfo = "/DB/tables/user/fellowInfo";
            jsFellowTable = "/DB/baseStateFellowList/arrayFellow";
        }

        public override void OnEnter()
        {
            JSONNode userJs = JsonPlaymaker.GetJsonFromKey(jsUserFellowInfo.Value, Fsm);
            JSONNode tableJs = JsonPlaymaker.GetJsonFromKey(jsFellowTable.Value, Fsm);

            JSONArray userArr = userJs["fellowList"].AsArray;
            // jsSelectObj must parse as an integer index; int.Parse throws otherwise.
            int index = int.Parse(jsSelectObj.Value);
            string prefabName = userArr[index]["prefab"].Value;
            int grade = userArr[index]["grade"].AsInt;

            JSONNode tableObj = tableJs[prefabName];

            // If the prefab has no table entry, the action ends without charging anything.
            if (tableObj == null)
            {
                Finish();
                return;
            }

            int maxLv = tableObj["maxLevel"].AsInt;
            int levelPrice = tableObj["levelprice"].AsInt;

            int level = userArr[index]["level"].AsInt;

            int price = 0;
            int gradePrice = 0;
            int levelGradePrice = 0;

            switch (grade)
            {
            case 1:
                gradePrice = 10;
                levelGradePrice = 10;
                break;
            case 2:
                gradePrice = 50;
                levelGradePrice = 50;
                break;
            case 3:
                gradePrice = 100;
                levelGradePrice = 100;
                break;
            case 4:
                gradePrice = 300;
                levelGradePrice = 300;
                break;
            case 5:
                gradePrice = 900;
                levelGradePrice = 900;
                break;
            case 6:
                gradePrice = 3000;
                levelGradePrice = 3000;
                break;
            }

            // For example, grade 2 at level 4 costs 50 + 5 * 50 = 300.
            price = gradePrice + (level + 1) * levelGradePrice;

            // The level is checked before payment, so a fellow already at its max level is never
            // charged.
            if ((level + 1) < maxLv && gameMgr.instance.payment(globalGameData.payType.mapae, price, string.Empty))
            {
                if ((level + 1) < maxLv)
                {
                    // The level is stored as a string, like the other fields in this JSON.
                    userArr[index]["level"] = (level + 1).ToString();
                    // When the new level equals maxLv - 1, the fellow has reached its last level,
                    // and one fellowUpgrade is reported to event step 1 if that step is current.
                    if ((maxLv - 1) == (level + 1))
                    {
                        if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1)
                        {
                            eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.fellowUpgrade, 0, 1);
                        }
                    }
                }
                else
                {
                    Fsm.Event("레벨업떼기");
                }
            }
            else
            {
                Fsm.Event("레벨업떼기");
            }

            Finish();
        }
    }
}
