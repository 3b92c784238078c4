/*
 * create builds a notice popup from the prefab, fills its title and message labels, and wires its
 * ok button to close. close runs the stored callback, if there is one, and then destroys the
 * popup.
 */
using UnityEngine;

public class NotiPopup : MonoBehaviour {

	EventDelegate.Callback onClose;

	public static void create(string title, string msg, EventDelegate.Callback onClose){
		GameObject go = Object.Instantiate (Resources.Load ("prefab/notiPopup")) as GameObject;
		go.name = "notiPopup";
		NotiPopup popup = go.AddComponent<NotiPopup> ();
		popup.onClose = onClose;
		gameObjectSetMgr.instance.setGameObjectLabel (go.transform.Find ("title"), title);
		gameObjectSetMgr.instance.setGameObjectLabel (go.transform.Find ("msg"), msg);
		go.transform.Find ("okBtn").GetComponent<UIButton> ().onClick.Add (new EventDelegate (popup.close));
	}

	void close(){
		if (onClose != null)
			onClose ();
		Destroy (gameObject);
	}
}
