// Stands in for DsAdmob, the AdMob interstitial wrapper: an interstitial is shown and closed on a later frame.
using System.Collections;
using UnityEngine;

public class DsAdmob : MonoBehaviour
{
    public delegate void AdmobInterstitialClosedDelegate();

    private static DsAdmob _instance;

    private string _adUnitId;

    public static DsAdmob instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("DsAdmob");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<DsAdmob>();
            }
            return _instance;
        }
    }

    public void initInterstitial(string adUnitId)
    {
        _adUnitId = adUnitId;
    }

    public void showInterstitialAd(AdmobInterstitialClosedDelegate closedDelegate)
    {
        Debug.Log("DsAdmob: showing an interstitial (" + _adUnitId + ")");
        StartCoroutine(closed(closedDelegate));
    }

    private IEnumerator closed(AdmobInterstitialClosedDelegate closedDelegate)
    {
        yield return null;
        if (closedDelegate != null)
            closedDelegate();
    }
}
