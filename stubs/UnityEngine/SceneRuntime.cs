// Stand-in for the engine's scene bookkeeping (plain replacement, no rendering): the list of live
// scene objects, activation and the script messages found by reflection, coroutines and the
// deferred destroy queue. EngineHost drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SceneRuntime
    {
        internal sealed class Messages
        {
            public MethodInfo Awake, OnEnable, OnDisable, Start, Update, LateUpdate, FixedUpdate, OnDestroy;
            public MethodInfo OnApplicationPause, OnApplicationQuit;
        }

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        private static readonly List<Component> s_startQueue = new List<Component>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<Object> s_destroyQueue = new List<Object>();
        private static readonly Dictionary<Type, Messages> s_messages = new Dictionary<Type, Messages>();

        internal static int frameCount;

        // ---- messages

        internal static MethodInfo FindMethod(Type type, string name, Type[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var m = t.GetMethod(name, flags, null, args, null);
                if (m != null)
                    return m;
            }
            return null;
        }

        internal static Messages MessagesOf(Type type)
        {
            Messages m;
            if (s_messages.TryGetValue(type, out m))
                return m;
            var none = Type.EmptyTypes;
            m = new Messages
            {
                Awake = FindMethod(type, "Awake", none),
                OnEnable = FindMethod(type, "OnEnable", none),
                OnDisable = FindMethod(type, "OnDisable", none),
                Start = FindMethod(type, "Start", none),
                Update = FindMethod(type, "Update", none),
                LateUpdate = FindMethod(type, "LateUpdate", none),
                FixedUpdate = FindMethod(type, "FixedUpdate", none),
                OnDestroy = FindMethod(type, "OnDestroy", none),
                OnApplicationPause = FindMethod(type, "OnApplicationPause", new[] { typeof(bool) }),
                OnApplicationQuit = FindMethod(type, "OnApplicationQuit", none)
            };
            s_messages.Add(type, m);
            return m;
        }

        // Exceptions thrown by a message are logged and the frame goes on, as in the engine.
        internal static object Send(object target, MethodInfo method, object[] args = null)
        {
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return null;
        }

        // Awake and OnEnable for a ScriptableObject made by CreateInstance, a load or a copy.
        internal static void SendAssetCreated(ScriptableObject so)
        {
            var m = MessagesOf(so.GetType());
            Send(so, m.Awake);
            Send(so, m.OnEnable);
        }

        // ---- registration

        internal static void Register(GameObject go)
        {
            go.m_inScene = true;
            s_objects.Add(go);
            foreach (var c in go.m_components)
                RegisterComponent(c);
        }

        internal static void RegisterComponent(Component c)
        {
            s_components.Add(c);
        }

        // A finished copy or prefab instance enters the scene: every object of the tree.
        internal static void RegisterTree(GameObject go)
        {
            Register(go);
            foreach (var child in go.m_transform.m_children)
                RegisterTree(child.m_gameObject);
        }

        internal static IEnumerable<GameObject> Roots()
        {
            var roots = new List<GameObject>();
            foreach (var go in s_objects)
            {
                if (!go.m_destroyed && (object)go.m_transform.m_parent == null)
                    roots.Add(go);
            }
            return roots;
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (var c in s_components.ToArray())
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c) && c.m_gameObject.activeInHierarchy)
                    return c;
            }
            if (type == typeof(GameObject))
            {
                foreach (var go in s_objects)
                {
                    if (!go.m_destroyed && go.activeInHierarchy)
                        return go;
                }
            }
            return null;
        }

        // ---- activation

        // Brings every component of the object and its children in line with the hierarchy:
        // Awake once when first active, OnEnable/OnDisable on each change.
        internal static void Refresh(GameObject go)
        {
            if (!go.m_inScene || go.m_destroyed || go.m_destroying)
                return;
            foreach (var c in go.m_components.ToArray())
                Sync(c);
            foreach (var child in go.m_transform.m_children.ToArray())
            {
                if (ReferenceEquals(child.m_parent, go.m_transform))
                    Refresh(child.m_gameObject);
            }
        }

        internal static void Sync(Component c)
        {
            var go = c.m_gameObject;
            if (c.m_destroyed || go == null || !go.m_inScene || go.m_destroying || !go.m_components.Contains(c))
                return;
            var m = MessagesOf(c.GetType());
            if (go.activeInHierarchy)
            {
                if (!c.m_awoken)
                {
                    c.m_awoken = true;
                    Send(c, m.Awake);
                    Sync(c);
                    return;
                }
                var want = c.enabledFlag;
                if (want && !c.m_enabledCalled)
                {
                    c.m_enabledCalled = true;
                    if (!c.m_started && !c.m_startQueued)
                    {
                        c.m_startQueued = true;
                        s_startQueue.Add(c);
                    }
                    Send(c, m.OnEnable);
                }
                else if (!want && c.m_enabledCalled)
                {
                    c.m_enabledCalled = false;
                    Send(c, m.OnDisable);
                }
            }
            else if (c.m_enabledCalled)
            {
                c.m_enabledCalled = false;
                StopCoroutines(c as MonoBehaviour);
                Send(c, m.OnDisable);
            }
        }

        // ---- frame phases

        internal static void RunStarts()
        {
            var list = s_startQueue.ToArray();
            s_startQueue.Clear();
            foreach (var c in list)
            {
                c.m_startQueued = false;
                if (c.m_destroyed || c.m_started || !c.m_enabledCalled)
                    continue;
                c.m_started = true;
                var result = Send(c, MessagesOf(c.GetType()).Start) as IEnumerator;
                var mb = c as MonoBehaviour;
                if (result != null && mb != null)
                    StartCoroutine(mb, result);
            }
        }

        internal static void RunUpdate()
        {
            Broadcast(0);
        }

        internal static void RunLateUpdate()
        {
            Broadcast(1);
        }

        internal static void RunFixedUpdate()
        {
            Broadcast(2);
        }

        private static void Broadcast(int which)
        {
            foreach (var c in s_components.ToArray())
            {
                if (!c.m_started || c.m_destroyed || !c.m_enabledCalled)
                    continue;
                var m = MessagesOf(c.GetType());
                var method = which == 0 ? m.Update : which == 1 ? m.LateUpdate : m.FixedUpdate;
                if (method != null)
                    Send(c, method);
            }
        }

        internal static void SendPause(bool paused)
        {
            var args = new object[] { paused };
            foreach (var c in s_components.ToArray())
            {
                if (!c.m_destroyed && c.m_enabledCalled)
                    Send(c, MessagesOf(c.GetType()).OnApplicationPause, args);
            }
        }

        internal static void SendQuit()
        {
            foreach (var c in s_components.ToArray())
            {
                if (!c.m_destroyed && c.m_enabledCalled)
                    Send(c, MessagesOf(c.GetType()).OnApplicationQuit);
            }
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_owner = owner, m_routine = routine };
            if (!Step(co))
                return co;
            owner.m_coroutines.Add(co);
            s_coroutines.Add(co);
            return co;
        }

        // Runs the routine to its next yield; any yielded value waits one frame.
        private static bool Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            // Every yielded value, a WaitForSeconds or a nested coroutine included, resumes on the
            // next frame in this stub, whereas Unity waits for the given time or for the nested
            // coroutine to finish.
            co.m_resumeFrame = frameCount + 1;
            if (!more)
                co.m_done = true;
            return more;
        }

        internal static void RunCoroutines()
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_done)
                    continue;
                if (co.m_owner.m_destroyed || !co.m_owner.m_gameObject.activeInHierarchy)
                {
                    co.m_done = true;
                    continue;
                }
                if (frameCount >= co.m_resumeFrame)
                    Step(co);
            }
            s_coroutines.RemoveAll(co => co.m_done);
        }

        private static void StopCoroutines(MonoBehaviour mb)
        {
            if (mb == null)
                return;
            foreach (var co in mb.m_coroutines)
                co.m_done = true;
            mb.m_coroutines.Clear();
        }

        // ---- destroy

        internal static void DestroyLater(Object obj)
        {
            if (!Object.IsAlive(obj) || s_destroyQueue.Contains(obj))
                return;
            s_destroyQueue.Add(obj);
        }

        internal static void RunDestroys()
        {
            while (s_destroyQueue.Count > 0)
            {
                var list = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (var obj in list)
                    DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj))
                return;
            var go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            var c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
                    return;
                }
                DestroyComponent(c);
                return;
            }
            var so = obj as ScriptableObject;
            if (so != null)
            {
                var m = MessagesOf(so.GetType());
                Send(so, m.OnDisable);
                Send(so, m.OnDestroy);
            }
            obj.m_destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            var m = MessagesOf(c.GetType());
            if (c.m_enabledCalled)
            {
                c.m_enabledCalled = false;
                StopCoroutines(c as MonoBehaviour);
                Send(c, m.OnDisable);
            }
            if (c.m_awoken)
                Send(c, m.OnDestroy);
            StopCoroutines(c as MonoBehaviour);
            c.m_gameObject.m_components.Remove(c);
            s_components.Remove(c);
            c.m_destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (var g in tree)
                g.m_destroying = true;
            foreach (var g in tree)
            {
                foreach (var c in g.m_components.ToArray())
                {
                    if (c.m_enabledCalled)
                    {
                        c.m_enabledCalled = false;
                        StopCoroutines(c as MonoBehaviour);
                        Send(c, MessagesOf(c.GetType()).OnDisable);
                    }
                }
            }
            foreach (var g in tree)
            {
                foreach (var c in g.m_components.ToArray())
                {
                    if (c.m_awoken && !c.m_destroyed)
                        Send(c, MessagesOf(c.GetType()).OnDestroy);
                }
            }
            go.m_transform.SetParentSilently(null);
            foreach (var g in tree)
            {
                foreach (var c in g.m_components)
                {
                    StopCoroutines(c as MonoBehaviour);
                    c.m_destroyed = true;
                    s_components.Remove(c);
                }
                g.m_destroyed = true;
                s_objects.Remove(g);
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.m_transform.m_children)
                CollectTree(child.m_gameObject, into);
        }

        // Engine teardown at quit: every scene object is destroyed.
        internal static void DestroyAll()
        {
            foreach (var go in Roots())
                DestroyNow(go);
            s_destroyQueue.Clear();
        }
    }
}
