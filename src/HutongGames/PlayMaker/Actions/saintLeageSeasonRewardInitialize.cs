/*
 * Fills the season reward popup from the SaintLeageSeasonReward table. Each entry in its relic
 * array is a relic index whose translated name and icon go into rows "0", "1" and so on. A
 * positive cash reward then takes the next row, and any rows left up to "3" are hidden. With two
 * relics and 500 cash, rows 0 and 1 show relics, row 2 shows 500, and row 3 is hidden.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class saintLeageSeasonRewardInitialize : FsmStateAction
    {
        public saintLeageSeasonRewardInitialize()
        {
        }	//function	
        public override void OnEnter()
        {
            GameObject popupObj = GameObject.Find("saintLeageSeasonRewardPopup");

            //rewordData
            Transform rankRewardTr = popupObj.transform.FindChild("panel/rewardScroll");

            JSONNode jsonSaintLeageSeasonReward = CDTables.rootJson["SaintLeageSeasonReward"];
            JSONNode jsonRelicInfo = CDTables.instance.GetData("relicInfo/relicArray");
            JSONArray jsonArray = jsonRelicInfo.AsArray;
            
            JSONArray relicArray = jsonSaintLeageSeasonReward["relic"].AsArray;
            Transform stageItemTr;
            int titleIndex = 0;
            int relicIndex = 0;
            
            // titleIndex advances for every relic entry even when its row does not exist, so each
            // entry stays tied to its own position.
            for(titleIndex = 0 ; titleIndex < relicArray.Count ; titleIndex++)
            {
                relicIndex = relicArray[titleIndex].AsInt;
                stageItemTr = rankRewardTr.FindChild(titleIndex.ToString());
                if(stageItemTr != null)
                {
                    string icon = jsonArray[relicIndex]["icon"].Value;
                    string name = jsonArray[relicIndex]["name"].Value;
                    string languageStr = string.Empty;

                    Transform tr = stageItemTr.FindChild("relic/text");
                    languageStr = CDTables.rootJson["language"]["arrayTranslation"][name][globalGameData.getLanguage()].Value;
                    gameObjectSetMgr.instance.setGameObjectLabel(tr, languageStr);

                    tr = stageItemTr.FindChild("relic/relicIcon");
                    gameObjectSetMgr.instance.setGameObjectSprite(tr, icon);

                    // A relic row hides its pay part; the cash row below hides its relic part
                    // instead.
                    stageItemTr.FindChild("pay").gameObject.SetActive(false);
                }
            }    
            // Cash is shown only when relics used fewer than four rows. The cash row is explicitly
            // activated and counted, so the hiding loop skips it.
            if(titleIndex < 4)
            {
                int cash = jsonSaintLeageSeasonReward["cash"].AsInt;
                if(cash > 0)
                {
                    stageItemTr = rankRewardTr.FindChild(titleIndex.ToString());
                    stageItemTr.gameObject.SetActive(true);

                    Transform tr = stageItemTr.FindChild("pay/reward");
                    gameObjectSetMgr.instance.setGameObjectLabel(tr, cash.ToString());

                    stageItemTr.FindChild("relic").gameObject.SetActive(false);
                    titleIndex++;
                }
            }
            for(int i = titleIndex ; i < 4 ; i++)
            {
                stageItemTr = rankRewardTr.FindChild(i.ToString());
                if(stageItemTr != null)
                {
                    stageItemTr.gameObject.SetActive(false);
                }
            }
            
            Finish();
        }
    }//class
}//namespace
