// Stands in for Unity IAP's UnityPurchasing and its store: products come from the builder, every purchase answers cancelled.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public abstract class UnityPurchasing
    {
        private static bool s_PayNextPurchase;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            GameObject go = new GameObject("IAPUtil");
            Object.DontDestroyOnLoad(go);
            go.AddComponent<Store>().Initialize(listener, builder.products);
        }

        // Only for tests: the next purchase is paid and comes back with a receipt.
        public static void PayNextPurchaseForTest()
        {
            s_PayNextPurchase = true;
        }

        internal class Store : MonoBehaviour, IStoreController, IExtensionProvider
        {
            private IStoreListener m_Listener;

            public ProductCollection products { get; private set; }

            public void Initialize(IStoreListener listener, List<ProductDefinition> definitions)
            {
                m_Listener = listener;
                List<Product> list = new List<Product>();
                foreach (ProductDefinition definition in definitions)
                {
                    // Every product gets a fixed zero price here, where Unity IAP fills the
                    // metadata from the store.
                    list.Add(new Product(definition, new ProductMetadata("₩0", definition.id, definition.id, "KRW", 0m)));
                }
                products = new ProductCollection(list.ToArray());

                if (list.Count == 0)
                    StartCoroutine(NextFrame(() => m_Listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable)));
                else
                    StartCoroutine(NextFrame(() => m_Listener.OnInitialized(this, this)));
            }

            public void InitiatePurchase(Product product, string payload)
            {
                bool paid = s_PayNextPurchase;
                s_PayNextPurchase = false;

                if (product == null || products.WithID(product.definition.id) != product)
                {
                    StartCoroutine(NextFrame(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable)));
                }
                else if (paid)
                {
                    product.transactionID = Guid.NewGuid().ToString("N");
                    product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + payload + "\"}";
                    StartCoroutine(NextFrame(() => m_Listener.ProcessPurchase(new PurchaseEventArgs(product))));
                }
                else
                {
                    Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " cancelled");
                    StartCoroutine(NextFrame(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled)));
                }
            }

            public void ConfirmPendingPurchase(Product product)
            {
                // This only logs, while Unity IAP finishes the pending transaction with the store.
                Debug.Log("UnityPurchasing: confirmed " + product.definition.id + " " + product.transactionID);
            }

            private IEnumerator NextFrame(Action answer)
            {
                yield return null;
                answer();
            }
        }
    }
}
