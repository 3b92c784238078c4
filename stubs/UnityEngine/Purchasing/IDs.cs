// Stands in for Unity IAP's IDs: a product's store-specific id per store name.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private Dictionary<string, string> m_Dic = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                m_Dic[store] = id;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_Dic.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
