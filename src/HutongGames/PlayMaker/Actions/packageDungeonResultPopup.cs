/*
 * Fills the package dungeon result popup from what dungeonManager collected during the run, then
 * finishes the action on entry. OnEnter draws one fellow card per taken fellow with its grade
 * frame. It reduces the taken relic list to at most two relic ids with counts and shows them in
 * the middle slots. It then lists each nonzero currency total in the bottom slots. Relic icons and
 * names come from the relic table, names are translated into the current language, and the
 * player's stored relic level decides whether a count comment is appended. If the popup object is
 * not found, nothing is drawn.
 */
using UnityEngine;
using DataSets.Scripts;
using DMSimpleJSON;
using MVCoverView;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class packageDungeonResultPopup : FsmStateAction
	{
		public override void Reset()
		{
		}
		public override void OnEnter()
		{
			JSONNode fellowTableJson = JsonPlaymaker.GetJsonFromKey ("/DB/baseStateFellowList/arrayFellow", Fsm);

			GameObject packageDungeonResultPopup = GameObject.Find ("packageDungeonResultPopup");
			if (packageDungeonResultPopup) 
			{
				Transform setFellowIcon = packageDungeonResultPopup.transform.FindChild ("panel/topBg/fellowIcon");

				Transform fellowCard = null;
				string cardName;
				// Card slots are children named by index, "0", "1" and so on. A fellow whose slot
				// is missing is skipped, and slots beyond the list keep their previous state. Each
				// grade is looked up by the fellow's name in the fellow list read from the FSM's
				// JSON.
				for (int i = 0; i < dungeonManager.instance.takeFellowList.Count; i++) 
				{
					fellowCard = setFellowIcon.FindChild (i + "");
					cardName = dungeonManager.instance.takeFellowList [i];
					if (fellowCard) {
						fellowCard.gameObject.SetActive (true);

						UISprite fellowIcon = fellowCard.GetComponent<UISprite> ();
						fellowIcon.spriteName = cardName;

						Transform setBg = (fellowCard.transform).FindChild ("bg");

						UISprite bgSprite = setBg.GetComponent<UISprite> ();

						Transform setEdge = (fellowCard.transform).FindChild ("edge");

						UISprite edgeSprite = setEdge.GetComponent<UISprite> ();

						gameMgr.instance.setCharacterGradeFrameImg (fellowTableJson [cardName] ["grade"].AsInt, bgSprite, edgeSprite);

					}
				}

				Transform payListObj = packageDungeonResultPopup.transform.FindChild ("panel/middleBg/pay");


				string path = "/DB/relicInfo/relicArray";
				// Substring(4) drops the leading /DB/, so the table is queried with
				// relicInfo/relicArray. Relic ids index this array directly.
				JSONNode _itemJson = CDTables.instance.GetData( path.Substring(4) );

				JSONArray _itemArray = _itemJson.AsArray;

				// makeRelic holds the first id taken and makeRelicSub the first different id. The
				// two counts track how often each of them appears.
				int makeRelic = 0;
				int makeRelicSub = -1;
				int makeRelicNum = 0;
				int makeRelicSubNum = 0;

				int currentRelic = -1;

				// Trace for [5, 5, 7, 7, 5]: index 0 sets makeRelic to 5 with count 1, and the
				// second 5 makes the count 2. The first 7 becomes makeRelicSub because its count
				// is still 0, and is counted as 1; the next 7 makes 2 and the last 5 makes 3. A
				// third distinct id, such as the 9 in [5, 7, 9], matches neither and is not
				// counted.
				for (int i = 0; i < dungeonManager.instance.takeRelicList.Count; i++) 
				{
					if(i == 0)
					{
						makeRelic = currentRelic = dungeonManager.instance.takeRelicList[i];
						makeRelicNum +=1;
					}
					else
					{
						currentRelic = dungeonManager.instance.takeRelicList[i];
						if(currentRelic == makeRelic)
						{					
							makeRelic = currentRelic;
							makeRelicNum +=1;
						}
						else if(makeRelicSubNum == 0)
						{
							makeRelicSub = currentRelic;
						}

						// This runs after the branch above, so an id just chosen as makeRelicSub
						// is counted on the same pass. makeRelicSub never equals makeRelic, so no
						// id is counted twice.
						if(currentRelic == makeRelicSub)
						{					
							makeRelicSub = currentRelic;
							makeRelicSubNum +=1;
						}
					}					
				}				

				// Slot 0 is hidden first and shown again only when a main relic was counted.
				Transform basePayObj = payListObj.FindChild("0");
				basePayObj.gameObject.SetActive(false);


				if(makeRelicNum > 0)
				{
					//order.icon
					string iconNameStr = _itemArray[makeRelic]["icon"].Value;
					//order.name
					string orderNameStr = CDTables.rootJson["language"]["arrayTranslation"][_itemArray[makeRelic]["name"].Value][globalGameData.getLanguage()].Value;
					string printOrderNameStr = string.Empty;

					path = "/DB/tables/user/relic";
					JSONNode _relicLevelJson = CDTables.instance.GetData(path.Substring(4));

					JSONClass _relicLevelDataJson = _relicLevelJson as JSONClass;


					// If the player's stored maxLevel for this relic equals the table's maxLevel,
					// only the name is shown. Otherwise the relicMaxLevelComment format string is
					// filled with the count and appended after a space.
					if(_relicLevelDataJson[makeRelic.ToString()]["maxLevel"].AsInt == _itemArray[makeRelic]["maxLevel"].AsInt)
					{
						printOrderNameStr = orderNameStr;
					}
					else
					{
						string overLv = string.Format (stringMgr.instance.getJsonToStringData ("relicMaxLevelComment")
							,makeRelicNum
						);
						printOrderNameStr = string.Format ("{0} {1}"
							, orderNameStr
							, overLv
						);
					}
					basePayObj.gameObject.SetActive(true);
					UISprite order = basePayObj.FindChild("icon").GetComponent<UISprite>();			
					order.spriteName = iconNameStr;
					
					UILabel orderNum = basePayObj.FindChild("label").GetComponent<UILabel>();
					orderNum.text = printOrderNameStr;
				}


				// Slot 1 repeats the same steps for the second relic id and its count.
				basePayObj = payListObj.FindChild("1");
				basePayObj.gameObject.SetActive(false);
				if(makeRelicSubNum > 0)
				{
					//order.icon
					string iconNameStr = _itemArray[makeRelicSub]["icon"].Value;
					//order.name
					string orderNameStr = CDTables.rootJson["language"]["arrayTranslation"][_itemArray[makeRelicSub]["name"].Value][globalGameData.getLanguage()].Value;
					string printOrderNameStr = string.Empty;

					path = "/DB/tables/user/relic";
					JSONNode _relicLevelJson = CDTables.instance.GetData(path.Substring(4));
					
					JSONClass _relicLevelDataJson = _relicLevelJson as JSONClass;
					

					if(_relicLevelDataJson[makeRelicSub.ToString()]["maxLevel"].AsInt == _itemArray[makeRelicSub]["maxLevel"].AsInt)
					{
						printOrderNameStr = orderNameStr;
					}
					else
					{
						string overLv = string.Format (stringMgr.instance.getJsonToStringData ("relicMaxLevelComment")
						                               ,makeRelicSubNum
						);
						printOrderNameStr = string.Format ("{0} {1}"
						                                   , orderNameStr
						                                   , overLv
						                                   );						
					}
					basePayObj.gameObject.SetActive(true);
					UISprite order = basePayObj.FindChild("icon").GetComponent<UISprite>();			
					order.spriteName = iconNameStr;
					
					UILabel orderNum = basePayObj.FindChild("label").GetComponent<UILabel>();
					orderNum.text = printOrderNameStr;
				}			

				basePayObj = payListObj.FindChild("helpText");
				basePayObj.gameObject.SetActive(false);
				// The help text is shown only when at least one relic was counted.
				if(makeRelicNum <= 0 && makeRelicSubNum <= 0)
				{
				}
				else
				{
					basePayObj.gameObject.SetActive(true);
				}


				Transform payList = packageDungeonResultPopup.transform.FindChild ("panel/bottomBg/pay");
				if (payList) 
				{
					Transform basePay = null;
					int payType = 0;

					int takeNum = 0;
					int  getCount = 0;
					
					// The five totals are checked in a fixed order, each with the type code that
					// getPayIcon maps to an icon. Zero totals are skipped, and nonzero ones fill
					// slots 0, 1 and onward in turn. For example, if only takeJungsu is 3 and
					// takeMileage is 10, slot 0 gets the type 5 icon with "X 3" and slot 1 gets
					// the type 3 icon with "X 10". Slots past getCount are not touched here.
					for(int i=0; i<5; i++)
					{	
						switch(i)
						{
						case 0:
							takeNum =  dungeonManager.instance.takeCash;
							payType = 1;
							break;
						case 1:
							takeNum =  dungeonManager.instance.takeJungsu;
							payType = 5;
							break;
						case 2:
							takeNum = dungeonManager.instance.takeMapae;
							payType = 2;
							break;
						case 3:
							takeNum = dungeonManager.instance.takeSoulStone;
							payType = 4;
							break;
						case 4:
							takeNum = dungeonManager.instance.takeMileage;
							payType = 3;
							break;
						default:
							break;
						}
						
						if(takeNum == 0)
						{
							continue;
						}
						basePay = payList.FindChild(getCount+"");
						basePay.gameObject.SetActive(true);
						getCount++;


						UISprite payIcon = basePay.FindChild("icon").GetComponent<UISprite>();
						payIcon.spriteName = gameMgr.instance.getPayIcon(payType);
						
						UILabel payText = basePay.FindChild("label").GetComponent<UILabel>();
						payText.text = "X "+takeNum;
					}
				}
			}
			Finish ();
		}
	}
}
