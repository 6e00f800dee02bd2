/*
 * Chooses which reader method the materializer calls to read a column into a given CLR type,
 * mapping primitive type codes to the typed getters of SqlReflected.TSqlConvertibleDataReader.
 * GetReaderMethod handles type codes and otherwise defers to the base class.
 * GetSpecificReaderMethod matches TimeSpan and DateTimeOffset by exact type. One shared instance
 * is exposed through Instance.
 */
using System;
using Devart.Data.Linq.Engine;
using System.Reflection;

namespace Devart.Data.SqlServer.Linq.Engine
{
	sealed class SqlMaterializerHelper : MaterializerHelper
	{
		internal static SqlMaterializerHelper Instance = new SqlMaterializerHelper();
		
		private SqlMaterializerHelper() : base()
		{
		}

		/// <summary>
		/// Unsigned codes are read with a signed getter: UInt16 uses GetInt16, while UInt32 and
		/// UInt64 use GetInt64. Codes not listed, such as Boolean or String, fall through to the
		/// base implementation.
		/// </summary>
		protected override MethodInfo GetReaderMethod(Type clrType, TypeCode clrTypeCode)
		{
			switch (clrTypeCode)
			{
				case TypeCode.Byte:
					return SqlReflected.TSqlConvertibleDataReader.GetByte;
				case TypeCode.SByte:
					return SqlReflected.TSqlConvertibleDataReader.GetSByte;
				case TypeCode.Int16:
					return SqlReflected.TSqlConvertibleDataReader.GetInt16;
				case TypeCode.Int32:
					return SqlReflected.TSqlConvertibleDataReader.GetInt32;
				case TypeCode.Int64:
					return SqlReflected.TSqlConvertibleDataReader.GetInt64;
				case TypeCode.UInt16:
					return SqlReflected.TSqlConvertibleDataReader.GetInt16;
				case TypeCode.UInt32:
				case TypeCode.UInt64:
					return SqlReflected.TSqlConvertibleDataReader.GetInt64;
				case TypeCode.Single:
					return SqlReflected.TSqlConvertibleDataReader.GetSingle;
				case TypeCode.Double:
					return SqlReflected.TSqlConvertibleDataReader.GetDouble;
				case TypeCode.Decimal:
					return SqlReflected.TSqlConvertibleDataReader.GetDecimal;
				case TypeCode.DateTime:
					return SqlReflected.TSqlConvertibleDataReader.GetDateTime;
			}

			return base.GetReaderMethod(clrType, clrTypeCode);
		}

		/// <summary>
		/// DateTimeOffset is read through TSqlDataReader rather than the convertible reader, and
		/// any other type returns null.
		/// </summary>
		protected override MethodInfo GetSpecificReaderMethod(Type clrType)
		{
			if (clrType == typeof(TimeSpan))
				return SqlReflected.TSqlConvertibleDataReader.GetTimeSpan;
			if (clrType == typeof(DateTimeOffset))
				return SqlReflected.TSqlDataReader.GetDateTimeOffset;
			
			return null;
		}
	}
}
