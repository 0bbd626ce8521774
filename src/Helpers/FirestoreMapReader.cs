/*
 * Reads typed values out of a loosely typed string-to-object map, such as the field dictionary of
 * a Firestore document. Each reader accepts several stored representations of one logical type and
 * converts them. It falls back to a default when the key is missing, the value is null or it
 * cannot be converted. The methods share no state and can be called in any order.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace JW_Scheduler.Helpers
{
    internal static class FirestoreMapReader
    {
        // ---- bool: stored as native bool ----
        public static bool GetBool(IDictionary<string, object> map, string key, bool defaultValue = false)
        {
            // A missing key and a stored null are treated alike and yield the caller's default.
            if (!map.TryGetValue(key, out var val) || val == null) return defaultValue;

            switch (val)
            {
                case bool b: return b;
                // bool.TryParse ignores case, so "TRUE" and "false" parse, while "yes" or "1" fall
                // through to the default.
                case string s when bool.TryParse(s, out var bp): return bp;
                case int i: return i != 0;
                case long l: return l != 0;
                // Any other runtime type, a double included, is not interpreted and gives the
                // default.
                default: return defaultValue;
            }
        }

        // ---- string: stored as String ----
        public static string GetString(IDictionary<string, object> map, string key, string defaultValue = "")
        {
            if (!map.TryGetValue(key, out var val) || val == null) return defaultValue;
            // Any non-null value is stringified, so a stored long 42 comes back as "42" rather
            // than the default.
            return val.ToString();
        }

        // ---- int: stored as Integer ----
        public static int GetInt(IDictionary<string, object> map, string key, int defaultValue = 0)
        {
            if (!map.TryGetValue(key, out var val) || val == null) return defaultValue;

            switch (val)
            {
                case int i: return i;
                // In the default unchecked context this cast keeps only the low 32 bits, so a long
                // outside int range wraps instead of throwing.
                case long l: return (int)l;
                // A fractional number is truncated toward zero, so 3.9 becomes 3 and -3.9 becomes
                // -3.
                case double d: return (int)d;
                case string s when int.TryParse(s, out var ip): return ip;
                default: return defaultValue;
            }
        }

        // ---- date (string) -> DateTime ----
        public static DateTime GetDate(IDictionary<string, object> map, string key, string format = "yyyy-MM-dd")
        {
            // Unlike the other readers, a stored null is not tested here; the as-cast below turns
            // it, or any non-string value, into null and so into default(DateTime).
            if (!map.TryGetValue(key, out var val)) return default(DateTime);

            var s = val as string;
            if (string.IsNullOrWhiteSpace(s)) return default(DateTime);

            // The string must match the format exactly under the invariant culture; a value with
            // an added time part fails and yields default(DateTime).
            if (DateTime.TryParseExact(s, format, System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out var dt))
                return dt;

            return default(DateTime);
        }

        // ---- enum: we write ((int)enum) ----
        public static TEnum GetEnum<TEnum>(IDictionary<string, object> map, string key, TEnum defaultValue)
            where TEnum : struct, Enum
        {
            if (!map.TryGetValue(key, out var val) || val == null) return defaultValue;

            int raw;
            switch (val)
            {
                case int i: raw = i; break;
                case long l: raw = (int)l; break;
                case double d: raw = (int)d; break;
                case string s when int.TryParse(s, out var ip): raw = ip; break;
                // Unconvertible values are marked with -1 so that they go through the same
                // defined-value check as real numbers.
                default: raw = -1; break;
            }

            // Only numbers that name a declared member are cast; for an enum whose members are 0
            // to 3, a stored 7 returns the caller's default.
            if (!Enum.IsDefined(typeof(TEnum), raw))
                return defaultValue;

            return (TEnum)Enum.ToObject(typeof(TEnum), raw);
        }
    }
}
