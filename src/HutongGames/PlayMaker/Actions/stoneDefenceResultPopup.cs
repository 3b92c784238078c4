/*
 * PlayMaker action that fills the stone defence result popup with the rewards collected in the
 * run, read from dungeonManager. If any first-time reward counter is above zero, the two-row panel
 * shows first-time rewards on top and regular rewards below. Otherwise the single-row panel shows
 * regular rewards only. Each row walks five currencies in a fixed order and fills one slot per
 * non-zero amount, and then the action finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class stoneDefenceResultPopup : FsmStateAction {
		

		public override void OnEnter()
		{
			JSONNode jsonUserStoneDefence = JsonPlaymaker.GetJsonFromKey("/DB/tables/user/history/stoneDefence", Fsm);
			int bestStage = jsonUserStoneDefence["bestStage"].AsInt;
			int currentStage = jsonUserStoneDefence["currentStage"].AsInt;
			
			JSONNode jsMonsterZendList = JsonPlaymaker.GetJsonFromKey ("/DB/stoneDefenceMonsterList/arrayZenList", Fsm);
			JSONArray jsArrMonsterList = jsMonsterZendList.AsArray;
			
			GameObject resultPopup = GameObject.Find("stoneDefenceResultPopup");
			Transform takePay;
			int type = 0;
			int value = 0;
			int payCount = 0;
			if(resultPopup){
				Transform twoPay = resultPopup.transform.FindChild("panel/twoPay");
				Transform onePay = resultPopup.transform.FindChild("panel/payBg");
				
				bool twoPayActive = false;
				// Any one of the five first-time amounts above zero switches to the two-row
				// layout.
				if((dungeonManager.instance.firstTakeCash > 0) || (dungeonManager.instance.firstTakeJungsu > 0)
				   || (dungeonManager.instance.firstTakeMapae > 0) || (dungeonManager.instance.firstTakeMileage > 0)
				   || (dungeonManager.instance.firstTakeSoulStone > 0)){
					twoPayActive = true;
				}
				
				// Exactly one of the two panels is left active.
				onePay.gameObject.SetActive(!twoPayActive);
				twoPay.gameObject.SetActive(twoPayActive);
				
				//First
				if(twoPay && twoPayActive){
					Transform firstPayIcon = twoPay.transform.FindChild("topBg/pay");
					Transform secondPayIcon = twoPay.transform.FindChild("bottomBg/pay");
					
					payCount = 0;
				
					// Fixed order and icon type per currency: cash 1, jungsu 5, mapae 2, soul
					// stone 4, mileage 3; the type goes to getPayIcon to pick the sprite.
					for(int i = 0; i < 5; i++){
						value= 0;
						switch(i){
						case 0:
							value = dungeonManager.instance.firstTakeCash;
							type = 1;
							break;
						case 1:
							value = dungeonManager.instance.firstTakeJungsu;
							type = 5;
							break;
						case 2:
							value = dungeonManager.instance.firstTakeMapae;
							type = 2;
							break;
						case 3:
							value = dungeonManager.instance.firstTakeSoulStone;
							type = 4;
							break;
						case 4:
							value = dungeonManager.instance.firstTakeMileage;
							type = 3;
							break;
						default:
							break;
						}
						
						// Zero amounts take no slot, so the filled slots stay packed from "0"
						// upward; e.g. with only jungsu 5 and mileage 2, slot "0" shows X 5 and
						// slot "1" shows X 2.
						if(value == 0){
							continue;
						}
						
						// Slots are child objects named by their index under the row's pay node;
						// slots beyond the filled count are not touched here.
						takePay = firstPayIcon.FindChild(payCount.ToString());
						takePay.gameObject.SetActive(true);
						payCount++;
						UISprite takePayIcon = takePay.FindChild("icon").GetComponent<UISprite>();
						takePayIcon.spriteName = gameMgr.instance.getPayIcon(type); 
						UILabel takePayLabel = takePay.FindChild("label").GetComponent<UILabel>();
						takePayLabel.text = "X " + value.ToString();
					}
					
					
					// The bottom row repeats the same walk over the regular take amounts, with the
					// slot counter reset.
					payCount = 0;
					for(int j = 0; j < 5; j++){
						value= 0;
						switch(j){
						case 0:
							value = dungeonManager.instance.takeCash;
							type = 1;
							break;
						case 1:
							value = dungeonManager.instance.takeJungsu;
							type = 5;
							break;
						case 2:
							value = dungeonManager.instance.takeMapae;
							type = 2;
							break;
						case 3:
							value = dungeonManager.instance.takeSoulStone;
							type = 4;
							break;
						case 4:
							value = dungeonManager.instance.takeMileage;
							type = 3;
							break;
						default:
							break;
						}
						
						if(value == 0){
							continue;
						}
						
						takePay = secondPayIcon.FindChild(payCount.ToString());
						takePay.gameObject.SetActive(true);
						payCount++;

						UISprite takePayIcon = takePay.FindChild("icon").GetComponent<UISprite>();
						takePayIcon.spriteName = gameMgr.instance.getPayIcon(type); 
						UILabel takePayLabel = takePay.FindChild("label").GetComponent<UILabel>();
						takePayLabel.text = "X " + value.ToString();
					}
				}
				
				//second
				if(onePay && !twoPayActive){
					// Single-row layout: same currency order and packing, using the regular take
					// amounts under payBg/pay.
					payCount = 0;
					Transform payIcon = onePay.transform.FindChild("pay");
					for(int k = 0; k < 5; k++){
						value= 0;
						switch(k){
						case 0:
							value = dungeonManager.instance.takeCash;
							type = 1;
							break;
						case 1:
							value = dungeonManager.instance.takeJungsu;
							type = 5;
							break;
						case 2:
							value = dungeonManager.instance.takeMapae;
							type = 2;
							break;
						case 3:
							value = dungeonManager.instance.takeSoulStone;
							type = 4;
							break;
						case 4:
							value = dungeonManager.instance.takeMileage;
							type = 3;
							break;
						default:
							break;
						}
						
						if(value == 0){
							continue;
						}
						
						takePay = payIcon.FindChild(payCount.ToString());
						takePay.gameObject.SetActive(true);
						payCount++;	
						
						UISprite takePayIcon = takePay.FindChild("icon").GetComponent<UISprite>();
						takePayIcon.spriteName = gameMgr.instance.getPayIcon(type); 
						UILabel takePayLabel = takePay.FindChild("label").GetComponent<UILabel>();
						takePayLabel.text = "X " + value.ToString();
					}
				}
			}
			// Reached whether or not the popup exists; with no popup nothing is shown.
			Finish();
		}
	}
}
