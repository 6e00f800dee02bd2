/*
 * Declares the QuickBooks service contract, a numbered set of native field types, and shared
 * format and limit constants.
 */
using Devart.Data.QuickBooks;
using System;

using Newtonsoft.Json.Linq;

using Devart.Data.Rest;

namespace Devart.Data.QuickBooks
{
  /// <summary>
  /// Values start at 1, so default(NativeType), which is 0, matches no named member.
  /// </summary>
  enum NativeType
  {
    String = 1,
    Boolean = 2,
    Date = 3,
    Datetime = 4,
    Integer = 5,
    Double = 6,
    Reference = 7,
    Attr = 8,
    Array = 9,
    Enum = 10
  }

  interface IQuickBooksService : IQuickBooksMetadata, IDisposable
  {
    CustomFieldPreferences Session { get; }
    JsonObject GetResponseJson(string entity);
    string QueryString(string method, string entity, bool getByGet);
    int DeleteRecord(string method, string entity, bool getByGet);
    NameFlag[] QueryRecords(string method, string entity, bool getByGet, bool getObject);
    string[] GetIdsInRange(string query, DateTime fromModificationTime, DateTime toModificationTime);
  }

  static class DateFormats
  {
    public const string DateFormat = "yyyy-MM-dd";
    /// <summary>
    /// T and Z are not .NET format specifiers and are copied literally, so the trailing Z is
    /// accurate only if the value is already in UTC.
    /// </summary>
    public const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ssZ";
    internal const int MillisecondsPerSecond = 1000;
    internal const int MaxRetryCount = 25;
    internal const int BitsPerByte = 8;
  }
}
