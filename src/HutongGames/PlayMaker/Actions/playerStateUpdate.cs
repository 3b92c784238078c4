/*
 * Recomputes one derived player stat after a stat point change, chosen by the FSM string: stateStr
 * refreshes damage, stateCon armor and stateAgi evasion, while stateInt, stateCha and unknown
 * names recompute nothing.
 */
using HutongGames.PlayMaker;
using System;
using System.Collections.Generic;
using UnityEngine;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]	//액션을 어느 카테고리로 분류할 것인가
	public class playerStateUpdate : FsmStateAction
	{
		[RequiredField]
		public FsmString stateName;				//스테이트명
		
		public override void Reset() 
		{
			stateName = String.Empty;
		}
		public override void OnEnter()
		{
			if (gameMgr.instance.playerCharacterObj)
			{
				switch (stateName.Value)
				{
				case "stateStr":
					gameMgr.instance.playerCharacterObj.damageUpdate();
					break;
				case "stateCon":
					gameMgr.instance.playerCharacterObj.armorUpdate();
					break;
				case "stateAgi":
					gameMgr.instance.playerCharacterObj.evasionUpdate();
					break;
				case "stateInt":
					break;
				case "stateCha":
					break;
				}
			}
			// Runs even when there is no player character object, so the stat point display
			// updates on every entry.
			gameMgr.instance.userStatPointUpdate();
			this.Finish ();
		}
	}
}
