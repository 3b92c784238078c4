/*
 * Tries to enter the dungeon named in selectDungeonInfo, in normal or hard mode, with or without a
 * free entry. Each refusal sends the FSM event dungeonEnterFail and returns without Finish; only a
 * successful dungeonEnter finishes the action.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
	public class packageDungeonOneFreeEnter : FsmStateAction
	{
        [RequiredField]
        public FsmBool freeEnter;
        [RequiredField]
        public FsmBool hardMode;

        public packageDungeonOneFreeEnter() { }

        public override void OnEnter()
        {
            dungeonManager.EDUNGEONTYPE dungeonType = dungeonManager.EDUNGEONTYPE.none;

            DMSimpleJSON.JSONNode jsSelectDungeonInfo = JsonPlaymaker.GetJsonFromKey("/DB/selectDungeonInfo/name", Fsm);
            string name = jsSelectDungeonInfo.Value;

            // Names not in this list leave the type as none, which is still passed to
            // dungeonEnter.
            switch (name)
            {
                case "dungeonStoneDestroy":
                    dungeonType = dungeonManager.EDUNGEONTYPE.stoneDestroy;
                    break;
                case "animalDungeon":
                    dungeonType = dungeonManager.EDUNGEONTYPE.animal;
                    break;
                case "religiousBodyDungeon":
                    dungeonType = dungeonManager.EDUNGEONTYPE.religiousBody;
                    break;
                case "indieDungeon":
                    dungeonType = dungeonManager.EDUNGEONTYPE.indie;
                    break;
                case "driftingDungeon":
                    dungeonType = dungeonManager.EDUNGEONTYPE.drifting;
                    break;
                case "hsiYuChiDungeon":
                    dungeonType = dungeonManager.EDUNGEONTYPE.hsiYuChi;
                    break;
            }

            //스테이지클리어가 되지 않은 상태에서는 표시하지 않는다.
            if (gameMgr.instance.isStageClear == true)
            {
                string failStr = stringMgr.instance.getJsonToStringData("dungeonEnterFail");
                gameMgr.instance.systemMessage(failStr, 1.0f);

                Fsm.Event("dungeonEnterFail");

                return;
            }

            //던젼 정보 읽어오기
            string user = "/DB/tables/user/cartoonNormalDungeon";
            // Substring(4) drops the leading "/DB/", so CDTables receives
            // "tables/user/cartoonNormalDungeon".
            DMSimpleJSON.JSONNode js = CDTables.instance.GetData(user.Substring(4));

            int remainCount = 0;
            int freeEnterCount = 0;
            if (hardMode.Value == false)
            {
                remainCount = js[name]["currentEnterCount"].AsInt;
                freeEnterCount = js[name]["freeEnterCount"].AsInt;
            }
            else
            {
                remainCount = js[name]["hardCurrentEnterCount"].AsInt;
                freeEnterCount = js[name]["hardFreeEnterCount"].AsInt;
            }
            
            // Refuses when freeEnterCount is 1 and the current count is 1 or more. Example: counts
            // 1 and 1 give 0, which is refused with the bookBuy message; current 0 gives 1 and
            // entry continues.
            if (freeEnterCount == 1 && freeEnterCount - remainCount <= 0)
            {
                gameMgr.instance.systemMessage(stringMgr.instance.getJsonToStringData("bookBuy"), 5.0f);
                Fsm.Event("dungeonEnterFail");

                return;
            }

            if (dungeonManager.instance.dungeonEnter(dungeonType, freeEnter.Value, hardMode.Value) == false)
            {
                Fsm.Event("dungeonEnterFail");

                return;
            }

            Finish();
        }
	}
}
