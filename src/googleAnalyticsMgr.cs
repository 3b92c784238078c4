/*
 * A singleton that keeps one analytics component in _ga. In Awake it reuses a GoogleAnalyticsV4
 * already on its object or adds one.
 */
using UnityEngine;

public class googleAnalyticsMgr : MonoBehaviour {

	private static googleAnalyticsMgr _instance;
	public static googleAnalyticsMgr instance {
		get {
			if (_instance == null) {
				_instance = new GameObject ("googleAnalyticsMgr", typeof(googleAnalyticsMgr)).GetComponent<googleAnalyticsMgr>();
			}
			return _instance;
		}
	}

	public GoogleAnalyticsV4 _ga;

	void Awake(){
		_instance = this;
		_ga = GetComponent<GoogleAnalyticsV4> ();
		if (_ga == null)
			_ga = gameObject.AddComponent<GoogleAnalyticsV4> ();
	}
}
