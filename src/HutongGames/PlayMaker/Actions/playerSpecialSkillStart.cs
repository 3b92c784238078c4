/*
 * A PlayMaker state action that starts one of the player's special skills on entry, chosen by
 * specialSkillType. Values 0 to 4 call the matching button method on the player's playerCtrl,
 * record the skill with gameMgr.startSkillBtn and save the file. Value 5 makes the player portal
 * strike every monster in gameMgr's monsterPool.
 */
using UnityEngine;
using System.Collections;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CartoonDungeon")]
	[Tooltip("special Skill")]
	public class playerSpecialSkillStart: FsmStateAction
	{
		[RequiredField]
		public FsmInt specialSkillType;
		
		public override void Reset()
		{
			specialSkillType = 0;
		}

		public override void OnEnter()
		{
			// Type 5 needs only the player portal, not the player character; if the portal is
			// absent the action just finishes.
			if (specialSkillType.Value == 5) {

				if (gameMgr.instance.playerPotalObj) {

					if (globalGameData.DHVer) {

						gameMgr.instance.playerPotalObj.playerPotalStartSkill (2);

						// On the DHVer path the strike lands at once only when souleStoneCount(2)
						// is true; otherwise the portal gets skill 3, the FSM is sent the named
						// event and the action returns without calling Finish, leaving the exit to
						// that event.
						if(!gameMgr.instance.souleStoneCount(2))
						{
							gameMgr.instance.playerPotalObj.playerPotalStartSkill (3);
							Fsm.Event("석상떼기");
							return;
						}
						else
						{
							gargoyleSkillStartDh ();
						}
					} else {
						gameMgr.instance.startSkillBtn ("skillGargoyle");
						gameMgr.instance.playerPotalObj.playerPotalStartSkill (2);
						// This strike runs as a coroutine, so damage lands after a delay while
						// Finish below runs straight away.
						StartCoroutine (gargoyleSkillStart ());
						fileMgr.instance.fileSave();
					}
				}
			} else {

				if (gameMgr.instance.playerCharacterObj != null) { 

					playerCtrl playerObj = gameMgr.instance.playerCharacterObj;
					switch (specialSkillType.Value) {
					case 0:
						playerObj.fireBtn ();					
						gameMgr.instance.startSkillBtn ("skillFire");
						fileMgr.instance.fileSave();

						break;
					case 1:
						playerObj.iceBtn ();
						gameMgr.instance.startSkillBtn ("skillIce");
						fileMgr.instance.fileSave();
						break;
					case 2:
						playerObj.poisonBtn ();
						gameMgr.instance.startSkillBtn ("skillPoison");
						fileMgr.instance.fileSave();
						break;
					case 3:
						playerObj.stunBtn ();
						gameMgr.instance.startSkillBtn ("skillStun");
						fileMgr.instance.fileSave();
						break;
					case 4:
						// Summon is skipped inside a saint dungeon, but the action still finishes.
						if (!dungeonManager.instance._isSaintDungeon) {
							gameMgr.instance.startSkillBtn ("skillSummon");
							playerObj.summonBtn ();
							fileMgr.instance.fileSave();
						}
						break;
					default:
						break;
					}
				}
			}
			Finish ();
		}

		IEnumerator gargoyleSkillStart(){

			// The wait scales with game speed: at gameSpeed 2 the 0.6666 s delay becomes about
			// 0.333 s.
			yield return new WaitForSeconds (0.6666f/gameMgr.instance.gameSpeed);

			float damagePer = gameMgr.instance.gargoyleDamagePer;

			// During event step 2 with eventStep1Day equal to 2 the damage percentage rises by
			// half, so the DHVer value of 2 becomes 3.
			if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2 && eventMgr.instance.eventStep1Day == 2)
			{
				damagePer *= 1.5f;
			}

			for (int i = 0; i < gameMgr.instance.monsterPool.Count; i++) {
				GameObject monster = gameMgr.instance.monsterPool [i];
				if (monster != null) {
					characterCtrl monsterCtrl = monster.GetComponent<characterCtrl> ();
					monsterCtrl.gargoyleUnderAttack (damagePer, gameMgr.instance.playerPotalObj);
				}
			}
		}
		
		void gargoyleSkillStartDh(){

			float damagePer = 2f;

			if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2 && eventMgr.instance.eventStep1Day == 2)
				damagePer *= 1.5f;

			for (int i = 0; i < gameMgr.instance.monsterPool.Count; i++) {
				GameObject monster = gameMgr.instance.monsterPool [i];
				if (monster != null) {
					characterCtrl monsterCtrl = monster.GetComponent<characterCtrl> ();
					monsterCtrl.gargoyleUnderAttack (damagePer, gameMgr.instance.playerPotalObj);
				}
			}
		}
	}
}
