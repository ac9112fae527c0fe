// Stand-in for OEPFramework's EngineLoopManager (plain replacement: callbacks per loop id,
// run in registration order when the game's GameLoop executes that loop).
using System;
using System.Collections.Generic;

namespace OEPFramework
{
    public static class EngineLoopManager
    {
        internal sealed class Entry
        {
            public readonly Action action;
            public bool removed;

            public Entry(Action action)
            {
                this.action = action;
            }
        }

        private static readonly Dictionary<int, List<Entry>> m_loops = new Dictionary<int, List<Entry>>();

        internal static void AddLoop(int loop)
        {
            if (!m_loops.ContainsKey(loop))
            {
                m_loops.Add(loop, new List<Entry>());
            }
        }

        internal static void Reset()
        {
            foreach (var list in m_loops.Values)
            {
                foreach (var entry in list)
                {
                    entry.removed = true;
                }
            }
            m_loops.Clear();
        }

        internal static Entry Add(int loop, Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            List<Entry> list;
            if (!m_loops.TryGetValue(loop, out list))
            {
                throw new InvalidOperationException("Loop " + loop + " does not exist; call Loops.Setup() first");
            }

            var entry = new Entry(action);
            list.Add(entry);
            return entry;
        }

        internal static void Remove(Entry entry)
        {
            if (entry == null || entry.removed)
            {
                return;
            }

            entry.removed = true;
            foreach (var list in m_loops.Values)
            {
                if (list.Remove(entry))
                {
                    return;
                }
            }
        }

        // Runs every callback of the loop once. Callbacks added during the run start with the
        // next run; callbacks removed during the run are skipped. A failing callback is logged
        // and the others still run, as engine messages do.
        public static void Execute(int loop)
        {
            List<Entry> list;
            if (!m_loops.TryGetValue(loop, out list) || list.Count == 0)
            {
                return;
            }

            var snapshot = list.ToArray();
            foreach (var entry in snapshot)
            {
                if (entry.removed)
                {
                    continue;
                }

                try
                {
                    entry.action();
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError(ex);
                }
            }
        }
    }
}
