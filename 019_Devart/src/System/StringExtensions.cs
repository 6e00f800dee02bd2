/*
 * Extension overloads of ToUpper and ToLower that take a CultureInfo; the culture is never read,
 * so the parameterless call decides the result.
 */
namespace System
{
    using System.Globalization;

    public static class StringExtensions
    {
        public static string ToUpper(this string value, CultureInfo culture)
        {
            return value.ToUpper();
        }

        public static string ToLower(this string value, CultureInfo culture)
        {
            return value.ToLower();
        }
    }
}
