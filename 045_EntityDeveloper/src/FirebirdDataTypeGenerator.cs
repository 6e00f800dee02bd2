/*
 * Produces Firebird column type text. It inherits the AUTO_INCREMENT keyword from the base
 * constructor, but its own AddDetails writes only a character set, a default and NOT NULL, so
 * neither UNSIGNED nor the identity keyword appears. Strings are mapped by their Unicode flag and
 * length to NCHAR/CHAR, NVARCHAR/VARCHAR or BLOB SUB_TYPE TEXT. ParseServerDataType reads
 * precision, scale or length back out of a type string.
 */
using System;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace EntityDeveloper
{
	public class FirebirdDataTypeGenerator : BaseDataTypeGenerator
	{
		/// <summary>
		/// The string length caps are 8000 for non-Unicode and 4000 for Unicode. They are used both
		/// to choose the type and as the default length of varying types.
		/// </summary>
		private const int VarcharMaximiumLength = 8000;
		private const int NVarcharMaximiumLength = 4000;

		public FirebirdDataTypeGenerator(Version serverVersion)
			: base(serverVersion)
		{
		}

		/// <summary>
		/// The order differs from the base: character set, then DEFAULT, then NOT NULL, and a
		/// nullable column gets no nullability text. Example: non-Unicode, not nullable, with
		/// default 0 gives " DEFAULT 0 NOT NULL".
		/// </summary>
		[Obfuscation(ApplyToMembers = false)]
		protected override void AddDetails(string serverDataType, bool isNullable, bool isIdentity, string defalutValue, bool isUnsigned, bool isUnicode, StringBuilder commonTypeNameBuilder)
		{
			// A Unicode type that GetIsNational does not report for this name gets an explicit
			// UNICODE_FSS character set.
			if (isUnicode && !FirebirdServerInfo.Instance.GetIsNational(serverDataType))
			{
				commonTypeNameBuilder.Append(" CHARACTER SET UNICODE_FSS");
			}

			if (!string.IsNullOrEmpty(defalutValue))
			{
				commonTypeNameBuilder.Append(String.Format(SyntaxFormatDefaultText, defalutValue));
			}

			if (!isNullable)
			{
				commonTypeNameBuilder.Append(SyntaxFormatNotNullText);
			}
		}

		protected override void AddMainDefinition(string dataTypeName, ServerDataTypeInfo typeInfo, bool isIncludeDimensions, StringBuilder sb)
		{
			int maxLength = typeInfo.MaxLength;
			int precision = typeInfo.Precision;
			int scale = typeInfo.Scale;

			switch (dataTypeName)
			{
				case TypesHelper.LinqBinaryFullName:
				case TypesHelper.DLinqBinaryFullName:
				case TypesHelper.ByteArrayFullName:
				case TypesHelper.ObjectFullName:
					{
						sb.Append("BLOB");
						break;
					}
				case TypesHelper.DateTimeFullName:
					sb.Append("TIMESTAMP");
					break;

				case TypesHelper.DateTimeOffsetFullName:
					sb.Append("TIMESTAMP");
					break;

				case TypesHelper.GuidFullName:
					sb.Append("CHAR");
					maxLength = 38;
					break;

				case TypesHelper.BooleanFullName:
					sb.Append("CHAR");
					maxLength = 1;
					break;

				case TypesHelper.ByteFullName:
				case TypesHelper.SByteFullName:
					sb.Append("SMALLINT");
					break;

				case TypesHelper.DecimalFullName:
					sb.Append("NUMERIC");
					break;

				case TypesHelper.DoubleFullName:
					sb.Append("DOUBLE PRECISION");
					break;

				case TypesHelper.Int16FullName:
					sb.Append("SMALLINT");
					break;

				case TypesHelper.UInt16FullName:
				case TypesHelper.Int32FullName:
					sb.Append("INTEGER");
					break;

				case TypesHelper.UInt32FullName:
				case TypesHelper.Int64FullName:
					sb.Append("INT64");
					break;

				// UInt64 becomes NUMERIC with precision 38 and scale 0, which the numeric branch
				// of AddDimensions writes as (38).
				case TypesHelper.UInt64FullName:
					sb.Append("NUMERIC");
					maxLength = -1;
					precision = 38;
					scale = 0;
					break;

				case TypesHelper.SingleFullName:
					sb.Append("FLOAT");
					break;

				case TypesHelper.StringFullName:
					{
						// A Unicode string of length 5000 exceeds the 4000 cap and becomes BLOB
						// SUB_TYPE TEXT, while a non-Unicode string of 5000 gives VARCHAR. A fixed
						// string whose length lies outside 1 to its cap is clamped to the cap, so
						// a fixed Unicode string with length 0 gets 4000.
						int maximiumLength = (typeInfo.IsUnicode) ? NVarcharMaximiumLength : VarcharMaximiumLength;

						if (typeInfo.IsFixedLength)
						{
							sb.Append((typeInfo.IsUnicode) ? "NCHAR" : "CHAR");

							if (maxLength < 1 || maxLength > maximiumLength)
								maxLength = maximiumLength;
						}
						else if ((typeInfo.MaxLength > 0) && (typeInfo.MaxLength <= maximiumLength))
							sb.Append((typeInfo.IsUnicode) ? "NVARCHAR" : "VARCHAR");
						else
							sb.Append("BLOB SUB_TYPE TEXT");

						break;
					}
				// Unlike the other fixed types, Char keeps the length from typeInfo unchanged.
				case TypesHelper.CharFullName:
					sb.Append((typeInfo.IsUnicode) ? "NCHAR" : "CHAR");
					break;

				case TypesHelper.TimeSpanFullName:
					sb.Append("TIME");
					break;
			}

			// A type name with no match leaves the builder empty and raises ArgumentException;
			// this check and sb.ToString() below both rely on sb being empty on entry.
			if (sb.Length == 0)
				throw new ArgumentException("convertType");

			if (isIncludeDimensions)
				AddDimensions(sb.ToString(), maxLength, precision, scale, sb);
		}

		/// <summary>
		/// Decimal types get (p,s) or (p), as in the DB2 generator. Fixed char types take any
		/// positive length, so a length of 1 is written. Varying types always get a length,
		/// defaulting to 8000, or to 4000 for the national varying names.
		/// </summary>
		protected override void AddDimensions(string validServerDataTypeName, int maxLength, int precision, int scale, bool isLong, StringBuilder commonTypeNameBuilder)
		{
			switch (validServerDataTypeName.ToUpperInvariant())
			{
				case ServerDataTypeNames.FirebirdDecimal:
				case ServerDataTypeNames.FirebirdNumeric:
					{
						if ((scale > 0) && (precision > 0))
						{
							commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText);
							commonTypeNameBuilder.Append(precision);
							commonTypeNameBuilder.Append(SyntaxFormatCommaText);
							commonTypeNameBuilder.Append(scale);
							commonTypeNameBuilder.Append(SyntaxFormatRightBracketText);
						}
						else if (precision > 0)
						{
							commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText);
							commonTypeNameBuilder.Append(precision);
							commonTypeNameBuilder.Append(SyntaxFormatRightBracketText);
						}

						break;
					}

				case ServerDataTypeNames.FirebirdChar:
				case ServerDataTypeNames.FirebirdCharacter:
				case ServerDataTypeNames.FirebirdNChar:
				case ServerDataTypeNames.FirebirdNationalCharacter:
				case ServerDataTypeNames.FirebirdNationalChar:
					{
						if (maxLength > 0)
						{
							commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText);
							commonTypeNameBuilder.Append(maxLength);
							commonTypeNameBuilder.Append(SyntaxFormatRightBracketText);
						}
						break;
					}
				case ServerDataTypeNames.FirebirdVarChar:
				case ServerDataTypeNames.FirebirdCharacterVarying:
					{
						if (maxLength < 1)
							maxLength = VarcharMaximiumLength;

						commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText);
						commonTypeNameBuilder.Append(maxLength);
						commonTypeNameBuilder.Append(SyntaxFormatRightBracketText);
						break;
					}
				case ServerDataTypeNames.FirebirdNCharVarying:
				case ServerDataTypeNames.FirebirdNationalCharacterVarying:
				case ServerDataTypeNames.FirebirdNationalCharVarying:
					{
						if (maxLength < 1)
							maxLength = NVarcharMaximiumLength;
						commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText);
						commonTypeNameBuilder.Append(maxLength);
						commonTypeNameBuilder.Append(SyntaxFormatRightBracketText);
						break;
					}
			}
		}

		protected override string ParseServerDataType(string serverDataType, ref int maxLength, ref int precision, ref int scale)
		{
			serverDataType = base.ParseServerDataType(serverDataType, ref maxLength, ref precision, ref scale);

			int ind = serverDataType.IndexOf(SyntaxFormatLeftBracketText);
			if (ind == -1)
				return serverDataType;

			// Text containing a square bracket is returned unchanged, and the ref arguments are
			// left untouched.
			if (serverDataType.IndexOf("[") != -1)
			{
				return serverDataType;
			}

			// The name is the text before the first bracket, untrimmed. For a numeric name,
			// NUMERIC(18,4) sets precision 18 and scale 4 and returns NUMERIC, and VARCHAR(50)
			// sets maxLength to 50. A missing scale parses as 0, as does a number too large for
			// int.
			string prefix = serverDataType.Substring(0, ind);
			switch (prefix.ToUpperInvariant())
			{
				case ServerDataTypeNames.FirebirdDecimal:
				case ServerDataTypeNames.FirebirdNumeric:
					{
						Match m = Regex.Match(serverDataType, @"\(([0-9]+)[,]?\s*([0-9]*)\)");
						if (m.Success)
						{
							int.TryParse(m.Groups[1].Value, out precision);
							int.TryParse(m.Groups[2].Value, out scale);
						}
						break;
					}
				case ServerDataTypeNames.FirebirdChar:
				case ServerDataTypeNames.FirebirdCharacter:
				case ServerDataTypeNames.FirebirdNChar:
				case ServerDataTypeNames.FirebirdNationalCharacter:
				case ServerDataTypeNames.FirebirdNationalChar:
				case ServerDataTypeNames.FirebirdVarChar:
				case ServerDataTypeNames.FirebirdCharacterVarying:
				case ServerDataTypeNames.FirebirdNCharVarying:
				case ServerDataTypeNames.FirebirdNationalCharacterVarying:
				case ServerDataTypeNames.FirebirdNationalCharVarying:
					{
						Match m = Regex.Match(serverDataType, @"\(([0-9]+)\)");
						if (m.Success)
						{
							int.TryParse(m.Groups[1].Value, out maxLength);
						}
						break;
					}
				default:
					{
						return serverDataType;
					}
			}
			return prefix;
		}

		/// <summary>
		/// String defaults are always quoted here, unlike the base where they stay bare; other
		/// types fall back to the base test.
		/// </summary>
		protected override bool IsNeedQuoteDefaultValue(Type type, string defaultValue)
		{
			TypeCode typeCode = Type.GetTypeCode(type);
			if (typeCode == TypeCode.String)
				return true;

			return base.IsNeedQuoteDefaultValue(type, defaultValue);
		}
	}
}
