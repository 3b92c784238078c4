/*
 * PlayMaker action that fills the five stat panels (str, con, agi, int, cha) when its state is
 * entered. OnEnter reads the player's stat levels from /DB/tables/user/stateInfo and the per-level
 * stat tables from jsStateList. It locates each panel under gameObjectRootPath by stat key and
 * passes level, table and panel to stateInit. stateInit writes the icon, translated name,
 * description, level text, progress bar, bonus text and upgrade price into the panel. The bonus is
 * formatted as a percentage for some stats and as a numUnitAlphabet string for the others.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class stateInitialize : FsmStateAction {
		[RequiredField]
		public FsmString jsStateList;
		public FsmString gameObjectRootPath;

		public override void Reset()
		{   
			// Default table path for the stat rows; only this field is given a default.
			jsStateList = "/DB/stateInfo";
		}
		
		public override void OnEnter()
		{
			JSONNode jsonUserStateList = JsonPlaymaker.GetJsonFromKey("/DB/tables/user/stateInfo", Fsm);
			JSONNode jsonStateList = JsonPlaymaker.GetJsonFromKey (jsStateList.Value, Fsm);
			
			string strStateName = "stateStr";
			string strStateName2 = "stateCon";
			string strStateName3 = "stateAgi";
			string strStateName4 = "stateInt";
			string strStateName5 = "stateCha";
			string gameObjectPath = string.Empty;
			GameObject objState;
			
			int userLv = 0;
			
			//str
			userLv = jsonUserStateList [strStateName].AsInt;
			JSONNode jsonStrInfo = jsonStateList [strStateName];
			// Each panel is found at root/key, e.g. "<root>/stateStr", and the same key selects
			// the user level and the stat table.
			gameObjectPath = string.Format ("{0}/{1}", gameObjectRootPath.Value, strStateName);
			objState = GameObject.Find (gameObjectPath);
			stateInit (userLv, jsonStrInfo, objState, strStateName, "statComment1");
			
			//con
			userLv = jsonUserStateList [strStateName2].AsInt;
			JSONNode jsonConInfo = jsonStateList [strStateName2];
			gameObjectPath = string.Format ("{0}/{1}", gameObjectRootPath.Value, strStateName2);
			objState = GameObject.Find (gameObjectPath);
			stateInit (userLv, jsonConInfo, objState, strStateName2, "statComment2");
			
			//agi
			userLv = jsonUserStateList [strStateName3].AsInt;
			JSONNode jsonAgiInfo = jsonStateList [strStateName3];
			gameObjectPath = string.Format ("{0}/{1}", gameObjectRootPath.Value, strStateName3);
			objState = GameObject.Find (gameObjectPath);
			stateInit (userLv, jsonAgiInfo, objState, strStateName3, "statComment3");
			
			//int
			userLv = jsonUserStateList [strStateName4].AsInt;
			JSONNode jsonIntInfo = jsonStateList [strStateName4];
			gameObjectPath = string.Format ("{0}/{1}", gameObjectRootPath.Value, strStateName4);
			objState = GameObject.Find (gameObjectPath);
			stateInit (userLv, jsonIntInfo, objState, strStateName4, "statComment4");
			
			//cha
			userLv = jsonUserStateList [strStateName5].AsInt;
			JSONNode jsonChaInfo = jsonStateList [strStateName5];
			gameObjectPath = string.Format ("{0}/{1}", gameObjectRootPath.Value, strStateName5);
			objState = GameObject.Find (gameObjectPath);
			stateInit (userLv, jsonChaInfo, objState, strStateName5, "statComment5");
			
			Finish();
		}
			
		
		/// <summary>
		/// Does nothing when the panel is missing; nodeData is read as an array holding one row per
		/// level.
		/// </summary>
		void stateInit (int userStateLv, JSONNode nodeData, GameObject obj,  string stateName, string strComment) {
			if (obj == null) {
				return;
			}
			
			JSONArray jsonLv = nodeData.AsArray;
			JSONNode jsonNodeInfo;
			
			// Row for display is row 0 at level 0 and row n-1 at level n, e.g. level 4 reads row 3
			// for maxLevel, icon, name and bonus.
			if (userStateLv == 0) {
				jsonNodeInfo = jsonLv [0];
			} else {
				jsonNodeInfo = jsonLv [userStateLv - 1];
			}

			int maxLevel = jsonNodeInfo ["maxLevel"].AsInt;
			
			Transform t_icon = obj.transform.FindChild ("stateIcon");
			UISprite s_icon = t_icon.GetComponent<UISprite>();
			s_icon.spriteName = jsonNodeInfo ["icon"].Value;
			
			Transform t_name = obj.transform.FindChild ("name");
			UILabel l_name = t_name.GetComponent<UILabel>();
			// The row's name is a key into the language table, which is then indexed by the
			// current language code.
			l_name.text = CDTables.rootJson["language"]["arrayTranslation"][jsonNodeInfo ["name"].Value][globalGameData.getLanguage()].Value;
			
			Transform t_lv = obj.transform.FindChild ("lv");
			UILabel l_lv = t_lv.GetComponent<UILabel>();
			
			Transform t_upgrade = obj.transform.FindChild ("upgrade");
			UILabel l_upgrade = t_upgrade.GetComponent<UILabel>();
			
			Transform t_comment = obj.transform.FindChild ("comment");
			UILabel l_comment = t_comment.GetComponent<UILabel>();
			l_comment.text = stringMgr.instance.getJsonToStringData(strComment);
			
			Transform t_btn = obj.transform.FindChild ("btn");
			UIButton b_btn = t_btn.GetComponent<UIButton>();
			// Resets the button to its default look (enabled, point label shown, max, cash and
			// cash icon hidden) so the later branches only switch on what differs.
			b_btn.isEnabled = true;
			
			Transform t_point = obj.transform.FindChild ("btn/pointLabel");
			UILabel l_point = t_point.GetComponent<UILabel>();
			l_point.gameObject.SetActive (true);
			
			Transform t_max = obj.transform.FindChild ("btn/maxLabel");
			t_max.gameObject.SetActive (false);
			
			Transform t_cash = obj.transform.FindChild ("btn/cash");
			UILabel l_cash = t_cash.GetComponent<UILabel>();
			t_cash.gameObject.SetActive (false);
			
			Transform t_cashIcon = obj.transform.FindChild ("btn/cashIcon");
			t_cashIcon.gameObject.SetActive (false);
			
			Transform t_barBg = obj.transform.FindChild ("barBg");
			UISlider s_barBg = t_barBg.GetComponent<UISlider> ();
			// Bar fill is level over max, e.g. level 2 of 20 gives 0.1.
			s_barBg.value = (float)userStateLv / (float)maxLevel;
			
			l_lv.text = string.Format ("Lv {0}/{1}", userStateLv, maxLevel);

			int cash = 0;
			numUnitAlphabet val = new numUnitAlphabet ();
			// Agi, Int and Cha show their row value as a percentage, e.g. 1.5 becomes (+1.5%); Str
			// and Con parse the value string with numUnitAlphabet and show its getAlphabetStr
			// form.
			if (stateName.Equals ("stateAgi") || stateName.Equals ("stateInt") || stateName.Equals ("stateCha")) {
				l_upgrade.text = string.Format ("(+{0}%)", jsonNodeInfo ["value"].AsFloat);
			} else {
				val.setStringToNum (jsonNodeInfo ["value"].Value);
				l_upgrade.text = string.Format ("(+{0})", val.getAlphabetStr ());
			}
			//useLv is maxLv
			if (maxLevel == userStateLv) {
				b_btn.isEnabled = false;
					
				t_max.gameObject.SetActive (true);
				t_point.gameObject.SetActive (false);
			} else if(userStateLv == 0) {
				// Level 0 shows (+0) in place of the row-0 bonus, while row 0 still supplies the
				// first upgrade's price.
				l_upgrade.text = string.Format ("(+{0})", 0);
				l_cash.text = jsonNodeInfo["cash"].Value;
				l_point.text = string.Format ("+{0}", jsonNodeInfo ["point"].AsFloat);
				cash = jsonNodeInfo["cash"].AsInt;
				
			}else {
				// Any other level prices the next upgrade from row userStateLv, the next level's
				// row; e.g. at level 4 the bonus came from row 3 and the price comes from row 4.
				jsonNodeInfo = jsonLv [userStateLv];
				cash = jsonNodeInfo["cash"].AsInt;
				l_cash.text = jsonNodeInfo["cash"].Value;
				l_point.text = string.Format ("+{0}", jsonNodeInfo ["point"].AsInt);				
			}
			
			//문제의 소지로 인해 조건추가
			if (cash> 0) {
				l_cash.text = cash.ToString();
				t_cash.gameObject.SetActive (true);
				t_cashIcon.gameObject.SetActive (true);
				t_point.gameObject.SetActive (false);
			}
		}
	}
}
