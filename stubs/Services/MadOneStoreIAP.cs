// Stands in for MadOneStoreIAP, the ONE store IAP wrapper: products come from MadIAP, every payment answers cancelled.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Mad
{
    public class MadOneStoreIAP : MonoBehaviour
    {
        private static MadOneStoreIAP _instance;
        private static bool _payNextPurchase;

        private OneStoreListener _listener;
        private Dictionary<string, ProductInfo> _products = new Dictionary<string, ProductInfo>();

        public static MadOneStoreIAP instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("MadOneStoreIAP");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<MadOneStoreIAP>();
                }
                return _instance;
            }
        }

        // Only for tests: the next payment is paid and comes back with a purchase result.
        public static void PayNextPurchaseForTest()
        {
            _payNextPurchase = true;
        }

        public void Initialize(string appId, OneStoreListener listener, IDictionary<ProductType, MadIAP.PurchaseProductInfo> productsInfo)
        {
            _listener = listener;
            _products.Clear();
            foreach (KeyValuePair<ProductType, MadIAP.PurchaseProductInfo> info in productsInfo)
            {
                foreach (string productId in info.Value.getIDList(MadIAP.StoreType.ONESTORE))
                {
                    ProductInfo product = new ProductInfo();
                    product.storeId = info.Value.getStoreProductId(productId, MadIAP.StoreType.ONESTORE);
                    product.metaData = new ProductMetadata("₩0", productId, productId, "KRW", 0m);
                    _products[productId] = product;
                }
            }

            if (_products.Count == 0)
                StartCoroutine(nextFrame(() => _listener.OnInitializeFailed("no products")));
            else
                StartCoroutine(nextFrame(() => _listener.OnInitialized(new IapResponse.Response())));
        }

        public ProductInfo getProductInfo(string productId)
        {
            ProductInfo product;
            _products.TryGetValue(productId, out product);
            return product;
        }

        public void RequestPaymenet(string productId, string payLoad)
        {
            bool paid = _payNextPurchase;
            _payNextPurchase = false;

            ProductInfo product = getProductInfo(productId);
            if (product == null)
            {
                StartCoroutine(nextFrame(() => _listener.OnPurchaseFailed("unknown product " + productId)));
            }
            else if (paid)
            {
                string result = "{\"productId\":\"" + product.storeId + "\",\"paymentId\":\"" + Guid.NewGuid().ToString("N") + "\",\"developerPayload\":\"" + payLoad + "\"}";
                StartCoroutine(nextFrame(() => _listener.ProcessPurchase(result)));
            }
            else
            {
                Debug.Log("MadOneStoreIAP: payment of " + productId + " cancelled");
                StartCoroutine(nextFrame(() => _listener.OnPurchaseFailed("user cancelled")));
            }
        }

        private IEnumerator nextFrame(Action answer)
        {
            yield return null;
            answer();
        }

        public class ProductInfo
        {
            public string storeId;
            public ProductMetadata metaData;
        }
    }
}
