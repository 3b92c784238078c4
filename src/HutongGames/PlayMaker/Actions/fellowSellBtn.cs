/*
 * Sells the selected fellow for mileage after a confirmation popup, but only once the fellow has
 * reached its max level. OnEnter works out the price from the fellowSellPrice array, keeps it in
 * sellPrice and opens a notice with sellSuccess as its callback. sellSuccess credits the mileage,
 * removes the matching entry from the user's fellow list and rebuilds the list. It then closes the
 * info popup and requests the user data update.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class fellowSellBtn : FsmStateAction
    {
        [RequiredField]
        public FsmString jsSelectObj;

        [RequiredField]
        public FsmString jsPlayDataObj;

        [RequiredField]
        public FsmString jsUserFellowListObj;

        [RequiredField]
        public FsmString jsBaseStateFellowListObj;

        /// <summary>
        /// Carries the price from OnEnter to the confirmation callback.
        /// </summary>
        int sellPrice;

        public override void Reset()
        {
            jsSelectObj = string.Empty;

            jsPlayDataObj = "/DB/playData";
            jsUserFellowListObj = "/DB/tables/user/fellowInfo/fellowList";
            jsBaseStateFellowListObj = "/DB/baseStateFellowList/arrayFellow";
        }

        public override void OnEnter()
        {
            JSONNode jsSelect = JsonPlaymaker.GetJsonFromKey(jsSelectObj.Value, Fsm);
            JSONNode jsPlayData = JsonPlaymaker.GetJsonFromKey(jsPlayDataObj.Value, Fsm);
            JSONNode jsBaseState = JsonPlaymaker.GetJsonFromKey(jsBaseStateFellowListObj.Value, Fsm);

            int level = jsSelect["level"].AsInt;
            int maxLv = jsSelect["maxLevel"].AsInt;
            string notice = string.Empty;

            // Below the max level, for example level 8 with maxLevel 10, a notice is shown and
            // nothing is sold.
            if ((level + 1) < maxLv)
            {
                notice = stringMgr.instance.getJsonToStringData("fellowMaxLevelNeed");
                gameMgr.instance.loadNoticePopupPrefab(notice, null);
                Finish();
                return;
            }

            int grade = jsSelect["grade"].AsInt;
            // Grades count from 1, so grade 1 reads element 0. The base price comes from the
            // node's grade, and each upgrade adds the price for the prefab's table grade. For
            // example, grade 3 with table grade 2 and upgradeValue 2 gives price[2] + 2 *
            // price[1].
            int sellPriceValue = jsPlayData["fellowSellPrice"][grade - 1].AsInt;

            int statGrade = jsBaseState[jsSelect["prefab"].Value]["grade"].AsInt;
            int statPriceValue = jsPlayData["fellowSellPrice"][statGrade - 1].AsInt;

            sellPrice = sellPriceValue + (statPriceValue * jsSelect["upgradeValue"].AsInt);

            // During event step 2 on event day 6, the price is doubled.
            if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2 && eventMgr.instance.eventStep1Day == 6)
            {
                sellPrice *= 2;
            }

            string charName = CDTables.rootJson["language"]["arrayTranslation"][jsSelect["charName"].Value]
                [globalGameData.getLanguage()].Value;

            notice = string.Format(stringMgr.instance.getJsonToStringData("fellowSellComment"), charName, sellPrice);

            gameMgr.instance.loadNoticePopupPrefab(notice, sellSuccess);
            Finish();
        }

        void sellSuccess()
        {
            JSONNode jsSelect = JsonPlaymaker.GetJsonFromKey(jsSelectObj.Value, Fsm);
            gameMgr.instance.payRise(globalGameData.payType.mileage, sellPrice);

            JSONNode jsUserFellowList = JsonPlaymaker.GetJsonFromKey(jsUserFellowListObj.Value, Fsm);
            JSONArray jsUserFellowData = jsUserFellowList.AsArray;

            string prefabName = jsSelect["prefab"].Value;

            // Only the first entry with the same prefab is removed, and the list is rebuilt right
            // after that removal.
            for (int i = 0; i < jsUserFellowData.Count; i++)
            {
                string selling = jsUserFellowData[i]["prefab"].Value;
                if (prefabName.Equals(selling))
                {
                    jsUserFellowData.Remove(i);
                    gameMgr.instance.fellowListInitialize();
                    break;
                }
            }
            UnityEngine.Object.Destroy(GameObject.Find("fellowInfoPopup"));

            // Runs after the mileage and the local fellow list have both changed.
            CDnetworkMgr.instance.requsetSetUserData();
        }
    }
}
