/*
 * A camera follower singleton. Each LateUpdate it moves to basePos, whose x tracks the target if
 * one is set, plus a random offset of up to 5 units in x and y while a shake lasts. It also sets
 * the orthographic size from size.
 */
using UnityEngine;

public class followCam : MonoBehaviour {

	private static followCam _instance;
	public static followCam instance {
		get {
			if (_instance == null) {
				_instance = new GameObject ("followCam", typeof(followCam)).GetComponent<followCam>();
			}
			return _instance;
		}
	}

	public float size = 1f;
	const float shakeAmount = 5f;

	GameObject target;
	Vector3 startPos;
	Vector3 basePos;
	float shakeEndTime;

	void Awake(){
		_instance = this;
		startPos = basePos = transform.localPosition;
	}

	public void cameraTargetChange(GameObject target){
		this.target = target;
	}

	public void setStartPos(){
		// Clearing target stops LateUpdate from overwriting basePos.x with the target's position.
		target = null;
		basePos = startPos;
	}

	public void setStoneDefencePos(Vector3 pos){
		target = null;
		basePos = pos;
	}

	public void setCameraShake(float time){
		shakeEndTime = Time.time + time;
	}

	void LateUpdate(){
		if (target != null)
			basePos.x = target.transform.localPosition.x;
		Vector3 pos = basePos;
		if (Time.time < shakeEndTime)
			pos += new Vector3 (Random.Range (-shakeAmount, shakeAmount), Random.Range (-shakeAmount, shakeAmount), 0f);
		transform.localPosition = pos;
		Camera cam = GetComponent<Camera> ();
		if (cam != null)
			cam.orthographicSize = size;
	}
}
