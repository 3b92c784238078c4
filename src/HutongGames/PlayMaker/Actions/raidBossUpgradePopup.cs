/*
 * Fills the saint raid boss upgrade popup from three sources: the selected dungeon entry, the
 * fellow base list, and the user's saved stats for that dungeon. It then grants a one-time refund
 * for stat levels above the caps. The boss icon, attribute, grade frame, name and description are
 * set first. Four stat rows follow, each showing its stored level plus one, and
 * gameMgr.updateSaintStat fills the four value labels. Last, any critical or skill-chance excess
 * is paid out, the stats are clamped, saved and sent to the server.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class raidBossUpgradePopup : FsmStateAction
	{
		/// <summary>
		/// Holds the one extend button that may stay visible; every row's extendBtn that is not
		/// this object is deactivated.
		/// </summary>
		public FsmGameObject findObj;

		public raidBossUpgradePopup ()
		{

		}

		public override void OnEnter ()
		{
			JSONNode userRaid = JsonPlaymaker.GetJsonFromKey( "/DB/selectDungeonInfo",Fsm );
			JSONNode baseStateFellowList = JsonPlaymaker.GetJsonFromKey( "/DB/baseStateFellowList/arrayFellow",Fsm );
			// The user stat entry is keyed by the selected dungeon's name, so selectDungeonInfo
			// must already hold a name with a matching entry under cartoonSaintDungeon.
			JSONNode userDungeon = JsonPlaymaker.GetJsonFromKey( "/DB/tables/user/cartoonSaintDungeon/"+userRaid["name"].Value,Fsm );

			GameObject go = GameObject.Find( "raidBossUpgradePopup" );

			int statHp = userDungeon["statHp"].AsInt;
			int statDamage = userDungeon["statDamage"].AsInt;
			int statCritical = userDungeon["statCritical"].AsInt;
			int statSkillChance = userDungeon["statSkillChance"].AsInt;

			string charPrefab = userRaid["prefab"].Value;
			// Fellow base data is looked up by the boss prefab name, which is also used as the
			// icon sprite name below.
			JSONNode playInfo = baseStateFellowList[charPrefab];

			Transform panel = go.transform.FindChild("parent/panel");
			Transform infobg = panel.FindChild("infobg/bossIcon");
			UISprite icon = infobg.GetComponent<UISprite>();
			icon.spriteName = charPrefab;
			Transform iconSprite = infobg.transform.FindChild("icon"); // 속성
			UISprite attribute = iconSprite.GetComponent<UISprite>();
			attribute.spriteName = playInfo["attribute"].Value;

			Transform bgSprite = infobg.transform.FindChild("bg");
			UISprite bg = bgSprite.GetComponent<UISprite>();

			Transform edgeSprite = infobg.transform.FindChild("edge");
			UISprite edge = edgeSprite.GetComponent<UISprite>();


			Transform moreBtnObj = null;
			UIButton moreBtn = null;
			Transform moreBtnText = null;
			UILabel moreText = null;
			UILabel moreText2 = null;

			// Picks the background and edge frame sprites from the fellow's grade.
			gameMgr.instance.setCharacterGradeFrameImg(playInfo["grade"].AsInt,bg,edge);

			int charLevel = userRaid["lv"].AsInt;
			string playName = userRaid["prefab"].Value;
			string charName = playInfo["charName"].Value;
			charName = CDTables.rootJson["language"]["arrayTranslation"][charName][globalGameData.getLanguage()].Value;
			// Level is stored zero-based, so lv 0 is shown as Lv.1.
			string nameAndLevelText = string.Format("Lv.{0} {1}",charLevel+1,charName);
			Transform nameLabel = infobg.transform.FindChild("name"); 
			gameObjectSetMgr.instance.setGameObjectLabel(nameLabel,nameAndLevelText); 

			string commonStr = CDTables.rootJson["language"]["arrayTranslation"][playInfo["charInfoStr"].Value][globalGameData.getLanguage()].Value;

			Transform informLabel = infobg.transform.FindChild("comment"); 
			gameObjectSetMgr.instance.setGameObjectLabel(informLabel,commonStr); 

		
			Transform stat1 = panel.FindChild("stat1");
			Transform upgradeBtnText = stat1.FindChild("upgradeBtn/text");
			Transform nameText = stat1.FindChild("name");
			Transform valueText = stat1.FindChild("value");
			Transform lvText1 = stat1.transform.FindChild("lv");
			Transform upgradeBtn = stat1.FindChild("upgradeBtn");
			Transform extendBtn = stat1.FindChild("extendUpgradeBtn");

			// Stat levels are also shown one higher than stored, so statHp 0 reads (+1).
			string lvStr = string.Format("(+{0})",statHp+1);
			gameObjectSetMgr.instance.setGameObjectLabel(lvText1,lvStr); 

			gameObjectSetMgr.instance.setGameObjectLabel(nameText,stringMgr.instance.getJsonToStringData("hp"));
			gameObjectSetMgr.instance.setGameObjectLabel(upgradeBtnText,stringMgr.instance.getJsonToStringData("fellowUpgradeBtn"));

			moreBtnObj = stat1.FindChild("extendBtn");
			if(moreBtnObj) {
				moreBtn = moreBtnObj.GetComponent<UIButton>();
				// The row's extend button stays active only when it is the object in findObj; its
				// +5 label is set either way.
				if(findObj.Value != moreBtnObj.gameObject) {
					moreBtnObj.gameObject.SetActive(false);
				}

				moreBtnText = stat1.FindChild("extendBtn/text");
				moreText = moreBtnText.GetComponent<UILabel>();
				moreText.text = string.Format("+5 {0}",stringMgr.instance.getJsonToStringData("achievementLevelBtn"));
			}


			// The row variables are reused for stat2; valueText2 is kept for updateSaintStat.
			stat1 = panel.FindChild("stat2");
			upgradeBtnText = stat1.FindChild("upgradeBtn/text");
			nameText = stat1.FindChild("name");
			Transform valueText2 = stat1.FindChild("value");
			lvText1 = stat1.transform.FindChild("lv");

			lvStr = string.Format("(+{0})",statDamage+1);
			gameObjectSetMgr.instance.setGameObjectLabel(lvText1,lvStr); 

			gameObjectSetMgr.instance.setGameObjectLabel(nameText,stringMgr.instance.getJsonToStringData("damage"));
			gameObjectSetMgr.instance.setGameObjectLabel(upgradeBtnText,stringMgr.instance.getJsonToStringData("fellowUpgradeBtn"));

			moreBtnObj = stat1.FindChild("extendBtn");
			if(moreBtnObj) {
				moreBtn = moreBtnObj.GetComponent<UIButton>();
				if(findObj.Value != moreBtnObj.gameObject) {
					moreBtnObj.gameObject.SetActive(false);
				}

				moreBtnText = stat1.FindChild("extendBtn/text");
				moreText = moreBtnText.GetComponent<UILabel>();
				moreText.text = string.Format("+5 {0}",stringMgr.instance.getJsonToStringData("achievementLevelBtn"));
			}


			stat1 = panel.FindChild("stat3");
			upgradeBtnText = stat1.FindChild("upgradeBtn/text");
			nameText = stat1.FindChild("name");
			Transform valueText3 = stat1.FindChild("value");
			lvText1 = stat1.transform.FindChild("lv");
			upgradeBtn = stat1.FindChild("upgradeBtn");
			extendBtn = stat1.FindChild("extendBtn");

			UIButton upgradeBtnComponent = upgradeBtn.GetComponent<UIButton>();
			UIButton extendBtnComponent = extendBtn.GetComponent<UIButton>();
			// Critical caps at 890. The single upgrade is disabled from 890, and the extend
			// button, which adds 5, from 885 so it cannot step past the cap; at 886 only the
			// single upgrade stays enabled.
			if(statCritical >= 890) {
				upgradeBtnComponent.isEnabled = false;
			}
			else {
				upgradeBtnComponent.isEnabled = true;
			}
			if(statCritical >= 885) {
				extendBtnComponent.isEnabled = false;
			}
			else {
				extendBtnComponent.isEnabled = true;
			}

			lvStr = string.Format("(+{0})",statCritical+1);
			gameObjectSetMgr.instance.setGameObjectLabel(lvText1,lvStr);
			gameObjectSetMgr.instance.setGameObjectLabel(nameText,stringMgr.instance.getJsonToStringData("critical"));
			gameObjectSetMgr.instance.setGameObjectLabel(upgradeBtnText,stringMgr.instance.getJsonToStringData("fellowUpgradeBtn"));

			moreBtnObj = stat1.FindChild("extendBtn");
			if(moreBtnObj) {
				moreBtn = moreBtnObj.GetComponent<UIButton>();
				if(findObj.Value != moreBtnObj.gameObject) {
					moreBtnObj.gameObject.SetActive(false);
				}

				moreBtnText = stat1.FindChild("extendBtn/text");
				moreText = moreBtnText.GetComponent<UILabel>();
				moreText.text = string.Format("+5 {0}",stringMgr.instance.getJsonToStringData("achievementLevelBtn"));
			}


			stat1 = panel.FindChild("stat4");
			upgradeBtnText = stat1.FindChild("upgradeBtn/text");
			nameText = stat1.FindChild("name");
			Transform valueText4 = stat1.FindChild("value");
			lvText1 = stat1.transform.FindChild("lv");
			upgradeBtn = stat1.FindChild("upgradeBtn");
			extendBtn = stat1.FindChild("extendBtn");

			upgradeBtnComponent = upgradeBtn.GetComponent<UIButton>();
			extendBtnComponent = extendBtn.GetComponent<UIButton>();
			// Skill chance uses the same scheme, with a 1400 cap and 1395 as the last level from
			// which +5 is allowed.
			if(statSkillChance >= 1400) {
				upgradeBtnComponent.isEnabled = false;
			}
			else {
				upgradeBtnComponent.isEnabled = true;
			}
			if(statSkillChance >= 1395) {
				extendBtnComponent.isEnabled = false;
			}
			else {
				extendBtnComponent.isEnabled = true;
			}

			lvStr = string.Format("(+{0})",statSkillChance+1);
			gameObjectSetMgr.instance.setGameObjectLabel(lvText1,lvStr);
			gameObjectSetMgr.instance.setGameObjectLabel(nameText,stringMgr.instance.getJsonToStringData("skillchance"));
			gameObjectSetMgr.instance.setGameObjectLabel(upgradeBtnText,stringMgr.instance.getJsonToStringData("fellowUpgradeBtn"));

			moreBtnObj = stat1.FindChild("extendBtn");
			if(moreBtnObj) {
				moreBtn = moreBtnObj.GetComponent<UIButton>();
				if(findObj.Value != moreBtnObj.gameObject) {
					moreBtnObj.gameObject.SetActive(false);
				}

				moreBtnText = stat1.FindChild("extendBtn/text");
				moreText = moreBtnText.GetComponent<UILabel>();
				moreText.text = string.Format("+5 {0}",stringMgr.instance.getJsonToStringData("achievementLevelBtn"));
			}

			// The four value labels are filled by gameMgr from the prefab name, separately from
			// the level labels set above.
			gameMgr.instance.updateSaintStat(playName,valueText,valueText2,valueText3,valueText4);


			// Excess above each cap is floored at zero; statCritical 895 and statSkillChance 1390
			// give 5 + 0 = 5.
			int minusSkillChance = statSkillChance-1400;
			int minusCritical = statCritical-890;
			if(minusSkillChance < 0) {
				minusSkillChance = 0;
			}
			if(minusCritical < 0) {
				minusCritical = 0;
			}
			int sumMinus = minusSkillChance+minusCritical;

			bool getReward = CDTables.rootJson["tables"]["user"]["history"]["saintUpgradeSkillReward"].AsBool;
			// The refund is granted once, guarded by the saintUpgradeSkillReward history flag.
			// Stats are clamped back to their caps only inside this branch, after the labels above
			// were already written from the unclamped values.
			if(sumMinus > 0 && !getReward) {
				if(statCritical >= 890) {
					userDungeon["statCritical"].AsInt = 890;
				}
				if(statSkillChance >= 1400) {
					userDungeon["statSkillChance"].AsInt = 1400;
				}
				// Pays one unit of the jungsu currency per excess level.
				gameMgr.instance.payRise(globalGameData.payType.jungsu,sumMinus);
				CDTables.rootJson["tables"]["user"]["history"]["saintUpgradeSkillReward"].AsBool = true;
				string rewardTitle = stringMgr.instance.getJsonToStringData("saintUpgradeRewardText1");
				string rewardText = rewardTitle+"\n"+string.Format(stringMgr.instance.getJsonToStringData("saintUpgradeRewardText2"),sumMinus);
				gameMgr.instance.loadNoticePopupPrefab(rewardText);

				// Persisted only on this branch; when no refund is granted, nothing is saved or
				// sent here.
				fileMgr.instance.fileSave();
				CDnetworkMgr.instance.requsetSetUserData(false);
			}
			
			Finish();
		}
	}
}
