// Stands in for Unity IAP's IStoreController.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void ConfirmPendingPurchase(Product product);
    }
}
