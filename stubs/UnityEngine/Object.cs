// Stand-in for the engine's UnityEngine.Object (plain replacement, no rendering): null semantics
// of destroyed objects, Destroy, Instantiate and FindObjectOfType.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        private string m_name;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            // Reading the name of a destroyed object still gives the stored name in this stub,
            // unlike Unity, which throws when a destroyed object's name is read.
            return m_name ?? string.Empty;
        }

        internal virtual void SetName(string value)
        {
            m_name = value;
        }

        internal static bool IsAlive(Object o)
        {
            return (object)o != null && !o.m_destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            var aNull = (object)a == null;
            var bNull = (object)b == null;
            if (aNull && bNull)
                return true;
            if (bNull)
                return !IsAlive(a);
            if (aNull)
                return !IsAlive(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return !IsAlive(this);
            var o = other as Object;
            return (object)o != null && this == o;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // Destruction waits until the end of the current frame, as in the engine.
        public static void Destroy(Object obj)
        {
            SceneRuntime.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            SceneRuntime.DestroyNow(obj);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, worldPositionStays);
        }

        // The first component of type T on an active scene object, in creation order.
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)SceneRuntime.FindObjectOfType(typeof(T));
        }
    }
}
