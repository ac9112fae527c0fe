/*
 * Extension methods that wrap a key in an IStorage as an Atom, whose getter reads and converts the
 * stored value and whose setter converts and writes it back. Bools are kept as 1 or 0 ints. Arrays
 * are joined with "|", dates go through DateTimeUtils, and a nullable uint is kept as its decimal
 * text. Each getter falls back to the caller's default when the key is absent.
 */
using CodeWriter.Async;
using System;
using System.Linq;
using System.Text;

namespace Assets.game.logic {
    public static class AtomStorage {
        /// <summary>
        /// Only a stored 1 reads as true. A stored 2 or -1 reads as false, and writing always
        /// stores 1 or 0.
        /// </summary>
        public static Atom<bool> BoolValue(this CodeWriter.Storage.IStorage storage, string key, bool defaultValue = false) {
            return Atom.Func(
                    () => storage.GetInt(key, defaultValue ? 1 : 0) == 1,
                    next => storage.SetInt(key, next ? 1 : 0)
                );
        }

        public static Atom<int> IntValue(this CodeWriter.Storage.IStorage storage, string key, int defaultValue = 0) {
            return Atom.Func(
                    () => storage.GetInt(key, defaultValue),
                    next => storage.SetInt(key, next)
                );
        }

        /// <summary>
        /// Elements are not escaped, so a string containing "|" is split into separate elements
        /// when read back.
        /// </summary>
        private static string SEPARATOR = "|";
        private static string[] SEPARATOR_AS_ARRAY = new string[] { SEPARATOR };

        public static Atom<string> StringValue(this CodeWriter.Storage.IStorage storage, string key, string defaultValue = "") {
            return Atom.Func(
                    () => storage.GetString(key, defaultValue),
                    next => storage.SetString(key, next)
                );
        }

        /// <summary>
        /// Empty elements are lost in a round trip. Writing ["a", "", "b"] stores "a||b", which
        /// reads back as ["a", "b"]. An empty array stores "", which reads back as an empty array
        /// rather than the default.
        /// </summary>
        public static Atom<string[]> StringArrayValue(this CodeWriter.Storage.IStorage storage, string key, string[] defaultValue = null) {
            return Atom.Func(
                    () => storage.HasKey(key) ? ParseStringArray(storage.GetString(key)) : defaultValue,
                    next => storage.SetString(key, Stringify(next))
                );
        }

        /// <summary>
        /// Writing null stores "" because an empty Nullable's ToString returns an empty string. The
        /// getter then treats "" as missing and returns defaultValue. Text that is not a number, is
        /// negative, or is above 4294967295 makes uint.Parse throw.
        /// </summary>
        public static Atom<uint?> NullableUIntValue(this CodeWriter.Storage.IStorage storage, string key, uint? defaultValue = null) {
            return Atom.Func(
                    () => storage.HasKey(key) && !string.IsNullOrEmpty(storage.GetString(key)) ? (uint?)uint.Parse(storage.GetString(key)) : defaultValue,
                    next => storage.SetString(key, next.ToString())
                );
        }

        public static Atom<DateTime> DateTimeValue(this CodeWriter.Storage.IStorage storage, string key, DateTime defaultValue = default(DateTime)) {
            return Atom.Func(
                    () => storage.HasKey(key) ? utils.DateTimeUtils.Parse(storage.GetString(key)) : defaultValue,
                    next => storage.SetString(key, utils.DateTimeUtils.Stringify(next))
                );
        }

        public static Atom<DateTime[]> DateTimeArraysValue(this CodeWriter.Storage.IStorage storage, string key, DateTime[] defaultValue = null) {
            return Atom.Func(
                    () => storage.HasKey(key) ? ParseDateTimeArray(storage.GetString(key)) : defaultValue,
                    next => storage.SetString(key, Stringify(next))
                );
        }

        private static string[] ParseStringArray(string str) {
            if (str == null) {
                return null;
            }
            // RemoveEmptyEntries drops the blanks made by leading, trailing or doubled separators.
            return str.Split(SEPARATOR_AS_ARRAY, StringSplitOptions.RemoveEmptyEntries);
        }

        private static string Stringify(string[] arr) {
            if (arr == null) {
                return null;
            }
            return string.Join(SEPARATOR, arr);
        }

        private static DateTime[] ParseDateTimeArray(string str) {
            if (str == null) {
                return null;
            }
            var items = str.Split(SEPARATOR_AS_ARRAY, StringSplitOptions.RemoveEmptyEntries);
            var output = new DateTime[items.Length];
            for (int i = 0; i < output.Length; i++) {
                output[i] = utils.DateTimeUtils.Parse(items[i]);
            }
            return output;
        }

        /// <summary>
        /// One builder shared by every call, reset to length 0 at the start of each Stringify.
        /// </summary>
        private static readonly System.Text.StringBuilder m_sb = new System.Text.StringBuilder();

        private static string Stringify(DateTime[] arr) {
            if (arr == null) {
                return null;
            }
            m_sb.Length = 0;
            for (int i = 0; i < arr.Length; i++) {
                m_sb.Append(utils.DateTimeUtils.Stringify(arr[i])).Append(SEPARATOR);
            }
            // Removes the separator appended after the last item, so [d1, d2] becomes "s1|s2" and
            // not "s1|s2|". The check avoids shortening an empty builder when the array has no
            // items.
            if (m_sb.Length > 0) {
                m_sb.Length--;
            }
            return m_sb.ToString();
        }
    }
}
