/*
 * Gathers function names as string constants in three holders: canonical names, Condition variants
 * of three string tests, and member names grouped by owning type in nested classes. Every value is
 * a string literal, so renaming a field leaves its value unchanged, and editing a value changes it
 * at every use. Most values repeat the field name exactly. The exceptions are the dotted names
 * under EdmMemberFunction and the Asin, Acos, Atan and Atan2 spellings.
 */
using System;
using System.Collections.Generic;
using SQLite = Devart.Data.SQLite;

namespace Devart.Common.Entity
{
  internal static class EdmCanonicalFunction
  {
    #region Functions

    public const string Edm = "Edm";
    public const string Abs = "Abs";

    /// <summary>
    /// The Add and Diff groups cover the same nine units, from years down to nanoseconds.
    /// </summary>
    public const string AddDays = "AddDays";
    public const string AddHours = "AddHours";
    public const string AddMilliseconds = "AddMilliseconds";
    public const string AddMicroseconds = "AddMicroseconds";
    public const string AddMinutes = "AddMinutes";
    public const string AddMonths = "AddMonths";
    public const string AddNanoseconds = "AddNanoseconds";
    public const string AddSeconds = "AddSeconds";
    public const string AddYears = "AddYears";

    public const string BitwiseAnd = "BitwiseAnd";
    public const string BitwiseNot = "BitwiseNot";
    public const string BitwiseOr = "BitwiseOr";
    public const string BitwiseXor = "BitwiseXor";

    public const string Ceiling = "Ceiling";
    public const string Concat = "Concat";
    public const string Contains = "Contains";
    public const string CreateDateTime = "CreateDateTime";
    public const string CreateDateTimeOffset = "CreateDateTimeOffset";
    public const string CreateTime = "CreateTime";
    public const string CurrentDateTime = "CurrentDateTime";
    public const string CurrentUtcDateTime = "CurrentUtcDateTime";
    public const string CurrentDateTimeOffset = "CurrentDateTimeOffset";

    public const string Day = "Day";
    public const string DayOfYear = "DayOfYear";
    public const string DiffDays = "DiffDays";
    public const string DiffHours = "DiffHours";
    public const string DiffMicroseconds = "DiffMicroseconds";
    public const string DiffMilliseconds = "DiffMilliseconds";
    public const string DiffMinutes = "DiffMinutes";
    public const string DiffMonths = "DiffMonths";
    public const string DiffNanoseconds = "DiffNanoseconds";
    public const string DiffSeconds = "DiffSeconds";
    public const string DiffYears = "DiffYears";

    public const string EndsWith = "EndsWith";
    public const string StringEquals = "StringEquals";

    public const string Floor = "Floor";

    public const string GetTotalOffsetMinutes = "GetTotalOffsetMinutes";

    public const string Hour = "Hour";

    public const string IndexOf = "IndexOf";

    public const string Left = "Left";
    public const string Length = "Length";
    public const string LTrim = "LTrim";

    public const string Millisecond = "Millisecond";
    public const string Minute = "Minute";
    public const string Month = "Month";

    public const string NewGuid = "NewGuid";

    public const string Power = "Power";

    public const string Replace = "Replace";
    public const string Reverse = "Reverse";
    public const string Round = "Round";
    public const string RTrim = "RTrim";
    public const string Right = "Right";

    public const string Second = "Second";
    public const string Substring = "Substring";

    public const string ToLower = "ToLower";
    public const string ToUpper = "ToUpper";
    public const string Trim = "Trim";
    public const string Truncate = "Truncate";
    public const string TruncateTime = "TruncateTime";

    public const string StartsWith = "StartsWith";

    public const string Year = "Year";
    #endregion

  }

  /// <summary>
  /// Extended function names
  /// </summary>
  internal static class EdmExtendedFunction
  {
    #region Constants

    /// <summary>
    /// Condition-suffixed forms of Contains, EndsWith and StartsWith, so their text never equals
    /// the canonical names of the same tests.
    /// </summary>
    internal const string ContainsCondition = "ContainsCondition";
    internal const string EndsWithCondition = "EndsWithCondition";
    internal const string StartsWithCondition = "StartsWithCondition";

    #endregion
  }

  /// <summary>
  /// Member function names
  /// </summary>
  internal static class EdmMemberFunction
  {
    /// <summary>
    /// Inside EdmMemberFunction the nested DateTime, Math and String classes hide System.DateTime,
    /// System.Math and System.String, so any code added here must qualify those system types with
    /// System.
    /// </summary>
    internal static class DateTime
    {
      /// <summary>
      /// DateTime member names carry no type prefix, unlike the Dictionary and IPAddress entries
      /// below.
      /// </summary>
      public const string DayOfWeek = "DayOfWeek";
      public const string Ticks = "Ticks";
      public const string Today = "Today";
    }

    internal static class Dictionary
    {
      /// <summary>
      /// The type prefix keeps these apart from same-named canonical entries; Dictionary.Contains,
      /// for example, is distinct from the canonical Contains.
      /// </summary>
      internal const string AddRange = "Dictionary.AddRange";
      internal const string Contains = "Dictionary.Contains";
      internal const string ContainsKey = "Dictionary.ContainsKey";
      internal const string Count = "Dictionary.Count";
      internal const string GetItem = "Dictionary.GetItem";
      internal const string IsEmpty = "Dictionary.IsEmpty";
    }

    internal static class IPAddress
    {
      internal const string Parse = "IPAddress.Parse";
    }

    internal static class Math
    {
      /// <summary>
      /// Only Max and Min carry the Math prefix; Sqrt and the entries after it use bare names.
      /// </summary>
      internal const string Max = "Math.Max";
      internal const string Min = "Math.Min";
      internal const string Sqrt = "Sqrt";

      internal const string Log = "Log";
      internal const string Log2 = "Log2";
      internal const string Log10 = "Log10";

      internal const string Sin = "Sin";
      internal const string Cos = "Cos";
      internal const string Tan = "Tan";

      /// <summary>
      /// The values spell Asin, Acos, Atan and, below, Atan2 with lowercase letters after the A,
      /// unlike the field names; keep the values as they are when renaming fields.
      /// </summary>
      internal const string ASin = "Asin";
      internal const string ACos = "Acos";
      internal const string ATan = "Atan";

      internal const string ATan2 = "Atan2";

      internal const string SinH = "SinH";
      internal const string CosH = "CosH";
      internal const string TanH = "TanH";
    }

    internal static class PhysicalAddress
    {
      internal const string Parse = "PhysicalAddress.Parse";
    }

    internal static class String
    {
      /// <summary>
      /// Unprefixed, like the DateTime members.
      /// </summary>
      internal const string IsNullOrWhiteSpace = "IsNullOrWhiteSpace";
    }
  }
}
