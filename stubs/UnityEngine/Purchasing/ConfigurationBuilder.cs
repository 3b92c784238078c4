// Stands in for Unity IAP's ConfigurationBuilder.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeSpecificId = id;
            // This takes the first store ID, where Unity IAP picks the ID for the active store.
            foreach (KeyValuePair<string, string> storeId in storeIDs)
            {
                storeSpecificId = storeId.Value;
                break;
            }

            products.Add(new ProductDefinition(id, storeSpecificId));
            return this;
        }
    }
}
