/*
 * Produces DB2 column type text. AddMainDefinition maps a CLR type name to a DB2 type,
 * AddDimensions appends a length or precision, and ParseServerDataType reads those numbers back
 * out of a type string. The base receives GENERATED ALWAYS AS IDENTITY as the identity keyword,
 * and AddDetails appends it for identity columns. Binary data becomes a FOR BIT DATA character
 * type or BLOB depending on its length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace EntityDeveloper
{
	public class DB2DataTypeGenerator : BaseDataTypeGenerator
	{
		public DB2DataTypeGenerator(Version serverVersion)
			: base(serverVersion, "GENERATED ALWAYS AS IDENTITY")
		{
		}

		/// <summary>
		/// DateTime defaults are decided here and never reach the base test. CURRENT TIMESTAMP or
		/// CURRENT_TIMESTAMP, in any letter case, stays bare as an expression; any other DateTime
		/// text is quoted.
		/// </summary>
		protected override bool IsNeedQuoteDefaultValue(Type type, string defaultValue)
		{
			TypeCode typeCode = Type.GetTypeCode(type);
			if (typeCode == TypeCode.DateTime)
			{
				if (string.Equals(defaultValue, "CURRENT TIMESTAMP", StringComparison.OrdinalIgnoreCase) ||
					string.Equals(defaultValue, "CURRENT_TIMESTAMP", StringComparison.OrdinalIgnoreCase))
					return false;
				else
					return true;
			}

			return base.IsNeedQuoteDefaultValue(type, defaultValue);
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
						// Binary data is mapped by length. A fixed type gives CHAR(n) FOR BIT
						// DATA, with n = 254 when no length is set. Otherwise 1 to 32672 gives
						// VARCHAR(n) FOR BIT DATA, 32673 to 32700 gives LONG VARCHAR(n) FOR BIT
						// DATA, and anything else becomes BLOB. These forms already carry their
						// length, so they return before the empty check and AddDimensions.
						if (typeInfo.IsFixedLength)
						{
							sb.Append(String.Format("CHAR({0}) FOR BIT DATA", (typeInfo.MaxLength > 0) ? typeInfo.MaxLength : 254));
							typeInfo.MaxLength = -1;
							return;
						}

						if (typeInfo.MaxLength > 0)
						{
							if (typeInfo.MaxLength <= 32672)
							{
								sb.Append(String.Format("VARCHAR({0}) FOR BIT DATA", typeInfo.MaxLength));
								typeInfo.MaxLength = -1;
								return;
							}
							if (typeInfo.MaxLength <= 32700)
							{
								sb.Append(String.Format("LONG VARCHAR({0}) FOR BIT DATA", typeInfo.MaxLength));
								typeInfo.MaxLength = -1;
								return;
							}
						}

						// Lengths of 0 or less, or above 32700, end up here and keep their value
						// for AddDimensions.
						sb.Append("BLOB");

						break;
					}
				case TypesHelper.DateTimeOffsetFullName:
				case TypesHelper.DateTimeFullName:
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
					// Precisions above 31 use DECFLOAT: a precision of 34 gives DECFLOAT, and 18
					// gives NUMERIC.
					if (precision > 31)
						sb.Append("DECFLOAT");
					else
						sb.Append("NUMERIC");
					break;

				case TypesHelper.DoubleFullName:
					sb.Append("DOUBLE");
					break;

				case TypesHelper.Int16FullName:
					sb.Append("SMALLINT");
					break;

				// Unsigned types step up to the next wider signed type.
				case TypesHelper.UInt16FullName:
				case TypesHelper.Int32FullName:
					sb.Append("INTEGER");
					break;

				case TypesHelper.UInt32FullName:
				case TypesHelper.Int64FullName:
					sb.Append("BIGINT");
					break;

				// UInt64 becomes NUMERIC(31) so it can hold the full unsigned range.
				case TypesHelper.UInt64FullName:
					sb.Append("NUMERIC");
					maxLength = -1;
					precision = 31;
					scale = 0;
					break;

				case TypesHelper.SingleFullName:
					sb.Append("REAL");
					break;

				case TypesHelper.StringFullName:
					{
						const int maximiumLength = 32672;

						if (typeInfo.IsFixedLength)
						{
							sb.Append("CHAR");

							// A fixed CHAR is clamped to 1..254; anything outside, including
							// unset, becomes 254.
							if (maxLength < 1 || maxLength > 254)
								maxLength = 254;
						}
						else if (maxLength > maximiumLength)
							sb.Append("CLOB");
						else
						{
							sb.Append("VARCHAR");

							// An unset length defaults to 255, so VARCHAR always gets a length.
							if (maxLength < 1)
								maxLength = 255;
						}

						break;
					}
				// Char always has length 1, and the char branch of AddDimensions does not write a
				// length of 1.
				case TypesHelper.CharFullName:
					sb.Append("CHAR");
					maxLength = 1;
					break;

				case TypesHelper.TimeSpanFullName:
					sb.Append("TIME");
					break;
			}

			// A type name with no match leaves the builder empty and raises ArgumentException.
			// This check, and passing sb.ToString() as the type name below, both rely on sb being
			// empty on entry.
			if (sb.Length == 0)
				throw new ArgumentException("convertType");

			if (isIncludeDimensions)
				AddDimensions(sb.ToString(), maxLength, precision, scale, sb);
		}

		/// <summary>
		/// Matches on the upper-cased name. Decimal types get (p,s) when both values are positive
		/// and (p) when only precision is: 10 and 2 give (10,2), and 31 with scale 0 gives (31).
		/// Timestamp and char types write a value only above 1. BLOB and CLOB write one above 0,
		/// after a negative length has become int.MaxValue.
		/// </summary>
		protected override void AddDimensions(string validServerDataTypeName, int maxLength, int precision, int scale, bool isLong, StringBuilder commonTypeNameBuilder)
		{
			switch (validServerDataTypeName.ToUpperInvariant())
			{
				case ServerDataTypeNames.DB2Decimal:
				case ServerDataTypeNames.DB2Numeric:
				case ServerDataTypeNames.DB2Float:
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

				case ServerDataTypeNames.DB2Timestamp:
					{
						if (precision > 1)
						{
							commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText);
							commonTypeNameBuilder.Append(precision);
							commonTypeNameBuilder.Append(SyntaxFormatRightBracketText);
						}

						break;
					}

				case ServerDataTypeNames.DB2Char:
				case ServerDataTypeNames.DB2Character:
				case ServerDataTypeNames.DB2Graphic:
				case ServerDataTypeNames.DB2Binary:
					{
						if (maxLength > 1)
						{
							commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText);
							commonTypeNameBuilder.Append(maxLength);
							commonTypeNameBuilder.Append(SyntaxFormatRightBracketText);
						}

						break;
					}

				case ServerDataTypeNames.DB2Blob:
				case ServerDataTypeNames.DB2Clob:
					{
						if (maxLength < 0)
							maxLength = int.MaxValue;

						if (maxLength > 0)
						{
							commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText);
							commonTypeNameBuilder.Append(maxLength);
							commonTypeNameBuilder.Append(SyntaxFormatRightBracketText);
						}

						break;
					}

				// The length must sit between CHAR and FOR BIT DATA, so the builder is cleared and
				// rebuilt, which assumes it holds only the type name. A length of 16 gives
				// CHAR(16) FOR BIT DATA; a length of 1 or less leaves the text unchanged.
				case "CHAR FOR BIT DATA":
					{
						if (maxLength > 1)
						{
							commonTypeNameBuilder.Remove(0, commonTypeNameBuilder.Length);
							commonTypeNameBuilder.Append("CHAR");
							commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText);
							commonTypeNameBuilder.Append(maxLength);
							commonTypeNameBuilder.Append(SyntaxFormatRightBracketText);
							commonTypeNameBuilder.Append(" FOR BIT DATA");
						}

						break;
					}

				case ServerDataTypeNames.DB2VarChar:
				case ServerDataTypeNames.DB2LongVarChar:
				case ServerDataTypeNames.DB2VarGraphic:
				case ServerDataTypeNames.DB2VarBinary:
				case ServerDataTypeNames.DB2LongVarGraphic:
				case ServerDataTypeNames.DB2LongVarBinary:
					{
						// Varying types always get a length, which is 4000 when unset.
						if (maxLength < 1)
							maxLength = 4000;

						commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText);
						commonTypeNameBuilder.Append(maxLength);
						commonTypeNameBuilder.Append(SyntaxFormatRightBracketText);

						break;
					}

				case "VARCHAR FOR BIT DATA":
					{
						if (maxLength < 1)
							maxLength = 4000;

						commonTypeNameBuilder.Remove(0, commonTypeNameBuilder.Length);
						commonTypeNameBuilder.Append("VARCHAR");
						commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText);
						commonTypeNameBuilder.Append(maxLength);
						commonTypeNameBuilder.Append(SyntaxFormatRightBracketText);
						commonTypeNameBuilder.Append(" FOR BIT DATA");

						break;
					}

				case "LONG VARCHAR FOR BIT DATA":
					{
						if (maxLength < 1)
							maxLength = 4000;

						commonTypeNameBuilder.Remove(0, commonTypeNameBuilder.Length);
						commonTypeNameBuilder.Append("LONG VARCHAR");
						commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText);
						commonTypeNameBuilder.Append(maxLength);
						commonTypeNameBuilder.Append(SyntaxFormatRightBracketText);
						commonTypeNameBuilder.Append(" FOR BIT DATA");

						break;
					}
			}
		}

		/// <summary>
		/// After the base strips the detail keywords, the name is rebuilt from the text before the
		/// first bracket plus the text after the first closing bracket, then trimmed. For example,
		/// VARCHAR(100) FOR BIT DATA gives VARCHAR FOR BIT DATA. Known names have their numbers
		/// read into the ref arguments and return the rebuilt name. Unknown names return the
		/// stripped text with its brackets.
		/// </summary>
		protected override string ParseServerDataType(string serverDataType, ref int maxLength, ref int precision, ref int scale)
		{
			serverDataType = base.ParseServerDataType(serverDataType, ref maxLength, ref precision, ref scale);

			int firstBrac = serverDataType.IndexOf(SyntaxFormatLeftBracketText);
			if (firstBrac == -1)
				return serverDataType;
			string prefix = serverDataType.Substring(0, firstBrac);
			int lastBrac = serverDataType.IndexOf(SyntaxFormatRightBracketText);
			if (lastBrac != 0)
				prefix += serverDataType.Substring(lastBrac + 1);
			prefix = prefix.Trim();
			switch (prefix.ToUpperInvariant())
			{
				case ServerDataTypeNames.DB2Number:
				case ServerDataTypeNames.DB2Decimal:
				case ServerDataTypeNames.DB2Float:
					{
						// Captures precision and an optional scale: (10, 2) yields 10 and 2, and
						// (10) yields 10 with an empty second group. TryParse sets its out value
						// to 0 on failure, so a missing scale becomes 0, or -127 for the float
						// name. A number too large for int also becomes 0.
						Match m = Regex.Match(serverDataType, @"\(([0-9]+)[,]?\s*([0-9]*)\)");
						if (m.Success)
						{
							int.TryParse(m.Groups[1].Value, out precision);
							if (!int.TryParse(m.Groups[2].Value, out scale) && prefix == ServerDataTypeNames.DB2Float)
								scale = -127;
						}

						break;
					}
				case ServerDataTypeNames.DB2Timestamp:
				case ServerDataTypeNames.DB2Char:
				case ServerDataTypeNames.DB2VarChar:
				case ServerDataTypeNames.DB2LongVarChar:
				case ServerDataTypeNames.DB2Binary:
				case ServerDataTypeNames.DB2Blob:
				case ServerDataTypeNames.DB2Clob:
				case ServerDataTypeNames.DB2VarBinary:
				case ServerDataTypeNames.DB2Graphic:
				case ServerDataTypeNames.DB2VarGraphic:
				case ServerDataTypeNames.DB2LongVarGraphic:
					{
						// Only a single bracketed number is read: CHAR(10) sets maxLength to 10,
						// while a two-number form does not match and leaves maxLength unchanged.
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
	}
}
