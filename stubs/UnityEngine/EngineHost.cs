// Stand-in for the engine's player loop (plain replacement, no rendering): the host calls Frame
// (or Run) to play frames, and feeds pointer and key input between frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        // The player's fixed frame length.
        public const float FrameTime = 1f / 60f;

        private static bool s_quitSent;

        // Raised once per frame after all MonoBehaviour.Update calls and coroutines, before
        // LateUpdate: library timers and tweens subscribe here.
        public static event Action frameUpdate;

        // Set by Application.Quit or Quit().
        public static bool quitRequested { get; internal set; }

        // Scene root objects in creation order.
        public static IEnumerable<GameObject> roots
        {
            get { return SceneRuntime.Roots(); }
        }

        // One frame: advance Time, FixedUpdate steps, Start, Update, coroutines, frameUpdate,
        // LateUpdate, pending destroys, then input edge states cleared.
        public static void Frame(float dt)
        {
            SceneRuntime.frameCount++;
            Time.Advance(dt);
            Input.BeginFrame();

            var step = (double)Time.fixedDeltaTime;
            while (step > 0 && Time.s_fixedTime + step <= Time.s_time + 1e-9)
            {
                Time.s_fixedTime += step;
                Time.s_inFixedStep = true;
                try
                {
                    SceneRuntime.RunFixedUpdate();
                }
                finally
                {
                    Time.s_inFixedStep = false;
                }
            }

            SceneRuntime.RunStarts();
            SceneRuntime.RunUpdate();
            SceneRuntime.RunCoroutines();
            RaiseFrameUpdate();
            SceneRuntime.RunLateUpdate();
            SceneRuntime.RunDestroys();
            Input.EndFrame();
        }

        private static void RaiseFrameUpdate()
        {
            var handlers = frameUpdate;
            if (handlers == null)
                return;
            foreach (Action handler in handlers.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // Frames of FrameTime until that much unscaled time has passed (stops early on quit).
        public static void Run(float seconds)
        {
            double elapsed = 0;
            while (elapsed + 1e-6 < seconds && !quitRequested)
            {
                Frame(FrameTime);
                elapsed += FrameTime;
            }
        }

        // OnApplicationPause(paused) to every active and enabled behaviour.
        public static void Pause(bool paused)
        {
            SceneRuntime.SendPause(paused);
        }

        // OnApplicationQuit() to every active and enabled behaviour, once; then, as the engine
        // does when it shuts down, every scene object is destroyed (OnDisable, OnDestroy) and
        // PlayerPrefs are saved.
        public static void Quit()
        {
            quitRequested = true;
            if (s_quitSent)
                return;
            s_quitSent = true;
            SceneRuntime.SendQuit();
            SceneRuntime.DestroyAll();
            PlayerPrefs.Save();
        }

        // Mouse button 0 and one touch. Each call takes effect on its own frame (the next one
        // not already taken by an earlier call), so a press and a release never share a frame.
        public static void SetPointer(float x, float y, bool down)
        {
            Input.QueuePointer(x, y, down);
        }

        // Down on the next frame, GetKeyUp on the frame after.
        public static void PressKey(KeyCode key)
        {
            Input.QueueKey(key);
        }
    }
}
