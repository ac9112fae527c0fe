/*
 * Tracks which tutorial steps the player has finished, with one flag per step key in local
 * storage. Get hands out one cached Item per key, and each Item reads and writes its flag directly
 * through the storage, keeping no state of its own.
 */
using System.Collections.Generic;
using CodeWriter;
using CodeWriter.Logging;
using CodeWriter.Storage;
using CodeWriter.Unity;

namespace Assets.game.logic.tutorial
{
    internal class Tutorial
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof (Tutorial));

        private readonly IStorage m_localStorage =
            Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage);

        private readonly Dictionary<string, Item> m_items = new Dictionary<string, Item>();

        public Tutorial()
        {
        }

        public Item Get(string key)
        {
            Item item;
            // Repeated calls with the same key return the same Item instance.
            if (!m_items.TryGetValue(key, out item))
            {
                m_items.Add(key, item = new Item(m_localStorage, key));
            }
            return item;
        }

        public class Item
        {
            private readonly IStorage m_localStorage;

            private readonly string m_key;

            public Item(IStorage localStorage, string key)
            {
                m_localStorage = localStorage;
                // The storage key is "Tutor." plus the step key, so "intro" becomes "Tutor.intro".
                m_key = "Tutor." + key;
            }

            public bool completed
            {
                get { return m_localStorage.GetInt(m_key, 0) == 1; }
                private set { m_localStorage.SetInt(m_key, value ? 1 : 0); }
            }

            public void Complete()
            {
                // Completing an already completed step does nothing, so the log line appears only
                // on the first completion.
                if (completed)
                {
                    return;
                }

                completed = true;
                m_log.DebugFormat("Tutorial {0} completed", m_key);
            }
        }
    }
}
