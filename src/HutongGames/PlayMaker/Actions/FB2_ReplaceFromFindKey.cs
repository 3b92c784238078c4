/*
 * Replaces values inside the JSON at desJs, in place, using the object at srcJs as a lookup table.
 * With no key from userKeyJs, every leaf whose text is a key of src is swapped for src's node.
 * With a key, only leaves stored under that property name have their text swapped for src's text.
 */
using System.Collections.Generic;
using DMSimpleJSON;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FB2/Game")]
	public class FB2_ReplaceFromFindKey : FsmStateAction
	{
		public FsmString srcJs;
		public FsmString desJs;
        public FsmString userKeyJs;

		public override void Reset()
		{
			srcJs = "/DB/";
			desJs = "/DB/";
            userKeyJs = new FsmString{ UseVariable = true };
		}

		public override void OnEnter()
		{
            string userkey = JsonPlaymaker.GetStringFromKey(userKeyJs.Value, Fsm);

            if (string.IsNullOrEmpty(userkey))
            {
                ReplaceFindKey(JsonPlaymaker.GetJsonFromKey(desJs.Value, Fsm), JsonPlaymaker.GetJsonFromKey(srcJs.Value, Fsm).AsObject);

            } else
            {
                ReplaceFindKey(JsonPlaymaker.GetJsonFromKey(desJs.Value, Fsm), userkey, JsonPlaymaker.GetJsonFromKey(srcJs.Value, Fsm).AsObject);
            }
			Finish();
		}

		/// <summary>
		/// Walks children by index so that both arrays and objects are covered, recursing into
		/// every child that is not a leaf.
		/// </summary>
		private void ReplaceFindKey(JSONNode des,JSONClass src)
		{
            int count = des.Count;
            for (int i = -1; ++i < count; )
            {
                if (des[i].GetType() != typeof(JSONData))
                {
                    ReplaceFindKey(des[i], src);
                } else
                {
                    if (src.ContainsKey(des[i].Value))
                    {
                        // For example, src {"a":{"x":1}} turns des ["a","b"] into [{"x":1},"b"].
                        // The inserted node is not searched in this pass because the index moves
                        // on.
                        des[i] = src[des[i].Value];
                    }
                }
            }
		}
        /// <summary>
        /// Only object properties are matched here. A leaf sitting directly in an array reaches
        /// this method as des, is neither object nor array, and is left unchanged.
        /// </summary>
        private void ReplaceFindKey(JSONNode des,string key, JSONClass src)
        {
            if (des.GetType() == typeof(JSONClass))
            {
                foreach (KeyValuePair<string, JSONNode> node in des.AsObject.Dict)
                {
                    if (node.Value.GetType() != typeof(JSONData))
                    {
                        ReplaceFindKey(node.Value, key, src);

                    }else
                    {
                        if (node.Key == key)
                        {
                            // Only the text is copied from src. Leaves with no matching src key
                            // keep their text.
                            if(src.ContainsKey(node.Value.Value))
                                node.Value.Value = src[node.Value.Value].Value;
                        }
                    }
                }
            }
            else if (des.GetType() == typeof(JSONArray))
            {
                foreach (JSONNode child in des.Childs)
                {
                    ReplaceFindKey(child, key, src);
                }
            }
        }
    }
}
