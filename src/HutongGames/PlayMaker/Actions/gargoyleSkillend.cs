/*
 * With DHVer set and a player portal present, calls portal skill step 3 and then saves through
 * fileMgr; otherwise it only finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class gargoyleSkillend : FsmStateAction
    {
        public gargoyleSkillend()
        {

        }

        public override void OnEnter()
        {
            //가고일 스킬 스타트
            if (globalGameData.DHVer == true && gameMgr.instance.playerPotalObj)
            {
                gameMgr.instance.playerPotalObj.playerPotalStartSkill(3);

                fileMgr.instance.fileSave();
            }

            Finish();
        }
    }
}
