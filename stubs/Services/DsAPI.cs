// Stands in for DsAPI, the payload and receipt-verification server of the store purchases: payloads are issued, receipts are refused.
using System;
using System.Collections;
using UnityEngine;

public class DsAPI : MonoBehaviour
{
    public delegate void ResponseDelegate(int id, string resData);
    public delegate void ErrorDelegate(int reqId, int statusCode, string msg);

    private static DsAPI _instance;

    private int _lastRequestId;

    public static DsAPI instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("DsAPI");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<DsAPI>();
            }
            return _instance;
        }
    }

    public void setDaeriService(string url, string serviceName, string daeriKey)
    {
    }

    public void setCheckApply(bool apply, string testKey)
    {
    }

    public void setErrorDelegate(ErrorDelegate errorDelegate)
    {
    }

    public int requestGooglePayLoad(string userId, int serviceCode, double price, ResponseDelegate callback)
    {
        return respond(payLoad(), callback);
    }

    public int requestOneStorePayLoad(string userId, int serviceCode, ResponseDelegate callback)
    {
        return respond(payLoad(), callback);
    }

    public int requestGoogleVerifyReceipt(string productId, string receipt, ResponseDelegate callback)
    {
        return respond(refuse(productId), callback);
    }

    public int requestiOSVerifyReceipt(string userId, double price, string productId, string receipt, ResponseDelegate callback)
    {
        return respond(refuse(productId), callback);
    }

    public int requestOneStoreVerifyReceipt(string result, string productId, ResponseDelegate callback)
    {
        return respond(refuse(productId), callback);
    }

    private string payLoad()
    {
        return "{\"success\":true,\"developerPayLoad\":\"" + Guid.NewGuid().ToString("N") + "\"}";
    }

    private string refuse(string productId)
    {
        Debug.Log("DsAPI: receipt of " + productId + " refused");
        return "{\"success\":false,\"detail\":1,\"product_id\":\"" + productId + "\"}";
    }

    private int respond(string resData, ResponseDelegate callback)
    {
        int id = ++_lastRequestId;
        StartCoroutine(answer(id, resData, callback));
        return id;
    }

    private IEnumerator answer(int id, string resData, ResponseDelegate callback)
    {
        yield return null;
        callback(id, resData);
    }
}
