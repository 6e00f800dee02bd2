/*
 * Holds fixed spellings of method and member names as string constants, grouped by category in
 * nested static classes. Some values carry a type prefix, such as 'Math.Max', 'IPAddress.Parse' or
 * 'Dictionary.Count', while others, such as Sqrt or Ticks, are bare member names. Any comparison
 * against these constants must therefore use exactly the form stored here, prefix included or not.
 */
using System;

namespace Devart.Common.Entity
{
  internal static class KnownNames
  {
    /// <summary>
    /// Only MathMax and MathMin include the 'Math.' prefix; every other math name here is bare.
    /// </summary>
    internal static class MathMethods
    {
      public const string MathMax = "Math.Max";
      public const string MathMin = "Math.Min";
      public const string Sqrt = "Sqrt";
      public const string Log = "Log";
      public const string Log2 = "Log2";
      public const string Log10 = "Log10";
      public const string Sin = "Sin";
      public const string Cos = "Cos";
      public const string Tan = "Tan";
      public const string Asin = "Asin";
      public const string Acos = "Acos";
      public const string Atan = "Atan";
      public const string Atan2 = "Atan2";
      public const string SinH = "SinH";
      public const string CosH = "CosH";
      public const string TanH = "TanH";
    }

    /// <summary>
    /// Both parse names are stored with their type prefix, unlike the string and date-time names
    /// below.
    /// </summary>
    internal static class IpAddressMethods
    {
      public const string IpAddressParse = "IPAddress.Parse";
    }

    internal static class PhysicalAddressMethods
    {
      public const string PhysicalAddressParse = "PhysicalAddress.Parse";
    }

    internal static class StringMethods
    {
      public const string IsNullOrWhiteSpace = "IsNullOrWhiteSpace";
    }

    internal static class DateTimeMembers
    {
      public const string DayOfWeek = "DayOfWeek";
      public const string Ticks = "Ticks";
      public const string Today = "Today";
    }

    /// <summary>
    /// Each dictionary name is prefixed with 'Dictionary.', so a bare 'Count' will not equal
    /// DictionaryCount.
    /// </summary>
    internal static class DictionaryMembers
    {
      public const string DictionaryAddRange = "Dictionary.AddRange";
      public const string DictionaryContains = "Dictionary.Contains";
      public const string DictionaryContainsKey = "Dictionary.ContainsKey";
      public const string DictionaryCount = "Dictionary.Count";
      public const string DictionaryGetItem = "Dictionary.GetItem";
      public const string DictionaryIsEmpty = "Dictionary.IsEmpty";
    }
  }
}
