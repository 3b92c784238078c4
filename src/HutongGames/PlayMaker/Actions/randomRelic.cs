/*
 * Draws a random relic through gameMgr.relicRandom. When one is granted, it places a copy of
 * relicDummy under relicParent, named by the new relic index. The copy is instantiated before the
 * draw and destroyed if nothing is granted. A success also advances event step 1 progress when
 * that step is active, and raises the free relic counter in history up to the playData cap.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]	//액션을 어느 카테고리로 분류할 것인가
	public class randomRelic : FsmStateAction
	{
		//필요변수
		[RequiredField]
		public FsmString jsRelicList;				//유물리스트테이블
		public FsmString jsUserRelicList;
		[RequiredField]
		public FsmGameObject relicDummy;            
		[RequiredField]
		public FsmGameObject relicParent;           //소환 나타나는 위치

		public override void Reset() 
		{
			jsRelicList = "/DB/relicInfo/relicArray";
			jsUserRelicList = "/DB/tables/user/relic";
		}
		
		public override void OnEnter()
		{
			JSONNode relicListJsonNode = JsonPlaymaker.GetJsonFromKey (jsRelicList.Value, this.Fsm);
			JSONNode relicUserJsonNode = JsonPlaymaker.GetJsonFromKey (jsUserRelicList.Value, this.Fsm);
			JSONClass relicUserClass = null;

			//반환형시 변경하기 위함
			if (relicUserJsonNode == null)
			{
				// Falls back to the user relic node under CDTables.rootJson when the lookup
				// returns null.
				relicUserJsonNode = CDTables.rootJson["tables"]["user"]["relic"];
			}
			relicUserClass = relicUserJsonNode as JSONClass;
			
			JSONArray relicList = relicListJsonNode.AsArray;
			
			Transform relicParentTr = relicParent.Value.transform;

			Vector3 place = new Vector3 (0.0f, 0.0f, 0.0f);
			if (relicUserClass != null)
			{
				// Stacks each new entry 120 units below the previous one; with 3 owned relics the
				// offset is y = -360.
				place = new Vector3(0.0f, -(relicUserClass.Count * 120), 0.0f);
			}

			GameObject relicObj = UnityEngine.Object.Instantiate (relicDummy.Value, 
				relicDummy.Value.transform.localPosition, 
				Quaternion.Euler (Vector3.zero)) as GameObject;
			
			bool onTheRelic = gameMgr.instance.relicRandom(relicList, relicUserClass);

			if (onTheRelic)
			{
				//이벤트 - 이벤트스텝1
				if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1)
				{
					int relicCount = 1;
					// relicCount defaults to 1 when the user has no relic table.
					if (relicUserClass != null)
					{
						relicCount = relicUserClass.Count;
					}
					
					eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.relic, relicCount);
				}


				string uniqueIndex = gameMgr.instance.getRelicIndex ();
				
				relicObj.transform.name = uniqueIndex;
				relicObj.transform.parent = relicParentTr;
				relicObj.transform.localPosition = relicDummy.Value.transform.localPosition + place;
				relicObj.transform.localScale = relicDummy.Value.transform.localScale;
				
				relicObj.SetActive (true);
				
				JSONNode historyJsonNode = JsonPlaymaker.GetJsonFromKey("/DB/tables/user/history", this.Fsm);
				
				JSONNode freeItemJsonNode = JsonPlaymaker.GetJsonFromKey("/DB/playData/freeItem", this.Fsm);
				
				int freeRelicMax = freeItemJsonNode["freeRelic"].AsInt;
				
				int freeRelicCount = historyJsonNode["freeRelic"].AsInt;
				freeRelicCount++;
				
				// The counter is written only while it stays within the cap: with a freeRelic max
				// of 3 and a history count of 3, the new value 4 is dropped.
				if(freeRelicMax >= freeRelicCount)
				{
					historyJsonNode["freeRelic"].AsInt = freeRelicCount;
				}
			}
			else
			{
				UnityEngine.Object.Destroy(relicObj);
			}

			this.Finish ();
		}
	}
}
