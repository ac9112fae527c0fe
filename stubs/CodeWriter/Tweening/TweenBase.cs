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

    internal sealed class FloatTween : TimedTween
    {
        private readonly Func<float> m_from;
        private readonly Func<float> m_to;
        private readonly Action<float> m_setter;
        private float m_a;
        private float m_b;

        public FloatTween(Func<float> from, Func<float> to, float duration, TweenEase ease, Action<float> setter)
            : base(duration, ease)
        {
            m_from = from;
            m_to = to;
            m_setter = setter;
        }

        protected override void Capture()
        {
            m_a = m_from();
            m_b = m_to();
        }

        protected override void Apply(float k)
        {
            m_setter(m_a + (m_b - m_a) * k);
        }
    }

    internal sealed class ColorTween : TimedTween
    {
        private readonly UnityEngine.Color m_from;
        private readonly UnityEngine.Color m_to;
        private readonly Action<UnityEngine.Color> m_setter;

        public ColorTween(UnityEngine.Color from, UnityEngine.Color to, float duration, TweenEase ease, Action<UnityEngine.Color> setter)
            : base(duration, ease)
        {
            m_from = from;
            m_to = to;
            m_setter = setter;
        }

        protected override void Apply(float k)
        {
            var color = m_from;
            color.r = m_from.r + (m_to.r - m_from.r) * k;
            color.g = m_from.g + (m_to.g - m_from.g) * k;
            color.b = m_from.b + (m_to.b - m_from.b) * k;
            color.a = m_from.a + (m_to.a - m_from.a) * k;
            m_setter(color);
        }
    }

    // anchoredPosition of a RectTransform; a null from starts at the current position.
    internal sealed class MoveRectTween : TimedTween
    {
        private readonly UnityEngine.RectTransform m_target;
        private readonly UnityEngine.Vector2? m_fromFixed;
        private readonly UnityEngine.Vector2 m_to;
        private UnityEngine.Vector2 m_from;

        public MoveRectTween(UnityEngine.RectTransform target, UnityEngine.Vector2? from, UnityEngine.Vector2 to, float duration, TweenEase ease)
            : base(duration, ease)
        {
            m_target = target;
            m_fromFixed = from;
            m_to = to;
        }

        protected override void Capture()
        {
            m_from = m_fromFixed ?? m_target.anchoredPosition;
        }

        protected override void Apply(float k)
        {
            m_target.anchoredPosition = new UnityEngine.Vector2(
                m_from.x + (m_to.x - m_from.x) * k,
                m_from.y + (m_to.y - m_from.y) * k);
        }
    }

    // localScale of a Transform; a null from starts at the current scale.
    internal sealed class ScaleTween : TimedTween
    {
        private readonly UnityEngine.Transform m_target;
        private readonly UnityEngine.Vector3? m_fromFixed;
        private readonly UnityEngine.Vector3 m_to;
        private UnityEngine.Vector3 m_from;

        public ScaleTween(UnityEngine.Transform target, UnityEngine.Vector3? from, UnityEngine.Vector3 to, float duration, TweenEase ease)
            : base(duration, ease)
        {
            m_target = target;
            m_fromFixed = from;
            m_to = to;
        }

        protected override void Capture()
        {
            m_from = m_fromFixed ?? m_target.localScale;
        }

        protected override void Apply(float k)
        {
            m_target.localScale = new UnityEngine.Vector3(
                m_from.x + (m_to.x - m_from.x) * k,
                m_from.y + (m_to.y - m_from.y) * k,
                m_from.z + (m_to.z - m_from.z) * k);
        }
    }

    // localRotation (Space.Self) or rotation (Space.World) of a Transform, from the current one.
    internal sealed class RotateTween : TimedTween
    {
        private readonly UnityEngine.Transform m_target;
        private readonly UnityEngine.Quaternion m_to;
        private readonly bool m_world;
        private UnityEngine.Quaternion m_from;

        public RotateTween(UnityEngine.Transform target, UnityEngine.Quaternion to, float duration, UnityEngine.Space space)
            : base(duration, null)
        {
            m_target = target;
            m_to = to;
            m_world = space == UnityEngine.Space.World;
        }

        protected override void Capture()
        {
            m_from = m_world ? m_target.rotation : m_target.localRotation;
        }

        protected override void Apply(float k)
        {
            var q = k >= 1f ? m_to : QuaternionMath.Slerp(m_from, m_to, k);
            if (m_world)
            {
                m_target.rotation = q;
            }
            else
            {
                m_target.localRotation = q;
            }
        }
    }

    internal static class QuaternionMath
    {
        public static UnityEngine.Quaternion Slerp(UnityEngine.Quaternion a, UnityEngine.Quaternion b, float t)
        {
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

    // Children one after another.
    public sealed class TweenSequence : TweenBase
    {
        private readonly List<TweenBase> m_items = new List<TweenBase>();
        private int m_index = -1;

        internal TweenSequence(TweenBase[] items)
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

        protected override void OnStop()
        {
            foreach (var item in m_items)
            {
                item.Stop();
            }
        }
    }

    // Children together; it ends when the last one ends.
    public sealed class TweenParallel : TweenBase
    {
        private readonly List<TweenBase> m_items = new List<TweenBase>();

        internal TweenParallel(TweenBase[] items)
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

        protected override void OnStop()
        {
            foreach (var item in m_items)
            {
                item.Stop();
            }
        }
    }
}
