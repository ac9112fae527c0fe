// Stand-in helper for the framework's config classes (plain replacement): turns a config file's
// JSON text into a RawNode or a ScriptableObject.
using System;
using OEPFramework;
using UnityEngine;

namespace CodeWriter.Config
{
    internal static class ConfigText
    {
        public static RawNode ToRawNode(string name, string text)
        {
            try
            {
                return RawNode.Parse(text);
            }
            catch (Exception ex)
            {
                throw new FormatException("Config " + name + " is not valid JSON: " + ex.Message, ex);
            }
        }

        // T's serialized fields by name, as JsonUtility.FromJsonOverwrite fills them.
        public static T ToScriptableObject<T>(string text) where T : ScriptableObject
        {
            var so = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(text, so);
            return so;
        }
    }
}
