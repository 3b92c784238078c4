/*
 * Switches every relic entry in the fellow book's relic scroll view between its drop text and its
 * spec1 text, based on drop.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]	//액션을 어느 카테고리로 분류할 것인가
	public class relicDropView : FsmStateAction
	{
		public FsmBool drop;

		public override void OnEnter()
		{
			JSONNode relicTableJsonList = JsonPlaymaker.GetJsonFromKey ("/DB/relicInfo/relicArray", this.Fsm);
			JSONArray relicTableJsonArrayList = relicTableJsonList.AsArray;
			string parentName = string.Empty;
			parentName = string.Format ("fellowBookPopup/relicScrollView");
			GameObject relicPopupParent = GameObject.Find (parentName);
			
			//세팅
			for (int i = 0; i < relicTableJsonList.Count; i++) 
			{
				// Entries are children named "0" to count-1 in relicArray order, so every index in
				// relicArray needs a child with that name.
				Transform relicTrs = relicPopupParent.transform.FindChild(i.ToString());
				
				relicInit(relicTableJsonArrayList, relicTrs, drop.Value);
			}
			this.Finish ();
		}

		private void relicInit(JSONArray jsonRelicTable, Transform tr, bool dropView)
		{
			Transform dropMsgText = tr.transform.FindChild ("dropText");
			Transform specText = tr.transform.FindChild ("spec1");
			
			// Exactly one of the two labels is shown: dropText when dropView is true, spec1
			// otherwise.
			dropMsgText.gameObject.SetActive (dropView);
			specText.gameObject.SetActive (!dropView);
		}
	}
}
