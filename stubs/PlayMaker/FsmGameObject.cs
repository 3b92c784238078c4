// Stands in for PlayMaker's FsmGameObject variable.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmGameObject : NamedVariable
	{
		public GameObject Value { get; set; }

		public static implicit operator FsmGameObject(GameObject value)
		{
			return new FsmGameObject { Value = value };
		}
	}
}
