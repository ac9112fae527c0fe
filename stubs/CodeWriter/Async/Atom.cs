// Stand-in for CodeWriter.Async's Atom (plain replacement: reactive cells, computed atoms and
// reactions with dependency tracking, all on the main thread).
//
// Model:
// - Atom.Value(v): a cell. Writing a different value notifies its observers.
// - Atom.Func(getter[, setter]): a computed atom. The atoms read by the getter are its
//   dependencies, collected again on every evaluation (one no longer read is released). The value
//   is cached and recomputed when a dependency changed, after Deactivate(), or after a write
//   through the setter (which calls the setter, then drops the cache). While nothing observes it,
//   a Func atom that depends on other atoms recomputes on every read (nobody tells it about
//   changes); one that read no atoms keeps its value until written or deactivated.
// - new Atom<T>(getter, setter) in a subclass (TimerAtom, AudioGroupMutedAtom, EventAtomBase): a
//   source fed from outside. It reads the getter on every read while unobserved and caches while
//   observed; writing with a null setter stores the value and notifies.
// - Atom.Action(reaction): runs on Update(), then re-runs whenever an atom it read changes, until
//   Deactivate(). ForceUpdate() re-runs it at once.
// - OnActive() runs when an atom gets its first observer (a reaction or an observed Func atom),
//   OnInactive() after its last one leaves. A bare .value read outside any reaction observes
//   nothing.
// Writes made while a reaction or computation runs are propagated when the outermost one ends.
using System;
using System.Collections.Generic;

namespace CodeWriter.Async
{
    public abstract class Atom
    {
        // --- factories ---

        public static Atom<T> Value<T>(T value)
        {
            return new Atom<T>(AtomKind.Value, value, null, null);
        }

        public static Atom<T> Func<T>(System.Func<T> getter, System.Action<T> setter = null)
        {
            if (getter == null)
            {
                throw new ArgumentNullException("getter");
            }
            return new Atom<T>(AtomKind.Func, default(T), getter, setter);
        }

        public static Atom Action(System.Action reaction)
        {
            if (reaction == null)
            {
                throw new ArgumentNullException("reaction");
            }
            return new ReactionAtom(reaction);
        }

        // --- public surface ---

        // Reaction: runs it if it has not run yet, was deactivated, or a dependency changed.
        // Func atom: brings the cached value up to date.
        public virtual void Update()
        {
        }

        // Reaction: runs it now. Func atom: recomputes now.
        public virtual void ForceUpdate()
        {
        }

        // Reaction: stops it and releases its dependencies. Func atom: drops the cached value so
        // the next read recomputes it, and tells its observers.
        public virtual void Deactivate()
        {
        }

        protected virtual void OnActive()
        {
        }

        protected virtual void OnInactive()
        {
        }

        // --- tracking engine ---

        internal sealed class Frame
        {
            public readonly Atom owner;
            public readonly bool subscribe;
            public readonly List<Atom> deps = new List<Atom>();
            public readonly List<int> versions = new List<int>();
            public readonly Dictionary<Atom, int> index = new Dictionary<Atom, int>();

            public Frame(Atom owner, bool subscribe)
            {
                this.owner = owner;
                this.subscribe = subscribe;
            }
        }

        private const int MaxFlushSteps = 100000;

        private static readonly Stack<Frame> s_frames = new Stack<Frame>();
        private static readonly List<ReactionAtom> s_pending = new List<ReactionAtom>();
        private static int s_depth;
        private static bool s_flushing;

        private readonly List<Atom> m_observers = new List<Atom>();

        internal int m_version;
        internal List<Atom> m_deps = new List<Atom>();
        internal List<int> m_depVersions = new List<int>();
        internal bool m_dirty;

        internal Atom()
        {
        }

        internal virtual bool isActive
        {
            get { return m_observers.Count > 0; }
        }

        // Called by value reads: records this atom as a dependency of the running evaluation
        // (observing it if that evaluation is a reaction or an observed Func atom).
        internal Frame TrackRead()
        {
            if (s_frames.Count == 0)
            {
                return null;
            }
            var frame = s_frames.Peek();
            if (frame.owner == this)
            {
                throw new InvalidOperationException("Atom reads itself while computing its value");
            }
            if (!frame.index.ContainsKey(this))
            {
                frame.index.Add(this, frame.deps.Count);
                frame.deps.Add(this);
                frame.versions.Add(m_version);
                if (frame.subscribe)
                {
                    AddObserver(frame.owner);
                }
            }
            return frame;
        }

        internal void RecordVersion(Frame frame)
        {
            if (frame != null)
            {
                frame.versions[frame.index[this]] = m_version;
            }
        }

        // Brings the value up to date (no-op for cells and reactions).
        internal virtual void EnsureFresh()
        {
        }

        // Runs body as an evaluation of this atom, collecting the atoms it reads.
        internal void Evaluate(System.Action body, bool subscribe)
        {
            var frame = new Frame(this, subscribe);
            m_dirty = false;
            s_frames.Push(frame);
            s_depth++;
            try
            {
                body();
            }
            finally
            {
                s_frames.Pop();
                s_depth--;

                var old = m_deps;
                m_deps = frame.deps;
                m_depVersions = frame.versions;
                foreach (var dep in old)
                {
                    if (!frame.index.ContainsKey(dep))
                    {
                        dep.RemoveObserver(this);
                    }
                }
                if (subscribe && !isActive)
                {
                    // Stopped while it ran (a reaction deactivated from its own body, or a Func
                    // atom whose last observer left): observe nothing.
                    ReleaseDependencies();
                }
            }
        }

        // True when a dependency now has another version than the one last read.
        internal bool DependenciesChanged()
        {
            for (var i = 0; i < m_deps.Count; i++)
            {
                var dep = m_deps[i];
                try
                {
                    dep.EnsureFresh();
                }
                catch (Exception)
                {
                    return true;
                }
                if (dep.m_version != m_depVersions[i])
                {
                    return true;
                }
            }
            return false;
        }

        internal void AddObserver(Atom observer)
        {
            if (m_observers.Contains(observer))
            {
                return;
            }
            m_observers.Add(observer);
            if (m_observers.Count == 1)
            {
                BecomeActive();
                OnActive();
            }
        }

        internal void RemoveObserver(Atom observer)
        {
            if (!m_observers.Remove(observer))
            {
                return;
            }
            if (m_observers.Count == 0)
            {
                BecomeInactive();
                OnInactive();
            }
        }

        internal virtual void BecomeActive()
        {
        }

        internal virtual void BecomeInactive()
        {
            ReleaseDependencies();
        }

        internal void ReleaseDependencies()
        {
            var deps = m_deps.ToArray();
            foreach (var dep in deps)
            {
                dep.RemoveObserver(this);
            }
        }

        // A dependency (direct or further up) may have changed.
        internal virtual void MarkDirty()
        {
            if (m_dirty)
            {
                return;
            }
            m_dirty = true;
            MarkObserversDirty();
        }

        internal void MarkObserversDirty()
        {
            if (m_observers.Count == 0)
            {
                return;
            }
            foreach (var observer in m_observers.ToArray())
            {
                observer.MarkDirty();
            }
        }

        // This atom's value changed: observers re-check, reactions re-run.
        internal void NotifyChanged()
        {
            MarkObserversDirty();
            FlushIfIdle();
        }

        internal static void Enqueue(ReactionAtom reaction)
        {
            s_pending.Add(reaction);
        }

        internal static void EnterBatch()
        {
            s_depth++;
        }

        internal static void ExitBatch()
        {
            s_depth--;
        }

        internal static void FlushIfIdle()
        {
            if (s_depth == 0 && s_pending.Count > 0)
            {
                Flush();
            }
        }

        private static void Flush()
        {
            if (s_flushing)
            {
                return;
            }
            s_flushing = true;
            try
            {
                var steps = 0;
                while (s_pending.Count > 0)
                {
                    var reaction = s_pending[0];
                    s_pending.RemoveAt(0);
                    reaction.m_queued = false;

                    if (++steps > MaxFlushSteps)
                    {
                        s_pending.Clear();
                        throw new InvalidOperationException("Atom reactions keep re-triggering each other");
                    }

                    try
                    {
                        reaction.RunIfStale();
                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogError(ex);
                    }
                }
            }
            finally
            {
                s_flushing = false;
            }
        }
    }

    internal enum AtomKind
    {
        Value,
        Func,
        Source
    }

    // Atom.Action: a reaction.
    internal sealed class ReactionAtom : Atom
    {
        private readonly System.Action m_action;
        private bool m_active;
        internal bool m_queued;

        public ReactionAtom(System.Action action)
        {
            m_action = action;
        }

        internal override bool isActive
        {
            get { return m_active; }
        }

        public override void Update()
        {
            if (!m_active)
            {
                Run();
            }
            else if (m_dirty)
            {
                RunIfStale();
            }
            FlushIfIdle();
        }

        public override void ForceUpdate()
        {
            Run();
            FlushIfIdle();
        }

        public override void Deactivate()
        {
            if (!m_active)
            {
                return;
            }
            m_active = false;
            m_dirty = false;
            ReleaseDependencies();
            m_deps = new List<Atom>();
            m_depVersions = new List<int>();
        }

        internal override void MarkDirty()
        {
            if (!m_active)
            {
                return;
            }
            m_dirty = true;
            if (!m_queued)
            {
                m_queued = true;
                Enqueue(this);
            }
        }

        internal void RunIfStale()
        {
            if (!m_active || !m_dirty)
            {
                return;
            }
            if (DependenciesChanged())
            {
                Run();
            }
            else
            {
                m_dirty = false;
            }
        }

        private void Run()
        {
            m_active = true;
            Evaluate(m_action, true);
        }
    }
}
