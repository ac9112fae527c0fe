// Stand-in for CodeWriter.Unity's Router<TScene> (plain replacement: a stack of scenes).
// - PushScene builds a scene with the factory, puts it on top, calls OnCreated, then pauses the
//   scene below (IScene.SetPaused(true)) when pauseBelow is true.
// - RouteBack takes the top scene off, drops it (IDroppable.Drop), resumes the new top
//   (SetPaused(false)) if it was paused, then runs the removed scene's onClose.
// - SetScene drops every scene (top first), builds the new one with the factory, calls
//   OnCreated, then runs the onClose of the removed scenes (so their waiters finish).
// Router calls made from inside these steps (scene constructors, OnDrop, OnResume, onClose
// callbacks) act on the stack as it is at that moment.
using System;
using System.Collections.Generic;

namespace CodeWriter.Unity
{
    public abstract class Router<TScene> where TScene : class, IScene, IDroppable
    {
        private sealed class Entry
        {
            public TScene scene;
            public Action onClose;
            public bool paused;
        }

        private readonly List<Entry> m_stack = new List<Entry>();

        // The scene on top, or null when the stack is empty.
        public TScene activeScene
        {
            get { return m_stack.Count > 0 ? m_stack[m_stack.Count - 1].scene : null; }
        }

        // The runtime type of the scene on top, or null when the stack is empty.
        public Type activeSceneType
        {
            get
            {
                var scene = activeScene;
                return scene != null ? scene.GetType() : null;
            }
        }

        // Called right after the factory has built a scene (PushScene and SetScene alike).
        protected virtual void OnCreated(TScene scene)
        {
        }

        protected void PushScene(Func<TScene> factory, bool pauseBelow = true, Action onClose = null)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            var scene = factory();
            if (scene == null)
            {
                throw new InvalidOperationException("Router: the scene factory returned null");
            }

            var below = m_stack.Count > 0 ? m_stack[m_stack.Count - 1] : null;
            var entry = new Entry { scene = scene, onClose = onClose };
            m_stack.Add(entry);
            OnCreated(scene);

            if (pauseBelow && below != null && !below.paused && m_stack.Contains(below))
            {
                below.paused = true;
                below.scene.SetPaused(true);
            }
        }

        protected void SetScene(Func<TScene> factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            var removed = new List<Entry>();
            while (m_stack.Count > 0)
            {
                var top = m_stack[m_stack.Count - 1];
                m_stack.RemoveAt(m_stack.Count - 1);
                removed.Add(top);
                top.scene.Drop();
            }

            var scene = factory();
            if (scene == null)
            {
                throw new InvalidOperationException("Router: the scene factory returned null");
            }
            m_stack.Add(new Entry { scene = scene });
            OnCreated(scene);

            foreach (var entry in removed)
            {
                if (entry.onClose != null)
                {
                    entry.onClose();
                }
            }
        }

        // Closes the top scene; does nothing when the stack is empty.
        public void RouteBack()
        {
            if (m_stack.Count == 0)
            {
                return;
            }

            var top = m_stack[m_stack.Count - 1];
            m_stack.RemoveAt(m_stack.Count - 1);
            top.scene.Drop();

            if (m_stack.Count > 0)
            {
                var next = m_stack[m_stack.Count - 1];
                if (next.paused)
                {
                    next.paused = false;
                    next.scene.SetPaused(false);
                }
            }

            if (top.onClose != null)
            {
                top.onClose();
            }
        }
    }
}
