// Stand-in for OEPFramework's LoopBehaviour (plain replacement: a plain class, not an engine
// object, whose LoopOn callbacks run until Drop).
using System;
using System.Collections.Generic;

namespace OEPFramework
{
    public abstract class LoopBehaviour : CodeWriter.Unity.IDroppable
    {
        private readonly List<EngineLoopManager.Entry> m_loopEntries = new List<EngineLoopManager.Entry>();
        private bool m_dropped;

        protected void LoopOn(int loop, Action action)
        {
            if (m_dropped)
            {
                return;
            }
            m_loopEntries.Add(EngineLoopManager.Add(loop, action));
        }

        // Stops every LoopOn callback, then calls OnDrop. A second Drop does nothing.
        public void Drop()
        {
            if (m_dropped)
            {
                return;
            }
            m_dropped = true;

            foreach (var entry in m_loopEntries)
            {
                EngineLoopManager.Remove(entry);
            }
            m_loopEntries.Clear();

            OnDrop();
        }

        protected virtual void OnDrop()
        {
        }

        protected static T FindObjectOfType<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }
    }
}
