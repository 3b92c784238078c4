// Stands in for Unity IAP's InitializationFailureReason.
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only NoProductsAvailable; Unity IAP also has PurchasingUnavailable and AppNotKnown.
    /// </summary>
    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }
}
