// Stand-in for CodeWriter.Unity's CachedComponents (plain replacement: a GameObject wrapper that
// remembers the components it has looked up).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CodeWriter.Unity
{
    public sealed class CachedComponents
    {
        private readonly GameObject m_gameObject;
        private readonly Dictionary<Type, object> m_components = new Dictionary<Type, object>();

        public CachedComponents(GameObject gameObject)
        {
            if (gameObject == null)
            {
                throw new ArgumentNullException("gameObject");
            }
            m_gameObject = gameObject;
        }

        public Transform transform
        {
            get { return Get<Transform>(); }
        }

        // GetComponent<T>() on the wrapped object, looked up once; missing or destroyed
        // components are looked up again.
        public T Get<T>()
        {
            object component;
            if (m_components.TryGetValue(typeof(T), out component) && IsAlive(component))
            {
                return (T)component;
            }

            var found = m_gameObject.GetComponent<T>();
            if (IsAlive(found))
            {
                m_components[typeof(T)] = found;
            }
            else
            {
                m_components.Remove(typeof(T));
            }
            return found;
        }

        private static bool IsAlive(object component)
        {
            var unityObject = component as UnityEngine.Object;
            if (unityObject is null)
            {
                return component != null;
            }
            return unityObject != null;
        }
    }
}
