/*
 * Describes knife sets read from config, where each top-level key becomes a set with a display
 * name, its knife list and an award. The parameterless constructors leave every field at its
 * default value.
 */
using System.Collections.Generic;
using OEPFramework;

namespace Assets.game.model.knifeSet
{
    public class KnifeSetAwardDef
    {
        public string type;
        public int amount;
        public string knife = null;

        public KnifeSetAwardDef()
        {
        }

        public KnifeSetAwardDef(RawNode config)
        {
            type = config.GetString("type", string.Empty);
            // A missing type gives an empty string, a missing amount gives 1, and a missing knife
            // stays null.
            amount = config.GetInt("amount", 1);
            knife = config.GetString("knife", null);
        }
    }

    public class KnifeSetDef
    {
        public string key;
        public string name;
        public string[] knives;
        public KnifeSetAwardDef award;

        public KnifeSetDef()
        {
        }

        public KnifeSetDef(string key, RawNode config)
        {
            this.key = key;
            name = config.GetString("name", string.Empty);
            knives = config.GetStringArray("knives");
            award = new KnifeSetAwardDef(config.GetNode("award", '/'));
        }
    }

    public class KnifeSetsDef
    {
        public KnifeSetDef[] sets;

        public KnifeSetsDef()
        {
        }

        public KnifeSetsDef(RawNode config)
        {
            var dict = config.dictionary;
            sets = new KnifeSetDef[dict.Count];

            var i = 0;
            foreach (KeyValuePair<string, object> kvp in dict)
            {
                // Each set's key is its config key, and order follows dictionary enumeration.
                sets[i++] = new KnifeSetDef(kvp.Key, config.GetNode(kvp.Key, '/'));
            }
        }
    }
}
