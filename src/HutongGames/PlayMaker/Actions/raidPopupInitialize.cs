/*
 * Fills the raid selection popup by setting its title, then walking each dungeon key in the normal
 * dungeon play data. For each key it finds the panel child with that name and sets its locked
 * overlay, title and boss name. Keys with no matching child are skipped.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class raidPopupInitialize:FsmStateAction
	{

		public raidPopupInitialize ()
		{

		}

		public override void OnEnter ()
		{
			string popupObj = string.Empty;
			popupObj = string.Format("raidPopup");

			GameObject go = GameObject.Find( popupObj );

			/// tables
			JSONNode userDungeonInfo = JsonPlaymaker.GetJsonFromKey( "/DB/tables/user/cartoonNormalDungeon",Fsm );
			/// playdata
			JSONNode normalStaticInfo = JsonPlaymaker.GetJsonFromKey( "/DB/playData/cartoonNormalDungeon",Fsm );
			JSONNode saintStaticInfo = JsonPlaymaker.GetJsonFromKey( "/DB/playData/cartoonSaintDungeon",Fsm );
			JSONNode baseStateFellowList = JsonPlaymaker.GetJsonFromKey( "/DB/baseStateFellowList/arrayFellow", Fsm );

			Transform saintPopupObj = null;
			JSONClass staticInfoClass = normalStaticInfo as JSONClass;
			Transform bgBtnObj = null;
			JSONArray bossListArray = null;
			string titleStr = string.Empty;
			bool isDungeonEnter = false;

////			Popup
			string initTitleName = stringMgr.instance.getJsonToStringData("raidPopupTitle");
			Transform popupLabel = go.transform.FindChild("backGround/titleLabel"); 
			gameObjectSetMgr.instance.setGameObjectLabel(popupLabel,initTitleName); 

		

			Transform panel = go.transform.FindChild("panel");
// 버튼 라벨들
			string dungeonKey = string.Empty;
			// Keys come from the normal dungeon play data, and the saint play data is read with
			// the same key, so both must contain it.
			for(int i = 0; i < staticInfoClass.Count; i++) {
				// Reset per key so an entry with no user record counts as not bought.
				isDungeonEnter = false;
				dungeonKey = staticInfoClass.GetKey(i);
				saintPopupObj = panel.FindChild( dungeonKey );
				if( saintPopupObj != null ) {


					// 던전 구입 했는지
					if(userDungeonInfo[dungeonKey] != null) {
						isDungeonEnter = userDungeonInfo[dungeonKey]["thisPackageBuy"].AsBool;
					}

					bgBtnObj = saintPopupObj.transform.FindChild("disableIcon");
					// The disableIcon overlay stays visible until the user has bought this
					// dungeon's package.
					bgBtnObj.gameObject.SetActive(!isDungeonEnter);

					// 타이틀
					titleStr = saintStaticInfo[dungeonKey]["title"].Value;
					// The title field holds a string key, resolved to display text here.
					titleStr = stringMgr.instance.getJsonToStringData(titleStr);
					popupLabel = saintPopupObj.transform.FindChild("title"); 
					gameObjectSetMgr.instance.setGameObjectLabel(popupLabel,titleStr); 

					// 캐릭터 이름
					bossListArray = normalStaticInfo[dungeonKey]["bossList"].AsArray;
					// The row names the first boss in bossList, translated through the language
					// table for the current language.
					string charName = bossListArray[0].Value;
					initTitleName = baseStateFellowList[charName]["charName"].Value;
					initTitleName = CDTables.rootJson["language"]["arrayTranslation"][initTitleName][globalGameData.getLanguage()].Value;
					popupLabel = saintPopupObj.transform.FindChild("name"); 
					gameObjectSetMgr.instance.setGameObjectLabel(popupLabel,initTitleName); 

				}
			}



			Finish();
		}
	}
}
