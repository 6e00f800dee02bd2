/*
 * Maps between .NET types, ADO.NET DbType values and SQLite storage types, and turns values into
 * the forms the SQLite provider works with. ToDbType and the lookup tables indexed by TypeCode or
 * DbType give a value's DbType and its default column size, precision and scale. GetNetType and
 * GetWrapperType choose the CLR type for a storage type; the second picks SqliteText, SqliteBlob
 * or SQLiteText for text, blob and date-time columns. ConvertValue coerces a parameter value to a
 * storage type. FormatSqlLiteral writes a value as an SQL literal: text in single quotes with
 * inner quotes doubled, blobs in hex and numbers in the invariant culture.
 */
using System;

#region Using directives

using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using Devart.Common;
using Devart.Common;

#endregion

namespace Devart.Data.SQLite
{
  internal class SqliteTypeConverter
  {
    /// <summary>
    /// Indexed by (int)TypeCode, so the entries must stay in enum order; Char maps to SByte and the
    /// unused code 17 maps to Object.
    /// </summary>
    private static DbType[] ItemsToDbType = new DbType[] { 
          DbType.Object,      //TypeCode.Empty  = 0,
          DbType.Binary,      //TypeCode.Object  = 1,
          DbType.Object,      //TypeCode.DBNull  = 2,
          DbType.Boolean,      //TypeCode.Boolean  = 3,
          DbType.SByte,      //TypeCode.Char   = 4,
          DbType.SByte,       //TypeCode.SByte   = 5,
          DbType.Byte,       //TypeCode.Byte    = 6,
          DbType.Int16,       //TypeCode.Int16   = 7,
          DbType.UInt16,      //TypeCode.UInt16  = 8,
          DbType.Int32,       //TypeCode.Int32   = 9,
          DbType.UInt32,      //TypeCode.UInt32  = 10,
          DbType.Int64,      //TypeCode.Int64   = 11,
          DbType.UInt64,      //TypeCode.UInt64  = 12,
          DbType.Single,     //TypeCode.Single  = 13,
          DbType.Double,     //TypeCode.Double  = 14,
          DbType.Decimal,     //TypeCode.Decimal = 15,
          DbType.DateTime,     //TypeCode.DateTime    = 16,
          DbType.Object,    //TypeCode.Unused  = 17,
          DbType.String,};    //TypeCode.String  = 18

    internal static DbType ToDbType(Type type)
    {
      // The wrapper types are checked before GetTypeCode because their TypeCode is Object, which
      // would otherwise send SqliteBlob to String.
      if (type == typeof(SqliteText))
        return DbType.String;
      if (type == typeof(SqliteBlob))
        return DbType.Binary;
      if (type == typeof(SQLiteText))
        return DbType.DateTime;
      // Type.GetTypeCode(null) returns Empty, so a null type maps to DbType.Object;
      // StorageToDbType relies on this for the Unknown storage type. Any Object-coded type not
      // listed below, such as a custom class, is reported as String.
      TypeCode tc = Type.GetTypeCode(type);
      if (tc == TypeCode.Object)
      {
        if (type == typeof(TimeSpan))
          return DbType.Time;
        else if (type == typeof(byte[]))
          return DbType.Binary;
        else if (type == typeof(Guid))
          return DbType.Guid;
        else
          return DbType.String;
      }
      else
        return ItemsToDbType[(int)tc];
    }

    /// <summary>
    /// Indexed by (int)DbType and covers values 0 to 25, with int.MaxValue for variable-length
    /// types; a DbType value beyond 25 falls outside the array and GetTypeFlags throws
    /// IndexOutOfRangeException.
    /// </summary>
    static int[] ItemsColumnSize = new int[] { 
          int.MaxValue,    // DbType.AnsiString            = 0,
          int.MaxValue,    // DbType.Binary                = 1,
          1,        // DbType.Byte                  = 2,
          1,        // DbType.Boolean               = 3,
          8,        // DbType.Currency              = 4,
          8,        // DbType.Date                  = 5,
          8,        // DbType.DateTime              = 6,
          8,        // DbType.Decimal               = 7,
          8,        // DbType.Double                = 8,
          16,      // DbType.Guid                  = 9,
          2,        // DbType.Int16                 = 10,
          4,        // DbType.Int32                 = 11,
          8,        // DbType.Int64                 = 12,
          int.MaxValue,    // DbType.Object                = 13,
          1,        // DbType.SByte                 = 14,
          4,        // DbType.Single                = 15,
          int.MaxValue,    // DbType.String                = 16,
          8,        // DbType.Time                  = 17,
          2,        // DbType.UInt16                = 18,
          4,        // DbType.UInt32                = 19,
          8,        // DbType.UInt64                = 20,
          8,        // DbType.VarNumeric            = 21,
          int.MaxValue,    // DbType.AnsiStringFixedLength = 22,
          int.MaxValue,    // DbType.StringFixedLength     = 23,
          int.MaxValue,    // (unused)                     = 24,
          int.MaxValue     // DbType.Xml                   = 25,
      };

    /// <summary>
    /// Returns the ItemsColumnSize entry for the DbType, for example 4 for Int32 and int.MaxValue
    /// for String.
    /// </summary>
    internal static int GetTypeFlags(DbType type)
    {
      return ItemsColumnSize[(int)type];
    }

    /// <summary>
    /// Indexed by (int)DbType with 25 entries (0 to 24), so DbType.Xml and later values throw;
    /// DBNull.Value means there is no default precision, and Int32, for example, gives 10.
    /// </summary>
    static object[] ItemsPrecision = new object[] { 
          DBNull.Value,      // DbType.AnsiString  = 0,
          DBNull.Value,      // DbType.Binary      = 1,
          3,              // DbType.Byte        = 2,
          DBNull.Value,      // DbType.Boolean     = 3,
          19,                     // DbType.Currency    = 4,
          DBNull.Value,      // DbType.Date        = 5,
          DBNull.Value,      // DbType.DateTime    = 6,
          53,                     // DbType.Decimal     = 7,
          53,                     // DbType.Double      = 8,
          DBNull.Value,      // DbType.Guid        = 9,
          5,                      // DbType.Int16       = 10,
          10,                     // DbType.Int32       = 11,
          19,                     // DbType.Int64       = 12,
          DBNull.Value,      // DbType.Object      = 13,
          3,                      // DbType.SByte       = 14,
          24,                     // DbType.Single      = 15,
          DBNull.Value,      // DbType.String      = 16,
          DBNull.Value,      // DbType.Time        = 17,
          5,                      // DbType.UInt16      = 18,
          10,                     // DbType.UInt32      = 19,
          19,                     // DbType.UInt64      = 20,
          53,                     // DbType.VarNumeric  = 21,
          DBNull.Value,      // DbType.AnsiStringFixedLength = 22,
          DBNull.Value,      // DbType.StringFixedLength     = 23,
          DBNull.Value,      // (unused)           = 24
      };
    internal static object GetDefaultPrecision(DbType type)
    {
      return ItemsPrecision[(int)type];
    }


    /// <summary>
    /// Uses the same indexing and range as ItemsPrecision; DBNull.Value means there is no default
    /// scale, Currency gives 4 and the integer types give 0.
    /// </summary>
    static object[] ItemsScale = new object[] { 
          DBNull.Value,      // DbType.AnsiString  = 0,
          DBNull.Value,      // DbType.Binary      = 1,
          0,              // DbType.Byte        = 2,
          DBNull.Value,      // DbType.Boolean     = 3,
          4,              // DbType.Currency    = 4,
          DBNull.Value,      // DbType.Date        = 5,
          DBNull.Value,      // DbType.DateTime    = 6,
          DBNull.Value,      // DbType.Decimal     = 7,
          DBNull.Value,      // DbType.Double      = 8,
          DBNull.Value,      // DbType.Guid        = 9,
          0,              // DbType.Int16       = 10,
          0,              // DbType.Int32       = 11,
          0,              // DbType.Int64       = 12,
          DBNull.Value,      // DbType.Object      = 13,
          0,              // DbType.SByte       = 14,
          DBNull.Value,      // DbType.Single      = 15,
          DBNull.Value,      // DbType.String      = 16,
          DBNull.Value,      // DbType.Time        = 17,
          0,              // DbType.UInt16      = 18,
          0,              // DbType.UInt32      = 19,
          0,              // DbType.UInt64      = 20,
          0,              // DbType.VarNumeric  = 21,
          DBNull.Value,      // DbType.AnsiStringFixedLength = 22,
          DBNull.Value,      // DbType.StringFixedLength     = 23,
          DBNull.Value,      // (unused)           = 24,
      };
    internal static object GetDefaultScale(DbType type)
    {
      return ItemsScale[(int)type];
    }

    /// <summary>
    /// Maps a storage type to the plain CLR type of its values; Unknown gives null and any value
    /// not listed throws NotSupportedException.
    /// </summary>
    internal static Type GetNetType(SqliteStorageType t)
    {
      switch (t)
      {
        case SqliteStorageType.Unknown:
          return null;
        case SqliteStorageType.Int16:
          return typeof(short);
        case SqliteStorageType.Int32:
          return typeof(int);
        case SqliteStorageType.Integer:
          return typeof(long);
        case SqliteStorageType.Double:
          return typeof(double);
        case SqliteStorageType.Text:
          return typeof(string);
        case SqliteStorageType.Blob:
          return typeof(byte[]);
        case SqliteStorageType.Null://null
          return typeof(DBNull);
        case SqliteStorageType.DateTime:
          return typeof(DateTime);
        case SqliteStorageType.Time:
          return typeof(TimeSpan);
        case SqliteStorageType.Guid:
          return typeof(Guid);
      }
      throw new NotSupportedException();
    }

    /// <summary>
    /// Same as GetNetType, except that Text, Blob and DateTime give the wrapper types SqliteText,
    /// SqliteBlob and SQLiteText.
    /// </summary>
    internal static Type GetWrapperType(SqliteStorageType t)
    {
      switch (t)
      {
        case SqliteStorageType.Unknown:
          return null;
        case SqliteStorageType.Int16:
          return typeof(short);
        case SqliteStorageType.Int32:
          return typeof(int);
        case SqliteStorageType.Integer:
          return typeof(long);
        case SqliteStorageType.Double:
          return typeof(double);
        case SqliteStorageType.Text:
          return typeof(SqliteText);
        case SqliteStorageType.Blob:
          return typeof(SqliteBlob);
        case SqliteStorageType.Null://null
          return typeof(DBNull);
        case SqliteStorageType.DateTime:
          return typeof(SQLiteText);
        case SqliteStorageType.Time:
          return typeof(TimeSpan);
        case SqliteStorageType.Guid:
          return typeof(Guid);
      }
      throw new NotSupportedException();
    }

    /// <summary>
    /// Integer gives long, then TypeCode.Int64, then DbType.Int64; Null gives DBNull and so
    /// DbType.Object; Unknown gives a null type and also DbType.Object.
    /// </summary>
    internal static DbType StorageToDbType(SqliteStorageType t)
    {
      return ToDbType(GetNetType(t));
    }

    /// <summary>
    /// Coerces a value to the form kept for the given storage type, and the order of the checks
    /// matters. A null reference becomes that storage type's null sentinel and DBNull passes
    /// through. Text turns anything into a string with invariant formatting. Only after that does
    /// an empty string become null for every other storage type.
    /// </summary>
    internal static object ConvertValue(object value, SqliteStorageType storageType)
    {
      if (value == null)
        switch (storageType)
        {
          case SqliteStorageType.Blob: return SqliteBlob.NullBlob;
          case SqliteStorageType.Text: return SqliteText.NullText;
          case SqliteStorageType.DateTime: return SQLiteText.Null;
          case SqliteStorageType.Null: return DBNull.Value;
          default:
            return null;
        }
      if (value is DBNull)
        return DBNull.Value;
      if (storageType == SqliteStorageType.Text)
        return new SqliteText(Convert.ToString(value, CultureInfo.InvariantCulture));
      if (value is string && (string)value == "")
        return null;
      // Switches on the raw enum values, with each case comment naming the storage type; values
      // not listed return the input unchanged.
      switch ((int)storageType)
      {
        case 4: // SQLiteStorageType.Blob:
          // Anything other than a byte array becomes null instead of being converted.
          if (value is byte[])
            return new SqliteBlob(value as byte[]);
          else
            return null;
        case 30: // SQLiteStorageType.Int16:
          // Convert called without a format provider parses strings in the current culture and
          // rounds fractions to the nearest even integer, so 3.5 gives 4 and 2.5 gives 2.
          return Convert.ToInt16(value);
        case 20: // SQLiteStorageType.Int32:
          return Convert.ToInt32(value);
        case 1: // SQLiteStorageType.Int64:
          return Convert.ToInt64(value);
        case 2: // SQLiteStorageType.Double:
          // Strings are parsed in the invariant culture, so "1.5" reads as 1.5 whatever the
          // current culture is.
          if (value is string)
            return Convert.ToDouble((string)value, CultureInfo.InvariantCulture);
          else
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        case 0:
          return value;
        case 5: // SQLiteStorageType.Null:
          return DBNull.Value;
        case 10: // SQLiteStorageType.DateTime:
          return ConvertToDateTime(value);
        case 11: // SQLiteStorageType.Time:
          // The value goes through ConvertToDateTime first, so a TimeSpan is range-checked before
          // its time of day is taken.
          return ConvertToDateTime(value).GetTimeOfDay();
        case 40: // SQLiteStorageType.Guid:
          return ConvertToGuid(value);
      }
      return value;
    }

    /// <summary>
    /// Matches exact runtime types only. A TimeSpan must be at least zero and below 864000000000
    /// ticks, which is 24 hours at 10,000,000 ticks per second; it becomes a DateTime with that
    /// many ticks on DateTime's first day, so 1h30m, which is 54,000,000,000 ticks, lands at 01:30.
    /// Strings go through SQLiteText.Parse and any other type throws ArgumentException.
    /// </summary>
    private static SQLiteText ConvertToDateTime(object value)
    {
      if (value.GetType() == typeof(TimeSpan))
      {
        if ((TimeSpan)value < new TimeSpan(0) || (TimeSpan)value >= new TimeSpan(864000000000))
          throw new OverflowException("Value was either too large or too small for a Time.");
        return new SQLiteText(new DateTime(((TimeSpan)value).Ticks));
      }
      if (value.GetType() == typeof(DateTime))
        return new SQLiteText((System.DateTime)value);
      if (value.GetType() == typeof(SQLiteText))
        return (SQLiteText)value;
      if (value.GetType() == typeof(string))
        return SQLiteText.Parse((String)value);
      throw new ArgumentException(CErrors.GetMessage("CannotConvert"));
    }

    /// <summary>
    /// A byte array must hold exactly 16 bytes for the Guid constructor, and a string must be in
    /// one of the Guid string formats.
    /// </summary>
    private static Guid ConvertToGuid(object value)
    {
      if (value is Guid)
        return (Guid)value;
      if (value is String)
        return new Guid((String)value);
      if (value is byte[])
        return new Guid((byte[])value);
      if (value is SqliteBlob)
        return new Guid(((SqliteBlob)value).GetBuffer());
      if (value is SqliteText)
        return new Guid(((SqliteText)value).GetBuffer());
      throw new ArgumentException(CErrors.GetMessage("CannotConvert"));
    }

    /// <summary>
    /// Returns the type name for a storage value; 0 gives an empty string and any value not listed
    /// gives "text".
    /// </summary>
    internal static string GetTypeName(SqliteStorageType storageType)
    {
      string name = string.Empty;
      switch ((int)storageType)
      {
        case 30:
          name = "int16";
          break;
        case 20:
          name = "int";
          break;
        case 1:
          name = "int64";
          break;
        case 4:
          name = "blob";
          break;
        case 10:
          name = "datetime";
          break;
        case 11:
          name = "time";
          break;
        case 40:
          name = "guid";
          break;
        case 2:
          name = "double";
          break;
        case 5:
          name = "null";
          break;
        case 3:
          name = "text";
          break;
        case 0:
          name = string.Empty;
          break;
        default:
          name = "text";
          break;
      }
      return name;
    }

    /// <summary>
    /// True only when the exception's primary result code is Corrupt.
    /// </summary>
    internal static bool IsNullState(SQLiteException dually)
    {
      if (dually.GetPrimaryResultCode() == SqliteResultCode.Corrupt)
        return true;
      return false;
    }

    /// <summary>
    /// Writes a value as an SQL literal for the target DbType. A null reference, DBNull, or an
    /// INullable whose IsNull is true all give NULL; this includes null SqliteBlob and SqliteText
    /// values. DbType.Object is replaced by the type that ToDbType infers from the value.
    /// </summary>
    internal static string FormatSqlLiteral(SQLiteConnection da, System.Data.DbType cr, object theValue)
    {
      bool isDbNull = System.Convert.IsDBNull(theValue);
      if (theValue == null ||
          isDbNull ||
          (theValue is System.Data.SqlTypes.INullable && ((System.Data.SqlTypes.INullable)theValue).IsNull))
        return "NULL";
      if (cr == System.Data.DbType.Object)
        cr = ToDbType(theValue.GetType());
      // The native database object is cast to SqliteValueFormatter to supply the DateTimeToText
      // and TimeSpanToText calls below.
      NativeDatabase sQLiteConnection = (da.GetNativeConnection()).GetDatabase();
      string format;
      switch (cr)
      {
        case DbType.Date:
        case DbType.DateTime:
          // SQLiteText values use their own Format. A TimeSpan is added to new DateTime(), the
          // minimum value, so it becomes a time on that day, and a DateTimeOffset uses its local
          // time. Anything else goes through Convert.ToDateTime in the current culture before the
          // connection's DateTimeToText formats it.
          if (theValue is SQLiteText)
          {
            // A SQLiteText value picks one of three formats from DateTimeFormats, at index 3, 5 or 4,
            // depending on o() and p().
            if (((SQLiteText)theValue).NeedsThreeMillisecondDigits())
              format = SQLiteText.DateTimeFormats[3];
            else if (((SQLiteText)theValue).NeedsOneMillisecondDigit())
              format = SQLiteText.DateTimeFormats[5];
            else
              format = SQLiteText.DateTimeFormats[4];
            theValue = ((SQLiteText)theValue).Format(format);
          }
          else if (theValue is TimeSpan)
            theValue = ((SqliteValueFormatter)sQLiteConnection).DateTimeToText(new DateTime() + (TimeSpan)theValue);
          else if (theValue is System.DateTimeOffset)
            theValue = ((SqliteValueFormatter)sQLiteConnection).DateTimeToText(((System.DateTimeOffset)theValue).LocalDateTime);
          else
            theValue = ((SqliteValueFormatter)sQLiteConnection).DateTimeToText(Convert.ToDateTime(theValue, CultureInfo.CurrentCulture));
          // Single quotes inside the text are doubled, so it's becomes 'it''s'.
          return ("'" + theValue.ToString().Replace("'", "''") + "'");

        case System.Data.DbType.Time:
          if (theValue is SQLiteText)
          {
            format = SQLiteText.DateTimeFormats[10];
            theValue = ((SQLiteText)theValue).Format(format);
          }
          else
          {
            // A string is tried as a TimeSpan first; if that fails, it is read as a DateTime in
            // the current culture and only its time of day is kept.
            System.TimeSpan ts;
            if (theValue is TimeSpan)
              ts = (System.TimeSpan)theValue;
            else if (theValue is string && TimeSpan.TryParse((string)theValue, out ts))
            {
              // nothing
            }
            else
            {
              DateTime dt = Convert.ToDateTime(theValue, CultureInfo.CurrentCulture);
              ts = dt.TimeOfDay;
            }
            theValue = ((SqliteValueFormatter)sQLiteConnection).TimeSpanToText(ts);
          }
          return ("'" + theValue.ToString().Replace("'", "''") + "'");

        case DbType.Int64:
        case DbType.UInt64:
          // UInt64 values above long.MaxValue throw OverflowException here.
          return Convert.ToInt64(theValue, CultureInfo.InvariantCulture).ToString();
        case DbType.Byte:
        case DbType.Boolean:
        case DbType.Int16:
        case DbType.Int32:
        case DbType.SByte:
        case DbType.UInt16:
        case DbType.UInt32:
          // Booleans become 1 or 0, and UInt32 values above int.MaxValue throw OverflowException.
          return Convert.ToInt32(theValue, CultureInfo.InvariantCulture).ToString();
        case DbType.Currency:
        case DbType.Decimal:
        case DbType.Double:
        case DbType.Single:
          // Decimal and Currency go through double, and "g15" keeps 15 significant digits: 1.0/3
          // prints as 0.333333333333333, and 12345678901234567 prints as 1.23456789012346E+16. The
          // decimal separator is always a dot.
          return (System.Convert.ToDouble(theValue, CultureInfo.InvariantCulture)).ToString("g15", CultureInfo.InvariantCulture.NumberFormat);

        case DbType.Binary:
          // A SqliteBlob gives the array from its GetBuffer and a Guid gives its 16 bytes; any
          // value that is still not a byte array makes the cast below throw InvalidCastException.
          if (theValue is SqliteBlob)
            theValue = ((SqliteBlob)theValue).GetBuffer();
          else if (theValue is SqliteText)
            theValue = ((SqliteBlob)theValue).GetBuffer();
          else if (theValue is Guid)
            theValue = ((Guid)theValue).ToByteArray();
          return ("X'" + Utils.ByteArrayToHexString((byte[])theValue) + "'");
        case DbType.Guid:
          // With binary GUIDs, the value is written in hex as the 16 bytes of Guid.ToByteArray.
          // Strings and byte arrays are converted to a Guid first, and any other non-Guid type
          // makes the cast throw. Otherwise the quoted ToString text is used, which for a Guid is
          // its hyphenated form.
          if (da.GetNativeConnection().UsesBinaryGuid())
          {
            if (theValue is string)
              theValue = new Guid((string)theValue);
            if (theValue is byte[])
              theValue = new Guid((byte[])theValue);
            return "X'" + Utils.ByteArrayToHexString(((Guid)theValue).ToByteArray()) + "'";
          }
          else
            return ("'" + theValue.ToString().Replace("'", "''") + "'");
        default:
          // Strings and every other type use the value's ToString in single quotes, with inner
          // quotes doubled.
          return ("'" + theValue.ToString().Replace("'", "''") + "'");
      }
    }
  }
}
