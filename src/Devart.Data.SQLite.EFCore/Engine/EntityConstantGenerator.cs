using System;
using System.Globalization;
using System.Text;

namespace Devart.Common.Entity
{
  // The literals of a type mapping that knows no server.
  internal class DefaultConstantGenerator : EntityConstantGenerator
  {
    public static readonly DefaultConstantGenerator Instance = new DefaultConstantGenerator();
  }

  // Writes a value as an SQL literal of the provider, by its primitive kind.
  internal abstract class EntityConstantGenerator
  {
    public string VisitValue(object value)
    {
      return Visit(value, PrimitiveTypeKind.Default, 0);
    }

    public string Visit(object value, PrimitiveTypeKind primitiveType, int databaseSpecificType)
    {
      return Visit(value, primitiveType, databaseSpecificType, -1);
    }

    public string Visit(object value, PrimitiveTypeKind primitiveType, int databaseSpecificType, int knownMaxLength)
    {
      // Both null and DBNull.Value become the keyword NULL, whatever the kind.
      if (value == null || value == DBNull.Value)
        return "NULL";
      // An enum, or an unknown kind, is routed by the runtime type of the value. An enum therefore
      // reaches the default branch as a number.
      if (primitiveType == PrimitiveTypeKind.Default || primitiveType == PrimitiveTypeKind.Enum)
        primitiveType = TypeHelpers.ToPrimitiveTypeKind(value.GetType());
      switch (primitiveType)
      {
        case PrimitiveTypeKind.String:
        case PrimitiveTypeKind.EnumAsString:
          return VisitString(value, knownMaxLength);
        case PrimitiveTypeKind.Boolean:
          return VisitBoolean(value, knownMaxLength);
        case PrimitiveTypeKind.DateTime:
          return VisitDateTime(value, knownMaxLength);
        case PrimitiveTypeKind.DateTimeOffset:
          return VisitDateTimeOffset(value, knownMaxLength);
        case PrimitiveTypeKind.Time:
          return VisitTime(value, knownMaxLength);
        case PrimitiveTypeKind.Binary:
          return VisitBinary(value, knownMaxLength);
        case PrimitiveTypeKind.Guid:
          return VisitGuid(value, knownMaxLength);
        default:
          // Enums are written as their underlying number, not their name. InvariantCulture keeps
          // '.' as the decimal point, so 1.5m gives 1.5 on every machine.
          return Convert.ToString(value is Enum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())) : value, CultureInfo.InvariantCulture);
      }
    }

    internal virtual string VisitString(object value, int knownMaxLength)
    {
      return "'" + Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
    }

    internal virtual string VisitBoolean(object value, int knownMaxLength)
    {
      // Written as 1 or 0. A value that is not a bool throws InvalidCastException.
      return (bool)value ? "1" : "0";
    }

    internal virtual string VisitDateTime(object value, int knownMaxLength)
    {
      // The F digits drop trailing zeros. A whole second gives no fraction and no dot.
      return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture) + "'";
    }

    internal virtual string VisitDateTimeOffset(object value, int knownMaxLength)
    {
      // zzz adds the offset as +hh:mm, for example +02:00.
      return "'" + ((DateTimeOffset)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFFzzz", CultureInfo.InvariantCulture) + "'";
    }

    internal virtual string VisitTime(object value, int knownMaxLength)
    {
      // The "c" format is [-][d.]hh:mm:ss[.fffffff], so 1 day 2 hours gives '1.02:00:00'.
      return "'" + ((TimeSpan)value).ToString("c", CultureInfo.InvariantCulture) + "'";
    }

    internal virtual string VisitBinary(object bytes, int knownMaxLength)
    {
      // The bytes { 0x0A, 0xFF } give 0x0AFF, and an empty array gives 0x alone.
      return "0x" + ByteArrayToBinaryString((byte[])bytes);
    }

    internal virtual string VisitGuid(object value, int knownMaxLength)
    {
      // Guid.ToString() uses the 36-character form with hyphens.
      return "'" + ((Guid)value).ToString() + "'";
    }

    public static string ByteArrayToBinaryString(byte[] array)
    {
      var sb = new StringBuilder(array.Length * 2);
      foreach (byte b in array)
        sb.Append(b.ToString("X2", CultureInfo.InvariantCulture));
      return sb.ToString();
    }
  }
}
