/*
 * Advances to the next stage through gameMgr only outside a dungeon, then finishes.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
	public class nextStageStart : FsmStateAction
	{
		public nextStageStart()
		{
		
		}

		public override void OnEnter()
		{
            nextStage();

            Finish();
        }

        private void nextStage()
        {
            if (gameMgr.instance.isDungeon == false)
                gameMgr.instance.nextStageClear();
        }
	}
}
