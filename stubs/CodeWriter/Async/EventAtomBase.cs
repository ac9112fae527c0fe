// Stand-in for CodeWriter.Async's EventAtomBase<T> (plain replacement: an atom whose value comes
// from a getter and which refreshes when an outside event fires, subscribed only while observed).
using System;

namespace CodeWriter.Async
{
    public abstract class EventAtomBase<T> : Atom<T>
    {
        private readonly Action<Action<T>> m_subscribe;
        private readonly Action<Action<T>> m_unsubscribe;
        private readonly Action<T> m_handler;
        private bool m_subscribed;

        protected EventAtomBase(Func<T> getter, Action<Action<T>> subscribe, Action<Action<T>> unsubscribe)
            : base(getter, null)
        {
            m_subscribe = subscribe;
            m_unsubscribe = unsubscribe;
            m_handler = OnEvent;
        }

        protected override void OnActive()
        {
            base.OnActive();
            if (!m_subscribed && m_subscribe != null)
            {
                m_subscribe(m_handler);
                m_subscribed = true;
            }
        }

        protected override void OnInactive()
        {
            if (m_subscribed && m_unsubscribe != null)
            {
                m_unsubscribe(m_handler);
            }
            m_subscribed = false;
            base.OnInactive();
        }

        // The event's argument is not trusted as the value: the getter is read again.
        private void OnEvent(T next)
        {
            Invalidate();
        }
    }
}
