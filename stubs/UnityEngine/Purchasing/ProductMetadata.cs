// Stands in for Unity IAP's ProductMetadata.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        private string m_Title;
        private string m_Description;
        private string m_CurrencyCode;
        private decimal m_Price;

        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            m_Title = title;
            m_Description = description;
            m_CurrencyCode = currencyCode;
            m_Price = localizedPrice;
        }
    }
}
