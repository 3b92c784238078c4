/*
 * Passes each of the five skill button names to gameMgr.skillBtnInit in a fixed order (fire, ice,
 * poison, stun, summon), then finishes the action.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	public class skillBtnInitialize : FsmStateAction
	{
		public skillBtnInitialize()
		{
		}//function
		public override void OnEnter()
		{
			string nameFire = "skillFire";
			string nameIce = "skillIce";
			string namePoison = "skillPoison";
			string nameStun = "skillStun";
			string nameSummon = "skillSummon";
			
			gameMgr.instance.skillBtnInit(nameFire);
			gameMgr.instance.skillBtnInit(nameIce);
			gameMgr.instance.skillBtnInit(namePoison);
			gameMgr.instance.skillBtnInit(nameStun);
			gameMgr.instance.skillBtnInit(nameSummon);

			Finish();
		}//func	
	}//class
}//namespace
