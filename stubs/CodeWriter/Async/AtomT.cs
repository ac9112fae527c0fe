// Stand-in for CodeWriter.Async's Atom<T> (plain replacement: a value cell, a computed atom or a
// source fed by a subclass; see Atom.cs for the model).
using System;
using System.Collections.Generic;

namespace CodeWriter.Async
{
    public class Atom<T> : Atom, IAtom<T>
    {
        private static readonly EqualityComparer<T> s_comparer = EqualityComparer<T>.Default;

        private readonly AtomKind m_kind;
        private readonly System.Func<T> m_getter;
        private readonly System.Action<T> m_setter;

        private T m_value;
        private bool m_hasValue;   // m_value holds a value computed or stored earlier
        private bool m_valid;      // m_value can be used without calling the getter
        private bool m_computing;

        // A source atom: the subclass supplies the getter (and optionally the setter) and decides
        // when it changes (OnActive/OnInactive, writing value).
        public Atom(System.Func<T> getter, System.Action<T> setter)
            : this(getter != null ? AtomKind.Source : AtomKind.Value, default(T), getter, setter)
        {
        }

        internal Atom(AtomKind kind, T value, System.Func<T> getter, System.Action<T> setter)
        {
            m_kind = kind;
            m_getter = getter;
            m_setter = setter;
            if (kind == AtomKind.Value)
            {
                m_value = value;
                m_hasValue = true;
                m_valid = true;
            }
        }

        public T value
        {
            get
            {
                var frame = TrackRead();
                EnsureFresh();
                RecordVersion(frame);
                var result = m_value;
                FlushIfIdle();
                return result;
            }
            set
            {
                if (m_kind != AtomKind.Value && m_setter != null)
                {
                    EnterBatch();
                    try
                    {
                        m_setter(value);
                    }
                    finally
                    {
                        ExitBatch();
                    }
                    // The next read runs the getter again; it bumps the version if the value moved.
                    m_valid = false;
                    NotifyChanged();
                    return;
                }

                // Cells, and computed/source atoms without a setter, store the value directly.
                var changed = !m_hasValue || !s_comparer.Equals(m_value, value);
                m_value = value;
                m_hasValue = true;
                m_valid = true;
                if (changed)
                {
                    m_version++;
                    NotifyChanged();
                }
            }
        }

        public T Get()
        {
            return value;
        }

        public override void Update()
        {
            EnsureFresh();
            FlushIfIdle();
        }

        public override void ForceUpdate()
        {
            if (m_kind == AtomKind.Value)
            {
                return;
            }
            Recompute();
            MarkObserversDirty();
            FlushIfIdle();
        }

        public override void Deactivate()
        {
            if (m_kind == AtomKind.Value)
            {
                return;
            }
            Invalidate();
        }

        // Drops the cached value and tells the observers to check again.
        internal void Invalidate()
        {
            m_valid = false;
            MarkObserversDirty();
            FlushIfIdle();
        }

        internal override void EnsureFresh()
        {
            if (m_kind == AtomKind.Value)
            {
                return;
            }
            if (m_computing)
            {
                throw new InvalidOperationException("Atom depends on itself");
            }
            if (!m_valid)
            {
                Recompute();
                return;
            }
            if (!isActive)
            {
                // Unobserved: nobody reports changes, so anything that reads other atoms or an
                // outside source is read again. A Func atom that read no atoms keeps its value.
                if (m_kind == AtomKind.Source || m_deps.Count > 0)
                {
                    Recompute();
                }
                return;
            }
            if (m_dirty)
            {
                if (DependenciesChanged())
                {
                    Recompute();
                }
                else
                {
                    m_dirty = false;
                }
            }
        }

        internal override void BecomeActive()
        {
            // Values computed while unobserved may be stale and were not observing their
            // dependencies: compute again (and observe) on the next read.
            if (m_kind == AtomKind.Source || m_deps.Count > 0)
            {
                m_valid = false;
            }
        }

        private void Recompute()
        {
            var next = default(T);
            m_computing = true;
            try
            {
                Evaluate(() => next = m_getter(), isActive);
            }
            finally
            {
                m_computing = false;
            }

            if (!m_hasValue || !s_comparer.Equals(m_value, next))
            {
                m_value = next;
                m_hasValue = true;
                m_version++;
            }
            m_valid = true;
        }
    }
}
