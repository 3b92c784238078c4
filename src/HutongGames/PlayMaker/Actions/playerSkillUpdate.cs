/*
 * Reinitializes the skill button for the named state when a name is given, refreshes the user stat
 * points and finishes.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class playerSkillUpdate : FsmStateAction
    {
        [RequiredField]
        public FsmString stateName;

        public playerSkillUpdate()
        { }

        public override void Reset()
        {
            stateName = string.Empty;
        }

        public override void OnEnter()
        {
            // An empty name, which Reset sets, skips the skill button step but still updates stat
            // points.
            if (stateName.Value.Length > 0)
                gameMgr.instance.skillBtnInit(stateName.Value);

            gameMgr.instance.userStatPointUpdate();

            Finish();
        }
    }
}
