// Stands in for MadVideoAds, the rewarded video-ad wrapper: an ad is ready and is watched to the end on a later frame.
using System.Collections;
using UnityEngine;

public class MadVideoAds : MonoBehaviour
{
    private static MadVideoAds _instance;

    private string _propertyId;

    public static MadVideoAds instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("MadVideoAds");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<MadVideoAds>();
            }
            return _instance;
        }
    }

    public void initAds(string propertyId, string userId, MadVideoAdsInterface.OnReady onReady)
    {
        _propertyId = propertyId;
        StartCoroutine(ready(onReady));
    }

    public void showAds(MadVideoAdsInterface.OnShowResult onShowResult)
    {
        Debug.Log("MadVideoAds: showing a video ad (" + _propertyId + ")");
        StartCoroutine(watched(onShowResult));
    }

    private IEnumerator ready(MadVideoAdsInterface.OnReady onReady)
    {
        yield return null;
        onReady(true);
    }

    private IEnumerator watched(MadVideoAdsInterface.OnShowResult onShowResult)
    {
        yield return null;
        onShowResult(true);
    }
}
