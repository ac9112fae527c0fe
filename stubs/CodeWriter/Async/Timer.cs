// Stand-in for CodeWriter.Async's Timer (plain replacement: callbacks on the engine's frame loop,
// driven by UnityEngine.EngineHost.frameUpdate).
// Time base: unscaled time (Time.unscaledTime), as TutorialGameScene derives its delays from
// Time.unscaledTime; a timeScale of 0 does not stop timers. A timer fires in the first frame
// whose time reaches its due time, at most once per frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CodeWriter.Async
{
    public sealed class Timer : IDisposable
    {
        private const double Epsilon = 1e-4;

        private static readonly List<Timer> s_timers = new List<Timer>();

        private readonly Action m_action;
        private readonly double m_period;
        private readonly bool m_periodic;
        private double m_due;
        private bool m_disposed;

        private Timer(double delay, Action action, bool periodic)
        {
            m_action = action;
            m_period = delay;
            m_periodic = periodic;
            m_due = Now() + delay;
        }

        // Runs the action on the next frame tick (one created inside a tick waits for the next).
        public static Timer Run(Action action)
        {
            return Start(0, action, false);
        }

        // Runs the action once after the given seconds.
        public static Timer Delayed(float seconds, Action action)
        {
            return Start(seconds, action, false);
        }

        // Runs the action every given seconds (first time after one period) until disposed.
        public static Timer RunPeriodic(float seconds, Action action)
        {
            if (seconds <= 0)
            {
                throw new ArgumentOutOfRangeException("seconds");
            }
            return Start(seconds, action, true);
        }

        // Cancels the timer; harmless after it fired or was disposed.
        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;
            s_timers.Remove(this);
        }

        private static Timer Start(double delay, Action action, bool periodic)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            AsyncFrameDriver.Ensure();
            var timer = new Timer(Math.Max(0, delay), action, periodic);
            s_timers.Add(timer);
            return timer;
        }

        private static double Now()
        {
            return Time.unscaledTime;
        }

        internal static void Tick()
        {
            if (s_timers.Count == 0)
            {
                return;
            }
            var now = Now();
            var snapshot = s_timers.ToArray();
            foreach (var timer in snapshot)
            {
                if (timer.m_disposed || now + Epsilon < timer.m_due)
                {
                    continue;
                }

                if (timer.m_periodic)
                {
                    timer.m_due += timer.m_period;
                    if (timer.m_due <= now)
                    {
                        timer.m_due = now + timer.m_period;
                    }
                }
                else
                {
                    timer.Dispose();
                }

                try
                {
                    timer.m_action();
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                }
            }
        }
    }

    // Hooks the library's per-frame work onto the engine's frame loop once.
    internal static class AsyncFrameDriver
    {
        private static bool s_hooked;

        internal static void Ensure()
        {
            if (s_hooked)
            {
                return;
            }
            s_hooked = true;
            EngineHost.frameUpdate += OnFrame;
        }

        private static void OnFrame()
        {
            Timer.Tick();
            Future.ReportUnobserved();
        }
    }
}
