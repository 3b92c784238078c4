/*
 * Raises one owned relic by a level after charging its price. selectObjName is both the index into
 * relicArray and the key of the user relic record. The table's type picks the currency, and the
 * level, relic effects and player stats are updated only after a successful charge.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]	//액션을 어느 카테고리로 분류할 것인가
	public class relicLevelUpgrade : FsmStateAction
	{
		//필요변수
		[RequiredField]
		public FsmString jsRelicList;				//테이블
		public FsmString jsUser;
		public FsmString selectObjName;

		public override void Reset() 
		{
			jsRelicList = "/DB/relicInfo/relicArray";
			jsUser = "/DB/tables/user";
			selectObjName = string.Empty;
		}

		public override void OnEnter()
		{
			JSONNode relicDataJsonNode = JsonPlaymaker.GetJsonFromKey (jsRelicList.Value, Fsm);
			JSONArray relicDataJsonArray = relicDataJsonNode.AsArray;
			JSONNode relicPlayerDataJsonNode = JsonPlaymaker.GetJsonFromKey (jsUser.Value, Fsm);
			
			
			JSONNode tableRelicData = relicDataJsonArray [int.Parse (selectObjName.Value)];
			JSONNode userRelicData = relicPlayerDataJsonNode ["relic"];
			
			int price = 0;
			
			int userRelicLv = userRelicData [selectObjName.Value] ["lv"].AsInt;
			int maxLevel = tableRelicData ["maxLevel"].AsInt;
			int priceType = tableRelicData ["type"].AsInt;
			int userMaxLevel = userRelicData [selectObjName.Value]["maxLevel"].AsInt;

			// At the user's own maxLevel the action fires its event and charges nothing.
			if (userMaxLevel == userRelicLv)
			{
				Fsm.Event ("떼기");
				Finish ();
				return;
			}

			string priceValue = tableRelicData ["payValue"].Value;
			
			//가격타입 - 골드일경우
			if (priceType == 0)
			{
				if(!gameMgr.instance.payment (globalGameData.payType.gold, 0, priceValue))
				{
					Finish ();
					return;
				}
			}
			//가격타입 - 캐쉬일경우
			else if (priceType == 1)
			{
				price = int.Parse (priceValue);
				
				price = price * userRelicLv;
				
				if(!gameMgr.instance.payment (globalGameData.payType.cash, price))
				{
					Finish ();
					return;
				}
			}
			//가격타입 - 이벤트재화일경우
			else if (priceType == 8)
			{
				price = int.Parse (priceValue);
				
				price = price * userRelicLv;
				
				if(!gameMgr.instance.payment (globalGameData.payType.eventType, price))
				{
					Finish ();
					return;
				}
			}
			//가격타입 - 고급 맵애일경우
			else if (priceType == 9 )
			{
				price = int.Parse (priceValue);
				
				if(maxLevel <= userRelicLv)
				{
					// Past the table maxLevel each extra level costs ten times as much: payValue
					// 5, maxLevel 10 and level 12 give 5*10 + 5*2*10 = 150.
					price = price * maxLevel + price * ((userRelicLv - maxLevel) * 10);
				}
				else
				{
					price = price * userRelicLv;
				}
				
				if(!gameMgr.instance.payment (globalGameData.payType.highMapae, price))
				{
					Finish ();
					return;
				}
			}
			//가격타입 - 맵애일경우
			else if (priceType == 2)
			{
				price = int.Parse (priceValue);
				
				if(maxLevel <= userRelicLv)
				{
					// Same curve with a hundredfold rate: payValue 5, maxLevel 10 and level 12
					// give 50 + 1000 = 1050.
					price = price * maxLevel + price * ((userRelicLv - maxLevel) * 100);
				}
				else
				{
					price = price * userRelicLv;
				}
				
				if(!gameMgr.instance.payment (globalGameData.payType.mapae, price))
				{
					Finish ();
					return;
				}
			}

			// Any type not handled above reaches this line without a charge.
			userRelicData [selectObjName.Value] ["lv"] = (userRelicLv + 1).ToString ();
			//선택함 - 유물 퍼센트단위 깊히 반영
			relicManager.instance.relicUpdate ();
			gameMgr.instance.updatePlayerStat ();
			Finish ();
		}
	}
}
