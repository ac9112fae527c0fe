// Stand-in for CodeWriter's UnityStore (plain replacement, no real store): it answers unpaid.
// BuyProduct fails with OperationCanceledException, RestorePurchases finds 0, HasProduct is false;
// prices come from the UnityStoreProductsSettings asset. Only a test sets testPaid.
using System;
using System.Collections.Generic;
using CodeWriter.Async;

namespace CodeWriter.Purchasing.Unity
{
    public sealed class UnityStore : IStore
    {
        // TEST-ONLY switch: a test's own call sets it so purchases complete as paid (bought
        // products that are not consumable are then owned for HasProduct and RestorePurchases).
        // No start, setting or file sets it; it is false unless a test sets it.
        public static bool testPaid;

        private readonly Dictionary<string, UnityStoreProductsSettings.Product> m_products =
            new Dictionary<string, UnityStoreProductsSettings.Product>();
        private readonly List<string> m_owned = new List<string>();

        public event Action<string> productRestored;

        public Future Initialize(UnityStoreProductsSettings settings)
        {
            m_products.Clear();
            if (settings == null || settings.products == null)
            {
                UnityEngine.Debug.LogError("UnityStore: no products settings");
                return Future.Value();
            }
            foreach (var product in settings.products)
            {
                m_products[product.id] = product;
            }
            return Future.Value();
        }

        public bool HasProduct(string productId)
        {
            return m_owned.Contains(productId);
        }

        public string GetProductPrice(string productId)
        {
            UnityStoreProductsSettings.Product product;
            return m_products.TryGetValue(productId, out product) ? product.price : string.Empty;
        }

        public Future BuyProduct(string productId)
        {
            if (!testPaid)
            {
                UnityEngine.Debug.Log("Store: purchase of " + productId + " not paid");
                return Fail(new OperationCanceledException("Purchase of " + productId + " not paid (store stand-in)."));
            }

            UnityStoreProductsSettings.Product product;
            if (!m_products.TryGetValue(productId, out product))
            {
                return Fail(new ArgumentException("Unknown product " + productId + "."));
            }
            if (!product.consumable && !m_owned.Contains(productId))
            {
                m_owned.Add(productId);
            }
            UnityEngine.Debug.Log("Store: purchase of " + productId + " paid (test)");
            return Future.Value();
        }

        public Future<int> RestorePurchases()
        {
            var owned = m_owned.ToArray();
            foreach (var productId in owned)
            {
                if (productRestored != null)
                {
                    productRestored(productId);
                }
            }
            return Future.Value(owned.Length);
        }

        private static Future Fail(Exception exception)
        {
            return Future.Run(new Action(() => { throw exception; }));
        }
    }
}
