/*
 * Lays out the relic book scroll view. Relic table indices are sorted into epic, rare and normal
 * lists by their rare value (2, 1, 0), and the rare and normal section titles are moved below the
 * section above them. Each relic's child object is then placed in a two-column grid and filled
 * with its icon, max-level name, max-level effect and drop text. The three lists and counters are
 * fields shared between OnEnter and relicInit, and each relicInit call takes the next index from
 * the highest rarity list that still has one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class relicBookInitalize : FsmStateAction
	{
		/// <summary>
		/// Path to the user's owned relics, an object whose keys are compared against relic table
		/// indices.
		/// </summary>
		[RequiredField]
		public FsmString jsUserRelicInfo;
		public FsmString jsRelicTable;

		private List<string> rare2_ArrayList = new List<string>();
		private List<string> rare1_ArrayList = new List<string>();
		private List<string> rare0_ArrayList = new List<string>();

		/// <summary>
		/// Start at -1 so the first relicInit of each rarity increments to 0, the first grid cell.
		/// </summary>
		int rare0_ListCount = -1;
		int rare1_ListCount = -1;
		int rare2_ListCount = -1;
		int yPoision = 0;
		float epicYPoision = 0f;
		float rareYPoision = 0f;
		float normalYPoision = 0f;
		/// <summary>
		/// Default JSON paths for the two inputs.
		/// </summary>
		public override void Reset()
		{
			jsUserRelicInfo = "/DB/tables/user/relic";
			jsRelicTable = "/DB/relicInfo/relicArray";
		}
		public override void OnEnter ()
		{
			// Counters restart at -1 on each entry so grid positions start over.
			rare0_ListCount = -1;
			rare1_ListCount = -1;
			rare2_ListCount = -1;
			JSONNode userRelicInfo = JsonPlaymaker.GetJsonFromKey( jsUserRelicInfo.Value,Fsm );
			JSONNode relicTableJson = JsonPlaymaker.GetJsonFromKey( jsRelicTable.Value,Fsm );
			JSONArray relicTableJsonArray = relicTableJson.AsArray;
			string dispStr = string.Empty;

			dispStr = string.Format("fellowBookPopup/relicScrollView");
			GameObject go = GameObject.Find( dispStr );

			string titleStr = stringMgr.instance.getJsonToStringData("epicRelic");
			Transform epicTitleTr = go.transform.FindChild("epic");
			gameObjectSetMgr.instance.setGameObjectLabel(epicTitleTr,titleStr); 

			titleStr = stringMgr.instance.getJsonToStringData("rareRelic");
			Transform rareTitleTr = go.transform.FindChild("rare");
			gameObjectSetMgr.instance.setGameObjectLabel(rareTitleTr,titleStr); 

			titleStr = stringMgr.instance.getJsonToStringData("normalRelic");
			Transform normalTitleTr = go.transform.FindChild("normal");
			gameObjectSetMgr.instance.setGameObjectLabel(normalTitleTr,titleStr); 

	
			/////////// 초기화

			int relicRare = 0;
			for(int i = 0; i < relicTableJson.Count; i++) {
				relicRare = relicTableJson[i]["rare"].AsInt;
				// Indices are stored as strings because they also name the scroll view children
				// and the keys of the user relic object; rare values other than 0, 1 and 2 are not
				// added to any list.
				if(relicRare == 0 ) {
					rare0_ArrayList.Add(i.ToString());
				}
				else if(relicRare == 1 ) {
					rare1_ArrayList.Add(i.ToString());
				}
				else if(relicRare == 2 ) {
					rare2_ArrayList.Add(i.ToString());
				}
			}
			epicYPoision = epicTitleTr.transform.localPosition.y;
			// Each section takes 120 per row of two, plus an 80 gap: 3 epic relics make (3+1)/2 =
			// 2 rows, so the rare title sits 320 below the epic title.
			rareTitleTr.transform.localPosition = new Vector3(-82f,epicYPoision+ ( (rare2_ArrayList.Count+1) / 2 ) * -120 - 80,0f);
			rareYPoision = rareTitleTr.transform.localPosition.y;
			normalTitleTr.transform.localPosition = new Vector3(-82f,rareYPoision+ ( (rare1_ArrayList.Count+1) / 2 ) * -120 - 80,0f);
			normalYPoision = normalTitleTr.transform.localPosition.y;


			// One relicInit call per table entry, each placing the next queued relic.
			for(int i = 0; i < relicTableJson.Count; i++) {
				relicInit(userRelicInfo,relicTableJsonArray,go);
			}

			Finish();
		}

		void relicInit(JSONNode userRelic, JSONArray jsonRelicTable,GameObject obj) {
			string relicKey = string.Empty;
			
			int xPoision = 0;
			int relicIndex = 0;
			bool rare2 = false;
			bool rare1 = false;
			bool rare0 = false;
			// Epic relics are drained first, then rare, then normal, so each counter pairs with
			// its own section title offset.
			if(rare2_ArrayList.Count > 0) {
				relicKey = rare2_ArrayList[0];
				relicIndex = int.Parse(relicKey);
				rare2_ArrayList.Remove(relicKey);
				rare2_ListCount++;
				xPoision = rare2_ListCount % 2;
				rare2 = true;
			}
			else
			if(rare1_ArrayList.Count > 0) {
				relicKey = rare1_ArrayList[0];
				relicIndex = int.Parse(relicKey);
				rare1_ArrayList.Remove(relicKey);
				rare1_ListCount++;
				xPoision = rare1_ListCount % 2;
				rare1 = true;
			}
			else
			if(rare0_ArrayList.Count > 0) {
				relicKey = rare0_ArrayList[0];
				relicIndex = int.Parse(relicKey);
				rare0_ArrayList.Remove(relicKey);
				rare0_ListCount++;
				xPoision = rare0_ListCount % 2;
				rare0 = true;
			}

			// The child object is named by the relic's table index.
			Transform parentObj = obj.transform.FindChild(relicKey);

			 

			if(rare2) {
				int yCount = rare2_ListCount / 2;
				// Column is count % 2 (x 0 or 450) and row is count / 2, starting 95 below the
				// section title: the third epic relic (count 2) goes to x 0, y = epic title y - 95
				// - 120.
				yPoision = (yCount * -120 ) + ((int)epicYPoision-95);
				parentObj.localPosition = new Vector3(xPoision * 450,yPoision,0f);
			}
			else if(rare1) {
				int yCount = rare1_ListCount / 2;
				yPoision = (yCount * -120 ) + ((int)rareYPoision-95);
				parentObj.localPosition = new Vector3(xPoision * 450,yPoision,0f);
			}
			else if(rare0) {
				int yCount = rare0_ListCount / 2;
				yPoision = (yCount * -120 ) + ((int)normalYPoision-95);
				parentObj.localPosition = new Vector3(xPoision * 450,yPoision,0f);
			}

		
			JSONNode relicNodeData = jsonRelicTable[relicIndex];

			int relicMaxLv = relicNodeData["maxLevel"].AsInt;


			Transform iconObj = parentObj.transform.FindChild("relicIcon");
			UISprite icon = iconObj.GetComponent<UISprite>();
			icon.spriteName = relicNodeData["icon"].Value;

			Transform titleObj = parentObj.transform.FindChild("name");
			UILabel title = titleObj.GetComponent<UILabel>();
			// The book shows each relic at its maximum level.
			title.text = string.Format("Lv.{0} {1}",relicMaxLv,CDTables.rootJson["language"]["arrayTranslation"][relicNodeData["name"].Value][globalGameData.getLanguage()].Value);

			float startValue = relicNodeData["initValue"].AsFloat;
			float maxValue = relicNodeData["upgradeValue"].AsFloat;
			// Effect at max level is initValue plus upgradeValue per level after the first, e.g. 5
			// + 2 * (10 - 1) = 23.
			float resultValue = startValue + (maxValue * (relicMaxLv - 1));

			Transform label = parentObj.transform.FindChild("spec1");
			UILabel label2 = label.GetComponent<UILabel>();
			label2.text = string.Format(CDTables.rootJson["language"]["arrayTranslation"][relicNodeData["text"].Value][globalGameData.getLanguage()].Value,resultValue);


            Transform label3 = parentObj.transform.FindChild("dropText");
            UILabel label4 = label3.GetComponent<UILabel>();
            label4.text = CDTables.rootJson["language"]["arrayTranslation"][relicNodeData["dropText"].Value][globalGameData.getLanguage()].Value;
            
			Transform hide = parentObj.transform.FindChild("closeBg");
			// The closeBg cover is removed only when the user's relic object has this relic's
			// index as a key; otherwise the cover stays as set in the scene.
			if(userRelic != null && userRelic.Value != "null") {
				JSONClass userRelicClass = userRelic.AsObject;
				string userRelicKey = string.Empty;
				for(int i  = 0; i < userRelicClass.Count; i++) {
					userRelicKey = userRelicClass.GetKey(i);
					if(userRelicKey.Equals(relicKey)) {
						hide.gameObject.SetActive(false);
						break;
					}
				}
			}



		}
	}
}
