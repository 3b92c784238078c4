/*
 * Fills one on-screen row per quest from the quest table at jsQuestList and the player's quest
 * progress at jsUserQuestList. OnEnter matches the two arrays by position, finds row i at
 * "<gameObjectRootPath>/i", and passes the pair to questInit. questInit sets the icon, translated
 * name, level and duration, and resets the row's button and disable-bar state. It then derives the
 * reward and cost amounts from the table values and the player's level using numUnitAlphabet
 * arithmetic.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class questInitialize : FsmStateAction
	{
		[RequiredFieldAttribute]
		public FsmString jsQuestList;
		public FsmString jsUserQuestList;
		public FsmGameObject findObj;
		public FsmString gameObjectRootPath;
		
		public questInitialize()
		{
		}

		/// <summary>
		/// Only the two JSON paths get defaults; gameObjectRootPath and findObj have to be set in
		/// the state.
		/// </summary>
		public override void Reset()
		{
			jsQuestList = "/DB/quest";
			jsUserQuestList = "/DB/tables/user/quest";
		}

		public override void OnEnter()
		{
			JSONNode questList = JsonPlaymaker.GetJsonFromKey(jsQuestList.Value,Fsm);
			JSONNode userQuestList = JsonPlaymaker.GetJsonFromKey(jsUserQuestList.Value,Fsm);
			
			JSONArray arrayQuestList = questList.AsArray;
			JSONArray arrayUserQuestList = userQuestList.AsArray;
			
			string targetObjPath = string.Empty;
			
			// The loop runs over the quest table, so the user list must hold at least as many
			// entries, in the same order.
			for(int i=0; i<arrayQuestList.Count; i++)
			{
				targetObjPath = string.Format("{0}/{1}",gameObjectRootPath.Value,i);
				GameObject targetObj = GameObject.Find(targetObjPath);

				questInit(i,arrayQuestList[i],arrayUserQuestList[i],targetObj);
			}
			
			Finish();
		}
		
		private void questInit(int index,JSONNode node,JSONNode userQuestnode,GameObject obj)
		{			
			Transform questIconTr = obj.transform.FindChild("questIcon");
			UISprite questIconSprite = questIconTr.GetComponent<UISprite>();
			
			questIconSprite.spriteName = node["icon"].Value;
			
			Transform nameTr = obj.transform.FindChild("name");
			UILabel nameLabel = nameTr.GetComponent<UILabel>();
			
			nameLabel.text = CDTables.rootJson["language"]["arrayTranslation"][node["name"].Value][globalGameData.getLanguage()].Value;
			
			Transform textTr = obj.transform.FindChild("text");
			UILabel textLabel = textTr.GetComponent<UILabel>();
			
			textLabel.text = stringMgr.instance.getJsonToStringData("eventHelp28");
			
			Transform levelTr = obj.transform.FindChild("lv");
			UILabel levelLabel = levelTr.GetComponent<UILabel>();
			
			Transform upgradeGoldTr = obj.transform.FindChild("upgrade");
			UILabel upgradeGoldLabel = upgradeGoldTr.GetComponent<UILabel>();
			
			Transform bonusGoldTr = obj.transform.FindChild("rewardGold");
			UILabel bonusGoldLabel = bonusGoldTr.GetComponent<UILabel>();
			
			Transform remainderTimeTr = obj.transform.FindChild("time");
			UILabel remainderTimeLabel = remainderTimeTr.GetComponent<UILabel>();
			
			Transform eventButtonTr = obj.transform.FindChild("btn");
			UIButton eventBtnButton = eventButtonTr.GetComponent<UIButton>();

			// The button, price and gold icon are made visible, and the disable bar hidden, on
			// each call. A reused row therefore starts from the same state before the level check
			// below.
			eventBtnButton.isEnabled = true;

			Transform eventBtnPriceTr = obj.transform.FindChild("btn/gold");
			UILabel eventBtnPriceLabel = eventBtnPriceTr.GetComponent<UILabel>();
			eventBtnPriceTr.gameObject.SetActive(true);

			Transform goldTr = obj.transform.FindChild("btn/goldIcon");
			UISprite goldIconSprite = goldTr.GetComponent<UISprite>();
			goldTr.gameObject.SetActive(true);


			Transform disableBarTr = obj.transform.FindChild("disibleBar");
			UISprite disableBarSprite = disableBarTr.GetComponent<UISprite>();
			disableBarTr.gameObject.SetActive(false);
			
			Transform barBgTr = obj.transform.FindChild("barBg");
			UISlider barBgSlider = barBgTr.GetComponent<UISlider>();
			

			Transform questExtendBtnTr = obj.transform.FindChild("extendBtn");
			UIButton extendBtn = null;
			Transform priceTr =null;
			UILabel priceLabel = null;
			UILabel btnLabel = null;

			// The extend button is optional in a row. When present, it is hidden unless it is the
			// object held in findObj, but its labels are filled either way.
			if(questExtendBtnTr)
			{
				extendBtn = questExtendBtnTr.GetComponent<UIButton>();
				if(findObj.Value != questExtendBtnTr.gameObject)
				{
					questExtendBtnTr.gameObject.SetActive(false);
				}


				priceTr = obj.transform.FindChild("extendBtn/gold");
				priceLabel = priceTr.GetComponent<UILabel>();
				// priceTr is reused here to reach the button's text label.
				priceTr = obj.transform.FindChild("extendBtn/text");
				btnLabel = priceTr.GetComponent<UILabel>();

				btnLabel.text = string.Format("+10 {0}",stringMgr.instance.getJsonToStringData("achievementLevelBtn"));

			}

			int upLevel = userQuestnode["lv"].AsInt;
			
			levelLabel.text = string.Format("Lv. {0}",upLevel);
			
			int timeValue = node["time"].AsInt;
			// Seconds are split into hours, minutes and seconds. For example, 3725 gives H 1 with
			// 125 left, then M 2 and S 5, shown as "01:02:05".
			int H = timeValue/3600;
			timeValue = timeValue-(H*3600);
			int M = timeValue/60;
			timeValue = timeValue-(M*60);
			int S = timeValue;
			
			string output = string.Format("{0:00}:{1:00}:{2:00}",H,M,S);
			
			// Level 0 shows the disable bar over the row.
			if(upLevel == 0)
			{
				disableBarTr.gameObject.SetActive(true);
			}
			numUnitAlphabet setValue = new numUnitAlphabet(node["setGold"].Value);
			numUnitAlphabet valueGold = new numUnitAlphabet(node["valueGold"].Value);
			numUnitAlphabet addValuePercent = new numUnitAlphabet(node["addValuePercent"].Value);
			
			float addPercent = float.Parse(addValuePercent.getNumToString());
			
			// The reward label shows (setGold + valueGold × level), scaled by relicManager's
			// questGoldPlusPer.
			numUnitAlphabet valueGold2 = (valueGold*upLevel);
			numUnitAlphabet totalValue = ((setValue+valueGold2) * relicManager.instance.questGoldPlusPer);
			
			bonusGoldLabel.text = totalValue.getAlphabetStr();
			
			// The button price is valueGold × (1 + level × addValuePercent / 100). With valueGold
			// 100, 10 percent and level 3, this gives 100 + 100 × 0.3 = 130.
			totalValue = valueGold + (valueGold * (upLevel * (addPercent/100)));
			eventBtnPriceLabel.text = totalValue.getAlphabetStr();
			
			// The upgrade label shows valueGold scaled by questGoldPlusPer, without the level.
			totalValue = valueGold * relicManager.instance.questGoldPlusPer;
			upgradeGoldLabel.text = totalValue.getAlphabetStr();

			remainderTimeLabel.text = output;

			totalValue = new numUnitAlphabet("0");

			// The extend price sums the button-price formula for levels level through level + 9,
			// matching the "+10" button text. With valueGold 100, 10 percent and level 0, it gives
			// 100 × 10 + 100 × 0.1 × 45 = 1450.
			for(int i=0; i<10; i++)
			{
				totalValue += (valueGold + (valueGold * ((upLevel+i) * (addPercent/100))));
			}

			// priceLabel is set only when the row has an extend button.
			if(priceLabel != null)
			{
				priceLabel.text = totalValue.getAlphabetStr();
			}


		}
		
	}
}
