// Stand-in for the framework's JSONObject (plain replacement): a JSON object whose fields keep
// their insertion order. Values are strings, numbers (long, double, int, float), bools, null,
// nested JSONObjects and List<object> arrays.
using System;
using System.Collections;
using System.Collections.Generic;

namespace CodeWriter.Serialization.Json
{
    public sealed class JSONObject : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<string> m_keys = new List<string>();
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        private JSONObject()
        {
        }

        public static JSONObject CreateObject()
        {
            return new JSONObject();
        }

        // Parses a JSON object text; null or blank text gives an empty object.
        public static JSONObject Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return CreateObject();
            }

            var result = JsonTree.Parse(json, true) as JSONObject;
            if (result == null)
            {
                throw new FormatException("JSON text is not an object");
            }
            return result;
        }

        // The field's value, or null when the field is absent.
        public object this[string key]
        {
            get
            {
                object value;
                return m_values.TryGetValue(key, out value) ? value : null;
            }
        }

        public bool HasField(string key)
        {
            return m_values.ContainsKey(key);
        }

        // Adds the field, or replaces its value (keeping its place) when it exists.
        public void AddField(string key, object value)
        {
            if (!m_values.ContainsKey(key))
            {
                m_keys.Add(key);
            }
            m_values[key] = value;
        }

        public void RemoveField(string key)
        {
            if (m_values.Remove(key))
            {
                m_keys.Remove(key);
            }
        }

        public void Clear()
        {
            m_keys.Clear();
            m_values.Clear();
        }

        // A copy of this object (nested objects and arrays copied too).
        public JSONObject Copy()
        {
            return Parse(Stringify());
        }

        public string Stringify()
        {
            return JsonTree.Write(this);
        }

        public override string ToString()
        {
            return Stringify();
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            foreach (var key in m_keys.ToArray())
            {
                yield return new KeyValuePair<string, object>(key, m_values[key]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
