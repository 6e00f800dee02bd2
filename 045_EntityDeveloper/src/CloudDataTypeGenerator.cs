/*
 * Turns .NET type names into column type text for a SQL dialect with keywords such as BINARY,
 * STRING, GUID and LONG, and parses that text back into a bare name plus length, precision and
 * scale. AddMainDefinition writes a keyword into an empty builder and, when dimensions are wanted,
 * hands that keyword to AddDimensions to append a parenthesised size. ParseServerDataType runs the
 * base parse first and then reads sizes out of the parentheses. AddDetails forwards to the base
 * with the identity flag cleared.
 */
namespace EntityDeveloper
{
	public class CloudDataTypeGenerator : BaseDataTypeGenerator
	{
		public CloudDataTypeGenerator(System.Version serverVersion)
			: base(serverVersion)
		{
		}

		protected override void AddDetails(string dataTypeName, bool isNullable, bool isIdentity, string defalutValue, bool isUnsigned, bool isUnicode, System.Text.StringBuilder commonTypeNameBuilder)
		{
			// isIdentity is replaced by false, so identity details are never passed to the base
			// for this dialect.
			base.AddDetails(dataTypeName, isNullable, false, defalutValue, isUnsigned, isUnicode, commonTypeNameBuilder);
		}

		protected override void AddMainDefinition(string dataTypeName, ServerDataTypeInfo typeInfo, bool isIncludeDimensions, System.Text.StringBuilder sb)
		{
			int maxLength = typeInfo.MaxLength;
			int precision = typeInfo.Precision;
			int scale = typeInfo.Scale;

			// Only exact, case-sensitive full .NET type names match. sb must be empty on entry,
			// because the length check below is what detects an unmatched name.
			switch (dataTypeName)
			{
				case "System.Data.Linq.Binary":
				case "Devart.Data.Linq.Binary":
				case "System.Byte[]":
				case "System.Object":
					sb.Append("BINARY");
					break;
				case "System.DateTime":
					sb.Append("DATETIME");
					break;
				case "System.DateTimeOffset":
					sb.Append("DATETIMEOFFSET");
					break;
				case "System.Boolean":
					sb.Append("BOOLEAN");
					break;
				case "System.Byte":
					sb.Append("BYTE");
					break;
				case "System.SByte":
					sb.Append("SBYTE");
					break;
				case "System.Single":
					sb.Append("SINGLE");
					break;
				case "System.Decimal":
					// Decimal ignores the incoming sizes: no length, precision 38 and scale 0.
					// With dimensions the result is DECIMAL(38).
					maxLength = -1;
					precision = 38;
					scale = 0;
					sb.Append("DECIMAL");
					break;
				case "System.Double":
					sb.Append("DOUBLE");
					break;
				case "System.Int16":
					sb.Append("SHORT");
					break;
				// Unsigned types map to the next wider keyword: UInt16 to INT, UInt32 to LONG and
				// UInt64 to DOUBLE.
				case "System.UInt16":
				case "System.Int32":
					sb.Append("INT");
					break;
				case "System.UInt32":
				case "System.Int64":
					sb.Append("LONG");
					break;
				case "System.UInt64":
					sb.Append("DOUBLE");
					break;
				case "System.Guid":
					sb.Append("GUID");
					break;
				case "System.Char":
				case "System.String":
					sb.Append("STRING");
					break;
				case "System.TimeSpan":
					sb.Append("TIME");
					break;
			}

			if (sb.Length == 0)
				throw new System.ArgumentException("convertType");

			// The whole builder text, which is the keyword just written, is passed as the type
			// name, and any dimensions are appended to the same builder.
			if (isIncludeDimensions)
				this.AddDimensions(sb.ToString(), maxLength, precision, scale, sb);
		}

		protected override void AddDimensions(string validServerDataTypeName, int maxLength, int precision, int scale, bool isLong, System.Text.StringBuilder commonTypeNameBuilder)
		{
			switch (validServerDataTypeName.ToUpperInvariant())
			{
				case "DECIMAL":
					{
						// Example: precision 18 with scale 4 gives (18,4), and precision 18 with
						// scale 0 gives (18). A precision of 0 or less writes nothing.
						if (scale > 0 && precision > 0)
						{
							commonTypeNameBuilder.Append("(");
							commonTypeNameBuilder.Append(precision);
							commonTypeNameBuilder.Append(",");
							commonTypeNameBuilder.Append(scale);
							commonTypeNameBuilder.Append(")");
						}
						else if (precision > 0)
						{
							commonTypeNameBuilder.Append("(");
							commonTypeNameBuilder.Append(precision);
							commonTypeNameBuilder.Append(")");
						}
						break;
					}
				case "BINARY":
					{
						commonTypeNameBuilder.Append("(");
						// A negative length, int.MaxValue or the isLong flag counts as unbounded
						// and is written with SyntaxFormatMaxValueText. Any other length is
						// written as a number, e.g. BINARY(16).
						if (maxLength < 0 || isLong || maxLength == int.MaxValue)
						{
							commonTypeNameBuilder.Append(SyntaxFormatMaxValueText);
						}
						else
						{
							commonTypeNameBuilder.Append(maxLength);
						}
						commonTypeNameBuilder.Append(")");
						break;
					}
				case "STRING":
					{
						// A length of 0 or less gives a bare STRING; a single-character column
						// keeps its size, STRING(1).
						if (maxLength > 0)
						{
							commonTypeNameBuilder.Append("(");
							commonTypeNameBuilder.Append(maxLength);
							commonTypeNameBuilder.Append(")");
						}
						break;
					}
			}
		}

		protected override string ParseServerDataType(string serverDataType, ref int maxLength, ref int precision, ref int scale)
		{
			// The base pass runs first, and its result is what gets split at the first
			// parenthesis.
			serverDataType = base.ParseServerDataType(serverDataType, ref maxLength, ref precision, ref scale);

			//Remove size
			int index = serverDataType.IndexOf("(");
			if (index == -1)
			{
				return serverDataType;
			}
			else
			{
				string validServerDataTypeName = serverDataType.Substring(0, index);
				switch (validServerDataTypeName.ToUpperInvariant())
				{
					case "DECIMAL":
						{
							// Example: DECIMAL(18, 4) sets precision 18 and scale 4. DECIMAL(10)
							// leaves group 2 empty, so the failed TryParse sets scale to 0. If the
							// pattern does not match, the ref values keep what they held.
							System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(serverDataType, @"\(([0-9]+)[,]?\s*([0-9]*)\)");
							if (m.Success)
							{
								int.TryParse(m.Groups[1].Value, out precision);
								int.TryParse(m.Groups[2].Value, out scale);
							}
						}
						break;
					case "STRING":
					case "BINARY":
						{
							System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(serverDataType, @"\(([0-9]+)\)");
							if (m.Success)
							{
								int.TryParse(m.Groups[1].Value, out maxLength);
							}
						}
						break;
					// Other types with parentheses are returned whole, arguments included. Matched
					// types return only the name before the parenthesis, in its original casing.
					default:
						return serverDataType;
				}
				return validServerDataTypeName;
			}
		}
	}
}
