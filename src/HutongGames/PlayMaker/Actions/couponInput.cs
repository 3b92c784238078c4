/*
 * PlayMaker state actions for buttons and popups. Each OnEnter reads its inputs from FSM
 * variables, from scene objects found by hierarchy path, or from JSON nodes fetched with
 * JsonPlaymaker.GetJsonFromKey. It then hands the work to managers reached through their static
 * instance properties and calls Finish. Edits made to the returned JSON nodes change the shared
 * user data in place, and several actions send it afterwards with requsetSetUserData. The two
 * fellow upgrade actions split their work: OnEnter prices the upgrade and passes the private
 * success method as a callback to the popup loader. success then does the checks, the payment and
 * the data changes. The equipment action adds per-level gold costs into a numUnitAlphabet and
 * charges them in a single payment call.
 */
namespace HutongGames.PlayMaker.Actions
{
	using DMSimpleJSON;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;


    //----------------------------------
    // 쿠폰 입력 확인
    //----------------------------------
	[ActionCategory("CartoonDungeon")]
	public class couponInput : FsmStateAction
	{
		/// <summary>
		/// Reads whatever is in the option popup's coupon input label and sends it to the network
		/// manager as it stands, so an empty input is sent too. Both the optionPopup object and the
		/// label path must exist, because GameObject.Find and FindChild return null and the chained
		/// calls would then throw.
		/// </summary>
		public override void OnEnter()
		{
			GameObject optionPopup = GameObject.Find("optionPopup");
			Transform inputLabelObj = optionPopup.transform.FindChild("info/coupon/textInput/Input/Label");
			UILabel text = inputLabelObj.GetComponent<UILabel>();
			string conponText = text.text;
			
			CDnetworkMgr.instance.requsetConfirmCoupon(conponText);

			Finish ();
		}
	}

    //----------------------------------
    // 던젼 입장 시도
    //----------------------------------
	[ActionCategory("CartoonDungeon")]
	public class dungeonEnter : FsmStateAction
	{
		/// <summary>
		/// Cast unchecked to EDUNGEONTYPE. It is used as the dungeon type whenever no selected
		/// object name overrides it.
		/// </summary>
		[RequiredField]
		public FsmInt dungeonType;
		[RequiredField]
		public FsmGameObject selectObj;
		[RequiredField]
		public FsmBool freeEnter;

		/// <summary>
		/// Reset leaves dungeonType untouched, so it keeps whatever value the state already had.
		/// </summary>
		public override void Reset()
		{
			selectObj = null;
			freeEnter = false;
		}

		public override void OnEnter()
		{
			// 선택된 던전 확인 
			dungeonManager.EDUNGEONTYPE etype = (dungeonManager.EDUNGEONTYPE)(dungeonType.Value);
			// The selected object's name overrides dungeonType only when dungeonType is zero or
			// more, and an unmatched name keeps the cast value. For example, dungeonType 2 with
			// object indieDungeon enters indie, while dungeonType -1 ignores the object.
			if(selectObj != null && dungeonType.Value >= 0)
			{
				// The null test above checks the FsmGameObject wrapper, so the GameObject it holds
				// must also be assigned before its name is read here.
				switch(selectObj.Value.name)
				{
				case "stoneDestroy":	etype = dungeonManager.EDUNGEONTYPE.stoneDestroy;		break;
				case "stoneDefence":	etype = dungeonManager.EDUNGEONTYPE.stoneDefence;		break;
				case "animalDungeon":	etype = dungeonManager.EDUNGEONTYPE.animal;				break;
				case "religiousBodyDungeon":	etype = dungeonManager.EDUNGEONTYPE.religiousBody;		break;
				case "indieDungeon":	etype = dungeonManager.EDUNGEONTYPE.indie;				break;
				}
			}

			// 스테이지 클리어 확인
			if(gameMgr.instance.isStageClear)
			{
				// While the current stage counts as cleared, entry is refused with a one-second
				// system message and nothing else happens.
				gameMgr.instance.systemMessage(stringMgr.instance.getJsonToStringData("dungeonEnterFail"), 1.0f);
				Finish();
				return;
			}

				// freeEnter is passed through unchanged, and this action always passes false as
				// the third argument.
				dungeonManager.instance.dungeonEnter(etype, freeEnter.Value, false);

				Finish();
				return;
		}
	}

	/// <summary>
	/// Passes the JSON path string itself, not the node it names, to
	/// gameMgr.packageDungeonOpenComplete.
	/// </summary>
	[ActionCategory("CartoonDungeon")]
	public class dungeonOpenComplete : FsmStateAction
	{
		[RequiredField]
		public FsmString jsSelectObj;

		public override void OnEnter()
		{
			gameMgr.instance.packageDungeonOpenComplete(jsSelectObj.Value);

			Finish();
		}
	}

    //----------------------------------
    // 장후 업그레이드 연장버튼
    //----------------------------------
    [ActionCategory("CartoonDungeon")]
    public class equipExtendBtn : FsmStateAction
    {
        /// <summary>
        /// 장비 정보
        /// </summary>
        [RequiredField]
        public FsmString jsEquipList;
        /// <summary>
        /// 유저가 성장시킨 장비 레벨
        /// </summary>
        public FsmString jsUserEquipLv;

        /// <summary>
        /// 오브젝트 찾기
        /// </summary>
        public FsmGameObject findObj;
        /// <summary>
        /// 오브젝트 root path 설정
        /// </summary>
        public FsmString gameObjectRootPath;

        /// <summary>
        /// 웨폰용 버튼인지 체크
        /// </summary>
        public FsmBool weapon;

        /// <summary>
        /// 유저 장비레벨
        /// </summary>
        private int userEquipLevel;
        /// <summary>
        /// 유저 장비 데이터 맥스값 (버튼 불륨 잡는데 쓸것)
        /// </summary>
        private int userEquipMaxLevel;

        /// <summary>
        /// 레벨값 (tables에서)
        /// </summary>
        private JSONNode jsonEquipLv;

		/// <summary>
		/// 장비 맥스 레벨
		/// </summary>
		private int MAXLEVEL = globalGameData.equipMaxLevel;

        /// <summary>
        /// 계산용 numUnitAlphabet
        /// </summary>
        private numUnitAlphabet tempNum = new numUnitAlphabet();

        /// <summary>
        /// Default paths are the equipment table, whose entries are indexed by level and hold a
        /// gold cost, and the user's weapon level.
        /// </summary>
        public override void Reset()
        {
            jsEquipList = "/DB/equip";
            jsUserEquipLv = "/DB/tables/user/player/weaponLv";
        }

        /// <summary>
        /// Works out which extend button was pressed by rebuilding each button's path under
        /// gameObjectRootPath and comparing the result with findObj. It then buys levels for that
        /// slot.
        /// </summary>
        public override void OnEnter()
        {
            //// 장비 리스트
            JSONNode jsEquip = JsonPlaymaker.GetJsonFromKey(jsEquipList.Value, Fsm);
            JSONArray equipAry = jsEquip.AsArray;

            //// 유저관련 장비 레벨
            jsonEquipLv = JsonPlaymaker.GetJsonFromKey(jsUserEquipLv.Value, Fsm);
            // The level is kept in a field and the node in jsonEquipLv, so quickLevelUp can both
            // read the level and write the new one back into the shared JSON.
            userEquipLevel = jsonEquipLv.AsInt;


            //// 버튼오브젝트 찾기
            GameObject go = GameObject.Find("/root/UI Root/uiCamera/main/ui/heroPanel");

            string goPath = string.Empty;

			// Re-read on every entry because quickLevelUp overwrites MAXLEVEL with 30 for the last
			// button; without this, the next press would step by 30.
			MAXLEVEL = globalGameData.equipMaxLevel;
            userEquipMaxLevel = equipAry.Count;

            // The button count is the number of level entries divided by the step, minus five. For
            // example, 600 entries with a step of 20 gives 30 - 5 = 25 buttons, indices 0 to 24. A
            // result of zero or less runs no iteration, and the action just finishes.
            int btnMaxLoopCounter = (userEquipMaxLevel / MAXLEVEL) - 5;
            GameObject guiFinder;

            for (int i = 0; i < btnMaxLoopCounter; i++)
            {
                // Buttons are looked up at root/index/extendBtn, so the hierarchy must use plain
                // numeric child names.
                goPath = string.Format("{0}/{1}/extendBtn", gameObjectRootPath.Value, i);
                guiFinder = GameObject.Find(goPath);

                if (findObj.Value == guiFinder)
                {
                    // Only the final index counts as the last slot, which switches quickLevelUp to
                    // its separate step rule.
                    quickLevelUp(i, equipAry, guiFinder, (i == btnMaxLoopCounter - 1));
                }

            }

            Finish();
        }

        /// <summary>
        /// Buys every level from the current one to the end of the current block in one payment. In
        /// the normal case the block is MAXLEVEL long: with MAXLEVEL 10 and level 23, reminder is
        /// 3, so the 7 costs at indices 23 to 29 are summed and the level becomes 30.
        /// </summary>
        private void quickLevelUp(int index, JSONArray node, GameObject obj, bool lastEquip)
        {
			int target = userEquipLevel / MAXLEVEL;
			int reminder = userEquipLevel % MAXLEVEL;

			if (lastEquip)
			{
				// For the last slot the step is 30, counted from level 85. Level 100 gives (100 -
				// 85) % 30 = 15, so 15 levels are bought and the level becomes 115. Below 85 the
				// C# remainder is negative (level 70 gives -15) and is clamped to 0, which buys a
				// full 30 levels.
				reminder = (userEquipLevel - 85) % 30;

				if (reminder < 0)
				{
					reminder = 0;
				}
				else
				{
					target = 17;

					if (userEquipLevel == 115)
					{
						target = 18;
					}
				}

				// This writes the field, not a local, and OnEnter restores it from globalGameData
				// on the next entry.
				MAXLEVEL = 30;
			}
			else if(target == 18)
			{
				target = 17;
			}

            numUnitAlphabet sumArray = new numUnitAlphabet();
            string temp = "0";
            int countEquip = 0;

            // Each cost is read from the entry whose index is that level, so the table needs
            // entries up to userEquipLevel + MAXLEVEL - reminder - 1.
            for (int i = 0; i < MAXLEVEL - reminder; i++)
            {
                temp = node[userEquipLevel + i]["gold"].Value;

                // tempNum is a scratch field that is refilled from each cost string before being
                // added to the running total.
                tempNum.setStringToNum(temp);

                sumArray += tempNum;
                countEquip++;
            }

            // The total goes back into string form for payment, which also receives 0 as its
            // integer argument. Only when payment returns true is the level node raised by
            // countEquip, the number of costs that were summed.
            temp = sumArray.getNumToString();

            // 돈이 충분한가? (하나씩 가격 체크해서}
            if (gameMgr.instance.payment(globalGameData.payType.gold, 0, temp))
            {
                // JSON 저장
                jsonEquipLv.AsInt = userEquipLevel + countEquip;

                Finish();
                return;
            }

            // When payment refuses, the FSM receives the event named 돈 없음 and the level stays
            // unchanged.
            Fsm.Event("돈 없음");
        }
    }



    //----------------------------------
    // 이벤트 step0 보상 받는 버튼
    //----------------------------------
	[ActionCategory("CartoonDungeon")]
	public class eventPopStep0RewardBtn : FsmStateAction
	{
		public FsmGameObject selectObj;

		public override void Reset()
		{

		}

		public override void OnEnter()
		{
			GameObject go = selectObj.Value;

			// The button's GameObject name carries the reward type. It must parse as an int, since
			// int.Parse throws otherwise, and it is cast unchecked to EEVENTSTEP1_TYPE.
			gameMgr.instance.eventPopStep0Reward((eventMgr.EEVENTSTEP1_TYPE)(int.Parse(go.name)));
			Finish();
		}
	}

    //----------------------------------
    // 이벤트 step3 보상 받는 버튼
    //----------------------------------
	[ActionCategory("CartoonDungeon")]
	public class eventPopStep3RewardBtn : FsmStateAction
	{
		public FsmGameObject selectObj;

		public override void Reset()
		{

		}

		public override void OnEnter()
		{
			GameObject go = selectObj.Value;

			// Same naming rule as the step 0 button, but the parsed number is passed on as a plain
			// int.
			gameMgr.instance.eventPopStep3Reward(int.Parse(go.name));
			Finish();
		}
	}

    
    //----------------------------------
    // 동료 그레이드업 버튼
    //----------------------------------
	[ActionCategory("CartoonDungeon")]
    public class fellowChangeGradeUpBtn : FsmStateAction
    {
        /// <summary>
        /// json file set parameter
        /// </summary>
        [RequiredField]
        public FsmString jsSelectObj;
        /// <summary>
        /// play data에서 서브젬 증강 가격 너무길어서 새로 set 함 05-18
        /// </summary>
        [RequiredField]
        public FsmString jsPlayDataObj;
        /// <summary>
        /// 유저 동료 리스트
        /// </summary>
        [RequiredField]
        public FsmString jsUserFellowListObj;
        /// <summary>
        /// 기본 동료 리스트
        /// </summary>
        [RequiredField]
        public FsmString jsBaseStateFellowListObj;

        /// <summary>
        /// Price set in OnEnter and read later by success, so the callback charges the price for
        /// the grade seen when the popup opened.
        /// </summary>
        private long buyMileage;


        /// <summary>
        /// jsSelectObj has no default path and must be set in the state. The others point at the
        /// play data, the user's fellow list and the base fellow table.
        /// </summary>
        public override void Reset()
        {
            jsSelectObj = string.Empty;
            jsPlayDataObj = "/DB/playData";
            jsUserFellowListObj = "/DB/tables/user/fellowInfo/fellowList";
            jsBaseStateFellowListObj = "/DB/baseStateFellowList/arrayFellow";
        }

        /// <summary>
        /// Prices the change from fellowUpgradeChangePrice by the fellow's userRealGrade and marks
        /// the selection with changeUpgrade = true. It then requests the upgrade popup with success
        /// as its callback, and Finish runs right after that request.
        /// </summary>
        public override void OnEnter()
        {
            JSONNode jsSelectInfo = JsonPlaymaker.GetJsonFromKey(jsSelectObj.Value, Fsm);
            JSONNode jsPlayData = JsonPlaymaker.GetJsonFromKey(jsPlayDataObj.Value, Fsm);

            int key = jsSelectInfo["userRealGrade"].AsInt;
            // userRealGrade must be 1 or more, because grade 1 reads index 0 and grade 0 would
            // read index -1.
            buyMileage = jsPlayData["fellowUpgradeChangePrice"][key - 1].AsLong;
            
            jsSelectInfo["changeUpgrade"].AsBool = true;
			gameMgr.instance.loadFellowUpgradePopupPrefab(success);

            Finish();
        }

        /// <summary>
        /// Swaps the selected fellow for a random different fellow of a higher tier. After the
        /// checks it charges mileage, upgrades or adds the target, removes the selected fellow,
        /// refunds mileage for its upgrades, shows the result and saves.
        /// </summary>
        private void success()
        {
            // The nodes are looked up again rather than kept from OnEnter, so the callback sees
            // the data as it is when the popup answers.
            JSONNode jsSelectInfo = JsonPlaymaker.GetJsonFromKey(jsSelectObj.Value, Fsm);

            JSONNode jsPlayData = JsonPlaymaker.GetJsonFromKey(jsPlayDataObj.Value, Fsm);

            int level = jsSelectInfo["level"].AsInt;
            int maxLevel = jsSelectInfo["maxLevel"].AsInt;

            string tempStr = string.Empty;

            // The fellow must be at most one level short of maxLevel. Level 9 of 10 passes, while
            // level 8 of 10 shows the notice and stops before any payment.
            if(level + 1 < maxLevel)
            {
                tempStr = stringMgr.instance.getJsonToStringData("fellowMaxLevelNeed");
                gameMgr.instance.loadNoticePopupPrefab(tempStr, null);

                Finish();

                return;
            }


            //----------------------------------
            // 쓸만한 변수 선언
            //----------------------------------
            string key = jsSelectInfo["prefab"].Value;
            // Candidate keys are bucketed by base grade. Only base entries with isChangeGrade
            // above zero and grade 2, 3 or 4 are collected.
            List<string> g4List = new List<string>();
            List<string> g3List = new List<string>();
            List<string> g2List = new List<string>();
            List<string> g1List = new List<string>();

            JSONNode jsBaseStateList = JsonPlaymaker.GetJsonFromKey(jsBaseStateFellowListObj.Value, Fsm);
            JSONClass jsBaseStateListClass = jsBaseStateList as JSONClass;

            int grade = 0;
            // The base table is read as a JSONClass so that each entry's key can be taken with
            // GetKey; these keys are compared with prefab names below.
            for (int i = 0; i < jsBaseStateListClass.Count; i++)
            {
                grade = jsBaseStateListClass[i]["grade"].AsInt;
                if (jsBaseStateListClass[i]["isChangeGrade"].AsInt > 0)
                {
                    switch (grade)
                    {
                        case 0:
                            break;
                        case 1:
                            break;
                        case 2:
                            g2List.Add(jsBaseStateListClass.GetKey(i));
                            break;
                        case 3:
                            g3List.Add(jsBaseStateListClass.GetKey(i));
                            break;
                        case 4:
                            g4List.Add(jsBaseStateListClass.GetKey(i));
                            break;
                        default:
                            break;
                    }
                }

            }

            // maxUpgrade is taken from the selected fellow's base entry and is applied as the cap
            // to every owned fellow in the loop below.
            int maxUpgrade = jsBaseStateList[key]["maxUpgrade"].AsInt;

            string tempKey = string.Empty;
            JSONNode jsUserFellowList = JsonPlaymaker.GetJsonFromKey(jsUserFellowListObj.Value, Fsm);
            JSONArray userAry = jsUserFellowList.AsArray;

            // Any owned fellow whose upgradeValue is at or above that cap is dropped from all
            // three buckets, so it cannot be drawn as the target.
            for (int i = 0; i < userAry.Count; i++)
            {
                if (userAry[i]["upgradeValue"].AsInt >= maxUpgrade)
                {
                    tempKey = userAry[i]["prefab"].Value;

                    for (int j = 0; j < g2List.Count; j++)
                    {
                        if (g2List[j].Equals(tempKey))
                        {
                            g2List.Remove(tempKey);
                            break;
                        }
                    }

					for (int j = 0; j < g3List.Count; j++)
                    {
                        if (g3List[j].Equals(tempKey))
                        {
                            g3List.Remove(tempKey);
                            break;
                        }
                    }

					for (int j = 0; j < g4List.Count; j++)
                    {
                        if (g4List[j].Equals(tempKey))
                        {
                            g4List.Remove(tempKey);
                            break;
                        }
                    }
                }
            }

            tempKey = string.Empty;
            int tempRandom = 0;
            int userRealGrade = jsSelectInfo["userRealGrade"].AsInt;
            // userRealGrade picks the bucket: 1 draws from grade 2, 2 from grade 3, and 3 to 6
            // from grade 4. The selected fellow is removed from its bucket first so it cannot be
            // drawn as its own replacement. Any other grade leaves tempKey empty and goes on to
            // payment.
            switch (userRealGrade)
            {
                case 1:
                    g2List.Remove(key);
                    // An empty bucket ends the swap with a five-second message before any mileage
                    // is charged.
                    if (g2List.Count == 0)
                    {
                        tempStr = stringMgr.instance.getJsonToStringData("fellowMaxUpgradeValue");
                        gameMgr.instance.systemMessage(tempStr, 5.0f);
                        Finish();

                        return;
                    }
                    // Random.Range with int arguments excludes the upper bound, so the index runs
                    // from 0 to Count - 1.
                    tempRandom = UnityEngine.Random.Range(0, g2List.Count);
                    tempKey = g2List[tempRandom];
                    break;
                case 2:
                    g3List.Remove(key);
                    if (g3List.Count == 0)
                    {
                        tempStr = stringMgr.instance.getJsonToStringData("fellowMaxUpgradeValue");
                        gameMgr.instance.systemMessage(tempStr, 5.0f);
                        Finish();

                        return;
                    }
                    tempRandom = UnityEngine.Random.Range(0, g3List.Count);
                    tempKey = g3List[tempRandom];
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                    g4List.Remove(key);
                    if (g4List.Count == 0)
                    {
                        tempStr = stringMgr.instance.getJsonToStringData("fellowMaxUpgradeValue");
                        gameMgr.instance.systemMessage(tempStr, 5.0f);
                        Finish();

                        return;
                    }
                    tempRandom = UnityEngine.Random.Range(0, g4List.Count);
                    tempKey = g4List[tempRandom];
                    break;
            }

            // 마일리지가 충분한가?
            if (!gameMgr.instance.payment(globalGameData.payType.mileage, (int)buyMileage))
            {
                // Without enough mileage the swap stops here, before any fellow entry has been
                // changed.
                Finish();
                return;
            }

            // This constant is passed to loadFellowPrefab; the grade-up action passes 2 instead.
            int holyWaterFellow = 3;
            bool upgradeFellow = false;
            int realUpgrade = 0;
            int grade1 = 1;
            int refundUpgrade = 0;
            // Looks for the drawn target among owned fellows and sets its new grade. An owned
            // grade above the selected real grade is kept, a lower one becomes selected + 1, and
            // an equal one becomes owned + 1. For example, with selected 2, owned 1 or 2 gives 3,
            // while owned 4 stays 4.
            for (int i = 0; i < userAry.Count; i++)
            {
                if (userAry[i]["prefab"].Value.Equals(tempKey))
                {
                    int userFellowValue = userAry[i]["grade"].AsInt;
                    int selectFellowV = jsSelectInfo["userRealGrade"].AsInt;
                    if (userFellowValue > selectFellowV)
                    {
                        grade1 = userFellowValue;
                    }
                    else if (userFellowValue < selectFellowV)
                    {
                        grade1 = selectFellowV + 1;
                    }
                    else if (userFellowValue == selectFellowV)
                    {
                        grade1 = userFellowValue + 1;
                    }

                    // upgradeValue is raised by one and the grade stored only while upgradeValue
                    // is at most maxUpgrade. realUpgrade carries the new value to the result
                    // display.
                    if (userAry[i]["upgradeValue"].AsInt <= maxUpgrade)
                    {
                        realUpgrade = userAry[i]["upgradeValue"].AsInt + 1;
						userAry[i]["upgradeValue"].AsInt = realUpgrade;
                        userAry[i]["grade"].AsInt = grade1;
                    }

                    // One less than the selected fellow's upgrade count is refunded later, and
                    // only when the target was already owned.
                    refundUpgrade = jsSelectInfo["upgradeValue"].AsInt - 1;

					// During event step 0, the swap also counts toward the fellowUpgrade goal.
					if( eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.STEP0 )
					{
				   		eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.fellowUpgrade, 0, 0, true);  
					}

                    upgradeFellow = true;
                    break;
                }
            }

            string prefabName = jsSelectInfo["prefab"].Value;
            string tempJsName = string.Empty;
            // Removes the selected fellow from the user list by prefab name, whether or not the
            // target was owned. Entries without a prefab key are skipped, and only the first match
            // is removed.
            for (int i = 0; i < userAry.Count; i++)
            {
                tempJsName = userAry[i]["prefab"].Value;
                JSONClass jsonCalss = userAry[i] as JSONClass;
                if (!jsonCalss.ContainsKey("prefab"))
                    continue;
                if (prefabName.Equals(tempJsName))
                {
                    userAry.Remove(i);
                    break;
                }
            }

            int assetMileage = 0;
            // Refund for upgrading an owned fellow: fellowSellPrice at the selected fellow's
            // grade, where grade 1 reads index 0, times refundUpgrade. A price of 100 with
            // upgradeValue 3 refunds 100 * 2 = 200 mileage.
            if (upgradeFellow && refundUpgrade > 0)
            {
                int sellRate = jsSelectInfo["grade"].AsInt;
                int assetPrice = jsPlayData["fellowSellPrice"][sellRate - 1].AsInt;
                assetMileage = assetPrice * refundUpgrade;


                gameMgr.instance.payRise(globalGameData.payType.mileage, assetMileage, string.Empty, false, 3);
            }


            if (!upgradeFellow)
            {
                // An empty tempKey means no switch case matched, and the full buyMileage charged
                // above is paid back.
                if (string.IsNullOrEmpty(tempKey))
                {
                    gameMgr.instance.payRise(globalGameData.payType.mileage, (int)buyMileage, string.Empty, true, 10);
                }
                else
                {
                    // A target the user lacks is added as a new entry at level 0, upgradeValue 0
                    // and grade selected + 1, with all values stored as strings. Here the refund
                    // uses the full upgradeValue, so a price of 100 with upgradeValue 3 refunds
                    // 300.
                    grade1 = jsSelectInfo["userRealGrade"].AsInt + 1;
                    JSONClass jsonClass = new JSONClass();
                    jsonClass["prefab"] = tempKey;
                    jsonClass["level"] = 0.ToString();
                    jsonClass["upgradeValue"] = 0.ToString();
                    jsonClass["grade"] = grade1.ToString();
                    jsonClass["combat"] = 0.ToString();

                    int sellRate = jsSelectInfo["grade"].AsInt;
                    int assetPrice = jsPlayData["fellowSellPrice"][sellRate - 1].AsInt;
                    assetMileage = assetPrice * jsSelectInfo["upgradeValue"].AsInt;
                    gameMgr.instance.payRise(globalGameData.payType.mileage, assetMileage, string.Empty, false, 3);
                    userAry.Add(jsonClass);
                }
            }

            // 생성
            string tempLang = CDTables.rootJson["language"]["arrayTranslation"][jsSelectInfo["charName"].Value][globalGameData.getLanguage()].Value;
            // The shown name comes from the selected fellow's charName in the current language,
            // while the prefab shown is the target. assetMileage is the refund computed above, or
            // 0 if there was none.
            gameMgr.instance.loadFellowPrefab(tempKey, holyWaterFellow, realUpgrade, grade1, tempLang, assetMileage);

            // The info popup is destroyed and the edited user data is then sent with
            // requsetSetUserData.
            UnityEngine.GameObject.Destroy(GameObject.Find("fellowInfoPopup"));

            CDnetworkMgr.instance.requsetSetUserData(false);
        }
    }

    //----------------------------------
    // 동료 전투출정버튼
    //----------------------------------
	[ActionCategory("CartoonDungeon")]
    public class fellowCombatBtn : FsmStateAction
    {
        /// <summary>
        /// json file set parameter
        /// </summary>
        [RequiredField]
        public FsmString jsSelectObj;
        /// <summary>
        /// Path of the user's fellow info node, whose fellowList array holds each fellow's combat
        /// flag.
        /// </summary>
        [RequiredField]
        public FsmString jsUserFellowInfo;

        [RequiredField]
        public FsmString runBtnPath;

        public override void Reset()
        {
            jsUserFellowInfo = "/DB/tables/user/fellowInfo";
        }

        /// <summary>
        /// Toggles the selected fellow's combat flag. jsSelectObj is used both as the child name in
        /// the button path and, parsed as an int, as the index into fellowList, so it must be a
        /// numeric string within the list.
        /// </summary>
        public override void OnEnter()
        {
            string tempRTS = string.Empty;
            tempRTS = string.Format("{0}/{1}/fellowInfo/runbtn", runBtnPath.Value, jsSelectObj.Value);

            GameObject findBtn = GameObject.Find(tempRTS);
            UIButton btn = findBtn.GetComponent<UIButton>();

            JSONNode jsUserFellowInfos = JsonPlaymaker.GetJsonFromKey(jsUserFellowInfo.Value, Fsm);
            int maxCombat = globalGameData.fellowMaxCombat;
            JSONArray fellowArray = jsUserFellowInfos["fellowList"].AsArray;

            int jsSelectObjArrayNum = int.Parse(jsSelectObj.Value);

            int compareCounter = 0;

            // Counts the fellows whose combat value is not 0 before the toggle, so the limit check
            // below compares against the number currently in combat.
            for (int i = 0; i < fellowArray.Count; i++)
            {
                if (fellowArray[i]["combat"].AsInt != 0)
                {
                    compareCounter++;
                }
            }

            int select = fellowArray[jsSelectObjArrayNum]["combat"].AsInt;
            // A flag of 1 is cleared without any limit check, and the button gets the other sprite
            // set.
            if (select == 1)
            {
                fellowArray[jsSelectObjArrayNum]["combat"] = 0.ToString();
                btn.normalSprite = "13_upgrade_normal_04";
                btn.pressedSprite = "13_upgrade_select_05";
                btn.disabledSprite = "13_upgrade_disable_03";
            }
            else
            {
                // Turning a fellow on is refused once the count reaches fellowMaxCombat. With a
                // maximum of 3 and 3 already in combat, a fourth shows combatFail1.
                if (maxCombat <= compareCounter)
                {
                    string tempStr = stringMgr.instance.getJsonToStringData("combatFail1");
                    gameMgr.instance.systemMessage(tempStr, 1.0f);

                    Finish();
                    return;
                }

                string fellowKey = fellowArray[jsSelectObjArrayNum]["prefab"].Value;
                string tempName = string.Empty;
                // A fellow whose prefab name matches an object in playerPool is refused with
                // combatFail2.
                for (int i = 0; i < gameMgr.instance.playerPool.Count; i++)
                {
                    tempName = gameMgr.instance.playerPool[i].name;
                    if (tempName.Equals(fellowKey))
                    {
                        string tempStr = stringMgr.instance.getJsonToStringData("combatFail2");
                        gameMgr.instance.systemMessage(tempStr, 1.0f);

                        Finish();
                        return;
                    }
                }

                // The sprites and the flag change only after both checks pass, and the flag is
                // stored as the string 1.
                btn.normalSprite = "13_upgrade_normal_05";
                btn.pressedSprite = "13_upgrade_select_06";
                btn.disabledSprite = "13_upgrade_disable_04";
                fellowArray[jsSelectObjArrayNum]["combat"] = 1.ToString();
            }
            
            
            Finish();
            return;
        }
    }

    //----------------------------------
    // 동료 전조 수행 확인
    //----------------------------------
	[ActionCategory("CartoonDungeon")]
    public class fellowFormerResult : FsmStateAction
    {
        /// <summary>
        /// json file set parameter
        /// </summary>
        [RequiredField]
        public FsmString jsSelectObj;
        public FsmEvent cashSuccessEvent;
        public FsmEvent cashFailEvent;


        public override void Reset()
        {
            jsSelectObj = "/DB/selectCharacterInfo";
        }

        /// <summary>
        /// Shows the selected character's prefab through loadFellowPrefab, with upgrade, grade and
        /// refund all 0 and an empty name. This action edits no JSON.
        /// </summary>
        public override void OnEnter()
        {
            JSONNode jsSelectInfo = JsonPlaymaker.GetJsonFromKey(jsSelectObj.Value, Fsm);

            int holyWaterFellow = 3;

            // 생성
            gameMgr.instance.loadFellowPrefab(jsSelectInfo["prefab"].Value, holyWaterFellow, 0, 0, string.Empty, 0);

            Finish();
            return;
        }
    }

    //----------------------------------
    // 동료 주특기 업그레이드 버튼
    //----------------------------------
	[ActionCategory("CartoonDungeon")]
    public class fellowGradeUpBtn : FsmStateAction
    {
        /// <summary>
        /// json file set parameter
        /// </summary>
        [RequiredField]
        public FsmString jsSelectObj;
        /// <summary>
        /// play data에서 서브젬 증강 가격 너무길어서 새로 set 함 06-17
        /// </summary>
        [RequiredField]
        public FsmString jsPlayDataObj;
        /// <summary>
        /// My Fellow 현황
        /// </summary>
        [RequiredField]
        public FsmString jsUserFellowListObj;
        /// <summary>
        /// 기본상태 FellowList
        /// </summary>
        [RequiredField]
        public FsmString jsBaseStateFellowListObj;

        /// <summary>
        /// Price set in OnEnter and charged later by success.
        /// </summary>
        private long buyMileage;

        public override void Reset()
        {
            jsSelectObj = string.Empty;
            jsPlayDataObj = "/DB/playData";
            jsUserFellowListObj = "/DB/tables/user/fellowInfo/fellowList";
            jsBaseStateFellowListObj = "/DB/baseStateFellowList/arrayFellow";
        }

        /// <summary>
        /// Works like the grade-change button, but prices from fellowUpgradePrice and marks
        /// changeUpgrade false before requesting the popup with success as its callback.
        /// </summary>
        public override void OnEnter()
        {
            JSONNode jsSelectInfo = JsonPlaymaker.GetJsonFromKey(jsSelectObj.Value, Fsm);
            JSONNode jsPlayData = JsonPlaymaker.GetJsonFromKey(jsPlayDataObj.Value, Fsm);

            int key = jsSelectInfo["userRealGrade"].AsInt;
            buyMileage = jsPlayData["fellowUpgradePrice"][key - 1].AsLong;
            
            jsSelectInfo["changeUpgrade"].AsBool = false;

			gameMgr.instance.loadFellowUpgradePopupPrefab(success);

            Finish();
        }

        /// <summary>
        /// Raises the selected fellow's own grade instead of swapping it. After the level check and
        /// the mileage payment, it finds the owned entry by prefab, resets its level to 0, keeps
        /// its upgradeValue, stores grade + 1, shows the result and saves.
        /// </summary>
        private void success()
        {
            JSONNode jsSelectInfo = JsonPlaymaker.GetJsonFromKey(jsSelectObj.Value, Fsm);

            JSONNode jsPlayData = JsonPlaymaker.GetJsonFromKey(jsPlayDataObj.Value, Fsm);

            int level = jsSelectInfo["level"].AsInt;
            int maxLevel = jsSelectInfo["maxLevel"].AsInt;

            string tempStr = string.Empty;

            // Same level rule as the grade-change action: only a fellow at most one level short of
            // maxLevel continues.
            if(level + 1 < maxLevel)
            {
                tempStr = stringMgr.instance.getJsonToStringData("fellowMaxLevelNeed");
                gameMgr.instance.loadNoticePopupPrefab(tempStr, null);

                Finish();

                return;
            }


            // 마일리지가 충분한가?
			if (!gameMgr.instance.payment(globalGameData.payType.mileage, (int)buyMileage))
			{
				Finish();
				return;
			}


            JSONNode jsUserFellowList = JsonPlaymaker.GetJsonFromKey(jsUserFellowListObj.Value, Fsm);
            int holyWaterFellow = 2;
            string key = jsSelectInfo["prefab"].Value;

            JSONArray userAry = jsUserFellowList.AsArray;
            int realUpgrade = 0;
            int grade1 = 1;

            // When findMyFellowInfo returns null, no entry is edited, but the mileage has already
            // been charged and the result is still shown with grade 1 and upgrade 0.
            JSONNode findFellowInfo = gameMgr.instance.findMyFellowInfo(key);
            if (findFellowInfo != null)
            {
                findFellowInfo["level"].AsInt = 0;
                realUpgrade = findFellowInfo["upgradeValue"].AsInt;
                grade1 = findFellowInfo["grade"].AsInt + 1;

                findFellowInfo["grade"].AsInt = grade1;
            }

            // 생성
            string tempLang = CDTables.rootJson["language"]["arrayTranslation"][jsSelectInfo["charName"].Value][globalGameData.getLanguage()].Value;
            gameMgr.instance.loadFellowPrefab(key, holyWaterFellow, realUpgrade, grade1, tempLang, 0);

            UnityEngine.GameObject.Destroy(GameObject.Find("fellowInfoPopup"));

            // Sends the edited user data after the info popup has been destroyed.
            CDnetworkMgr.instance.requsetSetUserData(false);
        }
    }

    //----------------------------------
    // 펠로우 정보창 레벨업 이펙트 액션
    //----------------------------------
	[ActionCategory("CartoonDungeon")]
	public class fellowInfoLevelUpEffect : FsmStateAction
	{
		[RequiredField]
		public FsmString jsSelectObj;

		/// <summary>
		/// Plays the level-up effect on the fellow model in the info popup. The model is found
		/// under fellowModel by the selected fellow's prefab name, and that child must exist and
		/// carry characterCtrl. The effect is placed at the model's position with the argument 21.
		/// </summary>
		public override void OnEnter()
		{
			JSONNode jsSelectInfo = JsonPlaymaker.GetJsonFromKey(jsSelectObj.Value, Fsm);

			GameObject pObj = GameObject.Find(string.Format("/fellowInfoPopup/fellowBg/fellowModel/{0}", jsSelectInfo["prefab"].Value));
			characterCtrl charCtrl = pObj.GetComponent<characterCtrl>();

            charCtrl._aniMgr.levelUpEffect(charCtrl.transform.position, 21);

			Finish();
		}
	}
}
