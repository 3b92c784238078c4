/*
 * Fills the fellow book popup. It labels the two section headers and splits the fellow table's
 * keys into special fellows, whose numeric part is 1000 or more, and regular fellows sorted by
 * grade. It then places one icon per table entry in a seven-column grid, with specials first. Each
 * icon gets its sprite, grade frame and text, and translated name. Its "blow" overlay is hidden
 * when the key appears in the user's fellow book array. The two lists and counters are shared
 * between OnEnter and fellowInit, and fellowInit consumes the lists from the front.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class fellowBookInitalize : FsmStateAction  {

		[RequiredField]
		public FsmString jsUserFellowInfo;
		public FsmString jsFellowTable;	

		/// <summary>
		/// Keys of special fellows, kept in table order; fellowInit removes one entry from the
		/// front on every call.
		/// </summary>
		private System.Collections.Generic.List<string> specialFellowArrayList = new List<string> ();	//특수동료 리스트
		private System.Collections.Generic.List<fellowSortInfo> fellowArrayList = new List<fellowSortInfo> ();
		/// <summary>
		/// Pairs a table key with its grade so that regular fellows can be sorted before placement.
		/// </summary>
		private struct fellowSortInfo
		{
			public int grade;
			public string prefabName;
		}
		/// <summary>
		/// Index of the last placed regular icon (listCount) and special icon (specialListCount);
		/// -1 means none yet, so the first placement becomes index 0.
		/// </summary>
		private int listCount = -1;
		private int specialListCount = -1;
		/// <summary>
		/// Y position of the current special row, written while specials are placed and then used
		/// as the base for every regular row.
		/// </summary>
		private int yPoision;

		public override void Reset() {
			jsUserFellowInfo = "/DB/tables/user/fellowInfo";	//동료정보
			jsFellowTable = "/DB/baseStateFellowList/arrayFellow";	//동료목록		
		}

		// Called when the state becomes active
		public override void OnEnter() {
			// Reset so that grid positions restart at column 0, row 0 on each entry.
			listCount = -1;
			specialListCount = -1;
			//유저정보
			DMSimpleJSON.JSONNode fellowNode = JsonPlaymaker.GetJsonFromKey(jsUserFellowInfo.Value, Fsm); 
			//영웅 리스트
			DMSimpleJSON.JSONNode fellowListNode = JsonPlaymaker.GetJsonFromKey(jsFellowTable.Value, Fsm); 	
			//영웅도감
			DMSimpleJSON.JSONNode fellowBookNode = JsonPlaymaker.GetJsonFromKey("/DB/tables/user/fellowBook", Fsm); 	
			//영웅도감 획득한 영웅 리스트
			DMSimpleJSON.JSONArray userFellowNode = fellowNode["fellowList"].AsArray; 
			//영웅도감 획득한 영웅 리스트
			DMSimpleJSON.JSONArray jsonFellowBookArray = fellowBookNode.AsArray;

			string Path = string.Format("fellowBookPopup/scrollView");
			GameObject obj = GameObject.Find(Path);

			//수호, 영웅 옆의 라벨
			string labelName = global::stringMgr.instance.getJsonToStringData("saint");
			Transform saintLabel = obj.transform.FindChild("suho");

			global::gameObjectSetMgr.instance.setGameObjectLabel(saintLabel, labelName);
			labelName = global::stringMgr.instance.getJsonToStringData("fellow");
			Transform fellowLabel = obj.transform.FindChild("fellow");
			global::gameObjectSetMgr.instance.setGameObjectLabel(fellowLabel, labelName);

			//동료 배열 정렬
			string checkString = string.Empty;
			int checkInt = 0;
			string tableKey = string.Empty;
			DMSimpleJSON.JSONClass wJson = null;
			wJson = fellowListNode as DMSimpleJSON.JSONClass;
			for (int i = 0; i < fellowListNode.Count; i++) {
				tableKey = wJson.GetKey (i);
				// Strips letters, '|', '.' and spaces so only the numeric part is left; for
				// example, a key "f1003" becomes "1003" and counts as special. Keys whose
				// remainder does not parse go into neither list.
				checkString = Regex.Replace (tableKey, "[a-z|A-Z|.| ]", string.Empty);
				if (int.TryParse (checkString, out checkInt)) {
					if(checkInt >= 1000){	//특수영웅이면
						specialFellowArrayList.Add(tableKey);
					}else{	//일반영웅이면
						fellowSortInfo fInfo = new fellowSortInfo();
						fInfo.grade = fellowListNode [tableKey] ["grade"].AsInt;
						fInfo.prefabName = tableKey;
						fellowArrayList.Add (fInfo);
					}
				}
			}
			// Orders regular fellows by grade from highest to lowest, because ascending compares b
			// against a. The regular header is then moved below the special rows, and this must
			// happen before fellowInit starts removing specials; for example, 9 specials give 9 /
			// 7 = 1 row, so y = -123 + 46 = -77.
			fellowArrayList.Sort (ascending);

			//위치 조절
			fellowLabel.transform.localPosition = new Vector3 (-82, (specialFellowArrayList.Count / 7) * -123 + 46, 0);

			//동료들 Set
			for(int i=0; i < fellowListNode.Count; i++){
				// Each call takes the next key from the lists, placing all specials before any
				// regular.
				fellowInit(i,userFellowNode, fellowListNode , jsonFellowBookArray,obj);
			}	

			Finish ();			
		}
		/// <summary>
		/// Comparison for List.Sort that puts higher grades first.
		/// </summary>
		private int ascending(fellowSortInfo a, fellowSortInfo b)
		{
			return b.grade.CompareTo(a.grade);
		}	
		private void fellowInit(int index, DMSimpleJSON.JSONArray userFellowNode, DMSimpleJSON.JSONNode jsonFellowTable, DMSimpleJSON.JSONArray jsonFellowBookArray,GameObject obj){
			string checkString = string.Empty;
			bool isSpecial = false;
			int XValue = 0;
			
			// Specials are drained first; XValue is the column from 0 to 6 and wraps after every
			// seventh icon.
			if (specialFellowArrayList.Count > 0) {
				isSpecial = true;
				checkString = specialFellowArrayList [0];
				specialFellowArrayList.Remove (checkString);
				specialListCount++;
				XValue = specialListCount % 7;	//0,0 0,1 0,2 0,3 0,4 
			} else {
				checkString = fellowArrayList [0].prefabName;
				fellowArrayList.Remove (fellowArrayList [0]);
				listCount++;
				XValue = listCount % 7;	//0,0 0,1 0,2 0,3 0,4 
			}


			Transform trans = obj.transform.FindChild(checkString);	
			if (isSpecial) {
				int Yint = (specialListCount / 7);
				// Special rows start at y 167 and step 123 down; for example, the ninth special
				// (index 8) sits at column 1, row 1, giving position (120, 44).
				yPoision = Yint * -123 + 167;
				trans.localPosition = new Vector3 (XValue * 120, yPoision , 0);
			}else{
				// Regular rows start 227 below the last special row and step 143 down; with
				// yPoision 44, index 7 lands at (0, 44 - 227 - 143) = (0, -326).
				int Yint = (listCount / 7);	//Y 증가값 0,0 1,0 / 0,1 1,1 / 0,2 1,2/ 0,3 1,3/
				trans.localPosition = new Vector3 (XValue * 120, yPoision - 227 +(Yint * -143) , 0);
			}

			//영웅 버튼 아이콘
			Transform tempTrans = trans.transform.FindChild("iconBtn");
			UISprite tempUISprite = tempTrans.GetComponent<UISprite>();
			tempUISprite.spriteName = checkString;

			//등급
			//테두리
			Transform bgTrans = tempTrans.transform.FindChild("bg");
			UISprite bgUIsprite = bgTrans.GetComponent<UISprite>();
			Transform edgeTrans = tempTrans.transform.FindChild("edge");
			UISprite edgeUIsprite = edgeTrans.GetComponent<UISprite>();
			// The grade read from the fellow table drives both the frame sprites and the grade
			// text.
			int grade = jsonFellowTable[checkString] ["grade"].AsInt;
			global::gameMgr.instance.setCharacterGradeFrameImg(grade, bgUIsprite, edgeUIsprite);
			//class text
			Transform gradeIconTrans = tempTrans.transform.FindChild("gradeIcon");
			Transform gradeTextTrans = gradeIconTrans.transform.FindChild("text");
			string str = global::gameMgr.instance.setCharacterGradeText(null, grade);
			global::gameObjectSetMgr.instance.setGameObjectLabel(gradeTextTrans, str);

			
			//영웅명
			Transform tempTrans2 = tempTrans.transform.FindChild("nameIcon");
			Transform tempTrans2_2 = tempTrans2.transform.FindChild("text");

			string fellowName = jsonFellowTable[checkString] ["charName"].Value;//영웅 초기이름

			// charName is a translation key; the name shown is its entry for the current language.
			fellowName = global::CDTables.rootJson ["language"]["arrayTranslation"][fellowName][global::globalGameData.getLanguage()].Value;
			global::gameObjectSetMgr.instance.setGameObjectLabel(tempTrans2_2, fellowName);

			//영웅도감 사용여부
			Transform fadeTrans = trans.transform.FindChild("blow");
			// Hides the overlay only when the key is in the user's fellow book array; nothing here
			// switches it back on.
			for (int j=0; j < jsonFellowBookArray.Count; j++) {
				if (jsonFellowBookArray [j].Value.Equals (checkString)) {
					fadeTrans.gameObject.SetActive (false);
					break;
				}
			}
		}	
	}
}
