// Stand-in for OEPFramework's RawNode (plain replacement): read access to parsed JSON by key,
// '/' path or index, with layered fallbacks. A missing node is an empty node, so its getters
// return their defaults.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace OEPFramework
{
    public sealed class RawNode
    {
        private static readonly Dictionary<string, object> EmptyDictionary = new Dictionary<string, object>();
        private static readonly List<object> EmptyList = new List<object>();

        private readonly object m_data;
        private readonly RawNode m_fallback;

        // data: a plain JSON tree (Dictionary<string, object>, List<object>, string, long,
        // double, bool or null).
        public RawNode(object data) : this(data, null)
        {
        }

        private RawNode(object data, RawNode fallback)
        {
            m_data = data;
            m_fallback = fallback;
        }

        public static RawNode Parse(string json)
        {
            return new RawNode(CodeWriter.Serialization.Json.JsonTree.Parse(json, false));
        }

        // The object's fields (this node's first, then those only the fallbacks have).
        public Dictionary<string, object> dictionary
        {
            get
            {
                var own = m_data as Dictionary<string, object> ?? EmptyDictionary;
                if (m_fallback == null)
                {
                    return own;
                }

                var merged = new Dictionary<string, object>(own);
                foreach (var pair in m_fallback.dictionary)
                {
                    if (!merged.ContainsKey(pair.Key))
                    {
                        merged.Add(pair.Key, pair.Value);
                    }
                }
                return merged;
            }
        }

        public List<object> array
        {
            get
            {
                var own = m_data as List<object>;
                if (own != null)
                {
                    return own;
                }
                return m_fallback != null ? m_fallback.array : EmptyList;
            }
        }

        // A node that answers from this one and, for what this one lacks, from the fallback
        // (after this node's own fallbacks).
        public RawNode WithFallback(RawNode fallback)
        {
            if (fallback == null)
            {
                return this;
            }
            return new RawNode(m_data, m_fallback == null ? fallback : m_fallback.WithFallback(fallback));
        }

        public bool CheckKey(string key)
        {
            object value;
            return TryGet(key, out value);
        }

        public RawNode GetNode(string key)
        {
            var own = m_data as Dictionary<string, object>;
            object value = null;
            if (own != null)
            {
                own.TryGetValue(key, out value);
            }
            return new RawNode(value, m_fallback != null ? m_fallback.GetNode(key) : null);
        }

        public RawNode GetNode(string path, char separator)
        {
            var node = this;
            foreach (var part in path.Split(separator))
            {
                if (part.Length > 0)
                {
                    node = node.GetNode(part);
                }
            }
            return node;
        }

        public RawNode GetNode(int index)
        {
            var list = array;
            return new RawNode(index >= 0 && index < list.Count ? list[index] : null);
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue, ToInt);
        }

        public float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue, ToFloat);
        }

        public string GetString(string key, string defaultValue = null)
        {
            return Get(key, defaultValue, ToText);
        }

        // The array's items as ints; null when the key is absent or not an array.
        public int[] GetIntArray(string key)
        {
            return GetArray(key, item => {
                int result;
                ToInt(item, out result);
                return result;
            });
        }

        // The array's items as strings; null when the key is absent or not an array.
        public string[] GetStringArray(string key)
        {
            return GetArray(key, item => item == null ? null
                : item is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture)
                : item.ToString());
        }

        private delegate bool TryConvert<T>(object value, out T result);

        // The key's value converted; defaultValue when the key is absent or does not convert.
        private T Get<T>(string key, T defaultValue, TryConvert<T> convert)
        {
            object value;
            T result;
            return TryGet(key, out value) && convert(value, out result) ? result : defaultValue;
        }

        private T[] GetArray<T>(string key, Func<object, T> convert)
        {
            object value;
            var list = TryGet(key, out value) ? value as List<object> : null;
            if (list == null)
            {
                return null;
            }
            var result = new T[list.Count];
            for (var i = 0; i < list.Count; i++)
            {
                result[i] = convert(list[i]);
            }
            return result;
        }

        // Looks the key up here, then in the fallbacks. A key holding '/' that is not a field
        // is followed as a path.
        private bool TryGet(string key, out object value)
        {
            var own = m_data as Dictionary<string, object>;
            if (own != null && own.TryGetValue(key, out value))
            {
                return true;
            }

            if (key.IndexOf('/') > 0 && own != null)
            {
                var slash = key.LastIndexOf('/');
                var parent = GetNode(key.Substring(0, slash), '/');
                var parentData = parent.m_data as Dictionary<string, object>;
                if (parentData != null && parentData.TryGetValue(key.Substring(slash + 1), out value))
                {
                    return true;
                }
            }

            if (m_fallback != null)
            {
                return m_fallback.TryGet(key, out value);
            }

            value = null;
            return false;
        }

        private static bool ToInt(object value, out int result)
        {
            result = 0;
            switch (value)
            {
                case long l:
                    result = (int) l;
                    return true;
                case int i:
                    result = i;
                    return true;
                case double d:
                    result = (int) Math.Round(d);
                    return true;
                case bool b:
                    result = b ? 1 : 0;
                    return true;
                case string s:
                    return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
                default:
                    return false;
            }
        }

        private static bool ToFloat(object value, out float result)
        {
            result = 0f;
            switch (value)
            {
                case long l:
                    result = l;
                    return true;
                case int i:
                    result = i;
                    return true;
                case double d:
                    result = (float) d;
                    return true;
                case bool b:
                    result = b ? 1f : 0f;
                    return true;
                case string s:
                    return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
                default:
                    return false;
            }
        }

        private static bool ToText(object value, out string result)
        {
            result = null;
            switch (value)
            {
                case string s:
                    result = s;
                    return true;
                case bool b:
                    result = b ? "true" : "false";
                    return true;
                case IFormattable f:
                    result = f.ToString(null, CultureInfo.InvariantCulture);
                    return true;
                default:
                    return false;
            }
        }
    }
}
