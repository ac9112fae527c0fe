// Stand-in for the engine's UnityEngine.GameObject (plain replacement, no rendering): a named
// object holding components, with a RectTransform as its transform and active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_inScene;
        internal bool m_destroying;
        internal Transform m_transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var type in components)
                AddComponent(type);
        }

        // inScene false: a prefab asset or a copy still being built (no messages).
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            // Every object gets a RectTransform as its transform here, unlike Unity, where a new
            // GameObject has a plain Transform and only objects given a RectTransform carry one.
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (inScene)
                SceneRuntime.Register(this);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                        return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            m_activeSelf = value;
            SceneRuntime.Refresh(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components)
            {
                if (c is T)
                    return (T)(object)c;
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (var c in m_components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> into)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (var c in go.m_components)
            {
                if (c is T)
                    into.Add((T)(object)c);
            }
            foreach (var child in go.m_transform.m_children.ToArray())
                Collect(child.m_gameObject, includeInactive, into);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            return AddComponentInternal(componentType, null);
        }

        // Adds the components a [RequireComponent] names first, as the engine does; those added
        // here are listed in 'added' when given.
        internal Component AddComponentInternal(Type type, List<Component> added)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("Can't add component of type " + type.FullName);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(m_transform))
                    return m_transform;
                throw new ArgumentException("Can't add a second transform of type " + type.FullName);
            }
            // Only the first type named by each RequireComponent is read and added here, unlike
            // Unity, whose RequireComponent can name up to three types and adds every one that is
            // missing.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                {
                    var extra = AddComponentInternal(req.m_Type0, added);
                    if (added != null)
                        added.Add(extra);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            Serializer.EnsureDefaults(c, 0);
            if (m_inScene)
            {
                SceneRuntime.RegisterComponent(c);
                SceneRuntime.Sync(c);
            }
            return c;
        }
    }
}
