/*
 * String checks: a whitespace test that accepts any object, and a numeric test that accepts
 * current-culture or invariant decimal forms.
 */
using System.Globalization;

using Devart.Common;

namespace EntityDeveloper
{
	/// <summary>
	/// Static helpers
	/// </summary>
	public static class StringUtils
	{
        #region Methods

        public static bool IsNullOrWhiteSpace(object value)
        {
            // Any value that is not a string, including null, gives false.
            return value is string && string.IsNullOrWhiteSpace((string)value);
        }

        public static bool IsNumeric(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;

            bool hasDecimalSeparator = false;
            // Only digits, '.', ',' and a leading '-' pass, so "1e5" or " 5" is rejected before
            // any parsing.
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];

                if (c == '.')
                    hasDecimalSeparator = true;

                if (!char.IsNumber(c) && c != '.' && c != ',' && !(i == 0 && c == '-'))
                    return false;
            }

            double t;

            // Local format
            if (double.TryParse(value, out t))
                return true;

            // Invariant format
            if (hasDecimalSeparator
                && CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != "."
                && double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out t))
                return true;

            return false;
        }

        #endregion Methods
    }
}
