// Stand-in for CodeWriter.Tweening's TweenBase and the tween kinds (plain replacement).
// A tween runs once started (GameObject.StartTween), advancing on the frame loop, and can be
// started again after it finished or was cancelled (it starts over). Callbacks:
// - externStart when it starts (also as a child of a sequence or parallel);
// - externComplete when it reaches its end or Complete() is called while it runs;
// - externCancel when Cancel() is called while it runs.
// Cancel and Complete do nothing on a tween that is not running (idle, finished or not started).
using System;
using System.Collections.Generic;

namespace CodeWriter.Tweening
{
    public abstract class TweenBase
    {
        public Action externStart;
        public Action externComplete;
        public Action externCancel;

        private bool m_running;

        public bool isRunning
        {
            get { return m_running; }
        }

        // Stops without reaching the end; fires externCancel (only if it was running).
        public void Cancel()
        {
            if (!m_running)
            {
                return;
            }
            m_running = false;
            OnCancel();
            Invoke(externCancel);
        }

        // Jumps to the end values; fires externComplete (only if it was running).
        public void Complete()
        {
            if (!m_running)
            {
                return;
            }
            OnComplete();
            m_running = false;
            Invoke(externComplete);
        }

        // Starts from the beginning (a running tween is stopped silently first).
        internal void Begin()
        {
            if (m_running)
            {
                Stop();
            }
            m_running = true;
            Invoke(externStart);
            if (m_running)
            {
                OnBegin();
            }
        }

        // Advances by dt seconds. Returns the time left over when it ended during this step
        // (0 or more), or -1 while it still runs.
        internal float Step(float dt)
        {
            if (!m_running)
            {
                return dt;
            }
            var left = OnStep(dt);
            if (left < 0 || !m_running)
            {
                return left < 0 ? -1f : left;
            }
            m_running = false;
            Invoke(externComplete);
            return left;
        }

        // Stops without callbacks.
        internal void Stop()
        {
            if (!m_running)
            {
                return;
            }
            m_running = false;
            OnStop();
        }

        protected abstract void OnBegin();

        protected abstract float OnStep(float dt);

        protected abstract void OnComplete();

        protected virtual void OnCancel()
        {
        }

        protected virtual void OnStop()
        {
        }

        private static void Invoke(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }

    // A tween over a fixed duration that applies eased progress 0..1.
    internal abstract class TimedTween : TweenBase
    {
        private readonly float m_duration;
        private readonly TweenEase m_ease;
        private float m_elapsed;

        protected TimedTween(float duration, TweenEase ease)
        {
            m_duration = Math.Max(0f, duration);
            m_ease = ease;
        }

        protected override void OnBegin()
        {
            m_elapsed = 0f;
            Capture();
            Apply(Ease(0f));
        }

        protected override float OnStep(float dt)
        {
            m_elapsed += dt;
            if (m_elapsed >= m_duration)
            {
                Apply(1f);
                return m_elapsed - m_duration;
            }
            Apply(Ease(m_elapsed / m_duration));
            return -1f;
        }

        protected override void OnComplete()
        {
            Apply(1f);
        }

        private float Ease(float t)
        {
            return m_ease != null ? m_ease(t) : t;
        }

        // Reads start values that are taken when the tween starts.
        protected virtual void Capture()
        {
        }

        protected abstract void Apply(float k);
    }

    internal sealed class DelayTween : TimedTween
    {
        public DelayTween(float seconds)
            : base(seconds, null)
        {
        }

        protected override void Apply(float k)
        {
        }
    }

    // Runs an action when it starts and ends at once; Tween.idle() is one with no action.
    internal sealed class InvokeTween : TweenBase
    {
        private readonly Action m_action;

        public InvokeTween(Action action)
        {
            m_action = action;
        }

        protected override void OnBegin()
        {
            if (m_action != null)
            {
                m_action();
            }
        }

        protected override float OnStep(float dt)
        {
            return dt;
        }

        protected override void OnComplete()
        {
        }
    }

    // A value blended from -> to by the eased progress and written with the setter; from and to are
    // read when the tween starts.
    internal sealed class ValueTween<T> : TimedTween
    {
        private readonly Func<T> m_from;
        private readonly Func<T> m_to;
        private readonly Func<T, T, float, T> m_lerp;
        private readonly Action<T> m_setter;
        private T m_a;
        private T m_b;

        public ValueTween(Func<T> from, Func<T> to, Func<T, T, float, T> lerp, Action<T> setter, float duration, TweenEase ease)
            : base(duration, ease)
        {
            m_from = from;
            m_to = to;
            m_lerp = lerp;
            m_setter = setter;
        }

        protected override void Capture()
        {
            m_a = m_from();
            m_b = m_to();
        }

        protected override void Apply(float k)
        {
            m_setter(m_lerp(m_a, m_b, k));
        }
    }

    internal static class QuaternionMath
    {
        // t of 1 or more gives b itself.
        public static UnityEngine.Quaternion Slerp(UnityEngine.Quaternion a, UnityEngine.Quaternion b, float t)
        {
            if (t >= 1f)
            {
                return b;
            }
            double ax = a.x, ay = a.y, az = a.z, aw = a.w;
            double bx = b.x, by = b.y, bz = b.z, bw = b.w;
            var dot = ax * bx + ay * by + az * bz + aw * bw;
            if (dot < 0)
            {
                bx = -bx; by = -by; bz = -bz; bw = -bw;
                dot = -dot;
            }
            double wa, wb;
            if (dot > 0.9995)
            {
                wa = 1 - t;
                wb = t;
            }
            else
            {
                var theta = Math.Acos(dot);
                var sin = Math.Sin(theta);
                wa = Math.Sin((1 - t) * theta) / sin;
                wb = Math.Sin(t * theta) / sin;
            }
            var x = wa * ax + wb * bx;
            var y = wa * ay + wb * by;
            var z = wa * az + wb * bz;
            var w = wa * aw + wb * bw;
            var len = Math.Sqrt(x * x + y * y + z * z + w * w);
            if (len < 1e-9)
            {
                return b;
            }
            return new UnityEngine.Quaternion((float)(x / len), (float)(y / len), (float)(z / len), (float)(w / len));
        }
    }

    // The children of a sequence or parallel; null children are left out.
    public abstract class TweenGroup : TweenBase
    {
        internal readonly List<TweenBase> m_items = new List<TweenBase>();

        internal TweenGroup(TweenBase[] items)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    Add(item);
                }
            }
        }

        public void Add(TweenBase tween)
        {
            if (tween != null)
            {
                m_items.Add(tween);
            }
        }

        protected override void OnStop()
        {
            foreach (var item in m_items)
            {
                item.Stop();
            }
        }
    }

    // Children one after another.
    public sealed class TweenSequence : TweenGroup
    {
        private int m_index = -1;

        internal TweenSequence(TweenBase[] items)
            : base(items)
        {
        }

        protected override void OnBegin()
        {
            m_index = -1;
        }

        protected override float OnStep(float dt)
        {
            var left = dt;
            while (true)
            {
                if (m_index >= 0 && m_index < m_items.Count)
                {
                    left = m_items[m_index].Step(left);
                    if (left < 0 || !isRunning)
                    {
                        return -1f;
                    }
                }
                m_index++;
                if (m_index >= m_items.Count)
                {
                    return left;
                }
                m_items[m_index].Begin();
                if (!isRunning)
                {
                    return -1f;
                }
            }
        }

        protected override void OnComplete()
        {
            if (m_index < 0)
            {
                m_index = 0;
                if (m_items.Count > 0)
                {
                    m_items[0].Begin();
                }
            }
            while (m_index < m_items.Count)
            {
                m_items[m_index].Complete();
                m_index++;
                if (m_index < m_items.Count)
                {
                    m_items[m_index].Begin();
                }
            }
        }

        protected override void OnCancel()
        {
            if (m_index >= 0 && m_index < m_items.Count)
            {
                m_items[m_index].Cancel();
            }
        }
    }

    // Children together; it ends when the last one ends.
    public sealed class TweenParallel : TweenGroup
    {
        internal TweenParallel(TweenBase[] items)
            : base(items)
        {
        }

        protected override void OnBegin()
        {
            foreach (var item in m_items.ToArray())
            {
                item.Begin();
            }
        }

        protected override float OnStep(float dt)
        {
            var done = true;
            var left = dt;
            foreach (var item in m_items.ToArray())
            {
                if (!item.isRunning)
                {
                    continue;
                }
                var itemLeft = item.Step(dt);
                if (itemLeft < 0)
                {
                    done = false;
                }
                else
                {
                    left = Math.Min(left, itemLeft);
                }
            }
            return done ? left : -1f;
        }

        protected override void OnComplete()
        {
            foreach (var item in m_items.ToArray())
            {
                item.Complete();
            }
        }

        protected override void OnCancel()
        {
            foreach (var item in m_items.ToArray())
            {
                item.Cancel();
            }
        }
    }
}
