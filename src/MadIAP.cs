/*
 * Runs in-app purchases for a Unity game over two backends: Unity IAP for the editor, Google and
 * iOS, and a OneStore path through MadOneStoreIAP, while a DsAPI server hands out payloads and
 * verifies receipts. A purchase flows buyProduct → requestPayLoad → store purchase →
 * ProcessPurchase/responsePurchase → requestVerify → responseVerify → requestConsume →
 * onConsumeResult. _processProductId marks the single purchase in flight, and _requestId ties each
 * server reply to the request that caused it. Store deliveries that arrive with no purchase in
 * flight are parked in _notYetConsumeProductList until notYetConsumeProduct verifies them.
 * initProducts must run before any buying, and the result delegates are cleared after a single
 * use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Mad;

/// <summary>
/// Implements both Unity IAP's IStoreListener and OneStoreListener, so one object receives
/// callbacks from either backend. The overloads of OnInitialized, OnInitializeFailed,
/// OnPurchaseFailed and ProcessPurchase tell the two apart by parameter type: Unity IAP passes its
/// own types, OneStore passes strings or IapResponse.
/// </summary>
public class MadIAP : IStoreListener, OneStoreListener
{
    private const string ONESTORE_NAME = "OneStore";

    /// <summary>
    /// When true, requestPayLoad, requestVerify and requestConsume bypass the DsAPI server and
    /// confirm purchases on the client alone.
    /// </summary>
    private bool ONLY_CLIENT_TEST = false;

    private IStoreController _storeController;
    private IExtensionProvider _extensionProvider;

    private bool _available;
    public string _onstoreAppId = string.Empty;
    public bool _onestoreDebugPurchase = true;
    /// <summary>
    /// -1 means no server request is outstanding; responsePayLoad and responseVerify drop any reply
    /// whose id differs from this value.
    /// </summary>
    private int _requestId = -1;

    private InitDelegate _initDelegatte;
    /// <summary>
    /// Keyed by product definition id, so a second unconsumed delivery of the same product
    /// overwrites the first entry.
    /// </summary>
    private Dictionary<string, Product> _notYetConsumeProductList;
    private NotiNotYetConsumeDelegate _notiNotYetDelegate;
    private NotYetConsumeDelegate _notYetConsumeDelegate;
    private BuyDelegate _buyDelegate;

    private DsRequestErrorDelegate _errorDelegate;
    /// <summary>
    /// Non-null while a buy or not-yet-consume flow is running, and buyProduct and
    /// notYetConsumeProduct refuse to start while it is set. Every path that ends a flow calls
    /// onConsumeResult and then resets it to null.
    /// </summary>
    private string _processProductId;


    private StoreType _store;
    private string _userId;
    private IDictionary<ProductType, PurchaseProductInfo> _productsInfo;

    public void setErrorDelegate(DsRequestErrorDelegate callback)
    {
        this._errorDelegate = callback;
    }

    /// <summary>
    /// Unity IAP success callback: keeps the controller for later lookups and purchases, marks the
    /// service available and fires the one-shot init delegate.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this._storeController = controller;
        this._extensionProvider = extensions;
        this._available = true;

        foreach (var p in controller.products.all)
        {
        }

        onInitProductsResult(true);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        this._available = false;
        onInitProductsResult(false);
    }

    /// <summary>
    /// Reports the failure against the in-flight product id rather than the product passed in, then
    /// responsePurchase reports false and clears the flow.
    /// </summary>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        responsePurchase(false, _storeController.products.WithID(_processProductId));
    }

    /// <summary>
    /// Every path returns Pending, so Unity IAP keeps each transaction open until requestConsume
    /// calls ConfirmPendingPurchase after the server has verified it.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // A delivery whose transaction id matches the last one seen is ignored, so the same
        // transaction is not processed twice in a row.
        if (!string.IsNullOrEmpty(before_transaction_id) && before_transaction_id.Equals(e.purchasedProduct.transactionID))
        {
            return PurchaseProcessingResult.Pending;
        }

        before_transaction_id = e.purchasedProduct.transactionID;

        // No flow in progress means buyProduct did not start this purchase; it is parked for
        // notYetConsumeProduct, and the game is told its definition id.
        if (this._processProductId == null)
        {
            string addProductKey = e.purchasedProduct.definition.id;

            this._notYetConsumeProductList[addProductKey] = e.purchasedProduct;

            string notYetPrintLog = string.Empty;
            foreach (var p in _notYetConsumeProductList)
            {
                notYetPrintLog += p.ToString();
                notYetPrintLog += ", ";
            }

            if (_notiNotYetDelegate != null)
            {
                _notiNotYetDelegate(addProductKey);
            }

            return PurchaseProcessingResult.Pending;
        }

        responsePurchase(true, e.purchasedProduct);
        return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    /// Last transaction id seen by ProcessPurchase(PurchaseEventArgs), used only for the repeat
    /// check at its start.
    /// </summary>
    private string before_transaction_id = null;

    /// <summary>
    /// OneStore initialization result; unlike the Unity IAP overload, no controller is kept, so
    /// OneStore lookups go through MadOneStoreIAP.
    /// </summary>
    public void OnInitialized(IapResponse.Response resData)
    {
        this._available = true;

        onInitProductsResult(true);
    }

    public void OnInitializeFailed(string message)
    {
        this._available = false;
        onInitProductsResult(false);
    }

    public void OnPurchaseFailed(string message)
    {
        responsePurchase(false, message);
    }

    /// <summary>
    /// OneStore delivers the purchase result as a string, which goes straight to the string
    /// overload of responsePurchase and then to verification.
    /// </summary>
    public void ProcessPurchase(string resData)
    {
        responsePurchase(true, resData);
    }

    /// <summary>
    /// Registered with DsAPI in init, so server request errors reach whatever delegate the game set
    /// with setErrorDelegate.
    /// </summary>
    private void requestError(int reqId, int resStatusCode, string msg)
    {
        if (this._errorDelegate != null)
        {
            this._errorDelegate(reqId, resStatusCode, msg);
        }
    }

    /// <summary>
    /// First step of a purchase. It obtains a developer payload for productId and hands it to
    /// requestPurchase, either directly or after a server round trip.
    /// </summary>
    private void requestPayLoad(string productId)
    {
        // Client test mode skips the server and purchases with a fixed payload string.
        if (this.ONLY_CLIENT_TEST)
        {
            Product product = null;
            if (this._storeController != null)
            {
                this._storeController.products.WithID(productId);
            }

            requestPurchase(product, "onlyClientTestPayLoad");

            return;
        }

        // Editor and iOS use a fixed payload and buy at once. Google and OneStore ask the server
        // for a payload and continue in responsePayLoad.
        switch (this._store)
        {
            case StoreType.NONE:
                requestPayLoadForEditor(productId);
                break;

            case StoreType.GOOGLE:
                requestPayLoadForGoogle(productId);
                break;

            case StoreType.IOS:
                requestPayLoadForIOS(productId);
                break;

            case StoreType.ONESTORE:
                requestPayLoadForOneStore(productId);
                break;
        }
    }

    /// <summary>
    /// A product unknown to the controller ends the flow as a failure through onConsumeResult; the
    /// Google, iOS and OneStore variants follow the same pattern.
    /// </summary>
    private void requestPayLoadForEditor(string productId)
    {
        Product product = this._storeController.products.WithID(productId);
        if (product == null)
        {
            onConsumeResult(false, this._processProductId);
            this._processProductId = null;
            return;
        }

        requestPurchase(product, "testPayLoad");
    }

    private void requestPayLoadForGoogle(string productId)
    {
        Product product = this._storeController.products.WithID(productId);
        if (product == null)
        {
            onConsumeResult(false, this._processProductId);
            this._processProductId = null;
            return;
        }

        // The service code sent to the server is MadUtil's hash of the product's store-specific
        // id.
        int serviceCode = MadUtil.instance.getHash(product.definition.storeSpecificId);
        double price = 0;
        // The price comes from a fixed table keyed by definition id; an id not listed sends a
        // price of 0.
        switch (productId)
        {
            case "gameSpeedUp": price = 5000; break;
            case "gameSUpExtend": price = 9000; break;
            case "cfRewardUp": price = 5000; break;

            case "cash1": price = 5000; break;
            case "cash2": price = 10000; break;
            case "cash3": price = 30000; break;
            case "cash4": price = 100000; break;

            case "characterPackage1": price = 5000; break;
            case "characterPackage2": price = 20000; break;
            case "characterPackage3": price = 60000; break;
            case "characterPackage3_1": price = 80000; break;
            case "indieBook": price = 20000; break;
            case "driftingBook": price = 20000; break;
            case "fixedCharge": price = 1000; break;
            case "mileagePackage": price = 10000; break;
        }

        // Keeps the returned request id so that responsePayLoad accepts only the reply to this
        // request.
        this._requestId = DsAPI.instance.requestGooglePayLoad(this._userId, serviceCode, price, responsePayLoad);
    }

    private void requestPayLoadForIOS(string productId)
    {
        Product product = this._storeController.products.WithID(productId);
        if (product == null)
        {
            onConsumeResult(false, this._processProductId);
            this._processProductId = null;
            return;
        }

        requestPurchase(product, "iosPayLoad");
    }

    private void requestPayLoadForOneStore(string productId)
    {
        // OneStore products are looked up in MadOneStoreIAP rather than the Unity IAP controller,
        // which this backend never receives.
        MadOneStoreIAP.ProductInfo productInfo = MadOneStoreIAP.instance.getProductInfo(productId);
        if (productInfo == null)
        {
            onConsumeResult(false, this._processProductId);
            this._processProductId = null;
            return;
        }

        int serviceCode = MadUtil.instance.getHash(productInfo.storeId);

        this._requestId = DsAPI.instance.requestOneStorePayLoad(this._userId, serviceCode, responsePayLoad);
    }

    /// <summary>
    /// Server reply to a Google or OneStore payload request. _requestId is reset before parsing, so
    /// a failure below still leaves no request outstanding.
    /// </summary>
    private void responsePayLoad(int id, string resData)
    {
        if (id != _requestId) return;
        _requestId = -1;

        string developerPayLoad = getDeveloperPayLoad(resData);
        if (developerPayLoad == null)
        {
            onConsumeResult(false, this._processProductId);
            this._processProductId = null;
            return;
        }

        // OneStore leaves product null because requestPurchase buys on that backend by
        // _processProductId instead.
        Product product = null;
        switch (this._store)
        {
            case StoreType.NONE:
            case StoreType.GOOGLE:
            case StoreType.IOS:
                product = this._storeController.products.WithID(this._processProductId);
                break;

            case StoreType.ONESTORE:
                break;
        }

        requestPurchase(product, developerPayLoad);
    }

    /// <summary>
    /// Accepts either a wrapper object or a flat object. For example,
    /// {"payLoadData":{"developerPayLoad":"x"}} and {"developerPayLoad":"x"} both yield "x".
    /// Unparsable JSON, a missing key or a non-string value yields null, which responsePayLoad
    /// treats as failure.
    /// </summary>
    private string getDeveloperPayLoad(string response)
    {
        Dictionary<string, object> jsonObj = MadUtil.instance.jsonObjToJsonStr<Dictionary<string, object>>(response);

        if (jsonObj == null)
        {
            return null;
        }

        Dictionary<string, object> payLoadData = null;
        if (jsonObj.ContainsKey("payLoadData"))
        {
            payLoadData = jsonObj["payLoadData"] as Dictionary<string, object>;
        }
        else
        {
            payLoadData = jsonObj;
        }

        if (!payLoadData.ContainsKey("developerPayLoad"))
        {
            return null;
        }

        string developerPayLoad = payLoadData["developerPayLoad"] as string;

        return developerPayLoad;
    }

    /// <summary>
    /// Unity IAP stores pass the payload to InitiatePurchase, whose result comes back through
    /// ProcessPurchase or OnPurchaseFailed. OneStore requests payment by the in-flight product id.
    /// </summary>
    private void requestPurchase(Product product, string payLoad)
    {
        switch (this._store)
        {
            case StoreType.NONE:
            case StoreType.GOOGLE:
            case StoreType.IOS:
                this._storeController.InitiatePurchase(product, payLoad);
                break;

            case StoreType.ONESTORE:
                MadOneStoreIAP.instance.RequestPaymenet(this._processProductId, payLoad);
                break;
        }
    }

    /// <summary>
    /// Unity IAP purchase outcome. A failure, or a purchase without a receipt, ends the flow, since
    /// verification needs the receipt.
    /// </summary>
    private void responsePurchase(bool success, Product product)
    {
        if (!success)
        {
            onConsumeResult(false, this._processProductId);
            this._processProductId = null;
            return;
        }
        else if (!product.hasReceipt)
        {
            onConsumeResult(false, this._processProductId);
            this._processProductId = null;
            return;
        }

        requestVerify(product);
    }

    /// <summary>
    /// OneStore purchase outcome: a failure or a null result ends the flow; otherwise the result
    /// string is verified.
    /// </summary>
    private void responsePurchase(bool success, string result)
    {
        if (!success)
        {
            onConsumeResult(false, this._processProductId);
            this._processProductId = null;
            return;
        }
        else if (result == null)
        {
            onConsumeResult(false, this._processProductId);
            this._processProductId = null;
            return;
        }
        else
        {
            requestVerify(result);
        }
    }

    /// <summary>
    /// Sends the receipt and store-specific id to the server for verification. Editor purchases
    /// (NONE) skip the server and are consumed at once. OneStore does nothing here, because its
    /// receipts go through the string overload.
    /// </summary>
    private void requestVerify(Product product)
    {
        string receipt = product.receipt;
        string productId = product.definition.storeSpecificId;
        double price = 0;

        // Same price table as the Google payload step, but keyed by _processProductId; of the
        // calls below, only the iOS request sends the price.
        switch (_processProductId)
        {
            case "gameSpeedUp": price = 5000; break;
            case "gameSUpExtend": price = 9000; break;
            case "cfRewardUp": price = 5000; break;

            case "cash1": price = 5000; break;
            case "cash2": price = 10000; break;
            case "cash3": price = 30000; break;
            case "cash4": price = 100000; break;

            case "characterPackage1": price = 5000; break;
            case "characterPackage2": price = 20000; break;
            case "characterPackage3": price = 60000; break;
            case "characterPackage3_1": price = 80000; break;
            case "indieBook": price = 20000; break;
            case "driftingBook": price = 20000; break;
            case "fixedCharge": price = 1000; break;
            case "mileagePackage": price = 10000; break;
        }

        if (ONLY_CLIENT_TEST)
        {
            requestConsume(product);
            return;
        }

        switch (this._store)
        {
            case StoreType.NONE:
                requestConsume(product);
                break;

            case StoreType.GOOGLE:
                this._requestId = DsAPI.instance.requestGoogleVerifyReceipt(productId, receipt, responseVerify);
                break;

            case StoreType.IOS:
                this._requestId = DsAPI.instance.requestiOSVerifyReceipt(this._userId, price, productId, receipt, responseVerify);
                break;

            case StoreType.ONESTORE:
                break;
        }
    }

    /// <summary>
    /// String receipts are verified only for OneStore; for any other store this does nothing.
    /// </summary>
    private void requestVerify(string result)
    {
        if (this._store == StoreType.ONESTORE)
        {
            this._requestId = DsAPI.instance.requestOneStoreVerifyReceipt(result, _processProductId, responseVerify);
        }
    }

    /// <summary>
    /// Server verification reply. It decides whether to confirm the purchase and which product
    /// definition the server actually verified.
    /// </summary>
    private void responseVerify(int id, string resData)
    {
        if (id != _requestId)
        {
            return;
        }

        _requestId = -1;

        Dictionary<string, object> jsonObj = MadUtil.instance.jsonObjToJsonStr<Dictionary<string, object>>(resData);

        if (jsonObj == null)
        {
            onConsumeResult(false, this._processProductId);
            this._processProductId = null;
            return;
        }

        bool verifySuccess = false;
        // Verification counts as successful only when "success" holds a bool true; a missing key
        // or another type counts as failure.
        if (jsonObj.ContainsKey("success") && jsonObj["success"] is bool)
        {
            verifySuccess = (bool)jsonObj["success"];
        }

        Product product = null;
        if (!verifySuccess)
        {
            // On Google, a failed verification with detail 3 still confirms the purchase and
            // reports success through requestConsume. Any other failure reports false and clears
            // the flow.
            if (this._store == StoreType.GOOGLE && (int)jsonObj["detail"] == 3)
            {
                if (this._storeController != null)
                {
                    product = this._storeController.products.WithID(this._processProductId);
                }

                requestConsume(product);
            }
            else
            {
                onConsumeResult(false, this._processProductId);
                this._processProductId = null;
            }

            return;
        }

        if (!jsonObj.ContainsKey("product_id"))
        {
            onConsumeResult(false, this._processProductId);
            this._processProductId = null;
            return;
        }

        // The server returns a store-specific id, which is mapped back to its definition id. If
        // that differs from the in-flight id, the in-flight id is replaced. For example, an
        // in-flight "cash1" whose reply names the store id of "cash2" is confirmed and reported as
        // "cash2".
        string processProductId = jsonObj["product_id"].ToString();
        if (this._storeController != null)
        {
            Product pro = this._storeController.products.WithStoreSpecificID(processProductId);
            string definitionId = pro.definition.id;
            if (this._processProductId.CompareTo(definitionId) != 0)
            {
                this._processProductId = definitionId;
            }

            product = this._storeController.products.WithID(this._processProductId);
        }

        requestConsume(product);
    }

    /// <summary>
    /// Final step. ConfirmPendingPurchase finishes the transaction that ProcessPurchase left
    /// Pending. Success is reported even when no product was confirmed, as for OneStore or a null
    /// product.
    /// </summary>
    private void requestConsume(Product product)
    {
        if (ONLY_CLIENT_TEST)
        {
            if (product != null)
            {
                this._storeController.ConfirmPendingPurchase(product);
            }
        }
        else
        {
            switch (this._store)
            {
                case StoreType.NONE:
                case StoreType.GOOGLE:
                case StoreType.IOS:
                    if (product != null)
                    {
                        this._storeController.ConfirmPendingPurchase(product);
                    }
                    break;

                case StoreType.ONESTORE:
                    break;
            }
        }

        onConsumeResult(true, this._processProductId);
        this._processProductId = null;
        return;
    }

    public void setDaeriService(string dsReqUrl, string serviceName, string daeriKey)
    {
        DsAPI.instance.setDaeriService(dsReqUrl, serviceName, daeriKey);
    }

    public void setCheckApply(bool apply, string testKey)
    {
        DsAPI.instance.setCheckApply(apply, testKey);
    }

    /// <summary>
    /// Lazy singleton: the first access constructs the instance and runs init once.
    /// </summary>
    private static MadIAP _instance = null;
    public static MadIAP instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MadIAP();
                _instance.init();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Until initProducts or the userId setter change them, the store defaults to GOOGLE and the
    /// user id to the device's unique id.
    /// </summary>
    private void init()
    {
        DsAPI.instance.setErrorDelegate(requestError);

        this._notYetConsumeProductList = new Dictionary<string, Product>();

        this._store = StoreType.GOOGLE;
        this._userId = MadUtil.instance.getDeviceUniqueId();
    }

    /// <summary>
    /// Registers every configured product with a Unity IAP builder, then starts the selected
    /// backend. The init delegate fires once from OnInitialized or OnInitializeFailed, or right
    /// away if no product type is configured.
    /// </summary>
    public void initProducts(StoreType storeType, IDictionary<ProductType, PurchaseProductInfo> productsInfo, InitDelegate initDelegate, NotiNotYetConsumeDelegate notiNotYetDelegate)
    {
        this._store = storeType;
        this._initDelegatte = initDelegate;
        this._notiNotYetDelegate = notiNotYetDelegate;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Uses the non-short-circuit | so all three helpers always run and register their
        // products; || would skip the rest once one returned true.
        bool isHasProducts = this.addConsumeProductsToConfigurationBuilder(builder, productsInfo)
                          | this.addNonConsumeProductsToConfigurationBuilder(builder, productsInfo)
                          | this.addSubscriptionProductsToConfigurationBuilder(builder, productsInfo);

        if (!isHasProducts)
        {
            onInitProductsResult(false);
            return;
        }

        this._productsInfo = productsInfo;

        switch (this._store)
        {
            case StoreType.NONE:
            case StoreType.GOOGLE:
            case StoreType.IOS:
                UnityPurchasing.Initialize(this, builder);
                break;

            case StoreType.ONESTORE:
                // OneStore needs oneStoreAppId to be set before this call, and it gets the raw
                // product info instead of the builder.
                MadOneStoreIAP.instance.Initialize(this._onstoreAppId, this, productsInfo);
                break;
        }
    }

    /// <summary>
    /// Returns true whenever a Consumable entry exists, even with no ids in it. Each id is
    /// registered with its per-store ids. The NonConsumable and Subscription helpers below work the
    /// same way.
    /// </summary>
    private bool addConsumeProductsToConfigurationBuilder(ConfigurationBuilder builder, IDictionary<ProductType, PurchaseProductInfo> productsInfo)
    {
        if (!productsInfo.ContainsKey(ProductType.Consumable))
        {
            return false;
        }

        PurchaseProductInfo info = productsInfo[ProductType.Consumable];
        string[] productIdList = info.getIDList();
        foreach (string productId in productIdList)
        {
            builder.AddProduct(productId, ProductType.Consumable, info.getStoreIDs(productId));
        }

        return true;
    }

    private bool addNonConsumeProductsToConfigurationBuilder(ConfigurationBuilder builder, IDictionary<ProductType, PurchaseProductInfo> productsInfo)
    {
        if (!productsInfo.ContainsKey(ProductType.NonConsumable))
        {
            return false;
        }

        PurchaseProductInfo info = productsInfo[ProductType.NonConsumable];
        string[] productIdList = info.getIDList();
        foreach (string productId in productIdList)
        {
            builder.AddProduct(productId, ProductType.NonConsumable, info.getStoreIDs(productId));
        }

        return true;
    }

    private bool addSubscriptionProductsToConfigurationBuilder(ConfigurationBuilder builder, IDictionary<ProductType, PurchaseProductInfo> productsInfo)
    {
        if (!productsInfo.ContainsKey(ProductType.Subscription))
        {
            return false;
        }

        PurchaseProductInfo info = productsInfo[ProductType.Subscription];
        string[] productIdList = info.getIDList();
        foreach (string productId in productIdList)
        {
            builder.AddProduct(productId, ProductType.Subscription, info.getStoreIDs(productId));
        }

        return true;
    }

    /// <summary>
    /// Fires the init delegate at most once and then clears it, so a later initialization callback
    /// reports nothing.
    /// </summary>
    private void onInitProductsResult(bool success)
    {
        if (this._initDelegatte != null)
        {
            this._initDelegatte(success);
            this._initDelegatte = null;
        }
    }

    public string oneStoreAppId
    {
        set
        {
            this._onstoreAppId = value;
        }

        get
        {
            return this._onstoreAppId;
        }
    }

    public string userId
    {
        set
        {
            this._userId = value;
        }

        get
        {
            return this._userId;
        }
    }

    public bool available
    {
        get
        {
            return this._available;
        }
    }

    /// <summary>
    /// Gathers ids of every product type that have an entry for the current store. It returns null,
    /// not an empty array, when the service is unavailable or nothing matches.
    /// </summary>
    public string[] getProductIdList()
    {
        if (!this.available)
        {
            return null;
        }

        List<string> productIdList = new List<string>();

        foreach (KeyValuePair<ProductType, PurchaseProductInfo> data in this._productsInfo)
        {
            string[] productIds = data.Value.getIDList(this._store);
            if (productIds == null)
            {
                continue;
            }

            productIdList.AddRange(productIds);
        }

        if (productIdList.Count <= 0)
        {
            return null;
        }

        return productIdList.ToArray();
    }

    /// <summary>
    /// Null when the service is unavailable or the type was never configured; otherwise this type's
    /// ids filtered by the current store.
    /// </summary>
    public string[] getProductIdList(ProductType productType)
    {
        if (!this.available)
        {
            return null;
        }

        if (!this._productsInfo.ContainsKey(productType))
        {
            return null;
        }

        PurchaseProductInfo info = this._productsInfo[productType];
        return info.getIDList(this._store);
    }

    /// <summary>
    /// Never returns null: when unavailable or unknown, it returns placeholder metadata whose title
    /// field is "unavailable".
    /// </summary>
    public ProductMetadata getProductInfo(string productId)
    {
        if (!this.available)
        {
            return new ProductMetadata("0", productId, "unavailable", "0000", 0);
        }

        if (this._store == StoreType.ONESTORE)
        {
            MadOneStoreIAP.ProductInfo productInfo = MadOneStoreIAP.instance.getProductInfo(productId);
            if (productInfo == null)
            {
                return new ProductMetadata("0", productId, "unavailable", "0000", 0);
            }
            return productInfo.metaData;
        }

        Product product = this._storeController.products.WithID(productId);
        if (product == null)
        {
            return new ProductMetadata("0", productId, "unavailable", "0000", 0);
        }

        return product.metadata;
    }

    /// <summary>
    /// Returns false at once if a flow is running or the service is unavailable. True only means
    /// the flow started; the outcome arrives later through buyDelegate.
    /// </summary>
    public bool buyProduct(string productId, BuyDelegate buyDelegate)
    {
        if (this._processProductId != null)
        {
            return false;
        }

        if (!this.available)
        {
            return false;
        }

        this._processProductId = productId;
        this._buyDelegate = buyDelegate;

        requestPayLoad(productId);

        return true;
    }

    /// <summary>
    /// Finishes a purchase parked by ProcessPurchase. Since the purchase already exists, it goes
    /// straight to verification. OneStore is refused because only the Unity IAP callback parks
    /// products. The id must be in the parked list.
    /// </summary>
    public bool notYetConsumeProduct(string notYetProductId, NotYetConsumeDelegate notYetConsumeDelegate)
    {
        if (this._store == StoreType.ONESTORE)
        {
            return false;
        }

        if (this._processProductId != null)
        {
            return false;
        }

        if (!this.available)
        {
            return false;
        }

        string notYetPrintLog = string.Empty;
        foreach (var p in _notYetConsumeProductList)
        {
            notYetPrintLog += p.ToString();
            notYetPrintLog += ", ";
        }

        if (!this._notYetConsumeProductList.ContainsKey(notYetProductId))
        {
            return false;
        }

        this._processProductId = notYetProductId;
        this._notYetConsumeDelegate = notYetConsumeDelegate;

        Product product = this._notYetConsumeProductList[this._processProductId];
        requestVerify(product);

        return true;
    }

    /// <summary>
    /// Reports the end of a flow. With a null id, only the buy delegate hears failure. A parked
    /// product is removed only on success, so a failed one can be retried. Both delegates may fire
    /// when a bought product was also parked.
    /// </summary>
    private void onConsumeResult(bool success, string processProductId)
    {
        if (processProductId == null)
        {
            if (this._buyDelegate != null)
            {
                this._buyDelegate(false);
                this._buyDelegate = null;
            }

            return;
        }

        if (this._notYetConsumeProductList.ContainsKey(processProductId))
        {
            if (success)
            {
                this._notYetConsumeProductList.Remove(processProductId);
            }

            if (this._notYetConsumeDelegate != null)
            {
                this._notYetConsumeDelegate(success, processProductId);
                this._notYetConsumeDelegate = null;
            }
        }

        if (this._buyDelegate != null)
        {
            this._buyDelegate(success);
            this._buyDelegate = null;
        }
    }


    /// <summary>
    /// Per-product-type catalog that maps each game product id to its store-specific ids.
    /// Enumerating an entry yields pairs of store name (key) and store product id (value), as the
    /// loops below read them.
    /// </summary>
    public class PurchaseProductInfo
    {
        private ProductType _productType;
        private IDictionary<string, IDs> _productInfo;

        public PurchaseProductInfo(ProductType productType)
        {
            this._productType = productType;
            this._productInfo = new Dictionary<string, IDs>();
        }

        public ProductType productType
        {
            get
            {
                return this._productType;
            }
        }

        public IDictionary<string, IDs> productInfo
        {
            get
            {
                return this._productInfo;
            }
        }

        /// <summary>
        /// Adding the same product id for another store extends its existing entry instead of
        /// creating a new one.
        /// </summary>
        public void addProductInfo(string productId, string storeProductId, StoreType storeType)
        {
            string storeName = this.getStoreName(storeType);
            IDs productIDs = null;

            if (this._productInfo.ContainsKey(productId))
            {
                productIDs = this._productInfo[productId];
                productIDs.Add(storeProductId, storeName);
                this._productInfo[productId] = productIDs;
            }
            else
            {
                productIDs = new IDs();
                productIDs.Add(storeProductId, storeName);
                this._productInfo.Add(productId, productIDs);
            }
        }
        /// <summary>
        /// The names match Unity IAP's store names, so lookups by store compare against what the
        /// builder receives; NONE and any other value map to "None".
        /// </summary>
        private string getStoreName(StoreType storeType)
        {
            string name = "None";

            switch (storeType)
            {
                case StoreType.GOOGLE:
                    name = "GooglePlay";
                    break;

                case StoreType.IOS:
                    name = "AppleAppStore";
                    break;

                case StoreType.ONESTORE:
                    name = ONESTORE_NAME;
                    break;
            }

            return name;
        }

        /// <summary>
        /// Reverse lookup by linear scan: returns the first game id with any store id equal to
        /// storeProductId, or null if none.
        /// </summary>
        public string getProductId(string storeProductId)
        {
            foreach (KeyValuePair<string, IDs> data in this._productInfo)
            {
                foreach (KeyValuePair<string, string> productIdPair in data.Value)
                {
                    if (productIdPair.Value == storeProductId)
                    {
                        return data.Key;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Goes through getStoreIDs, so an unknown productId throws KeyNotFoundException instead of
        /// returning null.
        /// </summary>
        public string getStoreProductId(string productId, StoreType storeType)
        {
            string storeName = this.getStoreName(storeType);
            IDs productIDs = this.getStoreIDs(productId);

            foreach (KeyValuePair<string, string> data in productIDs)
            {
                if (data.Key == storeName)
                {
                    return data.Value;
                }
            }

            return null;
        }

        public string[] getIDList()
        {
            List<string> productIDList = new List<string>();

            ICollection<string> productIds = this._productInfo.Keys;
            foreach (string productId in productIds)
            {
                productIDList.Add(productId);
            }

            return productIDList.ToArray();
        }

        public string[] getIDList(StoreType storeType)
        {
            string storeName = this.getStoreName(storeType);

            return this.getIDList(storeName);
        }

        /// <summary>
        /// Lists only products that have an entry for storeName; the result may be empty but is
        /// never null.
        /// </summary>
        public string[] getIDList(string storeName)
        {
            List<string> productIDList = new List<string>();

            ICollection<string> productIds = this._productInfo.Keys;
            foreach (string productId in productIds)
            {
                if (this.isStoreProduct(this._productInfo[productId], storeName))
                {
                    productIDList.Add(productId);
                }
            }

            return productIDList.ToArray();
        }

        private bool isStoreProduct(IDs productIDs, string storeName)
        {
            foreach (KeyValuePair<string, string> data in productIDs)
            {
                if (data.Key == storeName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Dictionary indexer: an id that was never added throws KeyNotFoundException.
        /// </summary>
        public IDs getStoreIDs(string productId)
        {
            return this._productInfo[productId];
        }
    }


    public delegate void InitDelegate(bool success);
    public delegate void NotiNotYetConsumeDelegate(string notYetConsumeId);
    public delegate void NotYetConsumeDelegate(bool success, string completeId);
    public delegate void BuyDelegate(bool success);

    public delegate void DsRequestErrorDelegate(int id, int statusCode, string msg);

    /// <summary>
    /// NONE selects the editor path, which uses Unity IAP with a fixed payload and no server
    /// verification.
    /// </summary>
    public enum StoreType
    {
        NONE, GOOGLE, IOS, ONESTORE
    }
}
