/*
 * Runs a formerLife action of type 1, 2 or 3 once the current stage step reaches that type's
 * mission threshold from play data; otherwise it shows the type's localized fail message. On a
 * passing check it increments a local copy of that type's counter, logs an analytics event and
 * opens a notice popup with formerSuccess as its callback. formerSuccess runs later and depends on
 * the fields OnEnter set: it pays in cash or mapae, writes the counter back to the user JSON and
 * advances event progress. It then hands control to gameMgr.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class formerLife : FsmStateAction
    {
        /// <summary>
        /// Only 1, 2 and 3 select a threshold, a price and a counter; any other value passes none
        /// of the three branches.
        /// </summary>
        [RequiredField]
        public FsmInt formerLifeType;

        /// <summary>
        /// Reset at every OnEnter. Type 2 sets cash, type 3 sets mapae, and type 1 leaves both at
        /// 0.
        /// </summary>
        int cash = 0;
        int mapae = 0;
        /// <summary>
        /// Copied from the user JSON and incremented locally in OnEnter. They are written back only
        /// after payment succeeds in formerSuccess, so a declined or failed payment leaves the
        /// stored counts unchanged.
        /// </summary>
        int normalFormerLifeCount;
        int cashFormerLifeCount;
        int transcendFormerLifeCount;
        int totalFormerCount;
        JSONNode jsonFormerLife;
        JSONNode jsonUser;

        public formerLife() { }

        public override void OnEnter()
        {
            cash = 0;
            mapae = 0;

            jsonFormerLife = JsonPlaymaker.GetJsonFromKey("/DB/playData/formerLife", Fsm);
            jsonUser = JsonPlaymaker.GetJsonFromKey("/DB/tables/user", Fsm);

            int normalFormerLifeMission = jsonFormerLife["normalFormerLifeMission"].AsInt;
            int cashFormerLifeMission = jsonFormerLife["cashFormerLifeMission"].AsInt;
            int transcendFormerLifeMission = jsonFormerLife["transcendFormerLifeMission"].AsInt;

            normalFormerLifeCount = jsonUser["formerLife"]["normalFormerLifeCount"].AsInt;
            cashFormerLifeCount = jsonUser["formerLife"]["cashFormerLifeCount"].AsInt;
            transcendFormerLifeCount = jsonUser["formerLife"]["transcendFormerLifeCount"].AsInt;

            totalFormerCount = normalFormerLifeCount + cashFormerLifeCount + transcendFormerLifeCount;
            int currentStageStep = gameMgr.instance.getCurrentStageStep();

            string failFormerType = string.Empty;
            // formerFail stays true when the threshold check passes and is set to false when it
            // fails.
            bool formerFail = true;
            
            if (formerLifeType.Value == 1)
            {
                // Fails only when the mission is strictly greater than the current step; a mission
                // of 100 at step 100 passes.
                if (normalFormerLifeMission > currentStageStep)
                {
                    failFormerType = "normalFormerLifeFail";
                    formerFail = false;
                }
                else
                {
                    normalFormerLifeCount++;

                    // Logged when the check passes, before the player confirms or pays.
                    googleAnalyticsMgr.instance._ga.LogEvent("former", "normalFormer", normalFormerLifeCount.ToString(), normalFormerLifeCount);
                }
            }
            else if (formerLifeType.Value == 2)
            {
                if (cashFormerLifeMission > currentStageStep)
                {
                    failFormerType = "cashFormerLifeFail";
                    formerFail = false;
                }
                else
                {
                    cash = jsonFormerLife["cashFormerLife"].AsInt;
                    cashFormerLifeCount++;

                    googleAnalyticsMgr.instance._ga.LogEvent("former", "cashFormer", cashFormerLifeCount.ToString(), cashFormerLifeCount);
                }
            }
            else if (formerLifeType.Value == 3)
            {
                if (transcendFormerLifeMission > currentStageStep)
                {
                    failFormerType = "transcendFormerLifeFail";
                    formerFail = false;
                }
                else
                {
                    mapae = jsonFormerLife["transcendFormerLife"].AsInt;
                    transcendFormerLifeCount++;

                    googleAnalyticsMgr.instance._ga.LogEvent("former", "transcendFormer", transcendFormerLifeCount.ToString(), transcendFormerLifeCount);
                }
            }

            //승급 실패시에
            if (formerFail == false)
            {
                string formerFailComment = stringMgr.instance.getJsonToStringData(failFormerType);

                gameMgr.instance.systemMessage(formerFailComment, 1.0f);

                // Finishes without opening the popup, so formerSuccess never runs on this path.
                Finish();
            }
            else
            {
                string formerNotice2 = stringMgr.instance.getJsonToStringData("formerHelp2");
                string formerLifeName = string.Empty;

                switch (this.formerLifeType.Value)
                {
                    case 1:
                        formerLifeName = stringMgr.instance.getJsonToStringData("normalFormerLife");
                        break;
                    case 2:
                        formerLifeName = stringMgr.instance.getJsonToStringData("cashFormerLife");
                        break;
                    case 3:
                        formerLifeName = stringMgr.instance.getJsonToStringData("transcendFormerLife");
                        break;
                }

                formerNotice2 = string.Format(formerNotice2, formerLifeName);
                // The popup calls formerSuccess later, after this action has already finished.
                gameMgr.instance.loadNoticePopupPrefab(formerNotice2, formerSuccess);

                Finish();
            }
        }

        /// <summary>
        /// Pays in mapae when mapae is above 0, otherwise in cash; for type 1 the cash amount is 0.
        /// </summary>
        private void formerSuccess()
        {
            globalGameData.payType payType = globalGameData.payType.cash;
            int payValue = cash;

            //마패결제인지 아닌지 체크
            if (mapae > 0)
            {
                payType = globalGameData.payType.mapae;
                payValue = mapae;
            }

            // The counter write, event check and gameMgr calls happen only when payment returns
            // true.
            if (gameMgr.instance.payment(payType, payValue, string.Empty, null) == true)
            {
                switch (formerLifeType.Value)
                {
                    case 1:
                        jsonUser["formerLife"]["normalFormerLifeCount"].AsInt = normalFormerLifeCount;
                        break;
                    case 2:
                        jsonUser["formerLife"]["cashFormerLifeCount"].AsInt = cashFormerLifeCount;
                        break;
                    case 3:
                        jsonUser["formerLife"]["transcendFormerLifeCount"].AsInt = transcendFormerLifeCount;
                        break;
                }

                //이벤트 시작이후에만 체크한다.
                if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.STEP0)
                {
                    // totalFormerCount is the sum of all three counters read at OnEnter, plus one
                    // for this run: counts 2, 1 and 0 report 4.
                    totalFormerCount++;
                    eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.former, totalFormerCount, 0, false);
                }

                // Runs after the user JSON holds the new counter.
                gameMgr.instance.formerLife(formerLifeType.Value);
                gameMgr.instance.formerLifeAni();
            }
        }
    }
}
