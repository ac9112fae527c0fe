/*
 * Answers questions about store items from a StoreDef: the item list, an item's amount by key, and
 * the product type given by a key's prefix.
 */
using System;
using System.Linq;
using Assets.game.model.store;

namespace Assets.game.logic.storeRepo
{
    public class StoreRepo
    {
        private readonly StoreDef m_def;

        public StoreRepo(StoreDef def)
        {
            m_def = def;
        }

        public StoreItemDef[] items
        {
            get { return m_def.items; }
        }

        public int GetAmount(string key)
        {
            // First throws InvalidOperationException when no item has this key.
            return m_def.items.First((o) => o.key == key).amount;
        }

        public string GetProductType(string key)
        {
            // Prefixes are tested in order, so "tickets" is checked before "knife"; any other key
            // throws.
            if (key.StartsWith("tickets"))
            {
                return "tickets";
            }
            if (key.StartsWith("knife"))
            {
                return "knife";
            }
            throw new ArgumentException("Invalid key.");
        }
    }
}
