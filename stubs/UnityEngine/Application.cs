// Stand-in for the engine's Application, Screen, PlayerPrefs, QualitySettings, Debug and
// UnityException (plain replacement): the data folder comes from GAME_DATA_PATH, PlayerPrefs
// live in a JSON file there, logs go to standard error.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Only stored: nothing here limits the frame rate, unlike Unity.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        public static string version
        {
            // Fixed here; Unity returns the version set in the player settings.
            get { return "1.0"; }
        }

        public static string productName
        {
            // Fixed here; Unity returns the product name set in the player settings.
            get { return "Game"; }
        }

        // GAME_DATA_PATH, else <current directory>/data; created if missing.
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Directory.GetCurrentDirectory(), "data");
                path = Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            // Only prints the address; Unity opens it with the system's browser or handler.
            Console.WriteLine("[OpenURL] " + url);
        }

        // Asks the host to stop; it then calls EngineHost.Quit.
        public static void Quit()
        {
            EngineHost.quitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed portrait size; Unity reports the real screen or window size.
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public static class QualitySettings
    {
        private static int s_level;

        public static void SetQualityLevel(int index)
        {
            // Only stored and never read; Unity switches to that quality level and applies its
            // settings.
            s_level = index;
        }
    }

    // Kept in <persistentDataPath>/playerprefs.json, written on every set and on Save; read
    // again whenever the data folder changes.
    public static class PlayerPrefs
    {
        private sealed class Data
        {
            [JsonPropertyName("int")]
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();

            [JsonPropertyName("float")]
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();

            [JsonPropertyName("string")]
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        private static Data s_data;
        private static string s_file;

        private static Data Current
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (s_data == null || file != s_file)
                {
                    s_file = file;
                    s_data = null;
                    if (File.Exists(file))
                    {
                        try
                        {
                            s_data = JsonSerializer.Deserialize<Data>(File.ReadAllText(file), s_options);
                        }
                        catch (JsonException e)
                        {
                            Debug.LogError("playerprefs.json is not valid: " + e.Message);
                        }
                    }
                    if (s_data == null)
                        s_data = new Data();
                }
                return s_data;
            }
        }

        public static bool HasKey(string key)
        {
            var d = Current;
            return d.Ints.ContainsKey(key) || d.Floats.ContainsKey(key) || d.Strings.ContainsKey(key);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(Current.Strings, key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Set(d => d.Strings, key, value ?? string.Empty);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get(Current.Ints, key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(d => d.Ints, key, value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Get(Current.Floats, key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            Set(d => d.Floats, key, value);
        }

        private static T Get<T>(Dictionary<string, T> table, string key, T defaultValue)
        {
            T value;
            return table.TryGetValue(key, out value) ? value : defaultValue;
        }

        // A key has one type: setting it in one table removes it from the others.
        private static void Set<T>(Func<Data, Dictionary<string, T>> table, string key, T value)
        {
            var d = Current;
            var target = table(d);
            foreach (var other in new IDictionary[] { d.Ints, d.Floats, d.Strings })
            {
                if (other != target)
                    other.Remove(key);
            }
            target[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            var d = Current;
            d.Ints.Clear();
            d.Floats.Clear();
            d.Strings.Clear();
            Save();
        }

        public static void Save()
        {
            var d = Current;
            File.WriteAllText(s_file, JsonSerializer.Serialize(d, s_options));
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine("[Log] " + message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("[Warning] " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("[Error] " + message);
        }

        internal static void LogException(Exception exception)
        {
            Console.Error.WriteLine("[Exception] " + exception);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
