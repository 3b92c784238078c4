/*
 * Builds a card-collection list under parent from a dictionary JSON: one cloned partition per
 * group and one cloned line per entry in that group, stacked by offsets. SetCard fills each line
 * from its card list and uses the ownership data at getJs to mark owned cards and finished sets.
 * The counter fields tally cards, owned cards, complete lines, claimed bonuses and lines. OnEnter
 * resets the counters, builds everything and hides the two templates again. It then writes the
 * tallies as strings to the store keys and the summed collider heights to storeTotalHeight.
 */
using UnityEngine;
using System.Collections.Generic;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/Game")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class FB2_MakeDicObject : FsmStateAction
	{
        [RequiredField]
        public GameObject partition;
        public GameObject line;
		public GameObject parent;
        public FsmInt baseOffset;
        public FsmInt lineOffset;

        public FsmString dicJs;
		public FsmString getJs;
		public FsmString itemType;
        public FsmString storeTotalCardJs;
		public FsmString storeGetCardJs;
		public FsmString storeCompleteJs;
		public FsmString storeGetCompleteJs;
		public FsmString storeLineJs;
        public FsmFloat storeTotalHeight;

        /// <summary>
        /// These counters are zeroed at the start of each OnEnter and are only incremented inside
        /// SetCard.
        /// </summary>
        private int totalCount;
        private int getCount;
        private int completeCount;
        private int getCompleteCount;
		private int lineCount;

		public override void Reset()
		{
            partition = null;
            line = null;
			parent = null;
            baseOffset = 0;
            lineOffset = 0;

            dicJs = "/DB/cardDic/";
			getJs = "/DB/user/cardDic";
			itemType = "characters";
            storeTotalCardJs = null;
			storeGetCardJs = null;
			storeCompleteJs = null;
			storeGetCompleteJs = null;
			storeLineJs = null;
            storeTotalHeight = null;
		}

        /// <summary>
        /// Slot children named "0" upward are renamed to card ids and filled with display data from
        /// the table entry itemType/id. A card counts as owned when its id appears in getCard.
        /// Slots from cards.Count up to 3 are hidden, so a line holds at most four cards.
        /// </summary>
        private void SetCard(Transform line,JSONArray cards,JSONArray bonus,JSONArray getCard,bool isBonusComplete)
        {
            int count = cards.Count;
            int i;
            lineCount++;
            // A line with no cards keeps allGet true and so counts as complete.
            bool allGet = true;
            for ( i = -1; ++i < count; )
            {
                Transform child = line.FindChild(i.ToString());
                string name = cards[i].Value;
                child.name = name;
                JSONNode data =FB2ID2CardDisplay.Key2Card(null, CDTables.instance.GetData(this.itemType.Value + "/" + name).AsObject, false);
                NguiSerialize.Serialize(child, data, false);

                if (getCard != null && getCard.FindString(name) != -1)
                {
                    getCount++;
                    child.Find("off").gameObject.SetActive(false);
                }else
                {
                    allGet = false;
                }
                totalCount++;
            }
            // When every card is owned, isBonusComplete decides between showing the clear tag
            // (bonus already taken, counted in getCompleteCount) and the claim button. Both cases
            // count in completeCount.
            if (allGet)
            {
                if(isBonusComplete)
                {
                    getCompleteCount++;
                    line.Find("clear_tag").gameObject.SetActive(true);
                }else
                {
                    line.Find("button_get").gameObject.SetActive(true);
                }
                completeCount++;
            }
            //コンプリートボーナス表示
            line.Find("reward/reward_label").GetComponent<UILabel>().text = bonus[0].AsInt.ToString();
            for (;i < 4;i++)
            {
                line.FindChild(i.ToString()).gameObject.SetActive(false);
            }
        }
		
		public override void OnEnter()
		{
            totalCount = getCount = completeCount = getCompleteCount = lineCount = 0;
            // The templates are switched on so their clones come out active; they are switched off
            // again after the build.
            partition.SetActive(true);
            line.SetActive(true);
            Vector3 partitionPos = partition.transform.localPosition;
            Vector3 linePos = line.transform.localPosition;
            JSONClass get = null;
            JSONNode getJSON = JsonPlaymaker.GetJsonFromKey(getJs.Value, Fsm);
            // Ownership data is optional. Without it every card shows as unowned and no bonus is
            // marked taken.
            if (getJSON != null) get = getJSON.AsObject;
			JSONClass dicJson = JsonPlaymaker.GetJsonFromKey(dicJs.Value, Fsm).AsObject;
            float totalHeight = 0;
            foreach (KeyValuePair<string,JSONNode> group in dicJson.Dict)
			{
                //パーティション
                Transform partitionObj = DMScene.InstantiateOnScene(partition).transform;
                partitionObj.parent = parent.transform;
                partitionObj.localPosition = partitionPos;
                partitionObj.localScale = Vector3.one;
                // totalHeight sums the BoxCollider heights of every partition and line clone, not
                // the position offsets.
                totalHeight += partitionObj.GetComponent<BoxCollider>().size.y;
                partitionObj.FindChild("name").GetComponent<UILabel>().text = CDTables.rootJson["str"]["CardDicGroups"][group.Key].Value;
                // Partition and line positions are tracked separately. With baseOffset B and
                // lineOffset L, partitionPos gains B after its partition and L per line, while
                // linePos gains L per line and B after the group. So a group following one with n
                // lines has its partition at start + B + n*L and its first line at start + n*L +
                // B.
                partitionPos.y += baseOffset.Value;

				foreach (KeyValuePair<string,JSONNode> lineData in group.Value.AsObject.Dict)
				{
                    //ライン
                    Transform lineObj = DMScene.InstantiateOnScene(line).transform;
                    lineObj.parent = parent.transform;
                    lineObj.localPosition = linePos;
                    lineObj.localScale = Vector3.one;

                    totalHeight += lineObj.GetComponent<BoxCollider>().size.y;

                    // Ownership is keyed by group key joined to line key. The same key plus
                    // "Complete" holds the bonus-taken flag.
                    string getKey = group.Key + lineData.Key;
                    if (get == null)
                    {
                        SetCard(lineObj, lineData.Value["cards"].AsArray,lineData.Value["bonus"].AsArray, null, false);

                    }else
                    {
                        SetCard(lineObj, lineData.Value["cards"].AsArray,lineData.Value["bonus"].AsArray,get.ContainsKey(getKey) ? get[getKey].AsArray : null,get[getKey+"Complete"].AsBool);
                    }

                    partitionPos.y += lineOffset.Value;
                    linePos.y += lineOffset.Value;
                }
                linePos.y += baseOffset.Value;
			}
            partition.SetActive(false);
            line.SetActive(false);
            JsonPlaymaker.SetStringFromKey(Fsm, storeTotalCardJs.Value, totalCount.ToString());
            JsonPlaymaker.SetStringFromKey(Fsm, storeGetCardJs.Value, getCount.ToString());
            JsonPlaymaker.SetStringFromKey(Fsm, storeCompleteJs.Value, completeCount.ToString());
            JsonPlaymaker.SetStringFromKey(Fsm, storeGetCompleteJs.Value, getCompleteCount.ToString());
            JsonPlaymaker.SetStringFromKey(Fsm, storeLineJs.Value, lineCount.ToString());
            storeTotalHeight.Value = totalHeight;
            Finish();
        }
	}
}
