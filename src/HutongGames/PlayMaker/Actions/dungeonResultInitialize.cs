/*
 * Fills the dungeon result screen. It reads the cash and mapae rewards from dungeonManager and the
 * player's current and best stage from the user dungeon table. Each number goes into the UILabel
 * on the matching FSM game object.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class dungeonResultInitialize : FsmStateAction
    {
        [RequiredField]
        public FsmGameObject cashTextLabel;
        public FsmGameObject mapaeTextLabel;
        public FsmGameObject currentStageTextLabel;
        public FsmGameObject bestStageTextLabel;

        public dungeonResultInitialize()
        { }

        public override void OnEnter()
        {

            // Cash is an int but mapae is a long, so large mapae totals are printed without
            // narrowing.
            int cash = dungeonManager.instance.getDungeonRewardCash();
            long mapae = dungeonManager.instance.getDungeonRewardMapae();
    
            UILabel cashLabel = cashTextLabel.Value.GetComponent<UILabel>();
            UILabel mapaeLabel = mapaeTextLabel.Value.GetComponent<UILabel>();
            UILabel currentLabel = currentStageTextLabel.Value.GetComponent<UILabel>();
            UILabel bestLabel = bestStageTextLabel.Value.GetComponent<UILabel>();

            cashLabel.text = cash.ToString();
            mapaeLabel.text = mapae.ToString();

            // Both stage numbers are capped at 60 before display. A stored currentStage of 63
            // shows as 60, while 42 shows unchanged.
            int maxStage = 60; 
            int currentStage = CDTables.rootJson["tables"]["user"]["dungeon"]["currentStage"].AsInt;
            int bestStage = CDTables.rootJson["tables"]["user"]["dungeon"]["bestStage"].AsInt;

            if (currentStage > maxStage)
            {
                currentStage = maxStage;
            }

            if (bestStage > maxStage)
            {
                bestStage = maxStage;
            }

            currentLabel.text = currentStage.ToString();
            bestLabel.text = bestStage.ToString();

            Finish();
        }

    }
}
