/*
 * Buys one entry of the player's smuggler shop list, always paid in mapae. The entry's type picks
 * the reward: 0 adds a new fellow or upgrades an owned one, 1 grants a relic, and 2 raises another
 * currency by payValue. A purchase marks the list entry as bought, swaps the buy button for the
 * completion icon and updates the shop. The file is saved whether or not anything was bought.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]	//액션을 어느 카테고리로 분류할 것인가
	public class smugglerShopBuy : FsmStateAction
	{
		[RequiredField]
		public FsmGameObject jsSelectObj;
		[RequiredField]
		public FsmString jsSelectObjName; //인덱스

		public override void OnEnter()
		{
			//유저 보유 동료 리스트
			JSONNode userFellowListDataJsonNode = JsonPlaymaker.GetJsonFromKey ("/DB/tables/user/fellowInfo", Fsm);

			//동료 리스트
			JSONNode fellowListJsonNode = JsonPlaymaker.GetJsonFromKey ("/DB/baseStateFellowList/arrayFellow", Fsm);

			//밀수상점 데이터
			JSONNode smugglerShopDataJsonNode = JsonPlaymaker.GetJsonFromKey ("/DB/playData/smugglerShop", Fsm);
			
			//밀수상점 계속 데이터
			JSONNode smugglerShopJsonNode = JsonPlaymaker.GetJsonFromKey ("/DB/tables/user/history/smugglerShop", Fsm);
			
			//전부 담기
			JSONArray userFellowList = userFellowListDataJsonNode["fellowList"].AsArray;
			
			string prefabName = string.Empty;
			int jsonDataIndex = 0;
			// A non-numeric name leaves the index at 0, so the first shop entry is read.
			bool arrayIndexTry = int.TryParse (jsSelectObjName.Value, out jsonDataIndex);

			JSONArray smugglerShopJsonNodeArray = smugglerShopJsonNode ["smugglerShopList"].AsArray;
			JSONNode smugglerNode = smugglerShopJsonNodeArray [jsonDataIndex];


			bool isBuy = false;
			int type = 0;
			int payType = 0;
			int payValue = 0;

			int relicIndex = 0;
			string relicIcon = string.Empty;
			int buyValue = 0;

			type = smugglerNode["type"].AsInt;
			payType = smugglerNode["payType"].AsInt;
			payValue = smugglerNode["payValue"].AsInt;
			relicIndex = smugglerNode["relicIndex"].AsInt;
			relicIcon = smugglerNode["relicIcon"].Value;
			prefabName = smugglerNode["prefab"].Value;
			buyValue = smugglerNode["buyValue"].AsInt;

			// buyValue is the mapae price for every type, while payType and payValue describe only
			// the type 2 reward.
			int searchBuyValue = buyValue;
			//동료면 - 업그레이드 시킴
			if (type == 0)
			{
				JSONNode fellowTableData = fellowListJsonNode [prefabName];
				
				//동료 데이터 노드 생성
				JSONClass addFellowData = new JSONClass ();
				int grade = fellowTableData ["grade"].AsInt;
				int upgradeValue = -1;
				int currentUpValue = 0;
				int maxUpgrade = fellowListJsonNode [prefabName]["maxUpgrade"].AsInt;
				
				bool isNewFellow = true;
				int findResult = 0;
				// Searches linearly by prefab; the first match wins and its position goes to
				// findResult.
				for (int i = 0; i < userFellowList.Count; i++)
				{
					if (userFellowList [i] ["prefab"].Value.Equals (prefabName))
					{
						isNewFellow = false;
						findResult = i;
						break;
					}
				}
				
				if (isNewFellow && prefabName != string.Empty)
				{
					//동료가 중복이 아닐시 강화 시도하면
					//연금재화
					if (userFellowListDataJsonNode ["openSlot"].AsInt > userFellowList.Count)
					{
						if (gameMgr.instance.payment (globalGameData.payType.mapae, searchBuyValue))
						{
							addFellowData ["prefab"] = prefabName;
							addFellowData ["level"] = 0.ToString ();
							addFellowData ["upgradeValue"] = 0.ToString ();
							addFellowData ["grade"] = grade.ToString ();
							addFellowData ["combat"] = 0.ToString ();
							// New fellows start at level, upgrade and combat 0 with the table
							// grade. They are also appended to the fellow book and counted in
							// fellowBuyCount.
							userFellowList.Add (addFellowData);
							isBuy = true;
							upgradeValue = 0;
							
							
							//도감
							string searchingTableName = "/DB/tables/user/fellowBook";
							//테이블에서 데이터 찾기
							JSONNode dropFellowJson = CDTables.instance.GetData (searchingTableName.Substring(4));
							JSONArray findDropFellow = dropFellowJson.AsArray;
							
							findDropFellow.Add (prefabName);
							
							
							//++데이터 증가
							int count = CDTables.rootJson ["tables"] ["user"] ["history"] ["fellowBuyCount"].AsInt;
							count++;
							CDTables.rootJson ["tables"] ["user"] ["history"] ["fellowBuyCount"].AsInt = count;
						}
					}
					else
					{
						//스트링 가져오기
						string systemMessage = stringMgr.instance.getJsonToStringData ("fellowBuyFail");
						gameMgr.instance.systemMessage (systemMessage, 1.0f);
					}
				}
				else if (userFellowList [findResult] ["upgradeValue"].AsInt < maxUpgrade && gameMgr.instance.payment (globalGameData.payType.mapae, searchBuyValue))
				{
					currentUpValue = userFellowList [findResult] ["upgradeValue"].AsInt;
					
					// The check above already guarantees room, so this always increments by one:
					// an upgrade of 2 with a max of 5 becomes 3.
					if (maxUpgrade > currentUpValue)
					{
						currentUpValue++;
					}
					
					userFellowList [findResult] ["upgradeValue"] = currentUpValue.ToString ();
					isBuy = true;
					upgradeValue = 1;
					
					//++데이터 증가
					int count = CDTables.rootJson ["tables"] ["user"] ["history"] ["fellowBuyCount"].AsInt;
					count++;
					CDTables.rootJson ["tables"] ["user"] ["history"] ["fellowBuyCount"].AsInt = count;
					
					// For an upgrade, the grade comes from the owned record rather than from the
					// table.
					grade = userFellowList [findResult] ["grade"].AsInt;
				}
				
				if (isBuy)
				{
					string fellowCharName = CDTables.rootJson ["language"] ["arrayTranslation"] [fellowListJsonNode [prefabName] ["charName"].Value] [globalGameData.getLanguage ()].Value;
					// upgradeValue tells loadFellowPrefab which case happened: 0 for a new fellow,
					// 1 for an upgrade.
					gameMgr.instance.loadFellowPrefab (prefabName, upgradeValue, currentUpValue, grade, fellowCharName, 0);
				}
			}
			//유물이면
			else if (type == 1)
			{
				//구입시도
				if (gameMgr.instance.payment (globalGameData.payType.mapae, searchBuyValue))
				{
					JSONNode relicListJsonNode = JsonPlaymaker.GetJsonFromKey ("/DB/relicInfo/relicArray", this.Fsm);
					JSONArray relicList = relicListJsonNode.AsArray;
					string relicNameString = CDTables.rootJson ["language"] ["arrayTranslation"] [relicList [relicIndex] ["name"].Value] [globalGameData.getLanguage ()].Value;
					string takeMsgText = stringMgr.instance.getJsonToStringData ("relicTakeMsg");
					gameMgr.instance.fellowRelicTakeMessage (relicIcon, string.Empty, 0, relicNameString + takeMsgText, 5.0f);
					// The relic is announced before gameMgr adds it or levels it up.
					gameMgr.instance.relicAddAndLevelup (relicIndex);
					
					isBuy = true;
				}
			}
			//기타이면
			else if (type == 2)
			{
				if (gameMgr.instance.payment (globalGameData.payType.mapae, searchBuyValue))
				{
					// payType is cast to globalGameData.payType, so its numbers must match that
					// enum.
					gameMgr.instance.payRise ((globalGameData.payType)payType, payValue, string.Empty, true, 3);
					isBuy = true;
				}
			}
			
			if (isBuy) 
			{
				Transform checkIconTrs = jsSelectObj.Value.transform.FindChild("completeIcon");
				Transform btnTrs = jsSelectObj.Value.transform.FindChild("buyBtn");
				checkIconTrs.gameObject.SetActive (true);
				btnTrs.gameObject.SetActive (false);
				//상점 업데이트
				smugglerShopJsonNodeArray[jsonDataIndex]["buy"].AsBool = true;
				gameMgr.instance.smugglerShopPayUpdate ();
			}
			fileMgr.instance.fileSave ();
			this.Finish ();
		}
	}
}
