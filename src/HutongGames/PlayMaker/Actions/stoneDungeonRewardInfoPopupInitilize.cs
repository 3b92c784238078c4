/*
 * Fills the stone dungeon reward info popup with two lists. The stone-destroy scroll gets one row
 * per entry of the dungeon "overcome" table, and the stone-defence scroll one row per entry of the
 * zen list. Each row is found by its index as child name and marked against the user's current
 * stage for that mode. It then shows its reward amounts and icons.
 */
using UnityEngine;

using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class stoneDungeonRewardInfoPopupInitilize : FsmStateAction
    {
        public stoneDungeonRewardInfoPopupInitilize()
        {
        }

        public override void OnEnter()
        {
            GameObject ob = GameObject.Find("stoneDungeonRewardInfoPopup");
            Transform findObj, tempTr;

            JSONArray stoneDungeonRewardArray = JsonPlaymaker.GetJsonFromKey("/DB/dungeon/overcome", Fsm).AsArray;
            JSONArray stoneDefenceRewardArray = JsonPlaymaker.GetJsonFromKey("/DB/stoneDefenceMonsterList/arrayZenList", Fsm).AsArray;
            string rootJsonStr;

            rootJsonStr = "/DB/tables/user/dungeon";
            // Substring(4) drops the leading "/DB/", so CDTables.GetData receives
            // "tables/user/dungeon"; the same is done for the defence history path below.
            JSONNode dungeonNode = CDTables.instance.GetData(rootJsonStr.Substring(4));
            int currentPage = dungeonNode["currentStage"].AsInt;

            rootJsonStr = "/DB/tables/user/history/stoneDefence";
            JSONNode defenceNode = CDTables.instance.GetData(rootJsonStr.Substring(4));
            int currentPageDefence = defenceNode["currentStage"].AsInt;

            findObj = ob.transform.FindChild("panel/stoneDestroyScroll");

            // Rows are looked up by index as name, so each scroll needs children "0", "1" and so
            // on for every table entry.
            for (int i = 0 ; i < stoneDungeonRewardArray.Count ; i++)
            {
                tempTr = findObj.FindChild(i.ToString());
                stoneDestroyRewardInit(i, currentPage, tempTr, stoneDungeonRewardArray[i]);
            }

            findObj = ob.transform.FindChild("panel/stoneDefenceScroll");

            for (int i = 0 ; i < stoneDefenceRewardArray.Count ; i++)
            {
                tempTr = findObj.FindChild(i.ToString());
                stoneDefenceRewardInit(i, currentPageDefence, tempTr, stoneDefenceRewardArray[i]);
            }

            Finish();
        }

        /// <summary>
        /// Marks rows against the current stage: rows before currentPage get the complete mark and
        /// the row equal to it gets the now icon. With currentPage 3, rows 0 to 2 show complete and
        /// row 3 shows now.
        /// </summary>
        void stoneDestroyRewardInit(int index, int currentPage, Transform Tr, JSONNode node)
        {
            string labelText = stringMgr.instance.getJsonToStringData("zzog");
            // The stage label is the 1-based row number followed by the localized "zzog" text, so
            // index 0 starts with "1".
            labelText = string.Format("{0}{1}", index + 1, labelText);

            Transform findObj ;

            findObj = Tr.FindChild("stage");
            gameObjectSetMgr.instance.setGameObjectLabel(findObj, labelText);

            findObj = Tr.FindChild("nowIcon");
            findObj.gameObject.SetActive(currentPage == index);

            labelText = stringMgr.instance.getJsonToStringData("rewardComplete");
            Transform completeObj = Tr.FindChild("completeIcon");
            Transform findObjChild = completeObj.FindChild("complete");
            gameObjectSetMgr.instance.setGameObjectLabel(findObjChild,labelText);
            completeObj.gameObject.SetActive(index < currentPage);


            Transform payObj = Tr.FindChild("pay");
            Transform pay1Obj = Tr.FindChild("pay1");

            int value = node["cashReward"].AsInt;
            int value1 = node["mapaeReward"].AsInt;

            // Both reward slots are hidden first, so a row with no cash and no mapae reward shows
            // neither.
            payObj.gameObject.SetActive(false);
            pay1Obj.gameObject.SetActive(false);

            if (value > 0)
            {
                int type = node["rewardType"].AsInt;
                Transform iconObj = payObj.FindChild("rewardIcon");
                Transform rewardObj = payObj.FindChild("reward");

                gameObjectSetMgr.instance.setGameObjectLabel(rewardObj, value.ToString());
                // The cash slot uses pay icon 1 and the mapae slot uses pay icon 2.
                gameObjectSetMgr.instance.setGameObjectSprite(iconObj, gameMgr.instance.getPayIcon(1));

                payObj.gameObject.SetActive(true);
            }

            if (value1 > 0)
            {
                int type = node["rewardType"].AsInt;
                Transform iconObj = pay1Obj.FindChild("rewardIcon");
                Transform rewardObj = pay1Obj.FindChild("reward");

                gameObjectSetMgr.instance.setGameObjectLabel(rewardObj, value1.ToString());
                gameObjectSetMgr.instance.setGameObjectSprite(iconObj, gameMgr.instance.getPayIcon(2));

                pay1Obj.gameObject.SetActive(true);
                
            }
        }


        /// <summary>
        /// Works like the destroy rows but uses the "wave" suffix. Only the first slot is used,
        /// showing payValue with the icon chosen by payType; pay1 is always hidden.
        /// </summary>
        void stoneDefenceRewardInit(int index, int currentPage, Transform Tr, JSONNode node)
        {
            string labelText = stringMgr.instance.getJsonToStringData("wave");
            labelText = string.Format("{0}{1}", index + 1, labelText);

            Transform findObj;

            findObj = Tr.FindChild("stage");
            gameObjectSetMgr.instance.setGameObjectLabel(findObj, labelText);

            findObj = Tr.FindChild("nowIcon");
            findObj.gameObject.SetActive(currentPage == index);

            labelText = stringMgr.instance.getJsonToStringData("rewardComplete");
            Transform completeObj = Tr.FindChild("completeIcon");
            Transform findObjChild = completeObj.FindChild("complete");
            gameObjectSetMgr.instance.setGameObjectLabel(findObjChild, labelText);
            completeObj.gameObject.SetActive(index < currentPage);


            Transform payObj = Tr.FindChild("pay");
            Transform pay1Obj = Tr.FindChild("pay1");

            int value = node["payValue"].AsInt;

            payObj.gameObject.SetActive(false);
            pay1Obj.gameObject.SetActive(false);

            if (value > 0)
            {
                int type = node["payType"].AsInt;
                Transform iconObj = payObj.FindChild("rewardIcon");
                Transform rewardObj = payObj.FindChild("reward");

                gameObjectSetMgr.instance.setGameObjectLabel(rewardObj, value.ToString());
                gameObjectSetMgr.instance.setGameObjectSprite(iconObj, gameMgr.instance.getPayIcon(type));

                payObj.gameObject.SetActive(true);
            }
        }
       
    }
}
