// Stands in for Unity IAP's PurchaseFailureReason.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        UserCancelled
    }
}
