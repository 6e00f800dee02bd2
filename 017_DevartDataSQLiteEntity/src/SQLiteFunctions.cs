/*
 * Exposes SQLite's built-in scalar functions to LINQ to Entities queries by declaring a C# stub
 * for each one, tagged with the store namespace and function name. When one of these methods
 * appears inside a query, Entity Framework's translator matches the attribute's namespace, name
 * and argument types against the store functions the provider declares and emits a SQL call. The
 * method body is never run on that path. Every body throws the exception built by the shared
 * factory at the end of the class, so a call made outside a query fails at once instead of
 * returning a made-up value.
 */
using System;
using System.Data.Objects;
using System.Data.Objects.DataClasses;

namespace Devart.Data.SQLite.Entity
{
  /// <summary>
  /// A static holder for the mapped stubs. It has no instance state, and its methods are meant only
  /// to be referenced inside expression trees. Overloads that share one store name differ only in
  /// their .NET parameter types, which lets a call type-check against properties of each supported
  /// type while translating to the same SQL function.
  /// </summary>
  public class SQLiteFunctions
  {
    /// <summary>
    /// Maps to SQLite's two-argument like function. The result is a plain bool because LIKE yields
    /// a truth value that the query uses as a predicate. Matching follows SQLite's rules, where the
    /// percent sign matches any run of characters and the underscore matches one.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "like")]
    public static bool Like(string value, string pattern)
    {
      // Reached only when the method is invoked directly, for example on objects already in
      // memory; inside a query the translator replaces the call, so this throw is the only runtime
      // behaviour of any stub here.
      throw NewNotSupportedException();
    }

    /// <summary>
    /// The three-argument form adds an escape character, so a pattern can match a literal percent
    /// sign or underscore by prefixing it with that character.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "like")]
    public static bool Like(string value, string pattern, string escape)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// Returns a nullable long because SQLite's length yields NULL for a NULL argument; for text it
    /// counts characters rather than bytes, so 'héllo' gives 5.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "length")]
    public static long? Length(string arg)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// Lower and Upper map to SQLite's built-in case functions, which by default convert only ASCII
    /// letters and leave other characters as they are.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "lower")]
    public static string Lower(string arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "upper")]
    public static string Upper(string arg)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// With one argument, ltrim strips leading spaces; rtrim and trim below follow the same pattern
    /// for the right end and for both ends.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "ltrim")]
    public static string Ltrim(string arg)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// The second argument is a set of characters, not a prefix: any leading characters found in it
    /// are removed, so ltrim('xxyabc', 'xy') gives 'abc'.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "ltrim")]
    public static string Ltrim(string arg1, string arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "rtrim")]
    public static string Rtrim(string arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "rtrim")]
    public static string Rtrim(string arg1, string arg2)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// Two-argument trim strips any characters in the set from both ends while keeping interior
    /// ones, so trim('--a-b--', '-') gives 'a-b'.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "trim")]
    public static string Trim(string arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "trim")]
    public static string Trim(string arg1, string arg2)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// These string Min and Max overloads call SQLite's multi-argument scalar min and max, not the
    /// aggregates; they compare two values within one row using the column's collation.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "min")]
    public static string Min(string arg1, string arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "max")]
    public static string Max(string arg1, string arg2)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// Returns the argument as an SQL literal: text is wrapped in single quotes with inner quotes
    /// doubled, so it's becomes 'it''s', and NULL becomes the bare word NULL.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "quote")]
    public static string Quote(string arg)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// Replaces every occurrence of the second argument in the first with the third, so
    /// replace('aXbX', 'X', '-') gives 'a-b-'.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "replace")]
    public static string Replace(string arg1, string arg2, string arg3)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// SQLite positions are 1-based and a negative start counts from the end: substr('hello', 2)
    /// gives 'ello' and substr('hello', -3) gives 'llo'.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "substr")]
    public static string Substr(string arg1, long? arg2)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// The third argument is a character count from the start position, so substr('hello', 2, 3)
    /// gives 'ell'.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "substr")]
    public static string Substr(string arg1, long? arg2, long? arg3)
    {
      throw NewNotSupportedException();
    }
    #region Abs
    /// <summary>
    /// One abs overload per numeric CLR type, so the result keeps the type of the property passed
    /// in; a NULL argument yields NULL.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "abs")]
    public static System.Int16? Abs(System.Int16? arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "abs")]
    public static int? Abs(int? arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "abs")]
    public static long? Abs(long? arg)
    {
      // For the 64-bit overload, SQLite raises an integer overflow error when the argument is the
      // smallest long value, since its positive counterpart does not fit in 64 bits.
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "abs")]
    public static double? Abs(double? arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "abs")]
    public static float? Abs(float? arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "abs")]
    public static decimal? Abs(decimal? arg)
    {
      throw NewNotSupportedException();
    }
    #endregion

    #region Max
    /// <summary>
    /// Two-argument scalar max for numeric types. Unlike Coalesce, if either argument is NULL the
    /// result is NULL, so Max(3, null) gives null rather than 3.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "max")]
    public static Byte? Max(Byte? arg1, Byte? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "max")]
    public static System.Int16? Max(System.Int16? arg1, System.Int16? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "max")]
    public static int? Max(int? arg1, int? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "max")]
    public static long? Max(long? arg1, long? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "max")]
    public static double? Max(double? arg1, double? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "max")]
    public static float? Max(float? arg1, float? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "max")]
    public static decimal? Max(decimal? arg1, decimal? arg2)
    {
      throw NewNotSupportedException();
    }
    #endregion

    #region Min
    /// <summary>
    /// The numeric Min overloads mirror Max: two values compared within one row, with NULL returned
    /// as soon as either argument is NULL.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "min")]
    public static Byte? Min(Byte? arg1, Byte? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "min")]
    public static System.Int16? Min(System.Int16? arg1, System.Int16? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "min")]
    public static int? Min(int? arg1, int? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "min")]
    public static long? Min(long? arg1, long? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "min")]
    public static double? Min(double? arg1, double? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "min")]
    public static float? Min(float? arg1, float? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "min")]
    public static decimal? Min(decimal? arg1, decimal? arg2)
    {
      throw NewNotSupportedException();
    }
    #endregion

    /// <summary>
    /// Produces a pseudo-random signed 64-bit integer, which may be negative. Each evaluation in
    /// the generated SQL yields a new value, so using it in an ordering clause shuffles rows.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "random")]
    public static long? Random()
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// One-argument round rounds to zero decimal places and keeps a floating result, so round(2.5)
    /// gives 3.0 rather than an integer.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "round")]
    public static double? Round(double? arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "round")]
    public static decimal? Round(decimal? arg)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// The second argument is the number of digits kept after the decimal point, so Round(2.567, 2)
    /// gives 2.57.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "round")]
    public static decimal? Round(decimal? arg, int? s)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// Takes no arguments and returns the rowid of the most recent successful insert on the same
    /// database connection; if there has been none it returns 0.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "last_insert_rowid")]
    public static long? LastInsertRowid()
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// Returns a blob of n random bytes. When n is less than 1, SQLite still returns a one-byte
    /// blob.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "randomblob")]
    public static byte[] Randomblob(int? n)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// Returns a blob of n bytes, all zero; it can be used to reserve space in a blob column ahead
    /// of writing into it.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "zeroblob")]
    public static byte[] Zeroblob(int? n)
    {
      throw NewNotSupportedException();
    }

    #region Hex
    /// <summary>
    /// Each hex overload renders its argument's stored content as upper-case hexadecimal text;
    /// SQLite treats the value as a blob first, so numbers are encoded through their text form
    /// rather than their binary value.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(Byte? arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(System.Int16? arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(int? arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(long? arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(string arg)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// For a byte array the output has two digits per byte: bytes 0x0A and 0xFF give '0AFF'.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(byte[] arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(DateTime? arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(Guid? arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(Boolean? arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(decimal? arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(double? arg)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(float? arg)
    {
      throw NewNotSupportedException();
    }
    #endregion
    #region Date
    /// <summary>
    /// The first argument is a time value and any further ones are modifiers. The result is text in
    /// YYYY-MM-DD form, or NULL when the input cannot be parsed.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "date")]
    public static string Date(string ts1)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "date")]
    public static string Date(string ts1, string ts2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "date")]
    public static string Date(string ts1, string ts2, string ts3)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// Modifiers apply left to right, so order changes the result: '+1 month' then 'start of month'
    /// can differ from the reverse order.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "date")]
    public static string Date(string ts1, string ts2, string ts3, string ts4)
    {
      throw NewNotSupportedException();
    }
    #endregion

    #region Time
    /// <summary>
    /// Same argument rules as Date, but the result is the time part, formatted as HH:MM:SS text.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "time")]
    public static string Time(string ts1)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "time")]
    public static string Time(string ts1, string ts2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "time")]
    public static string Time(string ts1, string ts2, string ts3)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "time")]
    public static string Time(string ts1, string ts2, string ts3, string ts4)
    {
      throw NewNotSupportedException();
    }
    #endregion
    #region Datetime
    /// <summary>
    /// Same argument rules again; the result combines both parts as YYYY-MM-DD HH:MM:SS text.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "datetime")]
    public static string Datetime(string ts1)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "datetime")]
    public static string Datetime(string ts1, string ts2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "datetime")]
    public static string Datetime(string ts1, string ts2, string ts3)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "datetime")]
    public static string Datetime(string ts1, string ts2, string ts3, string ts4)
    {
      throw NewNotSupportedException();
    }
    #endregion
    #region Julianday

    /// <summary>
    /// Declared as a nullable double result, so the fractional part the engine returns for the
    /// time of day is kept.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "julianday")]
    public static double? Julianday(string ts1)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// The second argument is a modifier applied to the first before conversion to a Julian day
    /// number.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "julianday")]
    public static double? Julianday(string ts1, string ts2)
    {
      throw NewNotSupportedException();
    }
    #endregion
    #region Strftime
    /// <summary>
    /// Here the first argument is the format string and the second the time value, unlike Date,
    /// where the first is the time value; for example, '%H:%M' with a full timestamp gives just the
    /// hour and minute.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "strftime")]
    public static string Strftime(string ts1, string ts2)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// The third argument is a modifier applied to the time value before formatting.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "strftime")]
    public static string Strftime(string ts1, string ts2, string ts3)
    {
      throw NewNotSupportedException();
    }
    #endregion
    #region Coalesce
    /// <summary>
    /// Returns the first non-NULL argument, so Coalesce(null, 5) gives 5, and NULL only when both
    /// are NULL. There is one overload per supported CLR type, so both arguments must share a type.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "coalesce")]
    public static Byte? Coalesce(Byte? arg1, Byte? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "coalesce")]
    public static System.Int16? Coalesce(System.Int16? arg1, System.Int16? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "coalesce")]
    public static int? Coalesce(int? arg1, int? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "coalesce")]
    public static long? Coalesce(long? arg1, long? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "coalesce")]
    public static string Coalesce(string arg1, string arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "coalesce")]
    public static byte[] Coalesce(byte[] arg1, byte[] arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "coalesce")]
    public static DateTime? Coalesce(DateTime? arg1, DateTime? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "coalesce")]
    public static Guid? Coalesce(Guid? arg1, Guid? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "coalesce")]
    public static Boolean? Coalesce(Boolean? arg1, Boolean? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "coalesce")]
    public static decimal? Coalesce(decimal? arg1, decimal? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "coalesce")]
    public static double? Coalesce(double? arg1, double? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "coalesce")]
    public static float? Coalesce(float? arg1, float? arg2)
    {
      throw NewNotSupportedException();
    }
    #endregion

    #region Ifnull
    /// <summary>
    /// With two arguments, ifnull gives the same result as Coalesce: the first argument unless it
    /// is NULL, then the second.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "ifnull")]
    public static Byte? Ifnull(Byte? arg1, Byte? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "ifnull")]
    public static System.Int16? Ifnull(System.Int16? arg1, System.Int16? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "ifnull")]
    public static int? Ifnull(int? arg1, int? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "ifnull")]
    public static long? Ifnull(long? arg1, long? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "ifnull")]
    public static string Ifnull(string arg1, string arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "ifnull")]
    public static byte[] Ifnull(byte[] arg1, byte[] arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "ifnull")]
    public static DateTime? Ifnull(DateTime? arg1, DateTime? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "ifnull")]
    public static Guid? Ifnull(Guid? arg1, Guid? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "ifnull")]
    public static Boolean? Ifnull(Boolean? arg1, Boolean? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "ifnull")]
    public static decimal? Ifnull(decimal? arg1, decimal? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "ifnull")]
    public static double? Ifnull(double? arg1, double? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "ifnull")]
    public static float? Ifnull(float? arg1, float? arg2)
    {
      throw NewNotSupportedException();
    }
    #endregion
    #region Nullif
    /// <summary>
    /// Returns NULL when the two arguments are equal and the first argument otherwise, so Nullif(3,
    /// 3) gives null and Nullif(3, 4) gives 3.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "nullif")]
    public static Byte? Nullif(Byte? arg1, Byte? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "nullif")]
    public static System.Int16? Nullif(System.Int16? arg1, System.Int16? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "nullif")]
    public static int? Nullif(int? arg1, int? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "nullif")]
    public static long? Nullif(long? arg1, long? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "nullif")]
    public static string Nullif(string arg1, string arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "nullif")]
    public static byte[] Nullif(byte[] arg1, byte[] arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "nullif")]
    public static DateTime? Nullif(DateTime? arg1, DateTime? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "nullif")]
    public static Guid? Nullif(Guid? arg1, Guid? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "nullif")]
    public static Boolean? Nullif(Boolean? arg1, Boolean? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "nullif")]
    public static decimal? Nullif(decimal? arg1, decimal? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "nullif")]
    public static double? Nullif(double? arg1, double? arg2)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "nullif")]
    public static float? Nullif(float? arg1, float? arg2)
    {
      throw NewNotSupportedException();
    }
    #endregion
    /// <summary>
    /// Returns the version text of the SQLite engine library the query runs against, read on the
    /// server side of the connection.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "sqlite_version")]
    public static String SqliteVersion()
    {
      throw NewNotSupportedException();
    }

    #region Typeof
    /// <summary>
    /// Reports the storage class of the stored value as one of 'null', 'integer', 'real', 'text' or
    /// 'blob'. The answer depends on how the value was stored, not on which .NET overload was
    /// picked.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "typeof")]
    public static String Typeof(Byte? arg1)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "typeof")]
    public static String Typeof(System.Int16? arg1)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "typeof")]
    public static String Typeof(int? arg1)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "typeof")]
    public static String Typeof(long? arg1)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "typeof")]
    public static String Typeof(string arg1)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "typeof")]
    public static String Typeof(byte[] arg1)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "typeof")]
    public static String Typeof(DateTime? arg1)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "typeof")]
    public static String Typeof(Guid? arg1)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "typeof")]
    public static String Typeof(Boolean? arg1)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "typeof")]
    public static String Typeof(decimal? arg1)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "typeof")]
    public static String Typeof(double? arg1)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "typeof")]
    public static String Typeof(float? arg1)
    {
      throw NewNotSupportedException();
    }
    #endregion
    #region Printf

    /// <summary>
    /// The format string takes one substitution; printf('%05d', 42) gives '00042' and
    /// printf('%.2f', 3.14159) gives '3.14'.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "printf")]
    public static string Printf(string format, string value)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "printf")]
    public static string Printf(string format, int? value)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "printf")]
    public static string Printf(string format, long? value)
    {
      throw NewNotSupportedException();
    }

    [EdmFunction("Devart.Data.SQLite", "printf")]
    public static string Printf(string format, double? value)
    {
      throw NewNotSupportedException();
    }

    /// <summary>
    /// A decimal value is handed to the engine's formatter like the other numeric overloads, so the
    /// format specifier controls the digits shown.
    /// </summary>
    [EdmFunction("Devart.Data.SQLite", "printf")]
    public static string Printf(string format, decimal? value)
    {
      throw NewNotSupportedException();
    }
    #endregion

    /// <summary>
    /// A shared factory that gives every stub the same exception type and message; each body calls
    /// it rather than building its own.
    /// </summary>
    static NotSupportedException NewNotSupportedException()
    {
      // NotSupportedException signals that the operation has no in-memory implementation, and the
      // message tells the caller to use the method inside an entity query.
      return new NotSupportedException("This function can only be invoked from LINQ to Entities.");
    }
  }
}
