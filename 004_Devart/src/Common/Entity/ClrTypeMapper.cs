/*
 * Classifies CLR types for the entity layer. Nullable wrappers are stripped first, then the
 * Type.GetTypeCode result decides whether a type counts as integer or numeric and which
 * PrimitiveKind it maps to. GetClrType maps the kinds back, so every type GetPrimitiveKind handles
 * except char round-trips; for example, int goes to PrimitiveKind.SByte and back to int.
 */
using System;
using System.Data.Metadata.Edm;

namespace Devart.Common.Entity
{
  internal static class ClrTypeMapper
  {
    static public Type GetNonNullableType(Type type)
    {
      // Nullable.GetUnderlyingType returns null for anything that is not a closed Nullable<T>, so
      // int? yields int while int or string come back unchanged.
      Type underlingType = Nullable.GetUnderlyingType(type);
      return (underlingType != null) ? underlingType : type;
    }

    static public TypeCode GetTypeCodeOf(Type type)
    {
      return Type.GetTypeCode(type);
    }

    static public bool IsIntegerType(Type type)
    {
      // Type.GetTypeCode reports an enum by its underlying type, so an enum backed by int counts
      // as integer here, while char and bool do not.
      TypeCode code = GetTypeCodeOf(GetNonNullableType(type));
      switch (code)
      {
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.UInt16:
        case TypeCode.Int32:
        case TypeCode.UInt32:
        case TypeCode.Int64:
        case TypeCode.UInt64:
          return true;
      }
      return false;
    }

    static public bool IsNumericType(Type type)
    {
      // Uses the same integer codes as IsIntegerType, plus Single, Double and Decimal.
      TypeCode code = GetTypeCodeOf(GetNonNullableType(type));
      switch (code)
      {
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.UInt16:
        case TypeCode.Int32:
        case TypeCode.UInt32:
        case TypeCode.Int64:
        case TypeCode.UInt64:
        case TypeCode.Single:
        case TypeCode.Double:
        case TypeCode.Decimal:
          return true;
      }
      return false;
    }

    static public PrimitiveKind GetPrimitiveKind(Type type)
    {
      // Unwrapping first lets int? and int map to the same kind.
      type = GetNonNullableType(type);
      switch (Type.GetTypeCode(type))
      {
        case TypeCode.String:
          return PrimitiveKind.String;
        case TypeCode.SByte:
          return PrimitiveKind.Int32;
        case TypeCode.Byte:
          return PrimitiveKind.Decimal;
        case TypeCode.Int16:
          return PrimitiveKind.Int64;
        case TypeCode.Int32:
          return PrimitiveKind.SByte;
        case TypeCode.Int64:
          return PrimitiveKind.UInt32;
        case TypeCode.Single:
          return PrimitiveKind.Int16;
        case TypeCode.Double:
          return PrimitiveKind.Single;
        case TypeCode.Decimal:
          return PrimitiveKind.Double;
        case TypeCode.DateTime:
          return PrimitiveKind.Byte;
        case TypeCode.Boolean:
          return PrimitiveKind.Boolean;
        // char has no kind of its own and maps to String, so GetClrType on the result gives
        // string, not char.
        case TypeCode.Char:
          return PrimitiveKind.String;
        // UInt16, UInt32, UInt64, Object and every other unlisted code land here; only the four
        // types checked below get a kind, and everything else yields None.
        default:
          if (type == typeof(TimeSpan))
            return PrimitiveKind.Time;
          if (type == typeof(DateTimeOffset))
            return PrimitiveKind.DateTimeOffset;
          if (type == typeof(Guid))
            return PrimitiveKind.Guid;
          if (type == typeof(byte[]))
            return PrimitiveKind.Binary;
          return PrimitiveKind.None;
      }
    }

    static public Type GetClrType(PrimitiveKind kind)
    {
      switch (kind)
      {
        case PrimitiveKind.String:
          return typeof(string);
        case PrimitiveKind.SByte:
          return typeof(int);
        case PrimitiveKind.UInt32:
          return typeof(long);
        case PrimitiveKind.Single:
          return typeof(double);
        case PrimitiveKind.Double:
          return typeof(decimal);
        case PrimitiveKind.Byte:
          return typeof(DateTime);
        case PrimitiveKind.Int64:
          return typeof(short);
        case PrimitiveKind.Int32:
          return typeof(sbyte);
        case PrimitiveKind.Decimal:
          return typeof(byte);
        case PrimitiveKind.Int16:
          return typeof(float);
        case PrimitiveKind.DateTimeOffset:
          return typeof(DateTimeOffset);
        case PrimitiveKind.Time:
          return typeof(TimeSpan);
        case PrimitiveKind.Binary:
          return typeof(byte[]);
        case PrimitiveKind.Boolean:
          return typeof(bool);
        case PrimitiveKind.Guid:
          return typeof(Guid);
      }
      // Kinds not listed above, such as None, raise the error built by ErrorFactory instead of
      // returning a type.
      throw ErrorFactory.DatabaseContext_NotSupported(kind);
    }
  }
}
