// Stand-in for CodeWriter's UnityStoreProductsSettings asset (plain replacement): the store's
// products with their shown prices.
using System;
using UnityEngine;

namespace CodeWriter.Purchasing.Unity
{
    public sealed class UnityStoreProductsSettings : ScriptableObject
    {
        [Serializable]
        public sealed class Product
        {
            public string id;
            public string price;
            // A consumable product (e.g. a ticket pack) is used up; any other stays owned.
            public bool consumable;
        }

        [SerializeField] private Product[] m_products;

        public Product[] products
        {
            get { return m_products; }
        }
    }
}
