/*
 * Fills the result popup in thisObj with the relic that gameMgr.getRelicIndex returns: its icon
 * sprite, its translated name and its translated description. It then plays the useItem sound.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]	//액션을 어느 카테고리로 분류할 것인가
	public class relicResultView : FsmStateAction
	{
		//필요변수
		[RequiredField]
		public FsmString jsRelicList;				//유물리스트테이블
		public FsmString jsUserRelicList;
		public FsmGameObject thisObj;
		
		public override void Reset() 
		{
			jsRelicList = "/DB/relicInfo/relicArray";
			jsUserRelicList = "/DB/tables/user/relic";
		}
		
		public override void OnEnter()
		{
			JSONNode relicListJsonNode = JsonPlaymaker.GetJsonFromKey (jsRelicList.Value, this.Fsm);
			JSONNode relicUserJsonNode = JsonPlaymaker.GetJsonFromKey (jsUserRelicList.Value, this.Fsm);

			JSONArray relicList = relicListJsonNode.AsArray;
			string uniqueIndex = gameMgr.instance.getRelicIndex ();
			int index = 0;
			// A non-numeric index ends the action and leaves the popup and the sound alone.
			bool tryParse = int.TryParse (uniqueIndex, out index);
			if (!tryParse)
			{
				Finish ();
				return;
			}

			Transform iconTrs = thisObj.Value.transform.FindChild ("icon");
			UISprite icon = iconTrs.GetComponent<UISprite> ();
			icon.spriteName = relicList[index]["icon"].Value;

			Transform nameTrs = thisObj.Value.transform.FindChild ("name");
			UILabel name = nameTrs.GetComponent<UILabel> ();
			// relicArray's name field is a key into language/arrayTranslation, which is then
			// looked up by the current language code.
			name.text = CDTables.rootJson["language"]["arrayTranslation"][relicList[index]["name"].Value][globalGameData.getLanguage()].Value;

			Transform textTrs = thisObj.Value.transform.FindChild ("text");
			UILabel text = textTrs.GetComponent<UILabel> ();
			// The translated text is used as a format string, and its placeholder takes the
			// relic's initValue as a float.
			text.text = string.Format(CDTables.rootJson["language"]["arrayTranslation"][relicList[index]["text"].Value][globalGameData.getLanguage()].Value, relicList[index]["initValue"].AsFloat);

			soundMgr.instance.PlaySound ("useItem", globalGameData.soundVolume);
			this.Finish ();
		}
	}
}
