// Stand-in for CodeWriter's LocalizationSettings asset (plain replacement): the locales the game
// offers, the first being the default, and where their tables are under Resources.
using UnityEngine;

namespace CodeWriter.Localization
{
    public sealed class LocalizationSettings : ScriptableObject
    {
        // Locale codes, the default first (e.g. "en", "ru").
        [SerializeField] private string[] m_locales;

        // Resources path prefix of the tables: the table of locale "en" is the TextAsset
        // <prefix>en, a plain JSON object of key -> text.
        [SerializeField] private string m_tablePathPrefix;

        public string[] locales
        {
            get { return m_locales; }
        }

        public string tablePathPrefix
        {
            get { return m_tablePathPrefix; }
        }
    }
}
