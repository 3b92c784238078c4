/*
 * Switches to the quality level whose name exactly matches qualityName, using its index in
 * QualitySettings.names; an unmatched name changes nothing. applyExpensiveChanges is passed on to
 * Unity.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Application)]
	[Tooltip("Quits the player application.")]
	public class SetQualityLevel : FsmStateAction
	{
		public FsmString qualityName;
		public FsmBool applyExpensiveChanges;
		
		public override void Reset()
		{
			qualityName = "Good";
			applyExpensiveChanges = true;
		}

		public override void OnEnter()
		{
			var names = QualitySettings.names;
			for (int i = 0; i < names.Length; i++)
			{
				if(qualityName.Value != names[i]) {
					continue;
				}
				QualitySettings.SetQualityLevel(i, applyExpensiveChanges.Value);
				break;
			}
			Finish();
		}
	}

}
