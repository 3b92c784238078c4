/*
 * Sorts the JSON object or array at nodeJs by the integer under keyJs in each entry and writes the
 * sorted copy back to nodeJs. Each entry gets a distinct int sort key from GetAscendingKeyIndex or
 * GetDescendingKeyIndex, which combine the value with the running counter tempT. A
 * SortedDictionary then orders the entries by that key. For the key "attr", the rank texts unique,
 * rare and normal map to 0, 1 and 2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/Game")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class FB2_SortJs : FsmStateAction
	{
		[RequiredField]
		public FsmString nodeJs;
		public FsmString keyJs;
		public eSort sort;
        public FsmInt maxCount;
        public FsmInt limitCount;
        /// <summary>
        /// Reset to 0 on each OnEnter and incremented for every entry, so equal values still get
        /// distinct keys in visit order.
        /// </summary>
        private int tempT;
        /// <summary>
        /// An entry's position in this array is its rank value.
        /// </summary>
        private static readonly string[] attrRank = { "unique", "rare", "normal" };
        public enum eSort
		{
			ascending,descending
		}

        public override void Reset()
		{
			nodeJs = "/DB/user/characters";
			keyJs = "T";
			sort = eSort.ascending;
            maxCount = 1000;
			limitCount = 1000;
        }
        /// <summary>
        /// 引数のindexで整列し、操作回数でその順番を保持する
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public int GetAscendingKeyIndex(int index)
        {
            // Values above limitCount share one band and are ordered among themselves only by
            // visit order. Negative values are not clamped.
            if (index > limitCount.Value)
            {
                index = limitCount.Value;
            }
            // The key is value*maxCount + tempT. With maxCount 1000, values 3, 1, 3 get 3000,
            // 1001, 3002, giving the order 1, 3, 3 with the first 3 ahead. This order holds while
            // there are fewer entries than maxCount.
            return index * maxCount.Value + (tempT++);
        }
        public int GetDescendingKeyIndex(int index)
        {
            if (index > limitCount.Value)
            {
                index = limitCount.Value;
            }

            // Subtracting from int.MaxValue puts higher values first, and ties flip. Values 3, 1,
            // 3 come out as the second 3, the first 3, then 1.
            return int.MaxValue - ((index * maxCount.Value) + (tempT++));
        }

        public override void OnEnter()
		{
            tempT = 0;
			JSONNode node = JsonPlaymaker.GetJsonFromKey(nodeJs.Value, Fsm);
			string key = JsonPlaymaker.GetStringFromKey(keyJs.Value, Fsm);
            if (node.GetType() == typeof(JSONClass))
            {
                //連想配列
                JSONClass ary = new JSONClass();
                SortedDictionary<int, KeyValuePair< string,JSONNode >> sortWork = new SortedDictionary<int, KeyValuePair<string, JSONNode>>();
                if (sort == eSort.ascending)
                {
                    foreach (KeyValuePair<string, JSONNode> dt in node.AsObject.Dict)
					{
                        int value = 0;
						#region attr特殊処理
						// Attr texts other than the three ranks fall back to their integer value.
						if (key.Equals ("attr"))
						{
							if (dt.Value [key].Value.Equals ("normal"))
							{
								value = 2;
							}
							else if (dt.Value [key].Value.Equals ("rare"))
							{
								value = 1;
							}
							else if (dt.Value [key].Value.Equals ("unique"))
							{
								value = 0;
							}else{
								value = dt.Value [key].AsInt;
							}
						}
						#endregion
						else
						{
							value = dt.Value[key].AsInt;
						}
						sortWork[GetAscendingKeyIndex(value)] = dt;
                    }
                } else
                {
                    foreach (KeyValuePair<string, JSONNode> dt in node.AsObject.Dict)
					{
						int value = 0;
						#region attr特殊処理
						if (key.Equals ("attr"))
						{
							if (dt.Value [key].Value.Equals ("normal"))
							{
								value = 2;
							}
							else if (dt.Value [key].Value.Equals ("rare"))
							{
								value = 1;
							}
							else if (dt.Value [key].Value.Equals ("unique"))
							{
								value = 0;
							}else{
								value = dt.Value [key].AsInt;
							}
						}
						#endregion
						else
						{
							value = dt.Value[key].AsInt;
						}
						sortWork[GetDescendingKeyIndex(value)] = dt;
                    }
                }
                // The SortedDictionary enumerates in ascending key order, so the rebuilt object's
                // insertion order is the sorted order.
                foreach (KeyValuePair< int,KeyValuePair<string, JSONNode> > sortData in sortWork)
                {
                    ary[sortData.Value.Key] = sortData.Value.Value;
                }
				JsonPlaymaker.SetJsonFromKey(Fsm, nodeJs.Value, ary);
            } else
            {
                //配列
                JSONArray ary = new JSONArray();
                SortedDictionary<int, JSONNode> sortWork = new SortedDictionary<int, JSONNode>();
                int count = node.Count;
                if (sort == eSort.ascending)
                {
                    for (int i = -1; ++i < count; )
                    {
						// IndexOf gives the rank or -1, and -1 falls back to the integer value,
						// matching the object branch.
						int rank = key.Equals ("attr") ? Array.IndexOf (attrRank, node[i][key].Value) : -1;
						sortWork[GetAscendingKeyIndex(rank >= 0 ? rank : node[i][key].AsInt)] = node[i];
                    }
                }
                else
                {
                    for (int i = -1; ++i < count; )
                    {
						int rank = key.Equals ("attr") ? Array.IndexOf (attrRank, node[i][key].Value) : -1;
						sortWork[GetDescendingKeyIndex(rank >= 0 ? rank : node[i][key].AsInt)] = node[i];
                    }
                }
                foreach (KeyValuePair<int, JSONNode> sortData in sortWork)
                {
                    ary.Add(sortData.Value);
                }
				JsonPlaymaker.SetJsonFromKey(Fsm, nodeJs.Value, ary);
            }
			Finish();
		}
	}
}
