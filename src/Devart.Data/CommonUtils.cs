using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace Devart.Common
{
    // Small checks and conversions the providers share.
    internal static class CommonUtils
    {
        internal static void CheckArgumentNotNull(object value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name);
        }

        /// <summary>
        /// A key stored with a null value counts as absent, the same as a missing key, for which
        /// the Hashtable also gives null.
        /// </summary>
        internal static bool TryGetValue(Hashtable table, string key, out object value)
        {
            value = table[key];
            return value != null;
        }

        // The connection must be open for the call.
        internal static void CheckConnectionOpen(DbConnection connection)
        {
            // A null connection throws the same exception as a closed one.
            if (connection == null || connection.State != ConnectionState.Open)
                throw new InvalidOperationException(MessageResources.GetString("ConnectionMustBeOpen"));
        }

        internal static bool StringEquals(string left, string right, bool ignoreCase)
        {
            return string.Compare(left, right, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0;
        }

        internal static string ToTrimmedLower(string value)
        {
            // The lowering uses the invariant culture, so "TRUE" matches "true" under any culture,
            // the Turkish one included. Null becomes "".
            return (value ?? "").Trim().ToLower(CultureInfo.InvariantCulture);
        }
    }

    // Converts connection-string values given as text or as typed values.
    public static class ValueConverter
    {
        internal static string ToStringValue(object value)
        {
            return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static string ToString(object value)
        {
            return ToStringValue(value);
        }

        public static bool ToBoolean(object value)
        {
            return ToBooleanValue(value);
        }

        internal static bool ToBooleanValue(object value)
        {
            if (value is bool)
                return (bool)value;
            // The text is trimmed and compared case-insensitively, so " Yes " gives true. Null and
            // empty give false, and any other text throws ArgumentException.
            switch (CommonUtils.ToTrimmedLower(ToStringValue(value)))
            {
                case "true":
                case "yes":
                case "1":
                    return true;
                case "false":
                case "no":
                case "0":
                case "":
                    return false;
            }
            throw new ArgumentException(MessageResources.GetString("InvalidBoolean", ToStringValue(value)));
        }

        public static int ToInt32(object value)
        {
            return ToInt32Value(value);
        }

        internal static int ToInt32Value(object value)
        {
            if (value is int)
                return (int)value;
            // Null becomes "" and throws FormatException, as does "2.0". A value outside the int
            // range throws OverflowException.
            return int.Parse(ToStringValue(value).Trim(), CultureInfo.InvariantCulture);
        }
    }
}
