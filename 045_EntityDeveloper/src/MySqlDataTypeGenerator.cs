/*
 * Maps .NET type names to MySQL column type text and parses MySQL type text back into a bare name
 * with length, precision and scale. AddMainDefinition picks a keyword, often by the column's
 * MaxLength, and adjusts the size values it will use. It then hands the keyword to AddDimensions,
 * which appends a parenthesised size only for the keywords it lists. ParseServerDataType runs the
 * base parse first and then reads sizes from the parentheses. The remaining overrides handle
 * quoting and coercion of default values, auto-increment eligibility and unsigned detection.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace EntityDeveloper
{
	public sealed class MySqlDataTypeGenerator : BaseDataTypeGenerator
	{
		public MySqlDataTypeGenerator(System.Version serverVersion)
			: base(serverVersion)
		{
		}

		protected override bool IsNeedQuoteDefaultValue(Type type, string defaultValue)
		{
			TypeCode typeCode = Type.GetTypeCode(type);
			// DateTime defaults are quoted as literals, except CURRENT_TIMESTAMP in any letter
			// case, which stays a bare expression. Other types use the base rule.
			if (typeCode == TypeCode.DateTime)
			{
				if (string.Equals(defaultValue, "CURRENT_TIMESTAMP", StringComparison.OrdinalIgnoreCase) == true)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			return base.IsNeedQuoteDefaultValue(type, defaultValue);
		}

		protected override void AddMainDefinition(string dataTypeName, ServerDataTypeInfo typeInfo, bool isIncludeDimensions, System.Text.StringBuilder sb)
		{
			int maxLength = typeInfo.MaxLength;
			int precision = typeInfo.Precision;
			int scale = typeInfo.Scale;

			switch (dataTypeName)
			{
				case "Devart.Data.Linq.Binary":
				case "System.Data.Linq.Binary":
				case "System.Byte[]":
				case "System.Object":
					// Size thresholds pick the smallest blob type that fits: MaxLength 1000 gives
					// blob and 70000 gives mediumblob. A zero or negative MaxLength gives
					// longblob. Blob names are not listed in AddDimensions, so no size is
					// appended.
					if (typeInfo.MaxLength > 0)
					{
						if (typeInfo.MaxLength <= 255)
						{
							sb.Append("tinyblob");
						}
						else if (typeInfo.MaxLength <= 65535)
						{
							sb.Append("blob");
						}
						else if (typeInfo.MaxLength <= 16777215)
						{
							sb.Append("mediumblob");
						}
						else
						{
							sb.Append("longblob");
						}
					}
					else
					{
						sb.Append("longblob");
					}
					break;
				case "System.Boolean":
					sb.Append("tinyint");
					// Precision 1 makes the dimensions step write tinyint(1).
					precision = 1;
					break;
				case "System.Byte":
				case "System.SByte":
					sb.Append("tinyint");
					break;
				case "System.DateTimeOffset":
				case "System.DateTime":
					sb.Append("datetime");
					break;
				case "System.TimeSpan":
					sb.Append("time");
					break;
				case "System.Decimal":
					sb.Append("decimal");
					break;
				case "System.Double":
					sb.Append("double");
					break;
				case "System.Guid":
					sb.Append("binary");
					// Guid is written as binary(16) when dimensions are included.
					maxLength = 16;
					precision = -1;
					scale = -1;
					break;
				case "System.Int16":
				case "System.UInt16":
					{
						// Default display widths apply only when both precision and scale are
						// unset (negative): 5 for smallint, 9 for int and 18 for bigint.
						if (typeInfo.Precision < 0 && typeInfo.Scale < 0)
						{
							precision = 5;
							scale = -1;
						}
						if (dataTypeName == "System.UInt16")
						{
							// Unsigned variants share the signed keyword and set IsUnsigned on
							// typeInfo instead.
							typeInfo.IsUnsigned = true;
						}
						sb.Append("smallint");
					}
					break;
				case "System.Int32":
				case "System.UInt32":
					{
						if (typeInfo.Precision < 0 && typeInfo.Scale < 0)
						{
							precision = 9;
							scale = -1;
						}
						if (dataTypeName == "System.UInt32")
						{
							typeInfo.IsUnsigned = true;
						}

						sb.Append("int");
					}
					break;
				case "System.Int64":
				case "System.UInt64":
					{
						if (typeInfo.Precision < 0 && typeInfo.Scale < 0)
						{
							precision = 18;
							scale = 0;
						}
						if (dataTypeName == "System.UInt64")
						{
							typeInfo.IsUnsigned = true;
						}
						sb.Append("bigint");
					}
					break;
				case "System.Single":
					sb.Append("float");
					break;
				case "System.String":
					if (typeInfo.MaxLength > 0)
					{
						// A fixed-length string of up to 255 becomes char. Otherwise the length
						// picks the type: 100 gives varchar, 300 gives text and 70000 gives
						// mediumtext. Only char and varchar take a size in AddDimensions, e.g.
						// varchar(100). A zero or negative MaxLength gives longtext.
						if (typeInfo.IsFixedLength && typeInfo.MaxLength <= 255)
						{
							sb.Append("char");
						}
						else
						{
							if (typeInfo.MaxLength <= 255)
							{
								sb.Append("varchar");
							}
							else if (typeInfo.MaxLength <= 65535)
							{
								sb.Append("text");
							}
							else if (typeInfo.MaxLength <= 16777215)
							{
								sb.Append("mediumtext");
							}
							else
							{
								sb.Append("longtext");
							}
						}
					}
					else
					{
						sb.Append("longtext");
					}
					break;
				case "System.Char":
					// Char takes typeInfo.MaxLength as its size, so a positive length gives
					// char(n) and no length gives a bare char.
					sb.Append("char");
					break;
			}

			// sb must be empty on entry, because a zero length here is what reveals an unmapped
			// type name.
			if (sb.Length == 0)
				throw new System.ArgumentException("convertType");

			if (isIncludeDimensions)
				this.AddDimensions(sb.ToString(), maxLength, precision, scale, sb);
		}

		protected override bool CanAutoIncrement(string serverDataType)
		{
			// Matching ignores case, and the floating types count as eligible along with the
			// integer family.
			switch (serverDataType.ToLower())
			{
				case "mediumint":
				case "integer":
				case "int":
				case "tinyint":
				case "smallint":
				case "bigint":
				case "serial":
				case "real":
				case "float":
				case "double":
					return true;
			}
			return false;
		}

		protected override void AddDimensions(string validServerDataTypeName, int maxLength, int precision, int scale, bool isLong, System.Text.StringBuilder commonTypeNameBuilder)
		{
			switch (validServerDataTypeName.ToLower())
			{
				case "int":
				case "tinyint":
				case "smallint":
				case "mediumint":
				case "bigint":
					{
						// Integer types get a display width, e.g. int(9) from the default set
						// above.
						if (precision > 0)
						{
							commonTypeNameBuilder.Append("(");
							commonTypeNameBuilder.Append(precision);
							commonTypeNameBuilder.Append(")");
						}
						break;
					}
				case "decimal":
				case "float":
					{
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
				case "double":
					{
						if (precision > 0)
						{
							// A negative scale is written as 0, so precision 10 with scale -1
							// gives double(10,0).
							if (scale < 0) scale = 0;
							commonTypeNameBuilder.Append("(");
							commonTypeNameBuilder.Append(precision);
							commonTypeNameBuilder.Append(",");
							commonTypeNameBuilder.Append(scale);
							commonTypeNameBuilder.Append(")");
						}
						break;
					}
				case "varbinary":
				case "char":
				case "nchar":
				case "varchar":
				case "nvarchar":
				case "binary":
				case "year":
					{
						if (maxLength > 0)
						{
							commonTypeNameBuilder.Append("(");
							commonTypeNameBuilder.Append(maxLength);
							commonTypeNameBuilder.Append(")");
						};
						break;
					}
				case "datetime":
				case "time":
				case "timestamp":
					{
						// Fractional-seconds precision is appended only for server 5.6 or later
						// and a precision above 0, e.g. datetime(3). Older servers get the bare
						// name.
						if ((ServerVersion.Major > 5 || (ServerVersion.Major == 5 && ServerVersion.Minor >= 6)) && precision > 0)
						{
							commonTypeNameBuilder.Append("(");
							commonTypeNameBuilder.Append(precision);
							commonTypeNameBuilder.Append(")");
						};
						break;
					}
				case "bit":
					{
						// Only widths above 1 are written, so bit(1) becomes a bare bit. Servers
						// below major version 5 never get a width.
						if (ServerVersion.Major >= 5 && precision > 1)
						{
							commonTypeNameBuilder.Append("(");
							commonTypeNameBuilder.Append(precision);
							commonTypeNameBuilder.Append(")");
						};
						break;
					}
			}
		}

		public override bool IsUnsignedServerDataType(string fullServerDataType)
		{
			// Null counts as signed. Otherwise any occurrence of SyntaxFormatUnsignedText in the
			// text counts as unsigned.
			if (fullServerDataType == null) return false;
			return fullServerDataType.Contains(SyntaxFormatUnsignedText);
		}

		internal string ParseServerDataTypeInternal(string serverDataType, ref int maxLength, ref int precision, ref int scale)
		{
			// Exposes the protected parse to other code in the same assembly.
			return ParseServerDataType(serverDataType, ref maxLength, ref precision, ref scale);
		}

		protected override string ParseServerDataType(string serverDataType, ref int maxLength, ref int precision, ref int scale)
		{
			// The base parse runs first. Its output is split at the first parenthesis, and the
			// name before it is matched without regard to case.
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
				switch (validServerDataTypeName.ToLowerInvariant())
				{
					case "decimal":
					case "float":
					case "double":
						{
							// Example: decimal(10,2) sets precision 10 and scale 2. double(8) sets
							// precision 8, and with group 2 empty, scale becomes 0.
							System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(serverDataType, @"\(([0-9]+)[,]?\s*([0-9]*)\)");
							if (m.Success)
							{
								int.TryParse(m.Groups[1].Value, out precision);
								int.TryParse(m.Groups[2].Value, out scale);
							}

						}
						break;
					case "int":
					case "tinyint":
					case "smallint":
					case "bigint":
					case "year":
						{
							// Example: int(11) sets precision 11 and scale 0, and year(4) also
							// copies 4 into maxLength.
							System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(serverDataType, @"\(([0-9]+)\)");
							if (m.Success)
							{
								int.TryParse(m.Groups[1].Value, out precision);
								if (precision >= 0)
								{
									scale = 0;
								}
								if (validServerDataTypeName.ToLower() == "year")
								{
									maxLength = precision;
								}
							}
						}
						break;
					case "timestamp":
					case "datetime":
					case "time":
					case "bit":
						{
							// Here the number is the fractional-seconds or bit width and is stored
							// as precision, e.g. datetime(6) gives precision 6.
							System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(serverDataType, @"\(([0-9]+)\)");
							if (m.Success)
							{
								int.TryParse(m.Groups[1].Value, out precision);
							}
						}
						break;
					case "char":
					case "varchar":
					case "binary":
					case "varbinary":
					case "mediumint":
						{
							// Here the number is a length, e.g. varchar(255) sets maxLength 255.
							// mediumint(n) is read the same way, into maxLength.
							System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(serverDataType, @"\(([0-9]+)\)");
							if (m.Success)
							{
								int.TryParse(m.Groups[1].Value, out maxLength);
							}
						}
						break;
					default:
						// Other types with parentheses come back whole. Matched types return the
						// bare name in its original casing, and the ref values stay unchanged when
						// the pattern fails.
						return serverDataType;
				}
				return validServerDataTypeName;
			}
		}

		public override string CoerceDefaultValue(Type dataType, string defaultValue)
		{
			bool value;
			// Boolean text defaults become 1 or 0, e.g. True gives 1. Text that Boolean.TryParse
			// rejects, such as 1, goes to the base.
			if (dataType == typeof(Boolean) && Boolean.TryParse(defaultValue, out value))
			{
				return value ? "1" : "0";
			}
			return base.CoerceDefaultValue(dataType, defaultValue);
		}

		public override bool NeedExplicitNULLInColumnDefenition
		{
			get
			{
				return true;
			}
		}
	}
}
