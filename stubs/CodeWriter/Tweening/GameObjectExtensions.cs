// Stand-in for CodeWriter.Tweening's GameObjectExtensions (plain replacement): starts a tween on
// behalf of a GameObject. Tweens are driven by a global runner on UnityEngine.EngineHost.frameUpdate
// (unscaled time), so they also run while the object is inactive; a tween whose object is
// destroyed is cancelled. Start values are applied at once, and a tween taking no time (invoke,
// idle, an empty parallel) ends inside StartTween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CodeWriter.Tweening
{
    public static class GameObjectExtensions
    {
        public static void StartTween(this GameObject gameObject, TweenBase tween, TweenStartMode mode = TweenStartMode.Restart)
        {
            if (tween == null)
            {
                throw new ArgumentNullException("tween");
            }
            TweenRunner.Start(gameObject, tween, mode);
        }
    }

    internal static class TweenRunner
    {
        private sealed class Entry
        {
            public TweenBase tween;
            public GameObject owner;
            public double lastTime;
        }

        private static readonly List<Entry> s_entries = new List<Entry>();
        private static bool s_hooked;

        public static void Start(GameObject owner, TweenBase tween, TweenStartMode mode)
        {
            if (!s_hooked)
            {
                s_hooked = true;
                EngineHost.frameUpdate += Tick;
            }

            var existing = s_entries.Find(e => e.tween == tween);
            if (mode == TweenStartMode.KeepExisting && existing != null && tween.isRunning)
            {
                return;
            }
            if (mode == TweenStartMode.Cancel)
            {
                foreach (var entry in s_entries.ToArray())
                {
                    if (entry.tween != tween && entry.tween.isRunning && ReferenceEquals(entry.owner, owner))
                    {
                        entry.tween.Cancel();
                    }
                }
            }
            if (existing != null)
            {
                s_entries.Remove(existing);
            }

            var started = new Entry { tween = tween, owner = owner, lastTime = Time.unscaledTime };
            s_entries.Add(started);
            tween.Begin();
            if (tween.isRunning)
            {
                tween.Step(0f);
            }
            if (!tween.isRunning)
            {
                s_entries.Remove(started);
            }
        }

        private static void Tick()
        {
            if (s_entries.Count == 0)
            {
                return;
            }
            var now = (double)Time.unscaledTime;
            foreach (var entry in s_entries.ToArray())
            {
                if (!s_entries.Contains(entry))
                {
                    continue;
                }
                if (!entry.tween.isRunning)
                {
                    s_entries.Remove(entry);
                    continue;
                }
                if (!ReferenceEquals(entry.owner, null) && entry.owner == null)
                {
                    s_entries.Remove(entry);
                    Guard(entry.tween.Cancel);
                    continue;
                }
                var dt = now - entry.lastTime;
                entry.lastTime = now;
                if (dt > 0)
                {
                    var tween = entry.tween;
                    Guard(() => tween.Step((float)dt));
                }
                if (!entry.tween.isRunning)
                {
                    s_entries.Remove(entry);
                }
            }
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }
    }
}
