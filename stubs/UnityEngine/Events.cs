// Stand-in for the engine's UnityEngine.Events (plain replacement): UnityEvent and UnityEvent<T0>
// with runtime listeners, and the listeners a prefab sets (m_PersistentCalls: a component of a target
// object and a property or method, given the event's argument, a fixed one or none; mode "Void"
// leaves the event's argument out, as the engine's listener mode does). A copied
// or loaded event starts without runtime listeners.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string component;
        public string method;
        public string argument;
        public string mode;

        internal void Invoke(object arg, bool hasArg)
        {
            if (target == null)
                return;
            hasArg = hasArg && mode != "Void";
            foreach (var c in target.m_components)
            {
                var type = c.GetType();
                if (type.Name != component && type.FullName != component)
                    continue;
                var property = type.GetProperty(method, BindingFlags.Public | BindingFlags.Instance);
                var parameter = property != null ? property.PropertyType : null;
                MethodInfo call = null;
                if (property == null)
                {
                    foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                        if (m.Name == method && m.GetParameters().Length == (hasArg || !string.IsNullOrEmpty(argument) ? 1 : 0))
                            call = m;
                    if (call == null)
                        return;
                    if (call.GetParameters().Length == 0)
                    {
                        call.Invoke(c, null);
                        return;
                    }
                    parameter = call.GetParameters()[0].ParameterType;
                }
                var value = hasArg ? arg : Convert.ChangeType(argument, parameter, CultureInfo.InvariantCulture);
                if (property != null)
                    property.SetValue(c, value);
                else
                    call.Invoke(c, new[] { value });
                return;
            }
        }
    }

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> m_calls = new List<UnityAction>();
        [SerializeField] private PersistentCall[] m_PersistentCalls;

        public void AddListener(UnityAction call)
        {
            m_calls.Add(call);
        }

        // Listeners added while it runs are called from the next Invoke on.
        public void Invoke()
        {
            foreach (var call in m_calls.ToArray())
                call();
            if (m_PersistentCalls != null)
                foreach (var call in m_PersistentCalls)
                    call.Invoke(null, false);
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        [SerializeField] private PersistentCall[] m_PersistentCalls;

        public void AddListener(UnityAction<T0> call)
        {
            m_calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in m_calls.ToArray())
                call(arg0);
            if (m_PersistentCalls != null)
                foreach (var call in m_PersistentCalls)
                    call.Invoke(arg0, true);
        }
    }
}
