// Stand-in for the engine's Time and Input (plain replacement): time is advanced by EngineHost
// frames; input is fed by EngineHost.SetPointer/PressKey and its edge states last one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        internal static double s_unscaledTime;
        internal static double s_fixedTime;
        internal static float s_deltaTime;
        internal static float s_unscaledDeltaTime;
        internal static bool s_inFixedStep;
        private static float s_timeScale = 1f;
        private static float s_fixedDeltaTime = 0.02f;

        // Inside FixedUpdate this is the fixed step, as in the engine.
        public static float deltaTime
        {
            get { return s_inFixedStep ? s_fixedDeltaTime : s_deltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_unscaledDeltaTime; }
        }

        public static float unscaledTime
        {
            get { return (float)s_unscaledTime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_fixedDeltaTime; }
            set { s_fixedDeltaTime = value; }
        }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float dt)
        {
            s_unscaledDeltaTime = dt;
            s_unscaledTime += dt;
            s_deltaTime = dt * s_timeScale;
            s_time += s_deltaTime;
        }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        internal TouchPhase m_Phase;

        public TouchPhase phase
        {
            get { return m_Phase; }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        private struct PointerState
        {
            public Vector3 position;
            public bool down;
        }

        private static readonly Queue<PointerState> s_pointerQueue = new Queue<PointerState>();
        private static Vector3 s_mousePosition;
        private static bool s_held;
        private static bool s_downEdge;
        private static bool s_upEdge;
        private static bool s_moved;

        private static readonly List<KeyCode> s_keyQueue = new List<KeyCode>();
        private static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_keysUp = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_keysUpNext = new HashSet<KeyCode>();

        public static Vector3 mousePosition
        {
            get { return s_mousePosition; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is ever reported: unlike Unity, where the right and middle buttons
            // have their own states, any other button always reads false in this stub.
            return button == 0 && s_downEdge;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_upEdge;
        }

        // One touch while the pointer is down, and on the frame it is released (phase Ended).
        public static int touchCount
        {
            // Unity does not report mouse presses as touches, so code that reads touches here sees
            // input it would not get from a mouse in the engine.
            get { return s_held || s_upEdge ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0)
                throw new ArgumentException("Index out of bounds.");
            var phase = s_downEdge ? TouchPhase.Began
                : s_upEdge ? TouchPhase.Ended
                : s_moved ? TouchPhase.Moved
                : TouchPhase.Stationary;
            return new Touch { m_Phase = phase };
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_keysUp.Contains(key);
        }

        internal static void QueuePointer(float x, float y, bool down)
        {
            s_pointerQueue.Enqueue(new PointerState { position = new Vector3(x, y, 0f), down = down });
        }

        internal static void QueueKey(KeyCode key)
        {
            s_keyQueue.Add(key);
        }

        internal static void BeginFrame()
        {
            if (s_pointerQueue.Count > 0)
            {
                var state = s_pointerQueue.Dequeue();
                s_moved = state.position != s_mousePosition;
                s_mousePosition = state.position;
                if (state.down && !s_held)
                    s_downEdge = true;
                if (!state.down && s_held)
                    s_upEdge = true;
                s_held = state.down;
            }
            foreach (var key in s_keysUpNext)
                s_keysUp.Add(key);
            s_keysUpNext.Clear();
            foreach (var key in s_keyQueue)
                s_keysDown.Add(key);
            s_keyQueue.Clear();
        }

        internal static void EndFrame()
        {
            s_downEdge = false;
            s_upEdge = false;
            s_moved = false;
            foreach (var key in s_keysDown)
                s_keysUpNext.Add(key);
            s_keysDown.Clear();
            s_keysUp.Clear();
        }
    }
}
