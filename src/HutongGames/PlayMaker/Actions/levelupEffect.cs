/*
 * Plays the level-up effect on the player character when one exists; with no player it only
 * finishes.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
	public class levelupEffect : FsmStateAction
	{
        public levelupEffect()
        {
        }

        public override void OnEnter()
        {
            if (gameMgr.instance.playerCharacterObj)
            {
                playerCtrl player = gameMgr.instance.playerCharacterObj;
                if (player)
                {
                    player.levelUpEffect();
                }
            }

            Finish();
        }
	}
}
