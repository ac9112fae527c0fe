// Stand-in for the framework's CodeWriter.Storage.Json.JsonFileStorage (plain replacement): all
// values in one JSON object, kept in memory and written to one file on Save. The file holds the
// JSON text XORed with the crypt key, as Base64 (a file that starts with '{' is read as plain
// JSON). A missing or unreadable file starts empty. A null value reads as the default number.
// Atoms computed from its values read them again after SetData.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using CodeWriter.Async;
using CodeWriter.Security.Crypt;
using CodeWriter.Serialization.Json;

namespace CodeWriter.Storage.Json
{
    public sealed class JsonFileStorage : IStorage
    {
        private readonly string m_filePath;
        private readonly XorCrypt m_crypt;
        private JSONObject m_data;
        // Bumped by SetData; read by every getter (ReadData).
        private readonly Atom<int> m_dataVersion = Atom.Value(0);

        // Raised after every Save, once the file is written.
        public event Action dataSaved;

        public JsonFileStorage(string filePath, XorCrypt crypt)
        {
            m_filePath = filePath;
            m_crypt = crypt;
            m_data = Read();
        }

        public bool HasKey(string key)
        {
            return ReadData().HasField(key);
        }

        public int GetInt(string key, int defaultValue)
        {
            return GetNumber(key, defaultValue, Convert.ToInt32);
        }

        public void SetInt(string key, int value)
        {
            m_data.AddField(key, value);
        }

        public float GetFloat(string key, float defaultValue)
        {
            return GetNumber(key, defaultValue, Convert.ToSingle);
        }

        public void SetFloat(string key, float value)
        {
            m_data.AddField(key, value);
        }

        public string GetString(string key)
        {
            return GetString(key, null);
        }

        public string GetString(string key, string defaultValue)
        {
            if (!ReadData().HasField(key))
            {
                return defaultValue;
            }
            var value = m_data[key];
            if (value == null || value is string)
            {
                return (string) value;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void SetString(string key, string value)
        {
            m_data.AddField(key, value);
        }

        public void DeleteAll()
        {
            m_data.Clear();
        }

        public void Save()
        {
            Write();
            var handler = dataSaved;
            if (handler != null)
            {
                handler();
            }
        }

        // A copy of everything stored.
        public JSONObject GetData()
        {
            return m_data.Copy();
        }

        // Replaces everything stored with a copy of data and writes the file (dataSaved is not
        // raised: this data came from the server).
        public void SetData(JSONObject data)
        {
            m_data = data == null ? JSONObject.CreateObject() : data.Copy();
            Write();
            m_dataVersion.value++;
        }

        // defaultValue when the value is missing, null or does not convert.
        private T GetNumber<T>(string key, T defaultValue, Func<object, IFormatProvider, T> convert)
        {
            var value = ReadData()[key];
            if (value == null)
            {
                return defaultValue;
            }
            try
            {
                return convert(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        // The atom being computed depends on the version, so it reads again after SetData.
        private JSONObject ReadData()
        {
            _ = m_dataVersion.value;
            return m_data;
        }

        private JSONObject Read()
        {
            try
            {
                if (!File.Exists(m_filePath))
                {
                    return JSONObject.CreateObject();
                }

                var text = File.ReadAllText(m_filePath, Encoding.UTF8).Trim();
                if (text.Length == 0)
                {
                    return JSONObject.CreateObject();
                }
                if (!text.StartsWith("{") && m_crypt != null)
                {
                    text = m_crypt.DecryptString(text);
                }
                return JSONObject.Parse(text);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError("JsonFileStorage: cannot read " + m_filePath + ", starting empty: " + ex.Message);
                return JSONObject.CreateObject();
            }
        }

        private void Write()
        {
            var text = m_data.Stringify();
            if (m_crypt != null)
            {
                text = m_crypt.EncryptString(text);
            }

            var directory = Path.GetDirectoryName(m_filePath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            var temp = m_filePath + ".tmp";
            File.WriteAllText(temp, text, new UTF8Encoding(false));
            File.Move(temp, m_filePath, true);
        }
    }
}
