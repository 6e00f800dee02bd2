/*
 * Translates between CLR types and EntityDataType values in both directions. ToEntityType picks a
 * member by TypeCode for primitives, then by exact Type for the rest, and falls back to Object.
 * ToNetType is its inverse: it returns a distinct Type per member and uses array types as markers
 * for most members whose value type is shared with another member. ToNativeNetType instead returns
 * the type the values actually have. For every member ToNetType handles,
 * ToEntityType(ToNetType(v)) returns v.
 */
using System;

namespace EntityDeveloper.EntityDAC
{
    internal static class EntityDacTypeHelper
    {
        public static EntityDataType ToEntityType(Type type)
        {
            // A null type is rejected here; otherwise Type.GetTypeCode would return TypeCode.Empty
            // and the call would silently end at Object.
            if (type == null)
                throw new ArgumentNullException();

            // Type.GetTypeCode reports an enum by its underlying type, so an int-based enum maps
            // to Integer, while Nullable<T>, object and other reference types report
            // TypeCode.Object and go to the default branch.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    return EntityDataType.Boolean;
                case TypeCode.Byte: // 8-bit integer
                    return EntityDataType.Byte;
                case TypeCode.SByte: // 8-bit integer
                    return EntityDataType.ShortInt;
                case TypeCode.DateTime:
                    return EntityDataType.DateTime;
                case TypeCode.Decimal:
                    return EntityDataType.BCD;
                case TypeCode.Double: // 64 bit - 8 bytes
                    return EntityDataType.Double;
                case TypeCode.Single: // 32 bit - 4 bytes
                    return EntityDataType.Single;
                case TypeCode.Int16: // 16 bit - 2 bytes
                    return EntityDataType.SmallInt;
                case TypeCode.UInt16: // 16 bit - 2 bytes unsigned
                    return EntityDataType.Word;
                case TypeCode.Int32: // 32 bit - 4 bytes
                    return EntityDataType.Integer;
                case TypeCode.UInt32: // 32 bit - 4 bytes
                    return EntityDataType.LongWord;
                case TypeCode.Int64: // 64 bit - 8 bytes
                    return EntityDataType.Int64;
                case TypeCode.UInt64: // 64 bit unsigned
                    return EntityDataType.UInt64;
                case TypeCode.String:
                    return EntityDataType.String;
                // Char has no member of its own and maps to String, so
                // ToNetType(ToEntityType(typeof(char))) yields string, not char.
                case TypeCode.Char:
                    return EntityDataType.String;
                // Matches use exact Type equality, so subclasses, jagged or multidimensional
                // arrays and Nullable<Guid> don't match; each array type is the marker ToNetType
                // returns, e.g. typeof(Int32[]) gives AnsiMemo.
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
                    if (type == typeof(string[]))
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

                    // Any other type, including DBNull and Nullable<T>, ends here.
                    return EntityDataType.Object;
            }
        }

        /// <summary>
        /// Each member gets its own Type, so a member survives a trip through a Type, e.g. XML
        /// gives typeof(UInt32[]), which ToEntityType turns back into XML; use ToNativeNetType for
        /// the type of actual values.
        /// </summary>
        public static Type ToNetType(EntityDataType value)
        {
            switch (value)
            {
                // Object round-trips because typeof(object) has TypeCode.Object and matches no
                // marker in ToEntityType.
                case EntityDataType.Object: return typeof(object);
                case EntityDataType.Blob: return typeof(SByte[]);
                case EntityDataType.Bytes: return typeof(Byte[]);
                case EntityDataType.Date: return typeof(DateTime[]);
                case EntityDataType.DateTime: return typeof(DateTime);
                case EntityDataType.SQLTimeStamp: return typeof(DateTimeOffset);
                case EntityDataType.Time: return typeof(TimeSpan);
                case EntityDataType.BCD: return typeof(Decimal);
                case EntityDataType.Currency: return typeof(Double[]);
                case EntityDataType.Extended: return typeof(Decimal[]);
                case EntityDataType.Double: return typeof(Double);
                case EntityDataType.Single: return typeof(Single);
                case EntityDataType.GUID: return typeof(Guid);
                case EntityDataType.Boolean: return typeof(Boolean);
                case EntityDataType.Byte: return typeof(Byte);
                case EntityDataType.ShortInt: return typeof(SByte);
                case EntityDataType.SmallInt: return typeof(Int16);
                case EntityDataType.Word: return typeof(UInt16);
                case EntityDataType.Integer: return typeof(Int32);
                case EntityDataType.LongWord: return typeof(UInt32);
                case EntityDataType.Int64: return typeof(Int64);
                case EntityDataType.UInt64: return typeof(UInt64);
                case EntityDataType.String: return typeof(string);
                case EntityDataType.AnsiString: return typeof(string[]);
                case EntityDataType.WideString: return typeof(Int16[]);
                case EntityDataType.AnsiMemo: return typeof(Int32[]);
                case EntityDataType.Memo: return typeof(Int64[]);
                case EntityDataType.WideMemo: return typeof(UInt64[]);
                case EntityDataType.XML: return typeof(UInt32[]);

                // Any EntityDataType value not listed, including an out-of-range integer cast to
                // the enum, throws ArgumentException.
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Maps each member to the CLR type of its values; unlike ToNetType this is many-to-one and
        /// can't be reversed: Blob and Bytes give byte[], Date, DateTime and SQLTimeStamp give
        /// DateTime, BCD, Currency and Extended give decimal, and every string-like member gives
        /// string.
        /// </summary>
        public static Type ToNativeNetType(EntityDataType value)
        {
            switch (value)
            {
                case EntityDataType.Object: return typeof(object);
                case EntityDataType.Blob: return typeof(Byte[]);
                case EntityDataType.Bytes: return typeof(Byte[]);
                case EntityDataType.Date: return typeof(DateTime);
                case EntityDataType.DateTime: return typeof(DateTime);
                case EntityDataType.SQLTimeStamp: return typeof(DateTime);
                case EntityDataType.Time: return typeof(TimeSpan);
                case EntityDataType.BCD: return typeof(Decimal);
                case EntityDataType.Currency: return typeof(Decimal);
                case EntityDataType.Extended: return typeof(Decimal);
                case EntityDataType.Double: return typeof(Double);
                case EntityDataType.Single: return typeof(Single);
                case EntityDataType.GUID: return typeof(Guid);
                case EntityDataType.Boolean: return typeof(Boolean);
                case EntityDataType.Byte: return typeof(Byte);
                case EntityDataType.ShortInt: return typeof(SByte);
                case EntityDataType.SmallInt: return typeof(Int16);
                case EntityDataType.Word: return typeof(UInt16);
                case EntityDataType.Integer: return typeof(Int32);
                case EntityDataType.LongWord: return typeof(UInt32);
                case EntityDataType.Int64: return typeof(Int64);
                case EntityDataType.UInt64: return typeof(UInt64);
                case EntityDataType.AnsiMemo: return typeof(string);
                case EntityDataType.AnsiString: return typeof(string);
                case EntityDataType.Memo: return typeof(string);
                case EntityDataType.String: return typeof(string);
                case EntityDataType.WideMemo: return typeof(string);
                case EntityDataType.WideString: return typeof(string);
                case EntityDataType.XML: return typeof(string);

                // Same rule for unlisted values as in ToNetType.
                default:
                    throw new ArgumentException();
            }
        }
    }
}
