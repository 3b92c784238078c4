// Stands in for Unity IAP's IExtensionProvider.
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Has no GetExtension, unlike Unity IAP's.
    /// </summary>
    public interface IExtensionProvider
    {
    }
}
