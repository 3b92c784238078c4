/*
 * Replaces one child of a parent with another object, giving the new object the old child's local
 * position, rotation, scale and sibling slot. It then shifts every later sibling by offset, and
 * the old child is detached and destroyed.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameObject)]
    public class ReplacePositionObjectArray : FsmStateAction
    {
        [RequiredField]
        public FsmGameObject parent;

        [RequiredField]
        public FsmGameObject desObject;

        [RequiredField]
        public FsmGameObject srcObject;

        public FsmVector3 offset;

        public override void Reset()
        {
            parent = null;
            offset = Vector3.zero;
        }

        public override void OnEnter()
        {
            var src = srcObject.Value.transform;
            var des = desObject.Value.transform;
            var tm = parent.Value.transform;

            var max = tm.childCount;
            int i;
            for (i = 0; i < max; i++)
            {
                var check = tm.GetChild(i);
                if(check != des) {
                    continue;
                }

                src.parent		= tm;
                src.localPosition = des.localPosition;
                src.localRotation = des.localRotation;
                src.localScale	= des.localScale;

                // Destroy takes effect only at the end of the frame, so detaching first takes the
                // old child out of the sibling list at once; otherwise the index and childCount
                // below would still count it.
                des.parent		= null;
                Object.Destroy(des.gameObject);			
                src.SetSiblingIndex(i);
                break;
            }

            // childCount is re-read because src may have come from outside the parent. i still
            // holds the swapped slot, so ++i starts at the next sibling; if des was not found, i
            // already equals the count and nothing shifts.
            max = tm.childCount;
            while (++i < max)
            {
                tm.GetChild(i).localPosition += offset.Value;    
            }
            Finish();
        }
    }
}
