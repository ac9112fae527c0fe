// Stand-in for CodeWriter.Unity's Locator (plain replacement: a service registry keyed by the
// registered type and an optional name).
using System;
using System.Collections.Generic;

namespace CodeWriter.Unity
{
    public static class Locator
    {
        private static readonly Dictionary<Key, object> s_services = new Dictionary<Key, object>();

        private struct Key : IEquatable<Key>
        {
            public readonly Type type;
            public readonly string name;

            public Key(Type type, string name)
            {
                this.type = type;
                this.name = name;
            }

            public bool Equals(Key other)
            {
                return type == other.type && string.Equals(name, other.name, StringComparison.Ordinal);
            }

            public override bool Equals(object obj)
            {
                return obj is Key && Equals((Key)obj);
            }

            public override int GetHashCode()
            {
                return type.GetHashCode() * 31 + (name != null ? name.GetHashCode() : 0);
            }

            public override string ToString()
            {
                return name == null ? type.FullName : type.FullName + " \"" + name + "\"";
            }
        }

        // Registers under typeof(T) (the argument's static type) and the name; the unnamed and
        // each named registration are separate. Registering the same key again replaces it.
        public static void Register<T>(T instance, string name = null)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance", "Locator: null registered as " + new Key(typeof(T), name));
            }
            s_services[new Key(typeof(T), name)] = instance;
        }

        // Throws InvalidOperationException when nothing is registered under typeof(T) and name.
        public static T Resolve<T>(string name = null)
        {
            object instance;
            var key = new Key(typeof(T), name);
            if (!s_services.TryGetValue(key, out instance))
            {
                throw new InvalidOperationException("Locator: nothing registered as " + key);
            }
            return (T)instance;
        }
    }
}
