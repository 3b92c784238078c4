/*
 * Sets up the dungeon-opening popup for the dungeon named in selectDungeonInfo. OnEnter reads the
 * dungeon, relic, fellow and selection tables, caches the boss and relic icon slots, and hooks the
 * normal and hard tab buttons. It fills the title, speech, help and price labels and chooses which
 * buy or free buttons are shown. Review mode, the two IAP dungeons and animalDungeon change that
 * choice. normalInfoPanelInit and hardInfoPanelInit set the hardMode flag, load the matching stage
 * table and pass it to infoPanelInit. infoPanelInit fills the reward icons, boss icons and relic
 * icons using the fields OnEnter stored, so OnEnter must run before either tab handler.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 셀렉트 다이얼로그 초기화
	/// </summary>
	[ActionCategory("CartoonDungeon")]
	public class openDungeonPopupInitialize : FsmStateAction
	{
		/// <summary>
		/// JSON path to the fellow table, resolved through JsonPlaymaker. Reset sets its default.
		/// </summary>
		[RequiredField]
		public FsmString jsFellowTable;

		/// <summary>
		/// Set in OnEnter and read later by the tab handlers to pick the stage tables.
		/// </summary>
		string dungeonName = null;

		/// <summary>
		/// One slot per boss list entry, up to five. The relic array has four slots. Both are
		/// filled in OnEnter and reused by infoPanelInit on every tab switch.
		/// </summary>
		UnityEngine.Transform[] fellowIconTransform = new Transform[5];
		UnityEngine.Transform[] relicIconTransform = new Transform[4];

		/// <summary>
		/// Tables cached in OnEnter so that infoPanelInit can read them when called from a button
		/// click.
		/// </summary>
		DMSimpleJSON.JSONNode jsonRelicTable = null;
		DMSimpleJSON.JSONNode jsonFellowTable = null;
		DMSimpleJSON.JSONArray bossListArray = null;
		DMSimpleJSON.JSONNode jsonSelectDungeonInfo = null;

		public override void Reset()
		{
			jsFellowTable = "/DB/baseStateFellowList/arrayFellow";
		}
		public override void OnEnter()
		{
			jsonFellowTable = JsonPlaymaker.GetJsonFromKey(jsFellowTable.Value, Fsm);

			string saintDungeonPath = "/DB/playData/cartoonSaintDungeon";
			DMSimpleJSON.JSONNode jsonSaintDungeon = JsonPlaymaker.GetJsonFromKey(saintDungeonPath, Fsm);
			
			string normalDungeonPath = "/DB/playData/cartoonNormalDungeon";
			DMSimpleJSON.JSONNode jsonNormalDungeon = JsonPlaymaker.GetJsonFromKey(normalDungeonPath, Fsm);
			
			string selectDungeonPath = "/DB/selectDungeonInfo";
			jsonSelectDungeonInfo = JsonPlaymaker.GetJsonFromKey(selectDungeonPath, Fsm);

			string relicInfoPath = "/DB/relicInfo/relicArray";
			jsonRelicTable = JsonPlaymaker.GetJsonFromKey(relicInfoPath, Fsm);

			string reviewPath = "/DB/review";
			DMSimpleJSON.JSONNode jsonReview = JsonPlaymaker.GetJsonFromKey(reviewPath, Fsm);

			// Each entry starts in normal mode. normalInfoPanelInit, called below, sets the same
			// flag.
			jsonSelectDungeonInfo["hardMode"].AsBool = false;
			
			bool isReview = jsonSelectDungeonInfo["review"].AsBool;
			string key = string.Empty;
			
			key = string.Format("openDungeonPopup");
			
			GameObject openDungeonGo = GameObject.Find(key);
			
			UnityEngine.Transform transInfoPanel = openDungeonGo.transform.FindChild("infoPanel");
			
			string str = string.Empty;

			dungeonName = jsonSelectDungeonInfo["name"].Value;
						
			// The popup has one child per dungeon, named after it. The matching child is switched
			// on and carries the speech labels.
			UnityEngine.Transform transDungeonInfo = openDungeonGo.transform.FindChild(dungeonName);
			transDungeonInfo.gameObject.SetActive(true);

			bossListArray = jsonNormalDungeon[dungeonName]["bossList"].AsArray;

			//아이콘 가져오기
			string bossListArrayStr;
			// Boss icon slots are children of infoPanel named "0", "1" and so on, one for each
			// boss in the list.
			for(int i = 0; i < bossListArray.Count; i++)
			{
				bossListArrayStr = i.ToString();
				fellowIconTransform[i] = transInfoPanel.FindChild(bossListArrayStr);
			}

			//유물 아이콘
			UnityEngine.Transform relicPanel = transInfoPanel.FindChild("relicPanel");

			// Four relic icon slots, named "0" to "3" under relicPanel.
			for(int i = 0; i < 4; i ++)
			{
				relicIconTransform[i] = relicPanel.FindChild(i.ToString());
			}

			UIButton normalTabBtn = openDungeonGo.transform.FindChild("normalTabBtn").GetComponent<UIButton>();
			// Both tab delegates are added each time this state is entered.
			normalTabBtn.onClick.Add (new EventDelegate(normalInfoPanelInit));

			UIButton hardTabBtn = openDungeonGo.transform.FindChild("hardTabBtn").GetComponent<UIButton>();
			hardTabBtn.onClick.Add (new EventDelegate(hardInfoPanelInit));

			// Must run after the two slot arrays are filled, because infoPanelInit writes into
			// them. The normal tab is shown first.
			normalInfoPanelInit();
			
			//타이틀 
			string title = jsonSaintDungeon[dungeonName]["title"].Value;
			// The title value is a string key, translated before display. The translated text is
			// also fed into help label 5.
			title = stringMgr.instance.getJsonToStringData(title);
			
			UnityEngine.Transform titleLabel = openDungeonGo.transform.FindChild("backGround/titleLabel");
			gameObjectSetMgr.instance.setGameObjectLabel(titleLabel, title);
			
			//대화 수정
			
			str = string.Format("{0}Speech1", dungeonName);
			str = stringMgr.instance.getJsonToStringData(str);
			
			UnityEngine.Transform speechLabel1 = transDungeonInfo.transform.FindChild("speechLabel1");
			gameObjectSetMgr.instance.setGameObjectLabel(speechLabel1, str);
			
			str = string.Format("{0}Speech2", dungeonName);
			str = stringMgr.instance.getJsonToStringData(str);
			
			UnityEngine.Transform speechLabel2 = transDungeonInfo.transform.FindChild("speechLabel2");
			gameObjectSetMgr.instance.setGameObjectLabel(speechLabel2, str);
			
			str = string.Format("{0}Speech3", dungeonName);
			str = stringMgr.instance.getJsonToStringData(str);
			
			UnityEngine.Transform speechLabel3 = transDungeonInfo.transform.FindChild("speechLabel3");
			gameObjectSetMgr.instance.setGameObjectLabel(speechLabel3, str);
			
			str = string.Format("{0}Speech4", dungeonName);
			str = stringMgr.instance.getJsonToStringData(str);
			
			UnityEngine.Transform speechLabel4 = transDungeonInfo.transform.FindChild("speechLabel4");
			gameObjectSetMgr.instance.setGameObjectLabel(speechLabel4, str);

			// The fifth speech line is optional; its label is set only when the translation is
			// non-empty.
			str = string.Format("{0}Speech5", dungeonName);
			str = stringMgr.instance.getJsonToStringData(str);

			if(str.Length > 0)
			{
				UnityEngine.Transform speechLabel5 = transDungeonInfo.transform.FindChild("speechLabel5");
				gameObjectSetMgr.instance.setGameObjectLabel(speechLabel5, str);
			}
			
			str = stringMgr.instance.getJsonToStringData("fellow");
			
			UnityEngine.Transform fellowLabel = openDungeonGo.transform.FindChild("infoPanel/fellowLabel");
			gameObjectSetMgr.instance.setGameObjectLabel(fellowLabel, str);

			// Help lines start with NGUI colour markup. The normal header adds the translated buy
			// text. In review mode only a different colour prefix and the asterisk are used.
			string textHeader = ("[FF5C5CFF]*") + stringMgr.instance.getJsonToStringData("buyText");

			if(isReview)
			{
				textHeader = ("[00C0FFFF]*");
			}

			// The help text names only the first boss, so bossList must have at least one entry.
			string bossName = bossListArray[0].Value;

			string bossDispName = jsonFellowTable[bossName]["charName"].Value;
			// charName is a translation key, resolved through arrayTranslation for the current
			// language.
			bossDispName = CDTables.rootJson["language"]["arrayTranslation"][bossDispName][globalGameData.getLanguage()].Value;

			str = stringMgr.instance.getJsonToStringData("openDungeonPopupHelpLabel1");
			str = textHeader + string.Format(str, bossDispName);

			UnityEngine.Transform helpLabel1 = transInfoPanel.FindChild("helpLabel1");
			gameObjectSetMgr.instance.setGameObjectLabel(helpLabel1, str);

			str = stringMgr.instance.getJsonToStringData("openDungeonPopupHelpLabel3");
			str = textHeader + string.Format(str, bossDispName);
			
			UnityEngine.Transform helpLabel2 = transInfoPanel.FindChild("helpLabel2");
			gameObjectSetMgr.instance.setGameObjectLabel(helpLabel2, str);
			
			UnityEngine.Transform helpLabel3 = transInfoPanel.FindChild("helpLabel3");
			// Hidden by default and set to the bare header. It is shown only outside review, for
			// indieDungeon and driftingDungeon.
			helpLabel3.gameObject.SetActive(false);

			
			gameObjectSetMgr.instance.setGameObjectLabel(helpLabel3, textHeader);

			if(!isReview)
			{
				if(dungeonName.Equals("indieDungeon") || dungeonName.Equals("driftingDungeon"))
				{
					helpLabel3.gameObject.SetActive(true);
				}
			}

			str = stringMgr.instance.getJsonToStringData("openDungeonPopupHelpLabel4");
			
			UnityEngine.Transform helpLabel4 = transInfoPanel.FindChild("helpLabel4");
			gameObjectSetMgr.instance.setGameObjectLabel(helpLabel4, str);
			
			str = stringMgr.instance.getJsonToStringData("openDungeonPopupHelpLabel5");
			str = string.Format(str, title);
			
			UnityEngine.Transform helpLabel5 = transInfoPanel.FindChild("helpLabel5");
			gameObjectSetMgr.instance.setGameObjectLabel(helpLabel5, str);

			UnityEngine.Transform helpLabel6 = transInfoPanel.FindChild("helpLabel6");
			// Hidden here; the animalDungeon branch below decides whether it shows.
			helpLabel6.gameObject.SetActive(false);

			str = stringMgr.instance.getJsonToStringData("fellowBuyBtn");

			UnityEngine.Transform buyBtnText = openDungeonGo.transform.FindChild("buyBtn/text");
			gameObjectSetMgr.instance.setGameObjectLabel(buyBtnText, str);

			// The cost is copied into selectDungeonInfo as well as shown, so other states can read
			// it from there.
			int openDungeonCash = jsonNormalDungeon[dungeonName]["openDungeonCash"].AsInt;
			jsonSelectDungeonInfo["openDungeonCash"].AsInt = openDungeonCash;

			UnityEngine.Transform buyBtnValue = openDungeonGo.transform.FindChild("buyBtn/value");
			gameObjectSetMgr.instance.setGameObjectLabel(buyBtnValue, openDungeonCash.ToString());
			
			//버튼변경
			UnityEngine.Transform buyBtn = openDungeonGo.transform.FindChild("buyBtn");
			UnityEngine.Transform iapBuyBtn = openDungeonGo.transform.FindChild("iapBuyBtn");
			UnityEngine.Transform freeBtn = openDungeonGo.transform.FindChild("freeBtn");
			UnityEngine.Transform hardFreeBtn = openDungeonGo.transform.FindChild("hardFreeBtn");

			UnityEngine.Transform rewardViewBtn = openDungeonGo.transform.FindChild("infoPanel/rewardViewBtn");
			
			// Default layout: the regular buy button and both free buttons are visible, and the
			// IAP button is hidden.
			buyBtn.gameObject.SetActive(true);
			iapBuyBtn.gameObject.SetActive(false);
			freeBtn.gameObject.SetActive(true);
			hardFreeBtn.gameObject.SetActive(true);
			
			// Review mode hides every purchase and free-entry button.
			if(isReview)
			{
				buyBtn.gameObject.SetActive(false);
				iapBuyBtn.gameObject.SetActive(false);
				freeBtn.gameObject.SetActive(false);
				hardFreeBtn.gameObject.SetActive(false);
			}
			else
			{
				// These two dungeons swap the regular buy button for the store button. Its click
				// is bound to the matching gameMgr purchase handler and it shows the price string
				// returned by getIapData.
				if(dungeonName.Equals("indieDungeon"))
				{
					UIButton iapBuyBtnBtn = iapBuyBtn.GetComponent<UIButton>();
					iapBuyBtnBtn.onClick.Add (new EventDelegate(gameMgr.instance.IAPindieBookBtn));
					
					string priceString = string.Empty;
					string productId = string.Empty;

					gameMgr.instance.getIapData("indieBook", out priceString, out productId);

					UnityEngine.Transform valueLabel = iapBuyBtn.FindChild("value");
					gameObjectSetMgr.instance.setGameObjectLabel(valueLabel, priceString);
					
					buyBtn.gameObject.SetActive(false);
					iapBuyBtn.gameObject.SetActive(true);
				}
				
				if(dungeonName.Equals("driftingDungeon"))
				{
					UIButton iapBuyBtnBtn = iapBuyBtn.GetComponent<UIButton>();
					iapBuyBtnBtn.onClick.Add (new EventDelegate(gameMgr.instance.IAPdriftingBookBtn));

					string priceString = string.Empty;
					string productId = string.Empty;
					
					gameMgr.instance.getIapData("driftingBook", out priceString, out productId);
					
					UnityEngine.Transform valueLabel = iapBuyBtn.FindChild("value");
					gameObjectSetMgr.instance.setGameObjectLabel(valueLabel, priceString);
					
					buyBtn.gameObject.SetActive(false);
					iapBuyBtn.gameObject.SetActive(true);
				}
			}

			string jsonPath = "/DB/tables/user/cartoonNormalDungeon";
			DMSimpleJSON.JSONNode jsonUserNormalDungeon = CDTables.instance.GetData(jsonPath.Substring(4));

			// When the user's entry for this dungeon has no name node, packageDungeonEnterJson is
			// called first, before the entry is passed to dungeonEnterBtnInit.
			if(jsonUserNormalDungeon[dungeonName]["name"] == null)
			{
				gameMgr.instance.packageDungeonEnterJson(dungeonName);
			}
			
			jsonPath = "/DB/playData/cartoonNormalDungeon";
			DMSimpleJSON.JSONNode jsonBaseNormalDungeon = CDTables.instance.GetData(jsonPath.Substring(4));
			
			// Runs after the default button layout is set. The animalDungeon block comes after it,
			// so that block's visibility choices are the last ones applied.
			gameMgr.instance.dungeonEnterBtnInit(jsonUserNormalDungeon[dungeonName], jsonBaseNormalDungeon[dungeonName], openDungeonGo.transform, false, false, false);
			if(!isReview)
			{
				if(dungeonName.Equals("animalDungeon"))
				{
					buyBtn.gameObject.SetActive(false);
					iapBuyBtn.gameObject.SetActive(false);
					
					// Free entry to animalDungeon is offered only when its package has not been
					// bought and the current stage step is at least 29. Otherwise help label 6 is
					// shown in place of the free buttons.
					if(!jsonUserNormalDungeon[dungeonName]["thisPackageBuy"].AsBool
					   && gameMgr.instance.getCurrentStageStep() >= 29)
					{
						helpLabel6.gameObject.SetActive(false);
						freeBtn.gameObject.SetActive(true);
						hardFreeBtn.gameObject.SetActive(true);
					}
					else
					{
						helpLabel6.gameObject.SetActive(true);
						freeBtn.gameObject.SetActive(false);
						hardFreeBtn.gameObject.SetActive(false);
					}
				}
			}

			Finish();
		}

		/// <summary>
		/// Handler for the normal tab. It clears hardMode and loads the normal stage table named by
		/// gameMgr for this dungeon.
		/// </summary>
		void normalInfoPanelInit()
		{
			jsonSelectDungeonInfo["hardMode"].AsBool = false;

			string normalDungeonName = gameMgr.instance.getNormalDungeonTableName(dungeonName);
			DMSimpleJSON.JSONNode jsonPackageDun = JsonPlaymaker.GetJsonFromKey(normalDungeonName, Fsm);
			
			DMSimpleJSON.JSONArray packageDunArray = jsonPackageDun["stageDataArray"].AsArray;
			
			infoPanelInit(packageDunArray);
		}

		/// <summary>
		/// Handler for the hard tab. It sets hardMode before loading the hard table, so later
		/// states see the chosen mode.
		/// </summary>
		void hardInfoPanelInit()
		{
			jsonSelectDungeonInfo["hardMode"].AsBool = true;
			
			string hardDungeonName = gameMgr.instance.getHardNormalDungeonTableName(dungeonName);
			DMSimpleJSON.JSONNode jsonPackageDun = JsonPlaymaker.GetJsonFromKey(hardDungeonName, Fsm);
			
			DMSimpleJSON.JSONArray packageDunArray = jsonPackageDun["stageDataArray"].AsArray;

			infoPanelInit(packageDunArray);
		}

		/// <summary>
		/// Builds the reward type list and the relic index list from one stage table, then updates
		/// the reward, boss and relic icons. It looks up openDungeonPopup by name on each call.
		/// </summary>
		void infoPanelInit(DMSimpleJSON.JSONArray packageDunArray)
		{
			string key = string.Empty;

			key = string.Format("openDungeonPopup");
			
			GameObject openDungeonGo = GameObject.Find(key);

			System.Collections.Generic.List<long> relicIdx = new System.Collections.Generic.List<long>();
			System.Collections.Generic.List<int> rewardTypeList = new System.Collections.Generic.List<int>();

			float takeRelicRatio = 0;
			int _rewardType = 0;
			int _rewardValue = 0;

			bool isSame = false;

			for(int i = 0; i < packageDunArray.Count; i++)
			{
				// The ratio is read as an integer and only tested for being above zero.
				takeRelicRatio = packageDunArray[i]["takeRelicRatio"].AsInt;

				_rewardType = packageDunArray[i]["rewardType"].AsInt;
				_rewardValue = packageDunArray[i]["rewardValue"].AsInt;

				// Reward types are collected in first-seen order without duplicates, and only from
				// stages whose rewardValue is positive.
				if(_rewardValue > 0)
				{
					isSame = false;

					for(int cnt = 0; cnt < rewardTypeList.Count; cnt++)
					{
						if(rewardTypeList[cnt] == _rewardType)
						{
							isSame = true;
							break;
						}
					}

					if(!isSame)
					{
						rewardTypeList.Add(_rewardType);
					}
				}

				if(takeRelicRatio > 0)
				{
					long i64TakeRelicNum = packageDunArray[i]["takeRelicNum"].AsLong;

					// takeRelicNum packs up to four three-digit groups, each holding a relic index
					// plus one. For example, 12003 gives a = 2 and b = 11, while c and d come out
					// as -1 and are skipped.
					long a = (i64TakeRelicNum % 1000) - 1;
					long b = ((i64TakeRelicNum % 1000000) / 1000) - 1;
					long c = ((i64TakeRelicNum % 1000000000) / 1000000) - 1;
					long d = ((i64TakeRelicNum % 1000000000000) / 1000000000) - 1;

					if(a >= 0)
					{
						relicIdx.Add(a);
					}

					if(b >= 0)
					{
						relicIdx.Add(b);
					}

					if(c >= 0)
					{
						relicIdx.Add(c);
					}

					if(d >= 0)
					{
						relicIdx.Add(d);
					}


					// Only the first stage with a positive relic ratio supplies relics.
					break;
				}
			}

			//해당던젼 정보
			UnityEngine.Transform infoPanel = openDungeonGo.transform.FindChild("infoPanel");

			UnityEngine.Transform payBg = infoPanel.FindChild("payBg");
			UnityEngine.Transform rewardIconTr = null;
			string resultPayIcon = string.Empty;

			// Five reward icon slots, rewardIcon1 to rewardIcon5. Slots beyond the number of
			// collected reward types are hidden.
			for(int i = 0; i < 5; i++)
			{
				rewardIconTr = payBg.transform.FindChild(string.Format("rewardIcon{0}", (i + 1)));
				
				if(rewardTypeList.Count > i)
				{
					resultPayIcon = gameMgr.instance.getPayIcon(rewardTypeList[i]);
					gameObjectSetMgr.instance.setGameObjectSprite(rewardIconTr, resultPayIcon);
					rewardIconTr.gameObject.SetActive(true);
				}
				else
				{
					rewardIconTr.gameObject.SetActive(false);
				}
			}



			string bossListArrayStr;
			string bossName = null;

			//아이콘 이미지 교체
			for(int i = 0; i < bossListArray.Count; i++)
			{
				bossName = bossListArray[i].Value;
				bossListArrayStr = i.ToString();
				fellowIconTransform[i].name = bossName;
				UISprite uiSprite = fellowIconTransform[i].GetComponent<UISprite>();

				uiSprite.spriteName = bossName;

				UnityEngine.Transform bgIcon = fellowIconTransform[i].transform.FindChild("bg");
				UISprite bgSprite = bgIcon.GetComponent<UISprite>();

				UnityEngine.Transform edgeIcon = fellowIconTransform[i].transform.FindChild("edge");
				UISprite edgeSprite = edgeIcon.GetComponent<UISprite>();

				gameMgr.instance.setCharacterGradeFrameImg(jsonFellowTable[bossName]["grade"].AsInt, bgSprite, edgeSprite);
			}


			string keyNumStr = string.Empty;
			int keyNum = 0;

			UnityEngine.Transform relicPanel = infoPanel.FindChild("relicPanel");

			// Each decoded relic index selects an entry in relicArray for its icon and names its
			// slot. Unused slots are hidden.
			for(int i = 0; i < 4; i++)
			{
				if(relicIdx.Count > i)
				{
					keyNum = (int)relicIdx[i];
					keyNumStr = keyNum.ToString();

					relicIconTransform[i].name = keyNumStr;
					UISprite uiSprite = relicIconTransform[i].GetComponent<UISprite>();
					uiSprite.spriteName = jsonRelicTable[keyNum]["icon"].Value;

					relicIconTransform[i].gameObject.SetActive(true);
				}
				else
				{
					relicIconTransform[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
