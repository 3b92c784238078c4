/*
 * Fills the six fixed rows of the saint league reward popup with a rank range and a relic count.
 * The tiers are hard-coded, not read from a table.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class saintLeageRewardPopupInitialize : FsmStateAction
	{
		public saintLeageRewardPopupInitialize()
		{
		}//function
		public override void OnEnter()
		{
			GameObject popupObj = null;
			popupObj = GameObject.Find("saintLeageRewardPopup");
			
			//rewordData
			Transform rankRewardTr = popupObj.transform.FindChild("panel/rewardScroll");
			
			for(int i = 0 ; i < 6 ; i++)
			{
				Transform stageItemTr = rankRewardTr.FindChild(i.ToString());
				saintLeageInit(i, stageItemTr);
			}

			Finish();
		}//func
	
		private void saintLeageInit(int index, Transform tr)
		{
			Transform rewardRankTextTr = tr.FindChild("stage");
			Transform relicCountTextTr = tr.FindChild("relic/text");
			string strTemp = string.Empty;
			
			int reward = 0;
			// Rows 0 to 2 are ranks 1 to 3 with 3 relics each. Row 3 is top 10% and row 4 top 30%,
			// each with 2 relics. Row 5 is top 60% with 1 relic.
			if( index < 3){
				reward = 3;
				strTemp = string.Format("{0}{1}", (index + 1), stringMgr.instance.getJsonToStringData("rankStr"));
			}
			else{
				reward = 2;
				int percent = 10;
				if( index == 3 ) {
					percent = 10;
				}
				else if( index == 4 ) {
					percent = 30;
				}
				else if( index == 5 ) {
					reward = 1;
					percent = 60;
				}
				strTemp = string.Format("{0}{1}%", stringMgr.instance.getJsonToStringData("highRank"), percent);
			}
			gameObjectSetMgr.instance.setGameObjectLabel(rewardRankTextTr, strTemp);

			// The colosseumRelic text is a format string filled with the relic count.
			strTemp = string.Format(stringMgr.instance.getJsonToStringData("colosseumRelic"), reward);
			gameObjectSetMgr.instance.setGameObjectLabel(relicCountTextTr, strTemp);
		}
	}//class
}//namespace
