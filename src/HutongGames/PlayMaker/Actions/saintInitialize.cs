/*
 * Sets up one bar per cartoon dungeon on the saint screen. OnEnter reads the dungeon, saint,
 * fellow and equipped-saint tables through JsonPlaymaker and walks the keys of the playData
 * cartoonNormalDungeon object. For each key it finds the bar named after that key under
 * gameObjectRootPath. saintBarInit then draws the bar's frame, portrait, level and name, its open
 * or closed state, and its button. Reset gives defaults only for the two dungeon table paths, so
 * gameObjectRootPath has to be set in the FSM.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class saintInitialize : FsmStateAction
	{
		[RequiredField]
		public FsmString jsCartoonNormalDungeon;
		[RequiredField]
		public FsmString jsCartoonSaintDungeon;
		[RequiredField]
		public FsmString gameObjectRootPath;
		public saintInitialize()
		{
		}//function
		public override void Reset()
		{
			jsCartoonNormalDungeon = "/DB/tables/user/cartoonNormalDungeon";
			jsCartoonSaintDungeon = "/DB/tables/user/cartoonSaintDungeon";
		}
		public override void OnEnter()
		{
			JSONNode jsonNormalDungeon = JsonPlaymaker.GetJsonFromKey(jsCartoonNormalDungeon.Value, Fsm);
			JSONNode jsonSaintDungeon = JsonPlaymaker.GetJsonFromKey(jsCartoonSaintDungeon.Value, Fsm);
			JSONNode jsonFellowPlayData = JsonPlaymaker.GetJsonFromKey("/DB/baseStateFellowList/arrayFellow", Fsm);
			JSONNode jsonSaintEquip = JsonPlaymaker.GetJsonFromKey("/DB/tables/user/player/saintEquip", Fsm);
			
			JSONNode jsonCartoonNormalDungeon = JsonPlaymaker.GetJsonFromKey("/DB/playData/cartoonNormalDungeon", Fsm);
			JSONClass cartoonClass = jsonCartoonNormalDungeon as JSONClass;

			string equipKey = jsonSaintEquip.Value;
			string keyWord = string.Empty;
			bool isEquip = false;
			GameObject barObj = null;
			string fellowPrefabName = string.Empty;
			
			for(int i = 0 ; i < cartoonClass.Count ; i++)
			{
				keyWord = cartoonClass.GetKey(i);
				// The first entry of the dungeon's bossList is the saint's prefab name. It is used
				// both as the portrait sprite and as the key into the fellow table.
				fellowPrefabName = jsonCartoonNormalDungeon[keyWord]["bossList"][0].Value;
				// Only the dungeon whose key matches the stored saintEquip value is marked as
				// equipped.
				isEquip = keyWord.Equals(equipKey);
				barObj = GameObject.Find(gameObjectRootPath.Value + "/" + keyWord);
				saintBarInit(fellowPrefabName, jsonNormalDungeon[keyWord], jsonSaintDungeon[keyWord], jsonFellowPlayData, barObj, isEquip);
			}
			Finish();
		}//func
		//////////////////////////////////////////////////
		//saintBarInit()
		//////////////////////////////////////////////////
		private void saintBarInit(string prefab, JSONNode jsonDungeon, JSONNode jsonCartoonSaintDungeon, JSONNode fellowTable, GameObject obj, bool equip)
		{
			//오픈 닫힘
			bool open = false;
			int lv = 0;
			// Both per-dungeon nodes must exist for the bar to read its values; otherwise it is
			// drawn closed at level 0.
			if(jsonDungeon != null && jsonCartoonSaintDungeon != null)
			{
				open = jsonDungeon["thisPackageBuy"].AsBool;
				lv = jsonCartoonSaintDungeon["lv"].AsInt;
			}
				
			//캐릭터 프레임
			Transform bgTr = obj.transform.FindChild("saintIcon/bg"); 
			UISprite bgSprite = bgTr.GetComponent<UISprite>(); 
			Transform edgeTr = obj.transform.FindChild("saintIcon/edge");
			UISprite edgeSprite = edgeTr.GetComponent<UISprite>();
			int grade = fellowTable[prefab]["grade"].AsInt;
			gameMgr.instance.setCharacterGradeFrameImg(grade, bgSprite, edgeSprite);
			
			//캐릭터 이미지 
			Transform profilTr = obj.transform.FindChild("saintIcon");  
			UISprite profileSprite = profilTr.GetComponent<UISprite>();
			profileSprite.spriteName = prefab;
			//캐릭터 이름
			string keyWord = fellowTable[prefab]["charName"].Value;
			keyWord = CDTables.rootJson["language"]["arrayTranslation"][keyWord][globalGameData.getLanguage()].Value;
			string fellowName = string.Empty;  //LV.이름
			
			// The stored level is zero-based, so lv 2 is shown as "Lv3." followed by the
			// translated character name.
			fellowName = string.Format("Lv{0}.{1}", lv + 1, keyWord);
			Transform nameTr = obj.transform.FindChild("name");
			gameObjectSetMgr.instance.setGameObjectLabel(nameTr, fellowName);
			
			//오픈바
			Transform openBarTr = obj.transform.FindChild("openBar");
			Transform closeBarTr =obj.transform.FindChild("closeBar");
			// Exactly one of openBar and closeBar is visible, chosen by thisPackageBuy.
			openBarTr.gameObject.SetActive(open);
			closeBarTr.gameObject.SetActive(!open);
			Transform labelTr = obj.transform.FindChild("openBar/upgradeBtn/text");
			gameObjectSetMgr.instance.setGameObjectLabel(labelTr, stringMgr.instance.getJsonToStringData("fellowUpgradeBtn"));
			
			//버튼이미지 바꾸기
			Transform btnTr = obj.transform.FindChild("btn");
			UIButton uiBtn = btnTr.GetComponent<UIButton>();
			Transform btnLabelTr = obj.transform.FindChild("btn/text");
			string btnLabelStr = string.Empty;
			
			// The equipped dungeon gets the normal/select sprite pair and the "clear" label key.
			// Every other dungeon gets the disable/select pair and "combatBtn".
			if(equip)//착용중
			{			
				uiBtn.normalSprite = "15_bt_normal_01";
				uiBtn.pressedSprite = "15_bt_select_02";
				btnLabelStr = "clear";
			}
			else
			{			
				uiBtn.normalSprite = "15_bt_disable_03";
				uiBtn.pressedSprite = "15_bt_select_05";
				btnLabelStr = "combatBtn";
			}

			gameObjectSetMgr.instance.setGameObjectLabel(btnLabelTr, stringMgr.instance.getJsonToStringData(btnLabelStr));		
			
		}//func
	}//class
}//namespace
