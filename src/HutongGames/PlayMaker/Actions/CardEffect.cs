/*
 * Shows at most one of two named child effect objects on a card, chosen by the "attr" number in
 * the card's JSON. Both are hidden first, so any attr value other than 2 or 3 leaves neither
 * visible, and the action always finishes inside OnEnter.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[TooltipAttribute("CardEffect setting : FB3 Only Action.")]
	[ActionCategoryAttribute("FB3")]
	public class CardEffect : FsmStateAction {

		[RequiredField]
		public FsmGameObject cardObject;

		[RequiredField]
		public FsmString unique_GameObjectName;

		[RequiredField]
		public FsmString legend_GameObjectName;

		[RequiredField]
		public FsmString jsCardInfo;

		private GameObject uniqueObject;
		private GameObject legendObject;

		public override void Reset()
		{
			cardObject = null;
			unique_GameObjectName = "ef_unique";
			legend_GameObjectName = "ef_legend";
			jsCardInfo			  = string.Empty;
		}
		
		public override void OnEnter()
		{
			uniqueObject = null;
			legendObject = null;
			Transform tranUnique = cardObject.Value.transform.FindChild (unique_GameObjectName.Value);
			Transform tranLegend = cardObject.Value.transform.FindChild (legend_GameObjectName.Value);

			if (tranUnique != null)
			{
				uniqueObject = tranUnique.transform.gameObject;
			}

			if (tranLegend != null)
			{
				legendObject = tranLegend.transform.gameObject;
			}

			// If either child is missing the action finishes without hiding anything, so a card
			// that lacks one child keeps both effects in whatever state they were.
			if (legendObject == null || uniqueObject == null)
			{
				Finish ();
				return;
			}

			// Hiding both before the switch clears any effect left over when the same card object
			// is reused for different data.
			uniqueObject.SetActive (false);
			legendObject.SetActive (false);

			// The string is not parsed directly; GetJsonFromKey resolves it to a JSON node through
			// the FSM.
			var jsonInfo = jsCardInfo.Value.GetJsonFromKey(Fsm);

			var cardAttribute = jsonInfo [ "attr" ].AsInt;

			switch ( cardAttribute )
			{
			case 2: //unique
				uniqueObject.SetActive (true);
				break;

			case 3: //legend
				legendObject.SetActive (true);
				break;
			default:
				break;
			}
			Finish();

		}
	}
}
