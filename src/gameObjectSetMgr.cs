/*
 * A singleton helper that sets the text of the UILabel, or the sprite name of the UISprite, on a
 * given transform.
 */
using UnityEngine;

public class gameObjectSetMgr : MonoBehaviour {

	private static gameObjectSetMgr _instance;
	public static gameObjectSetMgr instance {
		get {
			if (_instance == null) {
				_instance = new GameObject ("gameObjectSetMgr", typeof(gameObjectSetMgr)).GetComponent<gameObjectSetMgr>();
			}
			return _instance;
		}
	}

	void Awake(){
		_instance = this;
	}

	public void setGameObjectLabel(Transform tr, string text){
		// A missing child, such as a null from Transform.Find, is ignored for labels.
		if (tr == null) {
			return;
		}
		tr.GetComponent<UILabel> ().text = text;
	}

	public void setGameObjectSprite(Transform tr, string spriteName){
		tr.GetComponent<UISprite> ().spriteName = spriteName;
	}
}
