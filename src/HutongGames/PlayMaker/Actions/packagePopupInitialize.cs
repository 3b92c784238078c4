/*
 * Sets up the purchase popup for whichever offer /DB/iapPackage or /DB/iapCfbooster selects.
 * OnEnter hides all five offer panels. A package value of 1 to 4 then shows one panel, picks its
 * icon and title, fetches its IAP data from gameMgr, attaches the matching purchase handler to
 * buyBtn, and has iapPackageInit write the content labels. A booster value of 1 is checked
 * afterwards; when set, it overrides the icon, title and comment, shows the booster panel and
 * switches the button to its cash price label. The collected sprite and text values reach the
 * shared header widgets only at the end, and iapPackageInit depends on the fellow and relic tables
 * that OnEnter loads first.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class packagePopupInitialize : FsmStateAction
	{
		/// <summary>
		/// Used only during OnEnter and set back to null before Finish.
		/// </summary>
		GameObject packagePopupObj;
		/// <summary>
		/// Loaded at the start of OnEnter; iapPackageInit reads both tables to translate fellow and
		/// relic names, so it must run only after they are set.
		/// </summary>
		JSONNode jsonFellowTable;
		JSONArray jsonRelicTableArray;
		public packagePopupInitialize()
		{
		}

		public override void OnEnter()
		{		
			jsonFellowTable = JsonPlaymaker.GetJsonFromKey("/DB/baseStateFellowList/arrayFellow",Fsm);
			JSONNode relicArray = JsonPlaymaker.GetJsonFromKey("/DB/relicInfo/relicArray",Fsm);
			jsonRelicTableArray = relicArray.AsArray;
			JSONNode iapPackage = JsonPlaymaker.GetJsonFromKey("/DB/iapPackage",Fsm);
			JSONNode iapCfboosterNode = JsonPlaymaker.GetJsonFromKey("/DB/iapCfbooster",Fsm);
			
			packagePopupObj = GameObject.Find("packagePopup");
			

			// All five panels start hidden so that only the selected ones become visible. With
			// neither flag set, the popup shows no panel and empty header texts.
			Transform panelPackage1Tr = packagePopupObj.transform.FindChild("panelPackage1");
			panelPackage1Tr.gameObject.SetActive(false);

			Transform panelPackage2Tr = packagePopupObj.transform.FindChild("panelPackage2");
			panelPackage2Tr.gameObject.SetActive(false);

			Transform panelPackage3Tr = packagePopupObj.transform.FindChild("panelPackage3");
			panelPackage3Tr.gameObject.SetActive(false);

			Transform panelMileagePackageTr = packagePopupObj.transform.FindChild("panelMileagePackage");
			panelMileagePackageTr.gameObject.SetActive(false);

			Transform panelCfboosterTr = packagePopupObj.transform.FindChild("panelCfbooster");
			panelCfboosterTr.gameObject.SetActive(false);

			Transform buyBtnTr = packagePopupObj.transform.FindChild("buyBtn");

			Transform valueTr = buyBtnTr.transform.FindChild("value");
			Transform cashTr = buyBtnTr.transform.FindChild("cash");
			Transform cashPriceTr = cashTr.transform.FindChild("value");


			UIButton buyButton = buyBtnTr.GetComponent<UIButton>();

			// These start empty and keep that value when no branch sets them, and that is what the
			// header widgets receive at the end.
			string iapID = string.Empty;
			string titleImageName = string.Empty;
			string iconImageName = string.Empty;
			string titleText = string.Empty;
			string langSeed = string.Empty;
			string commentText = string.Empty;

			Transform iconTr = packagePopupObj.transform.FindChild("icon");
			Transform titleImgBgTr = packagePopupObj.transform.FindChild("titleImgBg");
			Transform titleLabelTr = packagePopupObj.transform.FindChild("titleLabel");
			Transform commentTr = packagePopupObj.transform.FindChild("comment");

			// A null node or a value of 0 or below skips package setup entirely. A positive value
			// outside 1 to 4 matches no case but still sets the help comment.
			if(iapPackage != null && iapPackage.AsInt > 0)
			{
				switch(iapPackage.AsInt)
				{
				case 1:
					iconImageName = "00_Beginner";
					titleImageName = "03_storeUI_02";
					titleText = stringMgr.instance.getJsonToStringData("package1Title");
					panelPackage1Tr.gameObject.SetActive(true);
					// getIapData fills iapID and langSeed through out parameters. iapID is what
					// the non-booster branch writes into the button's value label.
					gameMgr.instance.getIapData("characterPackage1", out iapID,out langSeed);
					buyButton.onClick.Add(new EventDelegate(gameMgr.instance.IAPcharacterPackage1Btn));
					iapPackageInit(iapPackage.AsInt,panelPackage1Tr);
					break;
				case 2:
					iconImageName = "00_Intermediate";
					titleImageName = "03_storeUI_03";
					titleText = stringMgr.instance.getJsonToStringData("package2Title");
					panelPackage2Tr.gameObject.SetActive(true);
					gameMgr.instance.getIapData("characterPackage2", out iapID,out langSeed);
					buyButton.onClick.Add(new EventDelegate(gameMgr.instance.IAPcharacterPackage2Btn));
					iapPackageInit(iapPackage.AsInt,panelPackage2Tr);
					break;
				case 3:
					iconImageName = "00_special";
					titleImageName = "03_storeUI_04";
					titleText = stringMgr.instance.getJsonToStringData("package3Title");
					panelPackage3Tr.gameObject.SetActive(true);
					gameMgr.instance.getIapData("characterPackage3", out iapID,out langSeed);

					Transform speechLableTr = panelPackage3Tr.transform.FindChild("speechLabel");
					gameObjectSetMgr.instance.setGameObjectLabel(speechLableTr,stringMgr.instance.getJsonToStringData("package3Speech"));

					buyButton.onClick.Add(new EventDelegate(gameMgr.instance.IAPcharacterPackage3Btn));
					iapPackageInit(iapPackage.AsInt,panelPackage3Tr);
					break;
				case 4:
					iconImageName = "21_Mileage_icon_00";
					titleImageName = "03_storeUI_02";
					titleText = stringMgr.instance.getJsonToStringData("mileagePackageTitle");
					panelMileagePackageTr.gameObject.SetActive(true);
					gameMgr.instance.getIapData("mileagePackage", out iapID,out langSeed);
					buyButton.onClick.Add(new EventDelegate(gameMgr.instance.IAPmileagePackageBtn));
					// Only the mileage package hides the top icon, though iconImageName is still
					// applied to it at the end.
					iconTr.gameObject.SetActive (false);
					iapPackageInit(iapPackage.AsInt,panelMileagePackageTr);
					break;
				}
				commentText = stringMgr.instance.getJsonToStringData("ipaHelpComment");
			}
			// This check is independent of the package one. When both are set, the booster's icon,
			// title and comment replace the package ones, the package panel stays visible, and
			// buyBtn receives a second click handler.
			if(iapCfboosterNode != null && iapCfboosterNode.AsInt == 1)
			{
				// The booster shows the cash label and hides the value label, and the else branch
				// does the reverse, so exactly one price label is visible.
				cashTr.gameObject.SetActive(true);
				valueTr.gameObject.SetActive(false);
				iconImageName = "00_booster";
				titleImageName = "03_storeUI_02";
				titleText = stringMgr.instance.getJsonToStringData("cfBoosterTitle");
				commentText = stringMgr.instance.getJsonToStringData("ipaHelpComment1");
				panelCfboosterTr.gameObject.SetActive(true);
				// iapID is overwritten with a fixed value here, and that value is what the cash
				// price label shows.
				iapID = "100"; 
				buyButton.onClick.Add(new EventDelegate(gameMgr.instance.connectRewardBuyBtn));
				iapCfbooster(panelCfboosterTr);
				gameObjectSetMgr.instance.setGameObjectLabel(cashPriceTr,iapID);
			}else
			{
				gameObjectSetMgr.instance.setGameObjectLabel(valueTr,iapID);
				cashTr.gameObject.SetActive(false);
				valueTr.gameObject.SetActive(true);
			}
		
			// These run after both branches, so the booster's values take precedence over a
			// package's.
			gameObjectSetMgr.instance.setGameObjectSprite(iconTr,iconImageName);
			gameObjectSetMgr.instance.setGameObjectSprite(titleImgBgTr,titleImageName);
			gameObjectSetMgr.instance.setGameObjectLabel(titleLabelTr,titleText);
			gameObjectSetMgr.instance.setGameObjectLabel(commentTr,commentText);

			packagePopupObj = null;

			Finish();
		}

		/// <summary>
		/// Writes the reward labels of one package panel. Each case locates only the labels its
		/// layout has and builds their texts. All other slots keep a null transform and an empty
		/// string, yet all eight setGameObjectLabel calls below still run for every type.
		/// </summary>
		private void iapPackageInit(int type,Transform Tr)
		{
			Transform fellow1Tr = null,fellow2Tr = null,fellow3Tr = null,
			fellow4Tr = null ,fellow5Tr = null,goldTr = null,gemTr = null,towerKeyTr = null;
			
			string fellow1Text = string.Empty,fellow2Text = string.Empty,fellow3Text = string.Empty,fellow4Text = string.Empty
			,fellow5Text = string.Empty,goldText = string.Empty,gemText = string.Empty,towerText = string.Empty;
			
			string tempStr = string.Empty;
			
			switch(type)
			{
			case 1:
				fellow1Tr = Tr.FindChild("bg1/iconBg1/label");
				fellow2Tr = Tr.FindChild("bg1/iconFellow/label");
				goldTr = Tr.FindChild("bg2/payIconBg1/label");
				gemTr = Tr.FindChild("bg2/payIconBg2/label");
				towerKeyTr = Tr.FindChild("bg2/payIconBg3/label");
				
				// The relic name comes from a fixed index into relicArray and is translated for
				// the current language. It is shown with rarity and effect descriptions on a
				// second line.
				tempStr = CDTables.rootJson["language"]["arrayTranslation"][jsonRelicTableArray[31]["name"].Value][globalGameData.getLanguage()].Value;
				fellow1Text = string.Format("{0} X1\n({1},{2})",tempStr,stringMgr.instance.getJsonToStringData("rareRelic"),stringMgr.instance.getJsonToStringData("damageUp"));
				
				tempStr = CDTables.rootJson["language"]["arrayTranslation"][jsonFellowTable["boss17"]["charName"].Value][globalGameData.getLanguage()].Value;
				// The fellow line starts with the grade text from setCharacterGradeText (grade 3
				// here, 4 in cases 2 and 3) and colours the name with an NGUI hex colour tag.
				fellow2Text = string.Format("{0}[D2BE21]{1} X1",gameMgr.instance.setCharacterGradeText(null,3),tempStr);
				
				// Amounts are fixed in code; "X{0}" renders 100 as "X100".
				goldText = string.Format("X{0}",100);
				gemText = string.Format("X{0}",2000);
				towerText = string.Format("X{0}",30);
				
				break;
			case 2:
				fellow1Tr = Tr.FindChild("bg1/iconBg1/label");
				fellow2Tr = Tr.FindChild("bg1/iconFellow/label");
				goldTr = Tr.FindChild("bg2/payIconBg1/label");
				gemTr = Tr.FindChild("bg2/payIconBg2/label");
				towerKeyTr = Tr.FindChild("bg2/payIconBg3/label");
				
				tempStr = CDTables.rootJson["language"]["arrayTranslation"][jsonRelicTableArray[9]["name"].Value][globalGameData.getLanguage()].Value;
				fellow1Text = string.Format("{0} X1\n({1},{2})",tempStr,stringMgr.instance.getJsonToStringData("rareRelic"),stringMgr.instance.getJsonToStringData("hpUp"));
				
				tempStr = CDTables.rootJson["language"]["arrayTranslation"][jsonFellowTable["boss1"]["charName"].Value][globalGameData.getLanguage()].Value;
				fellow2Text = string.Format("{0}[D2BE21]{1} X1",gameMgr.instance.setCharacterGradeText(null,4),tempStr);
				
				goldText = string.Format("X{0}",300);
				gemText = string.Format("X{0}",5000);
				towerText = string.Format("X{0}",100);
				break;
			case 3:
				// Package 3 has four fellow icons and no relic or tower key slot, so fellow1Tr and
				// towerKeyTr stay null.
				fellow2Tr = Tr.FindChild("bg1/iconFellow1/label");
				fellow3Tr = Tr.FindChild("bg1/iconFellow2/label");
				fellow4Tr = Tr.FindChild("bg1/iconFellow3/label");
				fellow5Tr = Tr.FindChild("bg1/iconFellow4/label");
				goldTr = Tr.FindChild("bg2/payIconBg1/label");
				gemTr = Tr.FindChild("bg2/payIconBg2/label");
				
				tempStr = CDTables.rootJson["language"]["arrayTranslation"][jsonFellowTable["boss34"]["charName"].Value][globalGameData.getLanguage()].Value;
				fellow2Text = string.Format("{0}[D2BE21]{1} X1",gameMgr.instance.setCharacterGradeText(null,4),tempStr);
				
				tempStr = CDTables.rootJson["language"]["arrayTranslation"][jsonFellowTable["boss35"]["charName"].Value][globalGameData.getLanguage()].Value;
				fellow3Text = string.Format("{0}[D2BE21]{1} X1",gameMgr.instance.setCharacterGradeText(null,4),tempStr);
				
				tempStr = CDTables.rootJson["language"]["arrayTranslation"][jsonFellowTable["boss36"]["charName"].Value][globalGameData.getLanguage()].Value;
				fellow4Text = string.Format("{0}[D2BE21]{1} X1",gameMgr.instance.setCharacterGradeText(null,4),tempStr);
				
				tempStr = CDTables.rootJson["language"]["arrayTranslation"][jsonFellowTable["boss37"]["charName"].Value][globalGameData.getLanguage()].Value;
				fellow5Text = string.Format("{0}[D2BE21]{1} X1",gameMgr.instance.setCharacterGradeText(null,4),tempStr);
				
				goldText = string.Format("X{0}",1000);
				gemText = string.Format("X{0}",300);
				
				break;
			case 4:
				
				// The mileage package fills only the two currency amounts.
				goldTr = Tr.FindChild("bg2/payIconBg1/label");
				gemTr = Tr.FindChild("bg2/payIconBg2/label");

				
				goldText = string.Format("X{0}",1000);
				gemText = string.Format("X{0}",100000);

				
				break;
			}
			
			gameObjectSetMgr.instance.setGameObjectLabel(fellow1Tr, fellow1Text);
			gameObjectSetMgr.instance.setGameObjectLabel(fellow2Tr, fellow2Text);
			gameObjectSetMgr.instance.setGameObjectLabel(fellow3Tr, fellow3Text);
			gameObjectSetMgr.instance.setGameObjectLabel(fellow4Tr, fellow4Text);
			gameObjectSetMgr.instance.setGameObjectLabel(fellow5Tr, fellow5Text);
			
			gameObjectSetMgr.instance.setGameObjectLabel(goldTr, goldText);
			
			gameObjectSetMgr.instance.setGameObjectLabel(gemTr, gemText);
			gameObjectSetMgr.instance.setGameObjectLabel(towerKeyTr, towerText);
					
		}


		/// <summary>
		/// Fills the booster panel's two help labels from string data. It works only from the panel
		/// transform passed in and uses no state from OnEnter.
		/// </summary>
		private void iapCfbooster(Transform Tr)
		{
			Transform rewardBoostTr = Tr.FindChild("bg1/label");
			Transform relicBoostTr = Tr.FindChild("bg2/label");
			
			gameObjectSetMgr.instance.setGameObjectLabel(rewardBoostTr, stringMgr.instance.getJsonToStringData("cfboosterHelpText1"));
			gameObjectSetMgr.instance.setGameObjectLabel(relicBoostTr, stringMgr.instance.getJsonToStringData("cfboosterHelpText2"));
		}

	}
}
