/*
 * Converts between .NET types, textual type names and the HibernateType enumeration, and derives a
 * database storage type for each HibernateType. TryParse resolves a name first as an enum member,
 * then through a fixed alias table filled by the static constructor, then by loading a CLR type
 * and mapping it through ToHibernateType. Parse wraps TryParse and throws on failure.
 * ToDatabaseType falls back to ToNetType for every member without its own storage rule.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;

namespace EntityDeveloper.NHibernate
{
	public static class HibernateTypes
	{
		/// <summary>
		/// Keys are lowercase and TryParse lowercases its input before lookup, so "Big_Decimal"
		/// finds Decimal.
		/// </summary>
		private static Dictionary<string, HibernateType> types;

		static HibernateTypes()
		{
			types = new Dictionary<string, HibernateType>();
			types["bool"] = HibernateType.Boolean;
			types["character"] = HibernateType.Char;
			types["locale"] = HibernateType.CultureInfo;
			types["big_decimal"] = HibernateType.Decimal;
			types["short"] = HibernateType.Int16;
			types["int"] = HibernateType.Int32;
			types["integer"] = HibernateType.Int32;
			types["long"] = HibernateType.Int64;
			types["float"] = HibernateType.Single;
			types["class"] = HibernateType.Type;
			types["ushort"] = HibernateType.UInt16;
			types["uint"] = HibernateType.UInt32;
			types["ulong"] = HibernateType.UInt64;
			types["true_false"] = HibernateType.TrueFalse;
			types["yes_no"] = HibernateType.YesNo;
		}

		/// <summary>
		/// The isLong flag only upgrades Binary to BinaryBlob and String to StringClob; other
		/// results pass through unchanged.
		/// </summary>
		public static HibernateType ToHibernateType(Type type, bool isLong)
		{
			HibernateType res = ToHibernateType(type);
			if(isLong)
			{
				if(res == HibernateType.Binary)
				{
					return HibernateType.BinaryBlob;
				}
				else if(res == HibernateType.String)
				{
					return HibernateType.StringClob;
				}
			}
			return res;
		}

		public static HibernateType ToHibernateType(Type type)
		{
			if(type == null)
			{
				throw new ArgumentNullException();
			}

			// Type.GetTypeCode reports an enum by its underlying type, so an int-based enum maps
			// to Int32. Nullable<T> and other non-primitive types land in the default branch.
			switch(Type.GetTypeCode(type))
			{
				case TypeCode.Boolean:
					return HibernateType.Boolean;
				case TypeCode.Byte:
					return HibernateType.Byte;
				case TypeCode.Char:
					return HibernateType.Char;
				case TypeCode.DateTime:
					return HibernateType.DateTime;
				case TypeCode.Decimal:
					return HibernateType.Decimal;
				case TypeCode.Double:
					return HibernateType.Double;
				case TypeCode.Int16:
					return HibernateType.Int16;
				case TypeCode.Int32:
					return HibernateType.Int32;
				case TypeCode.Int64:
					return HibernateType.Int64;
				case TypeCode.SByte:
					return HibernateType.SByte;
				case TypeCode.Single:
					return HibernateType.Single;
				case TypeCode.String:
					return HibernateType.String;
				case TypeCode.UInt16:
					return HibernateType.UInt16;
				case TypeCode.UInt32:
					return HibernateType.UInt32;
				case TypeCode.UInt64:
					return HibernateType.UInt64;
				default:
					if(type == typeof(byte[]))
						return HibernateType.Binary;
					if(type == typeof(Guid))
						return HibernateType.Guid;
					if(type == typeof(TimeSpan))
						return HibernateType.TimeSpan;
					if(type == typeof(DateTimeOffset))
						return HibernateType.DateTimeOffset;
					// Every other type, including Nullable<T>, object and user classes, becomes
					// Serializable, which TryParse treats as no match.
					return HibernateType.Serializable;
			}
		}

		/// <summary>
		/// Several members share one .NET type; for example the Date, Time, Ticks and timestamp
		/// variants all give DateTime. Members not listed throw ArgumentException.
		/// </summary>
		public static Type ToNetType(this HibernateType value)
		{
			switch(value)
			{
				case HibernateType.Object:
				case HibernateType.Serializable:
					return typeof(object);

				case HibernateType.Binary:
				case HibernateType.BinaryBlob:
					return typeof(byte[]);

				case HibernateType.Boolean:
				case HibernateType.TrueFalse:
				case HibernateType.YesNo:
					return typeof(bool);

				case HibernateType.Byte:
					return typeof(byte);

				case HibernateType.AnsiChar:
				case HibernateType.Char:
					return typeof(char);

				case HibernateType.CultureInfo:
					return typeof(System.Globalization.CultureInfo);

				case HibernateType.Date:
				case HibernateType.DateTime:
				case HibernateType.DateTime2:
				case HibernateType.DbTimestamp:
				case HibernateType.LocalDateTime:
				case HibernateType.UtcDateTime:
				case HibernateType.Ticks:
				case HibernateType.Time:
				case HibernateType.Timestamp:
					return typeof(DateTime);

				case HibernateType.DateTimeOffset:
					return typeof(DateTimeOffset);

				case HibernateType.Currency:
				case HibernateType.Decimal:
					return typeof(decimal);

				case HibernateType.Double:
					return typeof(Double);

				case HibernateType.Guid:
					return typeof(Guid);

				case HibernateType.Int16:
					return typeof(Int16);

				case HibernateType.Int32:
					return typeof(Int32);

				case HibernateType.Int64:
					return typeof(Int64);

				case HibernateType.SByte:
					return typeof(SByte);

				case HibernateType.Single:
					return typeof(Single);

				case HibernateType.AnsiString:
				case HibernateType.String:
				case HibernateType.StringClob:
					return typeof(string);

				case HibernateType.TimeAsTimeSpan:
				case HibernateType.TimeSpan:
					return typeof(TimeSpan);

				case HibernateType.Type:
					return typeof(Type);

				case HibernateType.UInt16:
					return typeof(UInt16);

				case HibernateType.UInt32:
					return typeof(UInt32);

				case HibernateType.UInt64:
					return typeof(UInt64);

				default:
					throw new ArgumentException();
			}
		}

		/// <summary>
		/// Members with their own storage rule get a column type that differs from their .NET type.
		/// CultureInfo becomes a fixed-length string of length 5, TrueFalse and YesNo become a
		/// char, Ticks and the TimeSpan kinds become an Int64, and Type becomes a string. The Blob
		/// and Clob kinds are flagged long. Any other member takes its ToNetType result, so it
		/// throws for members that ToNetType rejects.
		/// </summary>
		public static DataTypeInfo ToDatabaseType(this HibernateType value)
		{
			DataTypeInfo ret = new DataTypeInfo();
			switch(value)
			{
				case HibernateType.BinaryBlob:
					ret.DataType = typeof(byte[]);
					ret.IsLong = true;
					break;

				case HibernateType.CultureInfo:
					ret.DataType = typeof(string);
					ret.Length = 5;
					ret.IsFixedLength = true;
					break;

				case HibernateType.StringClob:
					ret.DataType = typeof(string);
					ret.IsLong = true;
					break;

				case HibernateType.Ticks:
				case HibernateType.TimeAsTimeSpan:
				case HibernateType.TimeSpan:
					ret.DataType = typeof(System.Int64);
					break;

				case HibernateType.TrueFalse:
				case HibernateType.YesNo:
					ret.DataType = typeof(System.Char);
					break;

				case HibernateType.Type:
					ret.DataType = typeof(string);
					break;

				default:
					ret.DataType = value.ToNetType();
					break;
			}
			return ret;
		}

		public static bool TryParse(string value, out HibernateType result, out bool isNullable)
		{
			isNullable = false;

			if(value == null)
			{
				throw new ArgumentNullException();
			}

			try
			{
				// Enum names match ignoring case, so "int32" or "String" resolve here before the
				// alias table is consulted.
				result = (HibernateType)Enum.Parse(typeof(HibernateType), value, true);
				return true;
			}
			catch(ArgumentException)
			{ }

			if(types.TryGetValue(value.ToLower(), out result))
			{
				return true;
			}

			// A bare name X is looked up as System.X, while names containing a dot or an
			// assembly-qualifying comma are used as given.
			if(value.IndexOf('.') < 0 && value.IndexOf(',') < 0)
			{
				value = "System." + value;
			}

			Type type = Type.GetType(value, false, true);
			if(type != null)
			{
				// A Nullable<T> is unwrapped to T and reported through isNullable; for
				// "System.Nullable`1[System.Int32]" the result is Int32 with isNullable true.
				if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
				{
					type = type.GetGenericArguments()[0];
					isNullable = true;
				}
				result = ToHibernateType(type);
				if(result != HibernateType.Serializable)
				{
					return true;
				}
			}

			// On failure result is Object and false is returned; isNullable can already be true if
			// a nullable type resolved to Serializable.
			result = HibernateType.Object;
			return false;
		}

		/// <summary>
		/// Throws ArgumentException when TryParse fails, and ArgumentNullException for null input
		/// through TryParse.
		/// </summary>
		public static HibernateType Parse(string value, out bool nullable)
		{
			HibernateType result;
			if(TryParse(value, out result, out nullable))
			{
				return result;
			}
			else
			{
				throw new ArgumentException();
			}
		}
	}
}
