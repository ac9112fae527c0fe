// Stand-in for the framework's CodeWriter.Config.Resources.ResourcesConfig (plain replacement):
// the config files bundled with the game, the TextAsset "config/<name>" (name as given, e.g.
// "settings.json").
using System.Collections.Generic;
using System.IO;
using OEPFramework;
using UnityEngine;

namespace CodeWriter.Config.Resources
{
    public sealed class ResourcesConfig : IConfig
    {
        private readonly Dictionary<string, string> m_texts = new Dictionary<string, string>();

        public int build
        {
            get { return 0; }
        }

        public int version
        {
            get { return 0; }
        }

        public RawNode GetRawNode(string name)
        {
            return ConfigText.ToRawNode(name, GetText(name));
        }

        public T GetScriptableObject<T>(string name) where T : ScriptableObject
        {
            return ConfigText.ToScriptableObject<T>(GetText(name));
        }

        // The file's text; throws when the game has no such config file.
        public string GetText(string name)
        {
            string text;
            if (!m_texts.TryGetValue(name, out text))
            {
                var asset = UnityEngine.Resources.Load<TextAsset>("config/" + name);
                if (asset == null)
                {
                    throw new FileNotFoundException("Config file config/" + name + " not found in Resources");
                }
                text = asset.text;
                m_texts.Add(name, text);
            }
            return text;
        }
    }
}
