/*
 * Fills the reincarnation popup from play data and the user table. It shows the total count across
 * three reincarnation kinds, the best stage reached, a title and stage requirement per kind, and
 * the reward figures from gameMgr.getFormerMapage. Stage indices are zero-based; each is split
 * into a main and a sub stage by maxStageCount and shown plus one.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	/*
	 * 환생포탈 이용하는 액션상태
	 */ 

	[ActionCategory("CartoonDungeon")]
	public class formerPopupInit : FsmStateAction  {
		public override void OnEnter() {
			DMSimpleJSON.JSONNode formerLifeNode = JsonPlaymaker.GetJsonFromKey("/DB/playData/formerLife", Fsm); 	
			DMSimpleJSON.JSONNode userTableNode = JsonPlaymaker.GetJsonFromKey("/DB/tables/user", Fsm);
			int normalFormerLifeMission = formerLifeNode ["normalFormerLifeMission"].AsInt;
			int cashFormerLifeMission  = formerLifeNode ["cashFormerLifeMission"].AsInt;
			int transcendFormerLifeMission  = formerLifeNode ["transcendFormerLifeMission"].AsInt;
			// formerLifeText takes a main and a sub stage as format arguments; formerLifeStatText
			// is shown as it is.
			string tempFormerLifeText = global::stringMgr.instance.getJsonToStringData ("formerLifeText");
			string tempFormerLifeStatText = global::stringMgr.instance.getJsonToStringData ("formerLifeStatText");

			GameObject obj = GameObject.Find("formerLifePopup");

			//환생횟수
			Transform formerCntTr = obj.transform.FindChild("history/formerCount");
						
			int normalFormerLifeCount = userTableNode ["formerLife"] ["normalFormerLifeCount"].AsInt;
			int cashFormerLifeCount = userTableNode ["formerLife"] ["cashFormerLifeCount"].AsInt;
			int transcendFormerLifeCount = userTableNode ["formerLife"] ["transcendFormerLifeCount"].AsInt;
			// The total shown is the sum of the normal, cash and transcend counts.
			int formerCount = normalFormerLifeCount + cashFormerLifeCount + transcendFormerLifeCount;
			// Each history and title label is the localized title followed by " - " and its value.
			string countText = global::stringMgr.instance.getJsonToStringData ("formerCount")+" - ";
			global::gameObjectSetMgr.instance.setGameObjectLabel (formerCntTr, countText+formerCount.ToString ());

			//발견한 최고 스테이지
			Transform bestStageTr = obj.transform.FindChild("history/bestStage");
			int bestStage = global::gameMgr.instance.bestStage;
			// The main number is the index divided by maxStageCount and the sub number is the
			// remainder, both plus one; if maxStageCount were 10, index 23 would read 3 and 4.
			int bestStageMain = (bestStage / globalGameData.maxStageCount) + 1;
			string gun = global::stringMgr.instance.getJsonToStringData ("gun");
			int bestStageGun = (bestStage % globalGameData.maxStageCount) + 1;
			string zzog = global::stringMgr.instance.getJsonToStringData ("zzog");
			string labelText = global::stringMgr.instance.getJsonToStringData ("playerBestStage")+" - ";
			string labelStr = labelText + bestStageMain.ToString()  + gun + " " + bestStageGun.ToString() + zzog;
			global::gameObjectSetMgr.instance.setGameObjectLabel (bestStageTr, labelStr);

			//패널제목
			Transform normalTr = obj.transform.FindChild("normalLabel");
			Transform cashTr = obj.transform.FindChild("cashLabel");
			Transform transcendTr = obj.transform.FindChild("transcendLabel");
			string normalStr = global::stringMgr.instance.getJsonToStringData ("normalFormerLife")+" - ";
			string cashStr = global::stringMgr.instance.getJsonToStringData ("cashFormerLife")+" - ";
			string transcendStr = global::stringMgr.instance.getJsonToStringData ("transcendFormerLife")+" - ";
			global::gameObjectSetMgr.instance.setGameObjectLabel (normalTr, normalStr);
			global::gameObjectSetMgr.instance.setGameObjectLabel (cashTr, cashStr);
			global::gameObjectSetMgr.instance.setGameObjectLabel (transcendTr, transcendStr);
	
			//환생조건
			Transform normalStatTr = obj.transform.FindChild("normalText");
			Transform cashStatTr = obj.transform.FindChild("cashText");
			Transform transcendStatTr = obj.transform.FindChild("transcendText");
			Transform transcendHaveTr = obj.transform.FindChild("transcendStatText");
			// Same split for each kind's required stage, filled into formerLifeText as main stage,
			// then sub stage.
			int mainStage = (normalFormerLifeMission / globalGameData.maxStageCount) + 1;
			int gunStage  = (normalFormerLifeMission % globalGameData.maxStageCount) + 1;

			string normalStatLabel = string.Format(tempFormerLifeText,mainStage,gunStage);

			mainStage = (cashFormerLifeMission / globalGameData.maxStageCount) + 1;
			gunStage  = (cashFormerLifeMission % globalGameData.maxStageCount) + 1;
			string cashStatLabel = string.Format(tempFormerLifeText,mainStage,gunStage);

			mainStage = (transcendFormerLifeMission / globalGameData.maxStageCount) + 1;
			gunStage  = (transcendFormerLifeMission % globalGameData.maxStageCount) + 1;
			string transcendStatLabel = string.Format(tempFormerLifeText,mainStage,gunStage);

			global::gameObjectSetMgr.instance.setGameObjectLabel (normalStatTr, normalStatLabel);
			global::gameObjectSetMgr.instance.setGameObjectLabel (cashStatTr, cashStatLabel);
			global::gameObjectSetMgr.instance.setGameObjectLabel (transcendStatTr, transcendStatLabel);
			global::gameObjectSetMgr.instance.setGameObjectLabel (transcendHaveTr, tempFormerLifeStatText);

			//포탈테이블에 들고있는 보상수치
			Transform Mapage1Tr = obj.transform.FindChild("rersultMapae1/value");
			Transform Mapage2Tr = obj.transform.FindChild("rersultMapae2/value");
			Transform Mapage3Tr = obj.transform.FindChild("rersultMapae3/value");
			Transform Mapage4Tr = obj.transform.FindChild("rersultMapae4/value");
			Transform Mapage5Tr = obj.transform.FindChild("rersultMapae5/value");
			// The outs are reassigned by each getFormerMapage call; kinds 1 and 2 show mapage in
			// rersultMapae1 and 2, and their diamonds in 4 and 5.
			bool isBalance = false;
			long mapage = 0;
			long diamond = 0;
			gameMgr.instance.getFormerMapage (1,out mapage, out diamond, out isBalance);
			// When isBalance comes back true, the shown mapage is halved with long division, so 7
			// becomes 3.
			if (isBalance) {
				mapage /= 2;
			}
			global::gameObjectSetMgr.instance.setGameObjectLabel(Mapage1Tr, mapage.ToString());
			global::gameObjectSetMgr.instance.setGameObjectLabel(Mapage4Tr, diamond.ToString());
			gameMgr.instance.getFormerMapage (2,out mapage, out diamond, out isBalance);
			if (isBalance) {
				mapage /= 2;
			}
			global::gameObjectSetMgr.instance.setGameObjectLabel(Mapage2Tr, mapage.ToString());
			global::gameObjectSetMgr.instance.setGameObjectLabel(Mapage5Tr, diamond.ToString());

			// Kind 3 fills only rersultMapae3, with its diamond count; its halved mapage is not
			// shown anywhere.
			gameMgr.instance.getFormerMapage (3,out mapage, out diamond, out isBalance);
			if (isBalance) {
				mapage /= 2;
			}
			//마나는 없지만 다이아수치는 있음
			global::gameObjectSetMgr.instance.setGameObjectLabel(Mapage3Tr, diamond.ToString());
			
			Finish();
		}
	}
}
