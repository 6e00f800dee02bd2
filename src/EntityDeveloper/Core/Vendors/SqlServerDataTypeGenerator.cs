using System;
using System.Text;
using System.Text.RegularExpressions;

namespace EntityDeveloper
{
  // SQL Server column types for .NET types, and back. Strings and binaries longer than the page
  // limit become (MAX) types on SQL Server 2005 and later, ntext/text/image before; SQL Server
  // Compact knows only the national character types and no (MAX).
  public class SqlServerDataTypeGenerator : BaseDataTypeGenerator
  {
    /// <summary>
    /// Byte limit for char, varchar and binary columns. A longer or unset length falls through to
    /// the (MAX) or long types.
    /// </summary>
    private const int MaxCharLength = 8000;
    /// <summary>
    /// nchar and nvarchar use two bytes per character, so their length limit is half the byte
    /// limit.
    /// </summary>
    private const int MaxNCharLength = 4000;
    private readonly bool compact;

    public SqlServerDataTypeGenerator(Version serverVersion, bool compact)
      : base(serverVersion, "IDENTITY")
    {
      this.compact = compact;
    }

    private bool HasMaxTypes
    {
      // Major version 9 is SQL Server 2005 (SqlServerInfo.Version2005), the first version with
      // (MAX) types.
      get { return !compact && ServerVersion.Major >= 9; }
    }

    protected override void AddMainDefinition(string dataTypeName, ServerDataTypeInfo typeInfo, bool isIncludeDimensions, StringBuilder sb)
    {
      int maxLength = typeInfo.MaxLength;
      switch (dataTypeName)
      {
        case "System.Int64": sb.Append("bigint"); break;
        case "System.Int32": sb.Append("int"); break;
        case "System.Int16": sb.Append("smallint"); break;
        case "System.Byte": sb.Append("tinyint"); break;
        // Each unsigned or signed-byte type goes to the next wider signed type so its whole range
        // fits: SByte to smallint, UInt16 (up to 65535) to int, UInt32 to bigint.
        case "System.SByte": sb.Append("smallint"); break;
        case "System.UInt16": sb.Append("int"); break;
        case "System.UInt32": sb.Append("bigint"); break;
        // UInt64.MaxValue has 20 decimal digits, so precision 20 with scale 0. This writes into
        // the caller's typeInfo, so the dimensions below come out as decimal(20).
        case "System.UInt64": sb.Append(compact ? "numeric" : "decimal"); typeInfo.Precision = 20; typeInfo.Scale = 0; break;
        case "System.Boolean": sb.Append("bit"); break;
        case "System.Decimal": sb.Append(compact ? "numeric" : "decimal"); break;
        case "System.Double": sb.Append("float"); break;
        case "System.Single": sb.Append("real"); break;
        case "System.Guid": sb.Append("uniqueidentifier"); break;
        // datetime2 needs major version 10 (SQL Server 2008); Compact and older servers get
        // datetime.
        case "System.DateTime": sb.Append(compact || ServerVersion.Major < 10 ? "datetime" : "datetime2"); break;
        case "System.DateTimeOffset": sb.Append("datetimeoffset"); break;
        case "System.TimeSpan": sb.Append("time"); break;
        // The length is forced to 1, so a Char column is always char(1) or nchar(1), whatever
        // MaxLength says.
        case "System.Char": sb.Append(typeInfo.IsUnicode || compact ? "nchar" : "char"); maxLength = 1; break;
        case "System.String":
          {
            // Compact has only national character types, so it gets them even for non-Unicode
            // strings.
            bool national = typeInfo.IsUnicode || compact;
            int limit = national ? MaxNCharLength : MaxCharLength;
            // A length of 0 or less counts as unlimited. For example, 5000 gives varchar(5000) but
            // nvarchar(max), since 5000 is over the national limit of 4000.
            if (maxLength > 0 && maxLength <= limit)
              sb.Append(typeInfo.IsFixedLength ? (national ? "nchar" : "char") : (national ? "nvarchar" : "varchar"));
            else if (HasMaxTypes)
            {
              sb.Append(national ? "nvarchar" : "varchar");
              // -1 makes AddDimensions write (MAX) instead of a number.
              maxLength = -1;
            }
            else
            {
              sb.Append(national ? "ntext" : "text");
              maxLength = -1;
            }
            break;
          }
        case "System.Byte[]":
        case "System.Data.Linq.Binary":
        case "Devart.Data.Linq.Binary":
          // Binary lengths are checked against the byte limit of 8000.
          if (maxLength > 0 && maxLength <= MaxCharLength)
            sb.Append(typeInfo.IsFixedLength ? "binary" : "varbinary");
          else if (HasMaxTypes)
          {
            sb.Append("varbinary");
            maxLength = -1;
          }
          else
          {
            sb.Append("image");
            maxLength = -1;
          }
          break;
        case "System.Object": sb.Append(compact ? "ntext" : "sql_variant"); break;
        case "System.Data.Spatial.DbGeography":
        case "System.Data.Entity.Spatial.DbGeography": sb.Append("geography"); break;
        case "System.Data.Spatial.DbGeometry":
        case "System.Data.Entity.Spatial.DbGeometry": sb.Append("geometry"); break;
      }
      // This check assumes sb was empty on entry, so an unmapped type leaves it empty. Anything
      // already in sb would also go into the type name passed to AddDimensions.
      if (sb.Length == 0)
        throw new ArgumentException(string.Format("The type '{0}' has no SQL Server type.", dataTypeName), "dataTypeName");

      if (isIncludeDimensions)
        AddDimensions(sb.ToString(), maxLength, typeInfo.Precision, typeInfo.Scale, false, sb);
    }

    // Lengths for the character and binary types ((MAX) for none), precision and scale for
    // decimals, fractional seconds for the new date and time types.
    protected override void AddDimensions(string validServerDataTypeName, int maxLength, int precision, int scale, bool isLong, StringBuilder commonTypeNameBuilder)
    {
      // Type names are matched case-insensitively, so "NVarChar" gets dimensions like "nvarchar".
      switch (validServerDataTypeName.ToLowerInvariant())
      {
        case "char":
        case "nchar":
        case "binary":
          if (maxLength > 0)
            commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText).Append(maxLength).Append(SyntaxFormatRightBracketText);
          break;
        case "varchar":
        case "nvarchar":
        case "varbinary":
          // With no length, (MAX) is written only where MAX types exist and the type is not
          // flagged long; otherwise no dimensions are written.
          if (maxLength > 0)
            commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText).Append(maxLength).Append(SyntaxFormatRightBracketText);
          else if (HasMaxTypes && !isLong)
            commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText).Append(SyntaxFormatMaxValueText).Append(SyntaxFormatRightBracketText);
          break;
        case "decimal":
        case "numeric":
          if (precision > 0)
          {
            commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText).Append(precision);
            // A scale of 0 is left out: decimal(20) means the same as decimal(20,0).
            if (scale > 0)
              commonTypeNameBuilder.Append(SyntaxFormatCommaText).Append(scale);
            commonTypeNameBuilder.Append(SyntaxFormatRightBracketText);
          }
          break;
        case "float":
          if (precision > 0)
            commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText).Append(precision).Append(SyntaxFormatRightBracketText);
          break;
        case "time":
        case "datetime2":
        case "datetimeoffset":
          // 7 is SQL Server's default number of fractional-second digits, so it is left out, as is
          // a negative (unset) scale.
          if (scale >= 0 && scale < 7)
            commonTypeNameBuilder.Append(SyntaxFormatLeftBracketText).Append(scale).Append(SyntaxFormatRightBracketText);
          break;
      }
    }

    protected override bool CanAutoIncrement(string serverDataType)
    {
      switch (serverDataType.ToLowerInvariant())
      {
        case "bigint":
        case "int":
        case "smallint":
        case "tinyint":
        // SQL Server accepts IDENTITY on the integer types and on decimal and numeric.
        case "decimal":
        case "numeric":
          return true;
      }
      return false;
    }

    // "nvarchar(50)" gives nvarchar with length 50, "decimal(18,2)" precision 18 and scale 2,
    // "varchar(max)" no length.
    protected override string ParseServerDataType(string serverDataType, ref int maxLength, ref int precision, ref int scale)
    {
      serverDataType = base.ParseServerDataType(serverDataType, ref maxLength, ref precision, ref scale).Trim();
      // The pattern matches a name up to the first parenthesis, then one number or "max", then an
      // optional second number. Any other form is returned as is and the refs stay untouched.
      Match m = Regex.Match(serverDataType, @"^(?<name>[^(]+?)\s*\(\s*(?<first>\d+|max)\s*(,\s*(?<second>\d+)\s*)?\)$", RegexOptions.IgnoreCase);
      if (!m.Success)
        return serverDataType;
      string name = m.Groups["name"].Value;
      string first = m.Groups["first"].Value;
      switch (name.ToLowerInvariant())
      {
        case "decimal":
        case "numeric":
        case "dec":
          // The groups hold only digits, so Parse can fail only on overflow:
          // "decimal(99999999999)" throws OverflowException.
          precision = int.Parse(first);
          if (m.Groups["second"].Success)
            scale = int.Parse(m.Groups["second"].Value);
          break;
        case "float":
          precision = int.Parse(first);
          break;
        case "time":
        case "datetime2":
        case "datetimeoffset":
          scale = int.Parse(first);
          break;
        default:
          // "max" in any case becomes -1, the same marker the generator uses for (MAX).
          maxLength = string.Equals(first, "max", StringComparison.OrdinalIgnoreCase) ? -1 : int.Parse(first);
          break;
      }
      return name;
    }
  }
}
