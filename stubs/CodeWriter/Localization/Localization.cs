// Stand-in for CodeWriter's Localization (static entry point of the localization library, plain
// replacement). Texts come from one JSON table per locale; named parameters are written {name} in
// the texts. A missing key shows the key. The chosen locale is kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using CodeWriter.Async;
using UnityEngine;

namespace CodeWriter.Localization
{
    public static class Localization
    {
        private const string LocalePrefsKey = "Localization.locale";

        private static readonly Atom<string> s_currentLocale = Atom.Value("en");
        private static readonly Dictionary<string, Dictionary<string, string>> s_tables =
            new Dictionary<string, Dictionary<string, string>>();
        private static string[] s_locales = new string[0];

        public static IAtom<string> currentLocale
        {
            get { return s_currentLocale; }
        }

        public static void Init(LocalizationSettings settings)
        {
            s_tables.Clear();
            s_locales = new string[0];
            if (settings == null || settings.locales == null || settings.locales.Length == 0)
            {
                UnityEngine.Debug.LogError("Localization: no settings, keys are shown as they are");
                return;
            }

            s_locales = settings.locales;
            foreach (var locale in s_locales)
            {
                s_tables[locale] = LoadTable(settings.tablePathPrefix + locale);
            }

            var saved = PlayerPrefs.GetString(LocalePrefsKey, null);
            s_currentLocale.value = Array.IndexOf(s_locales, saved) >= 0 ? saved : s_locales[0];
        }

        public static void SetLocale(string locale)
        {
            if (Array.IndexOf(s_locales, locale) < 0)
            {
                UnityEngine.Debug.LogError("Localization: unknown locale " + locale);
                return;
            }
            PlayerPrefs.SetString(LocalePrefsKey, locale);
            s_currentLocale.value = locale;
        }

        // args are name, value pairs: each value replaces {name} in the text.
        public static string Localize(string key, params object[] args)
        {
            if (key == null)
            {
                return string.Empty;
            }

            // Read through the atom, so an atom that localizes follows a change of locale.
            var locale = s_currentLocale.value;

            Dictionary<string, string> table;
            string text;
            if (locale == null || !s_tables.TryGetValue(locale, out table) || !table.TryGetValue(key, out text))
            {
                text = key;
            }

            if (args != null)
            {
                for (var i = 0; i + 1 < args.Length; i += 2)
                {
                    text = text.Replace("{" + ToText(args[i]) + "}", ToText(args[i + 1]));
                }
            }
            return text;
        }

        private static string ToText(object value)
        {
            var formattable = value as IFormattable;
            if (formattable != null)
            {
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            return value == null ? string.Empty : value.ToString();
        }

        private static Dictionary<string, string> LoadTable(string path)
        {
            var table = new Dictionary<string, string>();
            var asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                UnityEngine.Debug.LogError("Localization: table not found: " + path);
                return table;
            }

            using (var doc = JsonDocument.Parse(asset.text))
            {
                foreach (var entry in doc.RootElement.EnumerateObject())
                {
                    table[entry.Name] = entry.Value.GetString();
                }
            }
            return table;
        }
    }
}
