// Stand-in for CodeWriter.Async's Future<T> (plain replacement: a Future carrying a value).
// Every zero-argument Then and Catch is declared again here so that calls on a Future<T> never
// fall back to the base overloads (which would not await returned futures or would drop the
// value); WhenComplete is not, it gives a plain Future. See Future.cs for the chaining rules.
using System;

namespace CodeWriter.Async
{
    public class Future<T> : Future
    {
        private T m_result;

        internal Future()
        {
        }

        internal void SetResult(T value)
        {
            if (isDone)
            {
                return;
            }
            m_result = value;
            Succeed();
        }

        // --- Then with the value ---

        // Runs the action with the value; the value passes on.
        public Future<T> Then(Action<T> action)
        {
            return Continue(new Future<T>(), Succeeded, () => {
                action(m_result);
                return this;
            });
        }

        public Future Then(Func<T, Future> func)
        {
            return Continue(new Future(), Succeeded, () => func(m_result));
        }

        public Future<TNext> Then<TNext>(Func<T, Future<TNext>> func)
        {
            return Continue(new Future<TNext>(), Succeeded, () => func(m_result));
        }

        // --- zero-argument Then, re-declared ---

        // Runs the action; the value passes on.
        public new Future<T> Then(Action action)
        {
            return Then((T value) => action());
        }

        public new Future Then(Func<Future> func)
        {
            return Then((T value) => func());
        }

        public new Future<TNext> Then<TNext>(Func<Future<TNext>> func)
        {
            return Then<TNext>((T value) => func());
        }

        // --- failures ---

        // A handled failure gives default(T).
        public new Future<T> Catch<TEx>(Action<TEx> handler, Func<TEx, bool> filter = null) where TEx : Exception
        {
            return CatchInto(new Future<T>(), Recovering(handler), filter);
        }

        public Future<T> Catch<TEx>(Func<TEx, Future<T>> handler, Func<TEx, bool> filter = null) where TEx : Exception
        {
            return CatchInto(new Future<T>(), handler, filter);
        }

        // Mirrors this future if it ends within the given seconds (unscaled time); otherwise the
        // result follows onTimeout(), and a later end of this future is ignored.
        public Future<T> Timeout(float seconds, Func<Future<T>> onTimeout)
        {
            var next = new Future<T>();
            var settled = false;
            Timer timer = null;
            timer = Timer.Delayed(seconds, () => {
                if (settled)
                {
                    return;
                }
                settled = true;
                Future<T> inner;
                try
                {
                    inner = onTimeout != null ? onTimeout() : null;
                }
                catch (Exception ex)
                {
                    next.Fail(ex);
                    return;
                }
                if (inner == null)
                {
                    next.Fail(new TimeoutException());
                    return;
                }
                Follow(inner, next);
            });
            OnDone(() => {
                if (settled)
                {
                    return;
                }
                settled = true;
                timer.Dispose();
                PassOn(next);
            });
            return next;
        }

        // --- internals ---

        internal override void PassOn(Future next)
        {
            if (isFailed)
            {
                next.Fail(error);
                return;
            }
            var typed = next as Future<T>;
            if (typed != null)
            {
                typed.SetResult(m_result);
            }
            else
            {
                next.Succeed();
            }
        }
    }
}
