/*
 * Keeps one shared popupMgr: the getter creates a GameObject holding it on first use, Awake
 * records the instance, and Start keeps it across scene changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class popupMgr : MonoBehaviour {


	private static popupMgr _instance;
	public static popupMgr instance {
		get {
			if (_instance == null) {
				_instance = new GameObject ("popupMgr", typeof(popupMgr)).GetComponent<popupMgr>();
			}
			return _instance;
		}
	}

	public List<string> popoupNameList = new List<string>();

	void Awake(){		
		_instance = this;
	}
	void Start(){
		DMScene.DontDestroyOnScene (this.gameObject);
	}

}
