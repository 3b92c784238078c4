using UnityEngine;
using UnityEngine.UI;


public class resolutionCam : MonoBehaviour {


	// Use this for initialization
	void Start () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        GameObject app = GameObject.Find("/root"); // Reference to parent game object
        int ScreenWidth = Screen.width;
        int ScreenHeight = Screen.height;
        float scaleX = 1.0f;
        float scaleY = 1.0f;
        // Gives 1 for exact 9:16 portrait; 1080x2160 gives 1080/135/9 ≈ 0.89.
        scaleX = ScreenWidth / ((float)ScreenHeight / 16) / 9; // For realworld 16:9 portrait-ratio
       app.transform.localScale = new Vector3(scaleX, scaleY, 1); // Screen ratio based on height
    }
	
	
}
