/*
 * Fills the developer-note popup. It writes today's local month and day into the popup's "month"
 * and "day" labels and asks the network manager for the admin notice. It then starts a coroutine
 * that fills the "comment" label once gameMgr.devnoteArray holds the notes. The action itself
 * finishes straight away.
 */
using UnityEngine;
using System.Collections;
using System;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("CartoonDungeon")]
    public class devnotePopupInitialize : FsmStateAction
    {
        public devnotePopupInitialize()
        { }

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            int month = DateTime.Now.Month;
            int day = DateTime.Now.Day;

            GameObject uiAnchor = null;
            Transform findTransform = null;

            // The popup must already be in the scene under this name, because its transform is
            // used without a check.
            uiAnchor = GameObject.Find("devnotePopup");

            findTransform = uiAnchor.transform.FindChild("month");
            Transform findTransformDay = uiAnchor.transform.FindChild("day");
            Transform commentTr = uiAnchor.transform.FindChild("comment");
 
            gameObjectSetMgr.instance.setGameObjectLabel(findTransform, month.ToString());
            gameObjectSetMgr.instance.setGameObjectLabel(findTransformDay, day.ToString());

            // The request is only sent here; the coroutine below fills the text when devnoteArray
            // is set.
            CDnetworkMgr.instance.requsetGetAdminNotice();

            StartCoroutine(checkComment(commentTr));

            Finish();
        }

        /// <summary>
        /// Polls every 0.2 seconds until devnoteArray is non-null. It then joins each note's Value
        /// with a trailing newline, writes the text to the comment label and stops. For example,
        /// notes "a" and "b" give "a\nb\n".
        /// </summary>
        System.Collections.IEnumerator checkComment(Transform commentTr)
        {
            string str = string.Empty;

            while (true)
            {
                yield return new WaitForSeconds(0.2f);

                if (gameMgr.instance.devnoteArray != null)
                {
                    int i = 0;
                    while (i < gameMgr.instance.devnoteArray.Count)
                    {
                        str = str + gameMgr.instance.devnoteArray[i].Value + "\n";
                        i++;
                    }

                    gameObjectSetMgr.instance.setGameObjectLabel(commentTr, str);

                    break;
                }

            }
        }
    }
}
