/*
 * Reads the loop flag and duration of the ParticleSystem on the target GameObject into the two
 * variables, once on entry.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Physics)]
	[Tooltip("Replay Particle And Animation.")]
	public class GetParticleSystem : FsmStateAction
	{
		
		[RequiredField]
		[Tooltip("The GameObject to blink on/off.")]
		public FsmOwnerDefault gameObject;

		[UIHint(UIHint.Variable)]
		public FsmBool loop;
		[UIHint(UIHint.Variable)]
		public FsmFloat duration;

		public override void Reset()
		{
			loop = null;
			duration = null;
			gameObject = null;
		}

		public override void OnEnter()
		{
			GameObject Go = Fsm.GetOwnerDefaultTarget (gameObject);
			// With no GameObject the action returns without finishing; with no ParticleSystem it
			// finishes and leaves both variables untouched.
			if (!Go) {
				return;
			}

			ParticleSystem particle = Go.GetComponent<ParticleSystem>();
			if(!particle)
			{
				Finish();
				return;
			}

			loop.Value = particle.loop;
			duration.Value = particle.duration;
			Finish();
		}
	}
}
