/*
 * With DHVer set and a player portal present, starts portal skill 1, but only while the user's
 * soulStone count is above 0. In every case it finishes.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
	public class gargoyleSkillStart : FsmStateAction
	{
        public gargoyleSkillStart()
        {

        }

        public override void OnEnter()
        {
            //가고일 스킬
            if (globalGameData.DHVer == true && gameMgr.instance.playerPotalObj)
            {
                int soulStone = CDTables.rootJson["tables"]["user"]["soulStone"].AsInt;
                // Zero or negative soul stones skip the skill start.
                if (soulStone <= 0)
                {
                    Finish();

                    return;
                }

                gameMgr.instance.playerPotalObj.playerPotalStartSkill(1);
            }

            Finish();
        }
	}
}
