// Stands in for Unity IAP's ProductCollection.
namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        public Product[] all { get; private set; }

        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product WithID(string id)
        {
            foreach (Product product in all)
            {
                if (product.definition.id == id)
                    return product;
            }
            return null;
        }

        public Product WithStoreSpecificID(string id)
        {
            foreach (Product product in all)
            {
                if (product.definition.storeSpecificId == id)
                    return product;
            }
            return null;
        }
    }
}
