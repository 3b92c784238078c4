/*
 * On an NGUI click, finds the named FSM on targetObject, or else any PlayMakerFSM there. It can
 * store this object and the toggle state into FSM variables, then sends one event.
 */
using UnityEngine;

public class NGuiPlaymakerEvent : MonoBehaviour
{
	public GameObject targetObject;
	public string targetFsm;
	public string eventClick;
	public string eventChange;
	public string storeObject;
	public string storeValue;

	public void OnClick()
	{
		var fsm = PlayMakerFSM.FindFsmOnGameObject(targetObject, targetFsm);
		if (fsm == null) fsm = targetObject ? targetObject.GetComponent<PlayMakerFSM>() : null;
		if (fsm == null) return;

		if (!string.IsNullOrEmpty(storeObject))
		{
			fsm.FsmVariables.FindFsmGameObject(storeObject).Value = gameObject;
		}

		if (!string.IsNullOrEmpty(storeValue))
		{
			var toggle = GetComponent<UIToggle>();
			if (toggle)
			{
				fsm.FsmVariables.FindFsmBool(storeValue).Value = toggle.value;
			}
		}

		// When eventChange is set, it replaces eventClick.
		fsm.SendEvent(string.IsNullOrEmpty(eventChange) ? eventClick : eventChange);
	}
}
