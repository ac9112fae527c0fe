// Stand-in for the engine's serializer (plain replacement): which fields are serialized, the
// defaults it creates, the deep copy behind Instantiate, and reading field values from JSON
// (JsonUtility, prefabs and ScriptableObject assets share one value format).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

// The serializer's rules ([Serializable], [NonSerialized]) are read from the type metadata.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Nesting stops at seven levels in this stub, while Unity's own serializer cuts off at
        /// ten; values deeper than seven get no defaults from EnsureDefaults, and CopyValue returns
        /// null for them.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        // Public fields and [SerializeField] ones of the whole class hierarchy (most derived
        // first), skipping static, readonly, [NonSerialized] and unserializable types.
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (s_fields.TryGetValue(type, out result))
                return result;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0)
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    if (!IsSerializableType(f.FieldType))
                        continue;
                    list.Add(f);
                }
            }
            result = list.ToArray();
            s_fields.Add(type, result);
            return result;
        }

        internal static FieldInfo FindField(Type type, string name)
        {
            foreach (var f in Fields(type))
            {
                if (f.Name == name)
                    return f;
            }
            return null;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (IsList(t))
                return IsElementType(t.GetGenericArguments()[0]);
            return IsElementType(t);
        }

        private static bool IsElementType(Type t)
        {
            if (t.IsArray || IsList(t))
                return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer || t.IsGenericTypeDefinition)
                return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal))
                return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        // A plain [Serializable] class or struct whose fields the serializer writes one by one.
        private static bool IsNested(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && !t.IsArray && !IsList(t) && IsElementType(t);
        }

        internal static object Create(Type t)
        {
            if (t.IsValueType)
                return Activator.CreateInstance(t);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // As the engine does: null strings become "", null arrays and lists empty ones, null
        // [Serializable] class fields new instances; nested values get the same treatment.
        internal static void EnsureDefaults(object obj, int depth)
        {
            if (obj == null || depth > MaxDepth)
                return;
            foreach (var f in Fields(obj.GetType()))
            {
                var ft = f.FieldType;
                if (typeof(Object).IsAssignableFrom(ft) || ft.IsPrimitive || ft.IsEnum)
                    continue;
                var value = f.GetValue(obj);
                if (value == null)
                {
                    if (ft == typeof(string))
                        f.SetValue(obj, string.Empty);
                    else if (ft.IsArray)
                        f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (IsList(ft))
                        f.SetValue(obj, Activator.CreateInstance(ft));
                    else if (IsNested(ft) && depth < MaxDepth)
                    {
                        value = Create(ft);
                        EnsureDefaults(value, depth + 1);
                        f.SetValue(obj, value);
                    }
                    continue;
                }
                if (IsNested(ft))
                {
                    EnsureDefaults(value, depth + 1);
                    if (ft.IsValueType)
                        f.SetValue(obj, value);
                }
                else if (value is IList && !(value is string))
                {
                    var list = (IList)value;
                    var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                    if (!IsNested(et))
                        continue;
                    for (var i = 0; i < list.Count; i++)
                    {
                        var item = list[i];
                        if (item == null)
                            item = Create(et);
                        EnsureDefaults(item, depth + 1);
                        list[i] = item;
                    }
                }
            }
        }

        // Deep copy of a serialized value; engine objects found in 'remap' are replaced by their
        // copies, other engine objects are kept as they are.
        internal static object CopyValue(object value, IDictionary<Object, Object> remap, int depth)
        {
            if (value == null)
                return null;
            var obj = value as Object;
            if ((object)obj != null)
            {
                Object mapped;
                return remap != null && remap.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
                return value;
            if (depth > MaxDepth)
                return null;
            if (t.IsArray)
            {
                var src = (Array)value;
                var dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (var i = 0; i < src.Length; i++)
                    dst.SetValue(CopyValue(src.GetValue(i), remap, depth + 1), i);
                return dst;
            }
            if (IsList(t))
            {
                var src = (IList)value;
                var dst = (IList)Activator.CreateInstance(t);
                foreach (var item in src)
                    dst.Add(CopyValue(item, remap, depth + 1));
                return dst;
            }
            var copy = t.IsValueType ? value : Create(t);
            CopyFields(value, copy, remap, depth + 1);
            return copy;
        }

        internal static void CopyFields(object from, object to, IDictionary<Object, Object> remap, int depth)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), remap, depth));
        }
    }

    internal sealed class ReferenceComparer : IEqualityComparer<Object>
    {
        public static readonly ReferenceComparer Instance = new ReferenceComparer();

        public bool Equals(Object a, Object b)
        {
            return ReferenceEquals(a, b);
        }

        public int GetHashCode(Object o)
        {
            return RuntimeHelpers.GetHashCode(o);
        }
    }

    // Object.Instantiate: a copy of the whole hierarchy with all serialized fields; references
    // into the copied hierarchy point at the copies. The copy is a scene object.
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (!Object.IsAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            var component = original as Component;
            if (go == null && component != null)
                go = component.m_gameObject;
            if (go != null)
            {
                var map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
                var copy = CloneTree(go, parent, worldPositionStays, map);
                return component != null ? map[component] : copy;
            }
            var clone = (Object)Serializer.Create(original.GetType());
            Serializer.CopyFields(original, clone, null, 0);
            Serializer.EnsureDefaults(clone, 0);
            clone.name = original.name + "(Clone)";
            var so = clone as ScriptableObject;
            if (so != null)
                SceneRuntime.SendAssetCreated(so);
            return clone;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, bool worldPositionStays, Dictionary<Object, Object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CloneNode(original, map, pairs);
            foreach (var pair in pairs)
            {
                Serializer.CopyFields(pair.Key, pair.Value, map, 0);
                Serializer.EnsureDefaults(pair.Value, 0);
            }
            root.name = original.name + "(Clone)";
            var t = root.m_transform;
            var src = original.m_transform;
            if ((object)parent != null)
                t.SetParentSilently(parent);
            if (worldPositionStays && !ReferenceEquals(src.m_parent, parent))
            {
                t.rotation = src.rotation;
                t.position = src.position;
            }
            SceneRuntime.RegisterTree(root);
            SceneRuntime.Refresh(root);
            return root;
        }

        private static GameObject CloneNode(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, false);
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            foreach (var c in src.m_components)
            {
                Component dst;
                if (c is Transform)
                {
                    dst = go.m_transform;
                }
                else
                {
                    dst = (Component)Activator.CreateInstance(c.GetType(), true);
                    dst.m_gameObject = go;
                    go.m_components.Add(dst);
                }
                map[c] = dst;
                pairs.Add(new KeyValuePair<Component, Component>(c, dst));
            }
            foreach (var child in src.m_transform.m_children)
            {
                var childCopy = CloneNode(child.m_gameObject, map, pairs);
                childCopy.m_transform.SetParentSilently(go.m_transform);
            }
            return go;
        }
    }

    // Reads field values from JSON by the declared type of the field: numbers, bools, strings,
    // enums by name or number, Vector2/Vector3/Quaternion/Color as arrays (or objects of their
    // fields), AnimationCurve as [[time, value], ...], arrays and lists, [Serializable] classes
    // and structs as objects of their fields, "res:path" as Resources.Load of the field's type
    // and, inside a prefab, "@path" as a reference to an object of that prefab.
    internal sealed class FieldReader
    {
        internal static readonly JsonDocumentOptions Options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        private readonly GameObject m_root;
        private readonly string m_source;
        private readonly bool m_warnUnknown;

        // Unknown keys are reported for prefab and asset files; JsonUtility ignores them, as the
        // engine does.
        internal FieldReader(GameObject prefabRoot, string source, bool warnUnknown = true)
        {
            m_root = prefabRoot;
            m_source = source;
            m_warnUnknown = warnUnknown;
        }

        // Fields by name (serialized fields first, then public settable properties).
        internal void Fill(object target, JsonElement json)
        {
            if (json.ValueKind != JsonValueKind.Object)
            {
                Warn("expected a JSON object of fields for " + target.GetType().FullName);
                return;
            }
            var type = target.GetType();
            foreach (var p in json.EnumerateObject())
            {
                var f = Serializer.FindField(type, p.Name);
                if (f != null)
                {
                    f.SetValue(target, Read(p.Value, f.FieldType));
                    continue;
                }
                // Setting public properties goes beyond Unity's JsonUtility, which writes only
                // serialized fields and ignores properties, so JSON keyed to a property changes
                // the target here but not in the engine.
                var prop = FindProperty(type, p.Name);
                if (prop != null)
                {
                    prop.SetValue(target, Read(p.Value, prop.PropertyType));
                    continue;
                }
                if (m_warnUnknown)
                    Warn("no serialized field '" + p.Name + "' on " + type.FullName);
            }
        }

        // The most derived public settable property of that name, or null.
        private static PropertyInfo FindProperty(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var prop in t.GetProperties(flags))
                {
                    if (prop.Name == name && prop.GetSetMethod() != null && prop.GetIndexParameters().Length == 0)
                        return prop;
                }
            }
            return null;
        }

        internal object Read(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined)
                return type.IsValueType ? Activator.CreateInstance(type) : null;

            if (typeof(Object).IsAssignableFrom(type) || type.IsInterface)
                return ReadReference(e, type);
            if (type == typeof(string))
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool))
            {
                if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False)
                    return e.GetBoolean();
                if (e.ValueKind == JsonValueKind.String)
                    return bool.Parse(e.GetString());
                return e.GetDouble() != 0;
            }
            if (type.IsEnum)
            {
                // Enum names are accepted here as well as numbers, while Unity's JsonUtility reads
                // and writes enums only as their integer values.
                if (e.ValueKind == JsonValueKind.String)
                    return Enum.Parse(type, e.GetString(), true);
                return Enum.ToObject(type, e.GetInt64());
            }
            if (type.IsPrimitive)
            {
                if (e.ValueKind == JsonValueKind.String)
                    return Convert.ChangeType(double.Parse(e.GetString(), CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
                long l;
                if (type != typeof(float) && type != typeof(double) && e.TryGetInt64(out l))
                    return Convert.ChangeType(l, type, CultureInfo.InvariantCulture);
                return Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(AnimationCurve) && e.ValueKind == JsonValueKind.Array)
                return AnimationCurve.FromPairs(ReadFloatArrays(e));
            if (e.ValueKind == JsonValueKind.Array && (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color) || type == typeof(Quaternion)))
                return ReadVector(e, type);
            if (type.IsArray)
            {
                var et = type.GetElementType();
                var items = ReadItems(e, et);
                var array = Array.CreateInstance(et, items.Count);
                for (var i = 0; i < items.Count; i++)
                    array.SetValue(items[i], i);
                return array;
            }
            if (Serializer.IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in ReadItems(e, type.GetGenericArguments()[0]))
                    list.Add(item);
                return list;
            }
            if (e.ValueKind == JsonValueKind.Object)
            {
                var obj = Serializer.Create(type);
                Fill(obj, e);
                return obj;
            }
            Warn("can't read " + e.GetRawText() + " as " + type.FullName);
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        private List<object> ReadItems(JsonElement e, Type elementType)
        {
            var items = new List<object>();
            if (e.ValueKind != JsonValueKind.Array)
            {
                Warn("expected a JSON array for " + elementType.FullName + "[]");
                return items;
            }
            foreach (var item in e.EnumerateArray())
                items.Add(Read(item, elementType));
            return items;
        }

        private static List<float[]> ReadFloatArrays(JsonElement e)
        {
            var list = new List<float[]>();
            foreach (var item in e.EnumerateArray())
            {
                var values = new List<float>();
                foreach (var v in item.EnumerateArray())
                    values.Add((float)v.GetDouble());
                list.Add(values.ToArray());
            }
            return list;
        }

        private static object ReadVector(JsonElement e, Type type)
        {
            var v = new List<float>();
            foreach (var item in e.EnumerateArray())
                v.Add((float)item.GetDouble());
            Func<int, float, float> at = (i, d) => i < v.Count ? v[i] : d;
            if (type == typeof(Vector2))
                return new Vector2(at(0, 0f), at(1, 0f));
            if (type == typeof(Vector3))
                return new Vector3(at(0, 0f), at(1, 0f), at(2, 0f));
            if (type == typeof(Color))
                return new Color(at(0, 0f), at(1, 0f), at(2, 0f), at(3, 1f));
            return new Quaternion(at(0, 0f), at(1, 0f), at(2, 0f), at(3, 1f));
        }

        private object ReadReference(JsonElement e, Type type)
        {
            if (e.ValueKind != JsonValueKind.String)
            {
                Warn("a reference to " + type.FullName + " must be a string (\"@path\" or \"res:path\"), got " + e.GetRawText());
                return null;
            }
            var s = e.GetString();
            if (s.StartsWith("res:", StringComparison.Ordinal))
            {
                var loaded = Resources.LoadAs(s.Substring(4), type);
                if (loaded == null)
                    Warn("nothing at Resources path '" + s.Substring(4) + "' for " + type.FullName);
                return loaded;
            }
            if (s.StartsWith("@", StringComparison.Ordinal) && (object)m_root != null)
            {
                var found = Resolve(s.Substring(1), type);
                if (found == null)
                    Warn("no " + type.FullName + " at '" + s + "'");
                return found;
            }
            if (s.Length > 0)
                Warn("can't resolve '" + s + "' as " + type.FullName);
            return null;
        }

        private object Resolve(string path, Type type)
        {
            var go = m_root;
            if (path.Length > 0)
            {
                foreach (var part in path.Split('/'))
                {
                    GameObject next = null;
                    foreach (var child in go.m_transform.m_children)
                    {
                        if (child.m_gameObject.name == part)
                        {
                            next = child.m_gameObject;
                            break;
                        }
                    }
                    if ((object)next == null)
                        return null;
                    go = next;
                }
            }
            if (type.IsInstanceOfType(go))
                return go;
            foreach (var c in go.m_components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        private void Warn(string message)
        {
            Debug.LogWarning(m_source + ": " + message);
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            if (typeof(Object).IsAssignableFrom(typeof(T)))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + "'.");
            var obj = Serializer.Create(typeof(T));
            FromJsonOverwrite(json, obj);
            return (T)obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
                throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrWhiteSpace(json))
                return;
            using (var doc = JsonDocument.Parse(json, FieldReader.Options))
                new FieldReader(null, "JsonUtility", false).Fill(objectToOverwrite, doc.RootElement);
            Serializer.EnsureDefaults(objectToOverwrite, 0);
        }
    }
}
