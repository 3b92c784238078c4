/*
 * When sortChange is set, toggles gameMgr.relicSortState between 0 and 1 and saves it to
 * PlayerPrefs; any non-zero state flips to 0. The relic list is re-sorted either way.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]	//액션을 어느 카테고리로 분류할 것인가
	public class relicUserListSort : FsmStateAction
	{
		public FsmBool sortChange;

		public override void OnEnter()
		{
			if (sortChange.Value)
			{
				if(gameMgr.instance.relicSortState == 0)
				{
					gameMgr.instance.relicSortState = 1;
				}
				else
				{
					gameMgr.instance.relicSortState = 0;
				}

				PlayerPrefs.SetInt(globalGameData.relicSort, gameMgr.instance.relicSortState);
				PlayerPrefs.Save();
			}

			gameMgr.instance.relicSort();

			this.Finish ();
		}
	}
}
