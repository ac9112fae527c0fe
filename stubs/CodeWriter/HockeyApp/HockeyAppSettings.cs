// Stand-in for CodeWriter's HockeyAppSettings asset (plain replacement): the crash-reporting app id.
using UnityEngine;

namespace CodeWriter.HockeyApp
{
    public sealed class HockeyAppSettings : ScriptableObject
    {
        [SerializeField] private string m_appId;

        public string appId
        {
            get { return m_appId; }
        }
    }
}
