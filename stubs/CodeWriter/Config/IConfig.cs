// Stand-in for the framework's CodeWriter.Config.IConfig (plain replacement): named config
// files read as RawNode or as a ScriptableObject filled from the file's JSON.
using OEPFramework;
using UnityEngine;

namespace CodeWriter.Config
{
    public interface IConfig
    {
        // The application build the config is for (0 when unknown).
        int build { get; }

        // The version of the config data in use (0 for the bundled files).
        int version { get; }

        RawNode GetRawNode(string name);

        T GetScriptableObject<T>(string name) where T : ScriptableObject;
    }
}
