// Stand-in for the engine's Component, Behaviour, MonoBehaviour, Coroutine and ScriptableObject
// (plain replacement, no rendering). Messages (Awake, OnEnable, Update, ...) are not declared
// here: the scene runtime finds them by reflection on the script's own class hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_enabledCalled;
        internal bool m_started;
        internal bool m_startQueued;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.m_transform; }
        }

        internal override string GetName()
        {
            return m_gameObject != null ? m_gameObject.name : base.GetName();
        }

        internal override void SetName(string value)
        {
            if (m_gameObject != null)
                m_gameObject.name = value;
            else
                base.SetName(value);
        }

        internal virtual bool enabledFlag
        {
            get { return true; }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        internal override bool enabledFlag
        {
            get { return m_Enabled; }
        }

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                SceneRuntime.Sync(this);
            }
        }

        // True from OnEnable until OnDisable: enabled and its object active in the scene.
        public bool isActiveAndEnabled
        {
            get { return m_enabledCalled; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        // Starts the parameterless IEnumerator method of that name (any access) on this script;
        // it runs to its first yield now and is resumed once per frame after Update.
        public Coroutine StartCoroutine(string methodName)
        {
            var method = SceneRuntime.FindMethod(GetType(), methodName, Type.EmptyTypes);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().FullName);
                return null;
            }
            if (!m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started because the game object '" + name + "' is inactive");
                return null;
            }
            var routine = (IEnumerator)method.Invoke(this, null);
            return SceneRuntime.StartCoroutine(this, routine);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal int m_resumeFrame;
        internal bool m_done;

        internal Coroutine()
        {
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        // Awake and OnEnable are sent at creation, as the engine does.
        internal static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.EnsureDefaults(so, 0);
            SceneRuntime.SendAssetCreated(so);
            return so;
        }
    }
}
