/*
 * Converts DateTime values to and from the round-trip "O" text form, parsing culture-independently
 * so the stored Kind survives.
 */
using System;
using System.Globalization;

namespace Assets.utils {
    public static class DateTimeUtils {

        private const string FMT = "O";

        public static string Stringify(DateTime datetime) {
            return datetime.ToString(FMT);
        }

        public static DateTime Parse(string str) {
            return DateTime.ParseExact(str, FMT, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
    }
}
