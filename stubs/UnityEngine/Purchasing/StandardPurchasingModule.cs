// Stands in for Unity IAP's StandardPurchasingModule.
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        /// <summary>
        /// A new module on every call, where Unity IAP returns one shared instance.
        /// </summary>
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }
}
