/*
 * Store catalogue read from config: every top-level key becomes a StoreItemDef with that key and
 * an amount, which is 0 when missing. StoreRepo looks items up by this key.
 */
using System.Collections.Generic;
using OEPFramework;
using UnityEngine;

namespace Assets.game.model.store
{
    public class StoreDef
    {
        public StoreItemDef[] items;

        public StoreDef(RawNode config)
        {
            var dict = config.dictionary;
            items = new StoreItemDef[dict.Count];

            var i = 0;
            foreach (KeyValuePair<string, object> kvp in dict)
            {
                items[i++] = new StoreItemDef(kvp.Key, config.GetNode(kvp.Key, '/'));
            }
        }
    }

    public class StoreItemDef
    {
        public string key;
        public int amount;

        public StoreItemDef(string key, RawNode config)
        {
            this.key = key;
            amount = config.GetInt("amount", 0);
        }
    }
}
