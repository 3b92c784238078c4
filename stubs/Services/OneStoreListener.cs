// Stands in for the listener interface of the ONE store IAP wrapper.
namespace Mad
{
    public interface OneStoreListener
    {
        void OnInitialized(IapResponse.Response resData);
        void OnInitializeFailed(string message);
        void OnPurchaseFailed(string message);
        void ProcessPurchase(string resData);
    }
}
