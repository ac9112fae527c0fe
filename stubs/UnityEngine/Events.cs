// Stand-in for the engine's UnityEngine.Events (plain replacement): UnityEvent and UnityEvent<T0>
// with runtime listeners only; a copied or loaded event starts without listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> m_calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_calls.RemoveAll(c => c.Equals(call));
        }

        public void RemoveAllListeners()
        {
            m_calls.Clear();
        }

        // Listeners added while it runs are called from the next Invoke on.
        public void Invoke()
        {
            foreach (var call in m_calls.ToArray())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            m_calls.RemoveAll(c => c.Equals(call));
        }

        public void RemoveAllListeners()
        {
            m_calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in m_calls.ToArray())
                call(arg0);
        }
    }
}
