/*
 * Shows the language change popup after running gameMgr's costume panel setup. Nine buttons each
 * pick one language. Picking one other than the current game language opens a notice whose
 * callback applies it through gameMgr.changeLanguage. The chosen language is kept in lType between
 * the click and the callback.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class languageChangePopupInitialize : FsmStateAction  {
		
		/// <summary>
		/// Language pending in the notice; it starts as the current one on entry and is overwritten
		/// by every click, including clicks on the current language.
		/// </summary>
		global::globalGameData.languageType lType;
		
		
	
		
		public override void OnEnter() {
			
			
			lType = global::globalGameData.gameLanguageType;
			
			global::gameMgr.instance.costumePanelInit ();
			
			GameObject languageChangePopup = GameObject.Find("languageChangePopup/panel");
			
			
			
			// btn1 to btn9 map in order to kr, en, jp, cn, tw, es, de, id and fr.
			Transform btn1Tr = languageChangePopup.transform.FindChild ("btn1");
			
			UIButton btn1 = btn1Tr.GetComponent<UIButton> ();				
			btn1.onClick.Add (new EventDelegate (krBtnClick));	
			
			
			Transform btn2Tr = languageChangePopup.transform.FindChild ("btn2");
			
			UIButton btn2 = btn2Tr.GetComponent<UIButton> ();				
			btn2.onClick.Add (new EventDelegate (enBtnClick));	
			
			
			Transform btn3Tr = languageChangePopup.transform.FindChild ("btn3");
			
			UIButton btn3 = btn3Tr.GetComponent<UIButton> ();				
			btn3.onClick.Add (new EventDelegate (jpBtnClick));	
			
			
			Transform btn4Tr = languageChangePopup.transform.FindChild ("btn4");
			
			UIButton btn4 = btn4Tr.GetComponent<UIButton> ();				
			btn4.onClick.Add (new EventDelegate (cnBtnClick));	
			
			
			
			Transform btn5Tr = languageChangePopup.transform.FindChild ("btn5");
			
			UIButton btn5 = btn5Tr.GetComponent<UIButton> ();				
			btn5.onClick.Add (new EventDelegate (twBtnClick));	
			
			Transform btn6Tr = languageChangePopup.transform.FindChild ("btn6");
			
			UIButton btn6 = btn6Tr.GetComponent<UIButton> ();				
			btn6.onClick.Add (new EventDelegate (esBtnClick));	
			
			Transform btn7Tr = languageChangePopup.transform.FindChild ("btn7");
			
			UIButton btn7 = btn7Tr.GetComponent<UIButton> ();				
			btn7.onClick.Add (new EventDelegate (deBtnClick));	
			
			Transform btn8Tr = languageChangePopup.transform.FindChild ("btn8");
			
			UIButton btn8 = btn8Tr.GetComponent<UIButton> ();				
			btn8.onClick.Add (new EventDelegate (idBtnClick));	
			
			Transform btn9Tr = languageChangePopup.transform.FindChild ("btn9");
			
			UIButton btn9 = btn9Tr.GetComponent<UIButton> ();				
			btn9.onClick.Add (new EventDelegate (frBtnClick));
			
			Finish();	
		}	
		/// <summary>
		/// Notice callback; it reads lType when it runs, so it applies the most recent language
		/// clicked.
		/// </summary>
		void reStart(){
			global::gameMgr.instance.changeLanguage (lType);
		}//end of reStart
		





		/// <summary>
		/// Opens the notice with the localized languageChange text and reStart as its callback.
		/// </summary>
		void loadNoticePopupPrefab(){			
			global::gameMgr.instance.loadNoticePopupPrefab (global::stringMgr.instance.getJsonToStringData ("languageChange"),reStart);//end of global::gameMgr.instance.loadNoticePopupPrefab
		}
		/// <summary>
		/// Each language handler sets lType first and returns without a notice when it equals the
		/// current game language.
		/// </summary>
		void krBtnClick(){
			lType = global::globalGameData.languageType.kr;
			// A click on the language already in use stops here, so no notice opens and nothing
			// restarts.
			if (lType == global::globalGameData.gameLanguageType) {
				return;
			}
			
			loadNoticePopupPrefab();	
		}
		void enBtnClick(){
			lType = global::globalGameData.languageType.en;
			if (lType == global::globalGameData.gameLanguageType) {
				return;
			}
			
			loadNoticePopupPrefab();				
		}
		void jpBtnClick(){
			lType = global::globalGameData.languageType.jp;
			if (lType == global::globalGameData.gameLanguageType) {
				return;
			}
			
			loadNoticePopupPrefab();				
		}
		void cnBtnClick(){
			lType = global::globalGameData.languageType.cn;
			if (lType == global::globalGameData.gameLanguageType) {
				return;
			}
			
			loadNoticePopupPrefab();			
		}
		void twBtnClick(){
			lType = global::globalGameData.languageType.tw;
			if (lType == global::globalGameData.gameLanguageType) {
				return;
			}
			
			loadNoticePopupPrefab();			
		}	
		void esBtnClick(){
			lType = global::globalGameData.languageType.es;
			if (lType == global::globalGameData.gameLanguageType) {
				return;
			}
			
			loadNoticePopupPrefab();			
		}
		void deBtnClick(){
			lType = global::globalGameData.languageType.de;
			if (lType == global::globalGameData.gameLanguageType) {
				return;
			}
			
			loadNoticePopupPrefab();			
		}
		void idBtnClick(){
			lType = global::globalGameData.languageType.id;
			if (lType == global::globalGameData.gameLanguageType) {
				return;
			}
			
			loadNoticePopupPrefab();			
		}
		void frBtnClick(){
			lType = global::globalGameData.languageType.fr;
			if (lType == global::globalGameData.gameLanguageType) {
				return;
			}
			
			loadNoticePopupPrefab();			
		}
		
	}
}
