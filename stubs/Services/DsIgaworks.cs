// Stands in for DsIgaworks, the IGAWorks notice-popup wrapper: a notice popup is shown and closed on a later frame.
using System.Collections;
using UnityEngine;

public class DsIgaworks : MonoBehaviour
{
    public delegate void NotiPopupCloseDelegte();

    private static DsIgaworks _instance;

    private string _userName;

    public static DsIgaworks instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("DsIgaworks");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<DsIgaworks>();
            }
            return _instance;
        }
    }

    public string userName
    {
        set { _userName = value; }
    }

    public void initIgaworks()
    {
        Debug.Log("DsIgaworks: started for " + _userName);
    }

    public void showNotiPopup(string spaceKey, NotiPopupCloseDelegte closeDelegate)
    {
        Debug.Log("DsIgaworks: showing notice popup " + spaceKey);
        StartCoroutine(closed(closeDelegate));
    }

    private IEnumerator closed(NotiPopupCloseDelegte closeDelegate)
    {
        yield return null;
        if (closeDelegate != null)
            closeDelegate();
    }
}
