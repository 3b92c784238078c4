/*
 * Reconciles a parent's children with a JSON object found through nameMatchKeyJS. A child whose
 * name is a key stays and, when updateInfo is set, is refilled with card data built from that
 * entry and a table named after the key's last path part. Any other child is removed, and the
 * siblings after it are moved to close the gap.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GameObject)]
	public class UpdateObjectArray : FsmStateAction
	{
		[RequiredField]
		public FsmGameObject parent;

		public FsmBool variableObjectSize;

		[RequiredField]
		public FsmString nameMatchKeyJS;

		public FsmBool updateInfo;

		[CompoundArray("FormatList", "Key", "Format")]
		public FsmString[] keys;
		public FsmString[] formats;

		public override void Reset()
		{
			parent = null;
			nameMatchKeyJS = "/JS/";
			keys = null;
			formats = null;
			updateInfo = false;
			variableObjectSize = false;
		}

		public override void OnEnter()
		{
			var jsKey				= nameMatchKeyJS.Value.CheckValueString(Fsm);
			var jsChk				= jsKey.GetJsonFromKey(Fsm).AsObject;

			var tm = parent.Value.transform;

			var max = tm.childCount;
			for (int i = 0; i < max; i++)
			{
				var check = tm.GetChild (i);
				if(jsChk.ContainsKey(check.name)) {
					if(!updateInfo.Value) {
						continue;
					}
					var key		= check.name;
					var chk		= jsChk[key].AsObject;
					// The table name is the text after the last '/', and the card's "table" field
					// drops its last character; for example, "/JS/cards" gives "cards" and "card".
					var table	= jsKey.Substring(jsKey.LastIndexOf('/')+1);
					var value	= CDTables.rootJson[table][chk["id"].Value].AsObject;
					var cardJs	= FB2ID2CardDisplay.Key2Card(chk, value, true);
					cardJs["table"] = table.Substring(0, table.Length-1);
					FB2ID2CardDisplay.CardFormats(cardJs.AsObject, keys, formats);
					NguiSerialize.Serialize(check, cardJs, false);
					continue;
				}
				
				if(variableObjectSize.Value) {
					// Variable-size mode shifts every later sibling by the gap between this child
					// and the next, which keeps their own spacing; the last child needs no shift.
					var localPosition = (i+1) < max ? check.localPosition - tm.GetChild(i+1).localPosition : Vector3.zero;
					for (int ix = i+1; ix < max; ix++)
					{
						tm.GetChild(ix).localPosition += localPosition;
					}
				} else {
					// Fixed-size mode moves each later sibling into the position of the one before
					// it, walking from the end so that each position is read before it is
					// overwritten.
					for (int ix = max-1; ix > i; ix--)
					{
						tm.GetChild(ix).localPosition = tm.GetChild(ix-1).localPosition;    
					}
				}

				// Detaching removes the child from the list at once, so max and i step back to
				// visit the sibling that moved into slot i.
				check.parent = null;
				Object.Destroy(check.gameObject);
				max--;
				i--;
			}
			Finish();
		}
	}
}
