// Stands in for Unity IAP's PurchaseProcessingResult.
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only Pending; Unity IAP also has Complete.
    /// </summary>
    public enum PurchaseProcessingResult
    {
        Pending
    }
}
