using System;
using System.Text;

namespace EntityDeveloper
{
  // SQLite column types for .NET types, and back. SQLite stores by type affinity, so the
  // declared names only carry the .NET type back; an identity column is written by the script
  // text provider as INTEGER PRIMARY KEY AUTOINCREMENT, never here.
  public class SqliteDataTypeGenerator : BaseDataTypeGenerator
  {
    public SqliteDataTypeGenerator(Version serverVersion)
      : base(serverVersion, "AUTOINCREMENT")
    {
    }

    protected override void AddMainDefinition(string dataTypeName, ServerDataTypeInfo typeInfo, bool isIncludeDimensions, StringBuilder sb)
    {
      int maxLength = typeInfo.MaxLength;
      int precision = typeInfo.Precision;
      int scale = typeInfo.Scale;
      switch (dataTypeName)
      {
        // Both unsigned types need more than 32 bits, so they go to "integer".
        case "System.Int64": case "System.UInt32": case "System.UInt64": sb.Append("integer"); break;
        case "System.Int32": case "System.UInt16": sb.Append("int"); break;
        case "System.Int16": sb.Append("smallint"); break;
        case "System.Byte": case "System.SByte": sb.Append("tinyint"); break;
        case "System.Boolean": sb.Append("boolean"); break;
        case "System.Decimal": sb.Append("decimal"); break;
        case "System.Double": sb.Append("double"); break;
        case "System.Single": sb.Append("real"); break;
        case "System.Guid": sb.Append("guid"); break;
        case "System.DateTime": case "System.DateTimeOffset": sb.Append("datetime"); break;
        case "System.TimeSpan": sb.Append("time"); break;
        case "System.Char": sb.Append("char"); maxLength = 1; break;
        case "System.String":
          // A length of 0 or less gives text, which takes no length.
          if (maxLength > 0)
            sb.Append(typeInfo.IsFixedLength ? "char" : "varchar");
          else
            sb.Append("text");
          break;
        case "System.Byte[]":
        case "System.Data.Linq.Binary":
        case "Devart.Data.Linq.Binary":
        // Objects are stored as raw blobs.
        case "System.Object":
          sb.Append("blob");
          break;
      }
      if (sb.Length == 0)
        throw new ArgumentException(string.Format("The type '{0}' has no SQLite type.", dataTypeName), "dataTypeName");
      if (isIncludeDimensions)
        AddDimensions(sb.ToString(), maxLength, precision, scale, false, sb);
    }

    protected override void AddDimensions(string validServerDataTypeName, int maxLength, int precision, int scale, bool isLong, StringBuilder commonTypeNameBuilder)
    {
      switch (validServerDataTypeName.ToLowerInvariant())
      {
        case "char":
        case "varchar":
        case "nchar":
        case "nvarchar":
          DimensionParser.Append(commonTypeNameBuilder, maxLength, -1);
          break;
        case "decimal":
        case "numeric":
          // Scale is passed only when both precision and scale are positive; otherwise -1 goes in
          // its place.
          DimensionParser.Append(commonTypeNameBuilder, precision, precision > 0 && scale > 0 ? scale : -1);
          break;
      }
    }

    protected override bool CanAutoIncrement(string serverDataType)
    {
      return false;
    }

    protected override string ParseServerDataType(string serverDataType, ref int maxLength, ref int precision, ref int scale)
    {
      int first, second;
      string name = DimensionParser.Split(base.ParseServerDataType(serverDataType, ref maxLength, ref precision, ref scale), out first, out second);
      // A negative first value leaves all three refs as the base parse set them.
      if (first < 0)
        return name;
      string lower = name.ToLowerInvariant();
      if (lower == "decimal" || lower == "numeric")
      {
        precision = first;
        // The second value is copied as is for decimal and numeric; every other type takes only
        // the first as its length.
        scale = second;
      }
      else
        maxLength = first;
      return name;
    }
  }
}
