// Stand-in for the engine's Resources folder and the asset types it hands out (plain
// replacement, no rendering or sound): prefabs and ScriptableObjects come from JSON files under
// <AppContext.BaseDirectory>/Resources/, TextAssets from text files, and sprites are blank
// placeholders named by their path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal string m_text;

        internal TextAsset()
        {
        }

        public string text
        {
            get { return m_text; }
        }
    }

    public class Sprite : Object
    {
        internal Sprite()
        {
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        internal static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)LoadAs(path, typeof(T));
        }

        // A TextAsset: the game loads its build manifest so, by the file's full name.
        public static Object Load(string path)
        {
            // Unity, given no type, returns the first asset of any type at that path; this stub
            // only ever looks for a TextAsset.
            return LoadAs(path, typeof(TextAsset));
        }

        internal static Object LoadAs(string path, Type type)
        {
            path = Normalize(path);
            string kind;
            // Any type other than these, such as a texture or an audio clip, gives null in this
            // stub, whereas Unity loads such an asset when it exists.
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                kind = "prefab";
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
                kind = "so:" + type.FullName;
            else if (type == typeof(TextAsset))
                kind = "text";
            else if (type == typeof(Sprite))
                kind = type.Name;
            else
                return null;

            var key = kind + "|" + path;
            Object asset;
            if (!s_cache.TryGetValue(key, out asset) || !Object.IsAlive(asset))
            {
                asset = Create(kind, path, type);
                if (asset == null)
                    return null;
                s_cache[key] = asset;
            }
            if (asset is GameObject && typeof(Component).IsAssignableFrom(type))
                return ((GameObject)asset).GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        private static Object Create(string kind, string path, Type type)
        {
            var name = path.Contains('/') ? path.Substring(path.LastIndexOf('/') + 1) : path;
            switch (kind)
            {
                case "prefab":
                {
                    var file = FindWithExtension(path, ".json");
                    return file == null ? null : PrefabLoader.Load(file, name);
                }
                case "text":
                {
                    // Trying the exact file name first lets a path that includes the extension
                    // find the file here, unlike Unity, which expects the path without the
                    // extension.
                    var file = FindFile(path) ?? FindWithExtension(path, null);
                    if (file == null)
                        return null;
                    return new TextAsset { name = name, m_text = File.ReadAllText(file) };
                }
                case "Sprite":
                {
                    if (FindWithExtension(path, null) == null)
                        return null;
                    var placeholder = (Object)Activator.CreateInstance(type, true);
                    // The placeholder is named by its whole path, folders included, unlike Unity,
                    // where a loaded sprite carries the asset's own name; only the file's
                    // existence is checked and no image data is read.
                    placeholder.name = path;
                    return placeholder;
                }
                default:
                {
                    var file = FindWithExtension(path, ".json");
                    if (file == null)
                        return null;
                    var so = (ScriptableObject)Activator.CreateInstance(type, true);
                    so.name = name;
                    using (var doc = JsonDocument.Parse(File.ReadAllText(file), FieldReader.Options))
                        new FieldReader(null, file).Fill(so, doc.RootElement);
                    Serializer.EnsureDefaults(so, 0);
                    SceneRuntime.SendAssetCreated(so);
                    return so;
                }
            }
        }

        private static string Normalize(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/').Trim('/');
        }

        // The file named exactly by the path (letter case may differ), or null.
        private static string FindFile(string path)
        {
            var dir = FindDirectory(DirectoryPart(path));
            if (dir == null)
                return null;
            var fileName = FilePart(path);
            var exact = Path.Combine(dir, fileName);
            if (File.Exists(exact))
                return exact;
            foreach (var f in Directory.GetFiles(dir))
            {
                if (string.Equals(Path.GetFileName(f), fileName, StringComparison.OrdinalIgnoreCase))
                    return f;
            }
            return null;
        }

        // <path>.<extension> (the given one, or any but .meta), or null.
        private static string FindWithExtension(string path, string extension)
        {
            var dir = FindDirectory(DirectoryPart(path));
            if (dir == null)
                return null;
            var prefix = FilePart(path) + ".";
            var matches = new List<string>();
            foreach (var f in Directory.GetFiles(dir))
            {
                var fileName = Path.GetFileName(f);
                if (!fileName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    continue;
                var ext = fileName.Substring(prefix.Length - 1);
                if (ext.IndexOf('.', 1) >= 0 || ext.Equals(".meta", StringComparison.OrdinalIgnoreCase))
                    continue;
                if (extension != null && !ext.Equals(extension, StringComparison.OrdinalIgnoreCase))
                    continue;
                matches.Add(f);
            }
            matches.Sort(StringComparer.Ordinal);
            var exactCase = matches.FirstOrDefault(f => Path.GetFileName(f).StartsWith(prefix, StringComparison.Ordinal));
            return exactCase ?? matches.FirstOrDefault();
        }

        private static string DirectoryPart(string path)
        {
            var i = path.LastIndexOf('/');
            return i < 0 ? string.Empty : path.Substring(0, i);
        }

        private static string FilePart(string path)
        {
            var i = path.LastIndexOf('/');
            return i < 0 ? path : path.Substring(i + 1);
        }

        private static string FindDirectory(string relative)
        {
            var dir = Root;
            if (!Directory.Exists(dir))
                return null;
            if (relative.Length == 0)
                return dir;
            foreach (var part in relative.Split('/'))
            {
                var next = Path.Combine(dir, part);
                if (!Directory.Exists(next))
                {
                    next = Directory.GetDirectories(dir)
                        .FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                    if (next == null)
                        return null;
                }
                dir = next;
            }
            return dir;
        }

        // A full type name from any loaded assembly.
        internal static Type FindComponentType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(name, false);
                if (t != null)
                    return t;
            }
            return null;
        }
    }

    // Builds a prefab asset from its JSON tree: objects with name, active, rect, rot, scale,
    // components (type and fields) and children. Asset objects get no messages.
    internal static class PrefabLoader
    {
        private struct Pending
        {
            public Component component;
            public JsonElement fields;
        }

        internal static GameObject Load(string file, string fallbackName)
        {
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), FieldReader.Options))
            {
                var pending = new List<Pending>();
                var root = Build(doc.RootElement, null, fallbackName, pending, file);
                var reader = new FieldReader(root, file);
                foreach (var p in pending)
                    reader.Fill(p.component, p.fields);
                foreach (var p in pending)
                    Serializer.EnsureDefaults(p.component, 0);
                return root;
            }
        }

        private static GameObject Build(JsonElement node, Transform parent, string fallbackName, List<Pending> pending, string file)
        {
            JsonElement e;
            var name = node.TryGetProperty("name", out e) ? e.GetString() : fallbackName;
            var go = new GameObject(name, false);
            if ((object)parent != null)
                go.m_transform.SetParentSilently(parent);
            if (node.TryGetProperty("active", out e))
                go.m_activeSelf = e.GetBoolean();

            var rt = (RectTransform)go.m_transform;
            var reader = new FieldReader(null, file);
            if (node.TryGetProperty("rect", out e))
            {
                JsonElement v;
                if (e.TryGetProperty("anchorMin", out v))
                    rt.m_AnchorMin = (Vector2)reader.Read(v, typeof(Vector2));
                if (e.TryGetProperty("anchorMax", out v))
                    rt.m_AnchorMax = (Vector2)reader.Read(v, typeof(Vector2));
                if (e.TryGetProperty("pivot", out v))
                    rt.m_Pivot = (Vector2)reader.Read(v, typeof(Vector2));
                if (e.TryGetProperty("pos", out v))
                    rt.m_AnchoredPosition = (Vector2)reader.Read(v, typeof(Vector2));
                if (e.TryGetProperty("size", out v))
                    rt.m_SizeDelta = (Vector2)reader.Read(v, typeof(Vector2));
            }
            if (node.TryGetProperty("rot", out e))
                rt.m_LocalRotation = Quaternion.Euler(0f, 0f, (float)e.GetDouble());
            if (node.TryGetProperty("scale", out e))
                rt.m_LocalScale = (Vector3)reader.Read(e, typeof(Vector3));

            if (node.TryGetProperty("components", out e))
            {
                var autoAdded = new List<Component>();
                foreach (var entry in e.EnumerateArray())
                {
                    JsonElement t;
                    if (!entry.TryGetProperty("type", out t))
                    {
                        Debug.LogWarning(file + ": component without \"type\" on " + name);
                        continue;
                    }
                    var typeName = t.GetString();
                    var type = Resources.FindComponentType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                    {
                        Debug.LogError(file + ": unknown component type '" + typeName + "' on " + name);
                        continue;
                    }
                    // A component that [RequireComponent] already added is the one this entry
                    // describes.
                    var c = autoAdded.FirstOrDefault(a => a.GetType() == type);
                    if (c != null)
                        autoAdded.Remove(c);
                    else
                        c = go.AddComponentInternal(type, autoAdded);
                    JsonElement fields;
                    if (entry.TryGetProperty("fields", out fields))
                        pending.Add(new Pending { component = c, fields = fields });
                }
            }
            if (node.TryGetProperty("children", out e))
            {
                foreach (var child in e.EnumerateArray())
                    Build(child, go.m_transform, "GameObject", pending, file);
            }
            return go;
        }
    }
}
