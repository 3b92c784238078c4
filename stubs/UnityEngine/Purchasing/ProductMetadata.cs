// Stands in for Unity IAP's ProductMetadata.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }

        /// <summary>
        /// Only the price string is kept, while Unity IAP also exposes title, description, currency
        /// and price.
        /// </summary>
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
        }
    }
}
