/*
 * Translates between CLR types and EntityDataType values in both directions. ToEntityType
 * classifies a Type first by its TypeCode, then by exact comparison against a fixed list of array
 * and struct types, and falls back to Object. ToNetType is its inverse: for each value it names,
 * passing the returned Type back to ToEntityType yields that same value. ToNativeNetType instead
 * folds several values onto one plain CLR type, so its results do not round-trip.
 */
using System;

namespace EntityDeveloper.EntityDAC
{
  internal static class EntityDacTypeHelper
  {
    /// <summary>
    /// Any type matched by neither the switch nor the default chain gives Object, so null is the
    /// only input that throws.
    /// </summary>
    public static EntityDataType ToEntityType(Type type)
    {
      if (type == null)
        throw new ArgumentNullException();

      // Type.GetTypeCode reports an enum by its underlying type, so an enum backed by Int32 maps
      // to Integer; Object, DBNull and other unlisted codes reach the default branch.
      switch (Type.GetTypeCode(type))
      {
        case TypeCode.Boolean:
          return EntityDataType.Boolean;
        case TypeCode.Byte:
          return EntityDataType.Byte;
        case TypeCode.SByte:
          return EntityDataType.ShortInt;
        case TypeCode.DateTime:
          return EntityDataType.DateTime;
        case TypeCode.Decimal:
          return EntityDataType.BCD;
        case TypeCode.Double:
          return EntityDataType.Double;
        case TypeCode.Single:
          return EntityDataType.Single;
        case TypeCode.Int16:
          return EntityDataType.SmallInt;
        case TypeCode.UInt16:
          return EntityDataType.Word;
        case TypeCode.Int32:
          return EntityDataType.Integer;
        case TypeCode.UInt32:
          return EntityDataType.LongWord;
        case TypeCode.Int64:
          return EntityDataType.Int64;
        case TypeCode.UInt64:
          return EntityDataType.UInt64;
        case TypeCode.String:
          return EntityDataType.String;
        // Char shares String, so it does not survive a round trip: ToNetType turns String back
        // into typeof(String).
        case TypeCode.Char:
          return EntityDataType.String;
        // Guid, TimeSpan and DateTimeOffset report TypeCode.Object, so they are matched here by
        // exact Type equality, like the arrays; an array type not in this list, such as Char[],
        // returns Object.
        default:
          if (type == typeof(Byte[]))
            return EntityDataType.Bytes;
          if (type == typeof(SByte[]))
            return EntityDataType.Blob;
          if (type == typeof(DateTime[]))
            return EntityDataType.Date;
          if (type == typeof(Double[]))
            return EntityDataType.Currency;
          if (type == typeof(Decimal[]))
            return EntityDataType.Extended;
          if (type == typeof(Guid))
            return EntityDataType.GUID;
          if (type == typeof(TimeSpan))
            return EntityDataType.Time;
          if (type == typeof(DateTimeOffset))
            return EntityDataType.SQLTimeStamp;
          if (type == typeof(String[]))
            return EntityDataType.AnsiString;
          if (type == typeof(Int16[]))
            return EntityDataType.WideString;
          if (type == typeof(Int32[]))
            return EntityDataType.AnsiMemo;
          if (type == typeof(Int64[]))
            return EntityDataType.Memo;
          if (type == typeof(UInt64[]))
            return EntityDataType.WideMemo;
          if (type == typeof(UInt32[]))
            return EntityDataType.XML;
          return EntityDataType.Object;
      }
    }

    /// <summary>
    /// Returns the exact Type that ToEntityType matches for each value, e.g. Memo gives
    /// typeof(Int64[]), which ToEntityType turns back into Memo.
    /// </summary>
    public static Type ToNetType(EntityDataType value)
    {
      switch (value)
      {
        case EntityDataType.Object:
          return typeof(Object);
        case EntityDataType.Blob:
          return typeof(SByte[]);
        case EntityDataType.Bytes:
          return typeof(Byte[]);
        case EntityDataType.Date:
          return typeof(DateTime[]);
        case EntityDataType.DateTime:
          return typeof(DateTime);
        case EntityDataType.SQLTimeStamp:
          return typeof(DateTimeOffset);
        case EntityDataType.Time:
          return typeof(TimeSpan);
        case EntityDataType.BCD:
          return typeof(Decimal);
        case EntityDataType.Currency:
          return typeof(Double[]);
        case EntityDataType.Extended:
          return typeof(Decimal[]);
        case EntityDataType.Double:
          return typeof(Double);
        case EntityDataType.Single:
          return typeof(Single);
        case EntityDataType.GUID:
          return typeof(Guid);
        case EntityDataType.Boolean:
          return typeof(Boolean);
        case EntityDataType.Byte:
          return typeof(Byte);
        case EntityDataType.ShortInt:
          return typeof(SByte);
        case EntityDataType.SmallInt:
          return typeof(Int16);
        case EntityDataType.Word:
          return typeof(UInt16);
        case EntityDataType.Integer:
          return typeof(Int32);
        case EntityDataType.LongWord:
          return typeof(UInt32);
        case EntityDataType.Int64:
          return typeof(Int64);
        case EntityDataType.UInt64:
          return typeof(UInt64);
        case EntityDataType.String:
          return typeof(String);
        case EntityDataType.AnsiString:
          return typeof(String[]);
        case EntityDataType.WideString:
          return typeof(Int16[]);
        case EntityDataType.AnsiMemo:
          return typeof(Int32[]);
        case EntityDataType.Memo:
          return typeof(Int64[]);
        case EntityDataType.WideMemo:
          return typeof(UInt64[]);
        case EntityDataType.XML:
          return typeof(UInt32[]);
        // An integer cast to EntityDataType outside the named members throws here rather than
        // returning Object.
        default:
          throw new ArgumentException();
      }
    }

    /// <summary>
    /// Gives the ordinary CLR type that holds each kind, merging kinds that share storage: Blob and
    /// Bytes give Byte[]; Date, DateTime and SQLTimeStamp give DateTime; BCD, Currency and Extended
    /// give Decimal.
    /// </summary>
    public static Type ToNativeNetType(EntityDataType value)
    {
      switch (value)
      {
        case EntityDataType.Object:
          return typeof(Object);
        case EntityDataType.Blob:
        case EntityDataType.Bytes:
          return typeof(Byte[]);
        case EntityDataType.Date:
        case EntityDataType.DateTime:
        case EntityDataType.SQLTimeStamp:
          return typeof(DateTime);
        case EntityDataType.Time:
          return typeof(TimeSpan);
        case EntityDataType.BCD:
        case EntityDataType.Currency:
        case EntityDataType.Extended:
          return typeof(Decimal);
        case EntityDataType.Double:
          return typeof(Double);
        case EntityDataType.Single:
          return typeof(Single);
        case EntityDataType.GUID:
          return typeof(Guid);
        case EntityDataType.Boolean:
          return typeof(Boolean);
        case EntityDataType.Byte:
          return typeof(Byte);
        case EntityDataType.ShortInt:
          return typeof(SByte);
        case EntityDataType.SmallInt:
          return typeof(Int16);
        case EntityDataType.Word:
          return typeof(UInt16);
        case EntityDataType.Integer:
          return typeof(Int32);
        case EntityDataType.LongWord:
          return typeof(UInt32);
        case EntityDataType.Int64:
          return typeof(Int64);
        case EntityDataType.UInt64:
          return typeof(UInt64);
        // All seven text kinds collapse to String, so ToEntityType on the result gives String, not
        // the original kind.
        case EntityDataType.AnsiMemo:
        case EntityDataType.AnsiString:
        case EntityDataType.Memo:
        case EntityDataType.String:
        case EntityDataType.WideMemo:
        case EntityDataType.WideString:
        case EntityDataType.XML:
          return typeof(String);
        default:
          throw new ArgumentException();
      }
    }
  }
}
