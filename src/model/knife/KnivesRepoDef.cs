/*
 * Builds one KnifeDef per top-level config key, each created with KnifeMode.Medium; array order
 * follows the dictionary's enumeration order.
 */
using System.Collections.Generic;
using OEPFramework;

namespace Assets.game.model.knife
{
    public class KnivesRepoDef
    {
        public KnifeDef[] knives;

        public KnivesRepoDef(RawNode config)
        {
            var dict = config.dictionary;
            knives = new KnifeDef[dict.Count];

            var i = 0;
            foreach (KeyValuePair<string, object> kvp in dict)
            {
                knives[i++] = new KnifeDef(kvp.Key, KnifeMode.Medium, config.GetNode(kvp.Key, '/'));
            }
        }
    }
}
