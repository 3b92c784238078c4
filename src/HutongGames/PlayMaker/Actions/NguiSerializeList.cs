/*
 * Writes one string into each listed object through NguiSerialize.SerialzeWiget, pairing wigets[i]
 * with the string found under jsNames[i], and then finishes.
 */
using UnityEngine.Serialization;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("NguiSerializeList.")]
	public class NguiSerializeList : FsmStateAction
	{
		public NguiSerializeList() { }

		[CompoundArray("Serialize List", "Ngui Wiget", "JS Name")]
		public FsmGameObject[] wigets;
		public FsmString[] jsNames;

		public override void Reset()
		{
			wigets = new FsmGameObject[1];
			jsNames = new FsmString[1];
		}

		public override void OnEnter()
		{
			int wigetCounts = wigets.Length;
			for (int i = -1; ++i < wigetCounts; )
			{
				// Pairs with no object or no name are skipped; jsNames must be at least as long as
				// wigets.
				if (null == wigets[i].Value || jsNames[i].Value == null) continue;
				NguiSerialize.SerialzeWiget(wigets[i].Value, JsonPlaymaker.GetStringFromKey(jsNames[i].Value, Fsm));
			}
			Finish();
		}
	}
}
