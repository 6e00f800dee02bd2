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
        internal static void a(object value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name);
        }

        internal static bool a(Hashtable table, string key, out object value)
        {
            value = table[key];
            return value != null;
        }

        // The connection must be open for the call.
        internal static void a(DbConnection connection)
        {
            if (connection == null || connection.State != ConnectionState.Open)
                throw new InvalidOperationException(MessageResources.a("ConnectionMustBeOpen"));
        }

        internal static bool c(string left, string right, bool ignoreCase)
        {
            return string.Compare(left, right, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0;
        }

        internal static string d(string value)
        {
            return (value ?? "").Trim().ToLower(CultureInfo.InvariantCulture);
        }
    }

    // Converts connection-string values given as text or as typed values.
    public static class ValueConverter
    {
        internal static string a(object value)
        {
            return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static string ToString(object value)
        {
            return a(value);
        }

        public static bool ToBoolean(object value)
        {
            return d(value);
        }

        internal static bool d(object value)
        {
            if (value is bool)
                return (bool)value;
            switch (CommonUtils.d(a(value)))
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
            throw new ArgumentException(MessageResources.a("InvalidBoolean", a(value)));
        }

        public static int ToInt32(object value)
        {
            return asp(value);
        }

        internal static int asp(object value)
        {
            if (value is int)
                return (int)value;
            return int.Parse(a(value).Trim(), CultureInfo.InvariantCulture);
        }
    }
}
