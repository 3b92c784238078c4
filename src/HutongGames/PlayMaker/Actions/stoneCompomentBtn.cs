/*
 * Parses objName as an int and passes it to gameMgr.stoneCompomentBtn; a non-numeric name passes
 * 0, because TryParse sets 0 on failure.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]	//액션을 어느 카테고리로 분류할 것인가
	public class stoneCompomentBtn : FsmStateAction
	{
		public FsmString objName;
		
		public override void OnEnter()
		{
			int addNumber;
			bool tryparse = int.TryParse (objName.Value, out addNumber);
			
			gameMgr.instance.stoneCompomentBtn (addNumber);
			this.Finish ();
		}
	}
}
