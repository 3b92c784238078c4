/*
 * Passes the selected stat number and the quick level up flag to gameMgr.upgradeSaintStat, which
 * does all the work.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]	//액션을 어느 카테고리로 분류할 것인가
	public class saintUpgradeBtn : FsmStateAction
	{
		public FsmInt selectStat;
		public FsmBool quickLevelUp;

		public override void OnEnter()
		{

			int statNumber = selectStat.Value;
			gameMgr.instance.upgradeSaintStat (statNumber, quickLevelUp.Value);
			Finish ();
		}
	}
}
