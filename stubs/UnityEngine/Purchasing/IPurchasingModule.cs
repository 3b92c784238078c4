// Stands in for Unity IAP's IPurchasingModule.
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Has no Configure, unlike Unity IAP's.
    /// </summary>
    public interface IPurchasingModule
    {
    }
}
