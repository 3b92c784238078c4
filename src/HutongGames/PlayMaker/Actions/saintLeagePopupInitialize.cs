/*
 * Builds the saint league popup and keeps its timers running. OnEnter asks for a nickname when
 * needed and copies the server's myInfo numbers into the user's saintLeage history to show them.
 * It also clones one row per rankList entry, wires the ticket purchase button, and starts two
 * coroutines: one counts down the season time and one refills entry tickets over time. Labels,
 * buttons and the two JSON nodes are kept in fields because the coroutines and the buy handler use
 * them after OnEnter returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class saintLeagePopupInitialize : FsmStateAction
	{
		//닉네임창 적기 위해
		private Transform myNickNameTr;
		//시즌남은시간
		private Transform remainTimeLabelTr;
		
		/// <summary>
		/// Play settings for the league: ticket cap, charge interval, ticket price and purchase
		/// count. The ticket coroutine may raise the cap stored here.
		/// </summary>
		private JSONNode jsonPlayDataSatinLeage;
		/// <summary>
		/// The user's saintLeage history. Ticket count, charge start time, equipped saint and the
		/// copied ranking numbers are read and written here.
		/// </summary>
		private JSONNode jsonUserSaintLeage;
		private UILabel coolTimeLabel;
		private UILabel ticketLabel;
		private Transform enterBtnTr;
		private UIButton buyBtn;
		private UIButton enterBtn;
		private int remainTime;

		public saintLeagePopupInitialize()
		{
		}//function
		public override void OnEnter()
		{
			jsonPlayDataSatinLeage = JsonPlaymaker.GetJsonFromKey("/DB/playData/satinLeage", Fsm);
			jsonUserSaintLeage = JsonPlaymaker.GetJsonFromKey("/DB/tables/user/history/saintLeage", Fsm);
			JSONNode jsonFellowPlayData = JsonPlaymaker.GetJsonFromKey("/DB/baseStateFellowList/arrayFellow", Fsm);
			JSONNode jsonSaintLeageInfo = JsonPlaymaker.GetJsonFromKey("/DB/saintLeageInfo", Fsm);
			
			string tempStr = CDTables.rootJson["tables"]["user"]["nickname"].Value;
			// A nickname popup opens when the nickname is empty, is the literal text "null", or
			// the history's nickNameCreate flag is false. nickNameCreate is passed as its
			// callback.
			if(tempStr == string.Empty || tempStr == "null"  || !CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["nickNameCreate"].AsBool)
			{
				string titleTxt = stringMgr.instance.getJsonToStringData("nickNameCreate");
				gameMgr.instance.loadNickNameCreatePopupPrefab(titleTxt, nickNameCreate);
			}

			// 내 현재 상태 표시
			JSONNode jsonMyInfoTable = CDTables.rootJson["saintLeageInfo"]["myInfo"];
			JSONNode jsonRemainTimeTable = CDTables.rootJson["saintLeageInfo"]["remainTime"];
			remainTime = jsonRemainTimeTable.AsInt;
			
			//panel	
			GameObject popupObj = GameObject.Find("saintLeagePopup");
			
			//입장버튼
			enterBtnTr = popupObj.transform.FindChild("enterBtn");

			//입장권 충전
			buyBtn = popupObj.transform.FindChild("buyBtn").GetComponent<UIButton>();
			buyBtn.onClick.Add(new EventDelegate(enterTicketBuy));

			Transform valueLabelTr = enterBtnTr.FindChild("value");
			Transform timeTextTr = enterBtnTr.FindChild("coolTime/timeLabel");

			//입장권 갯수
			ticketLabel = popupObj.transform.FindChild("countLabel").GetComponent<UILabel>();
			coolTimeLabel = popupObj.transform.FindChild("chargeTimeLabel").GetComponent<UILabel>();
			coolTimeLabel.text = gameMgr.instance.getStringTime2(0);

			//등급표
			Transform rankTr = popupObj.transform.FindChild("rank/scrollView");
			
			string saintEquipPrefab = gameMgr.instance.getSaintEquipToPrefab();
			// A non-empty equipped saint from gameMgr is saved into the history; when gameMgr
			// returns an empty string, the last saved value is used instead.
			if(saintEquipPrefab.Length > 0)
			{
				jsonUserSaintLeage["saintEquipPrefab"] = saintEquipPrefab;
			}
			else
			{
				saintEquipPrefab = jsonUserSaintLeage["saintEquipPrefab"].Value;
			}

			//내정보
			Transform myInfoTr = popupObj.transform.FindChild("myInfo");  
			Transform myInfoPanelTr = myInfoTr.transform.FindChild("panel");
			
			Transform currentRankTr = myInfoPanelTr.transform.FindChild("currentRankLabel");
			Transform leageScoreTr = myInfoPanelTr.transform.FindChild("leageScore");
			Transform stateTr = myInfoPanelTr.transform.FindChild("state");
			Transform satinWinStreakTr = myInfoPanelTr.transform.FindChild("winwin");		

			remainTimeLabelTr = popupObj.transform.FindChild("remainTimeLabel");
			Transform chargeTimeLabelTr = popupObj.transform.FindChild("chargeTimeLabel");
			
			// The server's myInfo values overwrite the history copy before they are read back. The
			// win streak comes from the "c-vic" field.
			jsonUserSaintLeage["rank"].AsInt = jsonMyInfoTable["rank"].AsInt;
			jsonUserSaintLeage["score"].AsInt = jsonMyInfoTable["score"].AsInt;
			jsonUserSaintLeage["win"].AsInt = jsonMyInfoTable["win"].AsInt;
			jsonUserSaintLeage["lose"].AsInt = jsonMyInfoTable["lose"].AsInt;
			jsonUserSaintLeage["winwin"].AsInt = jsonMyInfoTable["c-vic"].AsInt;
			
			int myRank = jsonUserSaintLeage["rank"].AsInt;
			int myScore = jsonUserSaintLeage["score"].AsInt;
			int myWin = jsonUserSaintLeage["win"].AsInt; 
			int myLose = jsonUserSaintLeage["lose"].AsInt; 
			// The shown streak is one less than the stored value and is never below zero. A stored
			// 3 shows 2; a stored 0 or 1 shows 0.
			int myWinWin = jsonUserSaintLeage["winwin"].AsInt - 1;
			int myTicket = jsonUserSaintLeage["enterTicket"].AsInt;
			if(myWinWin < 0)
				myWinWin = 0;
			int maxTicket = jsonPlayDataSatinLeage["ticketMaxCount"].AsInt;
			int coolTime = jsonPlayDataSatinLeage["ticketChargeTimeSec"].AsInt;
			
			//등수 점수, 승패, 연승
			string rankStr = stringMgr.instance.getJsonToStringData("rankStr");
			string scoreStr = stringMgr.instance.getJsonToStringData("scoreStr");
			string saintWinStr = stringMgr.instance.getJsonToStringData("saintWin");
			string saintLoseStr = stringMgr.instance.getJsonToStringData("saintLose");
			string winwinStr = stringMgr.instance.getJsonToStringData("winwin");
			
			Transform rankTextTr = null;
			Transform nameTextTr = null;
			Transform scoreTextTr = null;
			Transform edgeTr = null;
			UISprite iconSprite = null;
			UISprite bgSprite = null;
			Transform bgTr = null;
			UISprite edgeSprite = null;
			string fellowPrefabName = string.Empty;
			int grade = 0;
			
			//내정보 표시
			//내 등수
			string rankStrTemp = myRank.ToString() + rankStr;
			// A rank of 0 means no rank, so the saintRankNot text replaces the number. The
			// top-percent suffix is still appended.
			if(myRank == 0)
				rankStrTemp = stringMgr.instance.getJsonToStringData("saintRankNot");
			//상위 퍼센테이지
			string highRank = string.Format("({0}{1}%)", stringMgr.instance.getJsonToStringData("highRank"), jsonMyInfoTable["topPercent"].AsInt);
			gameObjectSetMgr.instance.setGameObjectLabel(currentRankTr, rankStrTemp + highRank);
					
			//내 점수
			gameObjectSetMgr.instance.setGameObjectLabel(leageScoreTr, myScore.ToString() + " " + scoreStr);
			//내 전적
			gameObjectSetMgr.instance.setGameObjectLabel(stateTr, myWin.ToString() + saintWinStr + myLose.ToString() + saintLoseStr);
			//내 연승
			gameObjectSetMgr.instance.setGameObjectLabel(satinWinStreakTr, myWinWin.ToString() + winwinStr);
					
			//내 입장권
			string myTicketStr = string.Format("{0}/{1}", myTicket, maxTicket);
			ticketLabel.text = myTicketStr;
			
			//상위유저들 캐릭터를 표시
			JSONNode jsonSaintInfoRank = jsonSaintLeageInfo["rankList"];
			JSONArray jsonSaintInfoRankArray = jsonSaintInfoRank.AsArray;
			
			GameObject dummyObj = rankTr.FindChild("dummy").gameObject;
			Transform objTr;
			GameObject obj;
			Transform rankTr2 = rankTr.transform;
			Transform tempTr; 
			
			// Each rankList entry clones the dummy row, names it by index and places it 120 units
			// lower per row, so row 2 sits 240 below the dummy. myRank, myScore and tempStr are
			// reused here and hold the last row's values afterwards.
			for(int i = 0 ; i < jsonSaintInfoRankArray.Count; i++)
			{
				//기록표시
				myRank = jsonSaintInfoRank[i]["rank"].AsInt;
				tempStr = jsonSaintInfoRank[i]["nickname"].Value;
				myScore = jsonSaintInfoRank[i]["score"].AsInt;
				fellowPrefabName = jsonSaintInfoRank[i]["saint"].Value;
				Vector3 resultPos = new Vector3(0, -(i * 120), 0);
				obj = GameObject.Instantiate(dummyObj, dummyObj.transform.localPosition, Quaternion.Euler(Vector3.zero)) as GameObject;
				objTr = obj.transform;
				objTr.name = i.ToString();
				objTr.parent = rankTr2;
				objTr.localPosition = dummyObj.transform.localPosition + resultPos;
				objTr.localScale = dummyObj.transform.localScale;
				obj.SetActive(true);
				
				// The saint's dungeon name picks the boss prefab for both the icon and the grade
				// lookup. An unmatched name leaves saintEquipPrefab unchanged: the player's saint
				// on the first row, or the previous row's boss after that.
				switch(fellowPrefabName)
				{
					case "animalDungeon":
						saintEquipPrefab = "boss1000";
						break;
					case "religiousBodyDungeon":
						saintEquipPrefab = "boss1001";
						break;
					case "indieDungeon":
						saintEquipPrefab = "boss1002";
						break;
					case "driftingDungeon":
						saintEquipPrefab = "boss1003";
						break;
					case "hsiYuChiDungeon":
						saintEquipPrefab = "boss1004";
						break;
				}
		
				rankTextTr = objTr.FindChild("rank");
				nameTextTr = objTr.FindChild("name");
				scoreTextTr = objTr.FindChild("score");
		
				//캐릭터 프레임
				tempTr = objTr.transform.FindChild("iconBtn");
				iconSprite = tempTr.GetComponent<UISprite>(); 
				iconSprite.spriteName = saintEquipPrefab;
				bgTr = tempTr.transform.FindChild("bg");
				bgSprite = bgTr.GetComponent<UISprite>();
				edgeTr = tempTr.transform.FindChild("edge");
				edgeSprite = edgeTr.GetComponent<UISprite>();
				grade = jsonFellowPlayData[saintEquipPrefab]["grade"].AsInt;
				gameMgr.instance.setCharacterGradeFrameImg(grade, bgSprite, edgeSprite);
				

				gameObjectSetMgr.instance.setGameObjectLabel(nameTextTr, tempStr);
				gameObjectSetMgr.instance.setGameObjectLabel(rankTextTr, myRank.ToString() + rankStr);
				gameObjectSetMgr.instance.setGameObjectLabel(scoreTextTr, myScore.ToString() + " " + scoreStr);
			}
			//start Corutine
			StartCoroutine(enterTicketCoolTime());
			StartCoroutine(remainTimeCoolTime());
		
			Finish();
		}
		
		/// <summary>
		/// Callback for the nickname popup: saves the data to file, then writes the current
		/// nickname into myNickNameTr.
		/// </summary>
		private void nickNameCreate()
		{
			fileMgr.instance.fileSave();
			gameObjectSetMgr.instance.setGameObjectLabel(myNickNameTr, CDTables.rootJson["tables"]["user"]["nickname"].Value);
		}
		
		private IEnumerator remainTimeCoolTime()
		{
			while(true)
			{
				// The counter is decremented before it is shown. A remainTime of 3 shows 2, 1 and
				// 0 one second apart and then stops; a value already at 0 or below is shown once.
				remainTime--;
				gameObjectSetMgr.instance.setGameObjectLabel(remainTimeLabelTr, gameMgr.instance.getStringTime4(remainTime));
				if(remainTime <= 0)
					yield break;
				yield return new WaitForSeconds(1);
			}
		}

		private IEnumerator enterTicketCoolTime()
		{
			int ticketMaxCount = jsonPlayDataSatinLeage["ticketMaxCount"].AsInt;
			int ticketChargeTimeSec = jsonPlayDataSatinLeage["ticketChargeTimeSec"].AsInt;
			int ticketChargeStartTime = jsonUserSaintLeage["ticketChargeStartTime"].AsInt;
			// A start time of 0 means charging never began, so the current local second becomes
			// the start.
			if(ticketChargeStartTime == 0)
			{
				jsonUserSaintLeage["ticketChargeStartTime"].AsInt = gameMgr.instance.LOCAL_SECOND;
				ticketChargeStartTime = gameMgr.instance.LOCAL_SECOND;
			}
			
			int playDataCoolTime = ticketChargeTimeSec;
			int coolTime = ticketChargeTimeSec;
			bool stopCoolTime = true;
			int enterTicket = jsonUserSaintLeage["enterTicket"].AsInt;

			// A negative ticket count is reset to zero with a new charge start time, and the file
			// is saved at once.
			if(enterTicket < 0)
			{
				enterTicket = 0;
				jsonUserSaintLeage["enterTicket"].AsInt = 0;
				jsonUserSaintLeage["ticketChargeStartTime"].AsInt = gameMgr.instance.LOCAL_SECOND;
				ticketChargeStartTime = gameMgr.instance.LOCAL_SECOND;
				fileMgr.instance.fileSave();		
			}
			
			// The cap is raised to at least 6, and the raised value is written back into the play
			// settings node.
			if(ticketMaxCount < 6)
			{
				jsonPlayDataSatinLeage["ticketMaxCount"].AsInt = 6;
				ticketMaxCount = 6;
			}


			int elapsedTime = gameMgr.instance.LOCAL_SECOND - ticketChargeStartTime;
			// ticketChargeTimeSec must not be zero because it is the divisor here. Tickets earned
			// while away are the whole intervals since the start, and the countdown keeps the rest
			// of the current interval. With a 600-second interval and 1500 seconds elapsed, 2
			// tickets are added and 300 seconds remain.
			int addCount	= elapsedTime / coolTime;
			coolTime -= elapsedTime % coolTime;
			
			int totalCount = enterTicket + addCount;
			
			int tempTicket = jsonUserSaintLeage["enterTicket"].AsInt;
			// Tickets earned while away are added only while the stored count is below 6, and the
			// result is capped at ticketMaxCount. A count of 6 or more, such as after a purchase,
			// is left unchanged.
			if(tempTicket < 6)
			{
				if(totalCount > ticketMaxCount)	
					totalCount = ticketMaxCount;
			
				jsonUserSaintLeage["enterTicket"].AsInt = totalCount;
			}
				
			enterBtn = enterBtnTr.GetComponent<UIButton>();

			if(totalCount <= 0)
			{
				enterBtn.isEnabled = false;
			}
			// The start time is moved back by the part of the interval already spent, so the next
			// elapsed calculation resumes the same countdown. With 300 of 600 seconds left, the
			// start becomes now minus 300.
			jsonUserSaintLeage["ticketChargeStartTime"].AsInt = gameMgr.instance.LOCAL_SECOND - (playDataCoolTime-coolTime);
			
			ticketLabel.text = string.Format("{0}/{1}", jsonUserSaintLeage["enterTicket"].AsInt, ticketMaxCount);

			// Runs once per second. The loop ends when tickets reach the cap, and restarts a
			// stopped countdown while tickets are below the cap. When the countdown reaches 0 it
			// reloads the interval, adds one ticket if below the cap, enables the enter button,
			// and stops when the cap is reached.
			for(int i = 0 ;  ; i++)
			{
				if(jsonUserSaintLeage["enterTicket"].AsInt >= ticketMaxCount)
				{
					coolTimeLabel.text = gameMgr.instance.getStringTime2(0);
					stopCoolTime = true; 
					yield break;
				}

				if(stopCoolTime)
				{
					enterTicket = jsonUserSaintLeage["enterTicket"].AsInt;
					ticketMaxCount = jsonPlayDataSatinLeage["ticketMaxCount"].AsInt;

					if (ticketMaxCount > enterTicket)
					{
						coolTimeLabel.text = gameMgr.instance.getStringTime2(coolTime);
						stopCoolTime = false;
					}
				}

				yield return new WaitForSeconds(1);
				// The start time is re-stamped every second so it always matches the remaining
				// coolTime.
				jsonUserSaintLeage["ticketChargeStartTime"].AsInt = gameMgr.instance.LOCAL_SECOND - (playDataCoolTime-coolTime);
				
				if(!stopCoolTime)
				{
					coolTime--;
					coolTimeLabel.text = gameMgr.instance.getStringTime2(coolTime);
					if (coolTime == 0)
					{
						coolTime = jsonPlayDataSatinLeage["ticketChargeTimeSec"].AsInt;
						enterTicket = jsonUserSaintLeage["enterTicket"].AsInt;
						ticketMaxCount = jsonPlayDataSatinLeage["ticketMaxCount"].AsInt;

						if (enterTicket < ticketMaxCount)
						{
							jsonUserSaintLeage["enterTicket"].AsInt = enterTicket + 1;
							enterBtn.isEnabled = true;
							
							if(enterTicket + 1 == ticketMaxCount)
							{
								stopCoolTime = true;
							}
						}
						else
						{
							stopCoolTime = true;
						}
						
						ticketLabel.text = string.Format("{0}/{1}", jsonUserSaintLeage["enterTicket"].AsInt, ticketMaxCount);
					}
				}
			}
		}

		private void enterTicketBuy()
		{
			int buyCash = jsonPlayDataSatinLeage["buyTicketCash"].AsInt;
			int buyTicketCount = jsonPlayDataSatinLeage["buyTicketCount"].AsInt;
			// The ticket count changes only when payment returns true. buyTicketCount is added
			// with no cap, so 6 of 6 plus a purchase of 3 shows 9/6. The countdown label is reset
			// to zero and the enter button is enabled.
			bool payResult = gameMgr.instance.payment( globalGameData.payType.cash, buyCash, string.Empty, null );
			
			if( payResult )
			{
				int enterTicket = jsonUserSaintLeage["enterTicket"].AsInt;
				enterTicket += buyTicketCount;
				jsonUserSaintLeage["enterTicket"].AsInt = enterTicket;
				coolTimeLabel.text = gameMgr.instance.getStringTime2(0);
				int maxCount = jsonPlayDataSatinLeage["ticketMaxCount"].AsInt;
				string ticketText = string.Format("{0}/{1}", enterTicket, maxCount);
				ticketLabel.text = ticketText;
				enterBtn = enterBtnTr.GetComponent<UIButton>();
				enterBtn.isEnabled = true;
			}
		}

		
		
	}//class
}//namespace
