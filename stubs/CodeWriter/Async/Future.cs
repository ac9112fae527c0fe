// Stand-in for CodeWriter.Async's Future (plain replacement: a main-thread promise).
//
// - A future ends once, succeeded or failed. Continuations attached to an ended future run at
//   once, synchronously; otherwise they run, in the order attached, when it ends.
// - Run/Sync run their body synchronously, at the call; an exception fails the returned future;
//   a body returning a future makes the result follow that future.
// - Then runs only on success (a failure skips it and passes on); a Then callback returning a
//   future is awaited. Catch<TEx> handles failures assignable to TEx (and passing the filter);
//   other failures and successes pass through. A handler that returns normally recovers; one
//   that throws fails the chain with its exception. WhenComplete runs on success and failure and
//   passes the original outcome on.
// - UnobservedError: a future that fails and still has no continuation attached (no Then, Catch,
//   WhenComplete, Timeout, nor a future following it) at the next engine frame tick
//   (EngineHost.frameUpdate) is reported once through UnobservedError (logged when nobody
//   listens). A failure passed down a chain is thus reported once, by the chain's last future.
using System;
using System.Collections.Generic;

namespace CodeWriter.Async
{
    public class Future
    {
        private enum State
        {
            Pending,
            Succeeded,
            Failed
        }

        private static readonly List<Future> s_failedUnobserved = new List<Future>();

        public static event Action<Exception> UnobservedError;

        private State m_state;
        private Exception m_error;
        private List<Action> m_callbacks;
        private bool m_observed;

        internal Future()
        {
        }

        internal bool isDone
        {
            get { return m_state != State.Pending; }
        }

        internal bool isFailed
        {
            get { return m_state == State.Failed; }
        }

        internal Exception error
        {
            get { return m_error; }
        }

        // --- static constructors ---

        public static Future Value()
        {
            var future = new Future();
            future.Succeed();
            return future;
        }

        public static Future<T> Value<T>(T value)
        {
            var future = new Future<T>();
            future.SetResult(value);
            return future;
        }

        public static Future Run(Action action)
        {
            return Settle(new Future(), () => {
                action();
                return null;
            });
        }

        public static Future<T> Run<T>(Func<T> func)
        {
            return Settle(new Future<T>(), () => Value(func()));
        }

        public static Future Run(Func<Future> func)
        {
            return Settle(new Future(), func);
        }

        public static Future<T> Run<T>(Func<Future<T>> func)
        {
            return Settle(new Future<T>(), func);
        }

        // Same as Run(Action): the action runs now, on the calling (main) thread.
        public static Future Sync(Action action)
        {
            return Run(action);
        }

        // Succeeds after the given seconds of unscaled time (see Timer).
        public static Future Delayed(float seconds)
        {
            var future = new Future();
            Timer.Delayed(seconds, () => future.Succeed());
            return future;
        }

        // Never ends.
        public static Future Infitite()
        {
            return new Future();
        }

        // --- chaining ---

        public Future Then(Action action)
        {
            return Continue(new Future(), Succeeded, () => {
                action();
                return null;
            });
        }

        public Future Then(Func<Future> func)
        {
            return Continue(new Future(), Succeeded, func);
        }

        public Future<TNext> Then<TNext>(Func<Future<TNext>> func)
        {
            return Continue(new Future<TNext>(), Succeeded, func);
        }

        public Future Catch<TEx>(Action<TEx> handler, Func<TEx, bool> filter = null) where TEx : Exception
        {
            return CatchInto(new Future(), Recovering(handler), filter);
        }

        public Future Catch<TEx>(Func<TEx, Future> handler, Func<TEx, bool> filter = null) where TEx : Exception
        {
            return CatchInto(new Future(), handler, filter);
        }

        public Future WhenComplete(Action action)
        {
            return Continue(new Future(), Always, () => {
                action();
                return this;
            });
        }

        // --- internals ---

        // The body of Catch (also for Future<T>), ending the given next.
        internal TNext CatchInto<TNext, TEx>(TNext next, Func<TEx, Future> handler, Func<TEx, bool> filter)
            where TNext : Future where TEx : Exception
        {
            TEx ex = null;
            return Continue(next, () => Matches(filter, out ex), () => handler(ex));
        }

        // A Catch handler that recovers with success (default(T) for a Future<T>).
        internal static Func<TEx, Future> Recovering<TEx>(Action<TEx> handler)
        {
            return ex => {
                handler(ex);
                return null;
            };
        }

        // True when this future failed with a TEx that passes the filter.
        private bool Matches<TEx>(Func<TEx, bool> filter, out TEx ex) where TEx : Exception
        {
            ex = m_state == State.Failed ? m_error as TEx : null;
            if (ex == null)
            {
                return false;
            }
            return filter == null || filter(ex);
        }

        // Conditions for Continue.
        internal bool Succeeded()
        {
            return m_state == State.Succeeded;
        }

        private static bool Always()
        {
            return true;
        }

        // Once this future ends: when handles() says so, Settle(next, step); otherwise this outcome
        // passes on to next.
        internal TNext Continue<TNext>(TNext next, Func<bool> handles, Func<Future> step) where TNext : Future
        {
            OnDone(() => {
                if (handles())
                {
                    Settle(next, step);
                }
                else
                {
                    PassOn(next);
                }
            });
            return next;
        }

        // Runs step now; next then ends the way the future step returns ends (null: success,
        // this future: its own outcome), or fails with the exception step throws.
        private static TNext Settle<TNext>(TNext next, Func<Future> step) where TNext : Future
        {
            Future inner;
            try
            {
                inner = step();
            }
            catch (Exception ex)
            {
                next.Fail(ex);
                return next;
            }
            Follow(inner, next);
            return next;
        }

        // Ends next the way this future ended (value included, see Future<T>).
        internal virtual void PassOn(Future next)
        {
            if (m_state == State.Failed)
            {
                next.Fail(m_error);
            }
            else
            {
                next.Succeed();
            }
        }

        // Makes next end the way inner ends; a null inner counts as success (a Future<T> gets
        // default(T)).
        internal static void Follow(Future inner, Future next)
        {
            if (inner == null)
            {
                next.Succeed();
                return;
            }
            inner.OnDone(() => inner.PassOn(next));
        }

        // Attaches a continuation; from now on a failure of this future counts as handled.
        internal void OnDone(Action callback)
        {
            m_observed = true;
            if (m_state != State.Pending)
            {
                callback();
                return;
            }
            if (m_callbacks == null)
            {
                m_callbacks = new List<Action>();
            }
            m_callbacks.Add(callback);
        }

        internal void Succeed()
        {
            if (m_state != State.Pending)
            {
                return;
            }
            m_state = State.Succeeded;
            Fire();
        }

        internal void Fail(Exception ex)
        {
            if (m_state != State.Pending)
            {
                return;
            }
            m_state = State.Failed;
            m_error = ex ?? new Exception("Future failed");
            if (!m_observed)
            {
                AsyncFrameDriver.Ensure();
                s_failedUnobserved.Add(this);
            }
            Fire();
        }

        private void Fire()
        {
            var callbacks = m_callbacks;
            m_callbacks = null;
            if (callbacks == null)
            {
                return;
            }
            foreach (var callback in callbacks)
            {
                callback();
            }
        }

        // Called once per frame tick: reports failures that still have no continuation.
        internal static void ReportUnobserved()
        {
            if (s_failedUnobserved.Count == 0)
            {
                return;
            }
            var failed = s_failedUnobserved.ToArray();
            s_failedUnobserved.Clear();
            foreach (var future in failed)
            {
                if (future.m_observed)
                {
                    continue;
                }
                // Reported once; a continuation attached later still sees the failure.
                future.m_observed = true;
                var handler = UnobservedError;
                if (handler == null)
                {
                    UnityEngine.Debug.LogError("Unobserved future failure: " + future.m_error);
                    continue;
                }
                try
                {
                    handler(future.m_error);
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError(ex);
                }
            }
        }
    }
}
