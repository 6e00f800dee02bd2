/*
 * Gathers SQLite helpers used by the provider. It decides whether an identifier must be quoted,
 * and quotes or unquotes names and strings. It maps DbType values to CLR types and CLR types to
 * SqliteStorageType through index-aligned lookup tables. It guesses a DbType from a declared
 * column type name by prefix matching against a fixed table. It also resolves database file names
 * given with a |DataDirectory| prefix or a file: URI into full paths, and reads and writes the
 * xsi:nil marker in XML.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using Devart.Common;

namespace Devart.Data.SQLite
{
  [Obfuscation(ApplyToMembers = true)]
  internal class SqliteHelper
  {
    /// <summary>
    /// Database names for an in-memory database, in plain form and in URI form.
    /// </summary>
    internal const string MemoryDatabase = ":memory:";
    internal const string SharedMemoryDatabase = "file::memory:";

    /// <summary>
    /// Returns true for names with leading or trailing white space, for reserved words, and for
    /// names that are not plain words. A plain word starts with a letter or underscore and
    /// otherwise holds only letters, digits, underscores and '$'. For example, "my col", "1abc",
    /// "$a" and "a-b" need quotes, while "a$b" and "_x1" do not. An empty name returns false.
    /// </summary>
    public static bool NeedsQuoting(string name)
    {
      if (name == null)
        throw new ArgumentNullException("name");

      int len = name.Length;

      // Names that are already quoted with backticks, double-quotes or
      // square brackets are left as they are; any other questionable
      // name is reported as needing quotes.
      if (!IsQuoted(name))
      {
        char identifierQuote = '"';
        char oldIdentifierQuote = '`';
        char c = '\0';

        //
        // Disallow leading or trailing white-space in the
        // candidate "bare" word.
        //
        string trimmedName = name.Trim();

        // Trim removes white space from both ends, so any difference means the name had leading or
        // trailing white space.
        if (trimmedName != name)
          return true;

        //
        // Disallow use of any reserved keywords as bare words;
        // always require them to be quoted.
        //
        if (SQLiteKeywords.ReservedWords[trimmedName.ToUpper()] != null)
          return true;

        len = trimmedName.Length;

        // Repeats the delimiter test without IsQuoted's minimum length of three characters. A
        // two-character name such as `` is therefore accepted as already quoted and returns false.
        if (len > 0 && ((trimmedName[0] != oldIdentifierQuote ||
              trimmedName[len - 1] != oldIdentifierQuote) &&
            (trimmedName[0] != identifierQuote ||
               trimmedName[len - 1] != identifierQuote) &&
            (trimmedName[0] != '[' || trimmedName[len - 1] != ']')))
        {
          bool digitsOnly = true;

          for (int i = 0; i < len; i++)
          {
            c = trimmedName[i];

            if (digitsOnly && !char.IsDigit(c))
            {
              digitsOnly = false;
            }

            // '$' is accepted only after the first character; a digit is rejected only in the
            // first position.
            if ((char.IsDigit(c) && i == 0) ||
                (!char.IsLetterOrDigit(c) && c != '_' &&
                    (c != '$' || i <= 0)))
            {
              return true;
            }
          }

          //
          // Purely numeric "words" always need quotes.
          //
          if (digitsOnly)
            return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Reports a name as quoted only if it has more than two characters and starts and ends with a
    /// matching pair of backticks, double quotes or square brackets. For example, `a` counts as
    /// quoted but `` does not.
    /// </summary>
    public static bool IsQuoted(string name)
    {
      if (name == null)
        return false;

      int len = name.Length;

      if (len > 2) // ``
      {
        if (name[0] == '`' && name[len - 1] == '`' ||
              name[0] == '"' && name[len - 1] == '"' ||
              name[0] == '[' && name[len - 1] == ']')
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Embedded double quotes are doubled inside the added quotes, so my"col becomes "my""col".
    /// Names that do not need quoting are returned unchanged.
    /// </summary>
    public static string QuoteIdentifier(string name)
    {
      if (NeedsQuoting(name))
      {
        return "\"" + name.Replace("\"", "\"\"") + "\"";
      }

      return name;
    }

    /// <summary>
    /// A value is left alone only when it starts and ends with a double quote and holds exactly two
    /// quotes in total. For example, "abc" is kept as it is, while a"b becomes "a""b". Null and
    /// empty values are returned unchanged.
    /// </summary>
    public static string QuoteString(string name)
    {
      if ((name != null) && (name != string.Empty))
      {
        if ((name[0] != '"') ||
              (name[name.Length - 1] != '"') ||
              ((name.Length - name.Replace("\"", "").Length) != 2))
        {
          return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
      }

      return name;
    }

    /// <summary>
    /// Strips one outer pair of matching delimiters, then collapses the doubled closing delimiter
    /// inside. For example, `a``b` becomes a`b and [x]]y] becomes x]y. A name without a matching
    /// delimiter pair is returned as is.
    /// </summary>
    public static string UnquoteIdentifier(string name)
    {
      if ((name == null) || (name.Length == 0))
        return name;

      int lastIndex = name.Length - 1;

      if (name[0] == '`' && name[lastIndex] == '`')
      {
        name = name.Remove(lastIndex, 1);
        name = name.Remove(0, 1);
        return name.Replace("``", "`");
      }

      if (name[0] == '"' && name[lastIndex] == '"')
      {
        name = name.Remove(lastIndex, 1);
        name = name.Remove(0, 1);
        return name.Replace("\"\"", "\"");
      }

      if (name[0] == '[' && name[lastIndex] == ']')
      {
        name = name.Remove(lastIndex, 1);
        name = name.Remove(0, 1);
        return name.Replace("]]", "]");
      }

      return name;
    }

    internal static bool IsNullOrEmpty(string str)
    {
      if (str != null)
      {
        return str.Length == 0;
      }

      return true;
    }

    /// <summary>
    /// Reads three numbers with Utils.TryParseInt, stepping the index past one separator character
    /// between them. Each number is padded to at least two digits, so parts 3, 8 and 2 give
    /// 03.08.02.
    /// </summary>
    internal static string NormalizeVersion(string version)
    {
      if (version == null)
      {
        throw new ArgumentNullException("version");
      }

      int i = 0;
      int Major = Utils.TryParseInt(version, ref i);
      i++;
      int Minor = Utils.TryParseInt(version, ref i);
      i++;
      int Build = Utils.TryParseInt(version, ref i);
      return Major.ToString("00") + "." + Minor.ToString("00") + "." + Build.ToString("00");
    }

    /// <summary>
    /// Indexed by (int)DbType, so the entry order must follow the DbType enumeration. The String
    /// entry at position 24 only keeps the positions of Xml, DateTime2 and DateTimeOffset aligned.
    /// For example, DbType.Time (17) maps to TimeSpan.
    /// </summary>
    private static Type[] s_typeMap = new Type[]
      {
      typeof(String),
      typeof(Byte[]),
      typeof(Byte),
      typeof(Boolean),
      typeof(Decimal),  // Currency
      typeof(DateTime), // Date
      typeof(DateTime), // DateTime
      typeof(Decimal),  // Decimal
      typeof(Double),   // Double
      typeof(Guid),     // Guid
      typeof(Int16),
      typeof(Int32),
      typeof(Int64),
      typeof(Object),
      typeof(SByte),
      typeof(Single),   // Single
      typeof(String),   // String
      typeof(TimeSpan),
      typeof(UInt16),
      typeof(UInt32),
      typeof(UInt64),
      typeof(Double),
      typeof(String), // AnsiStringFixedLength
      typeof(String), // StringFixedLength
      typeof(String),
      typeof(String),  // Xml
      typeof(DateTime), // DateTime2
      typeof(DateTimeOffset)
      };

    /// <summary>
    /// Indexed by (int)TypeCode, so the order must match that enumeration. The unlabeled entry at
    /// position 17 only keeps String at position 18.
    /// </summary>
    private static SqliteStorageType[] s_sqliteType = new SqliteStorageType[]
      {
      SqliteStorageType.Null,     // Empty
      SqliteStorageType.Blob,     // Object
      SqliteStorageType.Null,     // DBNull
      SqliteStorageType.Int16,    // Boolean
      SqliteStorageType.Integer,  // Char
      SqliteStorageType.Integer,  // SByte
      SqliteStorageType.Integer,  // Byte
      SqliteStorageType.Int16,    // Int16
      SqliteStorageType.Int16,    // UInt16
      SqliteStorageType.Int32,    // Int32
      SqliteStorageType.Int32,    // UInt32
      SqliteStorageType.Integer,  // Int64
      SqliteStorageType.Integer,  // UInt64
      SqliteStorageType.Double,   // Single
      SqliteStorageType.Double,   // Double
      SqliteStorageType.Double,   // Decimal
      SqliteStorageType.DateTime, // DateTime
      SqliteStorageType.Null,
      SqliteStorageType.Text      // String
      };

    /// <summary>
    /// Pairs a declared type-name prefix with the DbType that ParseDbType returns for it.
    /// </summary>
    internal struct TypeNameMapping
    {
      internal string Name;
      internal DbType DbType;

      internal TypeNameMapping(string sqliteType, DbType dbType)
      {
        this.Name = sqliteType;
        this.DbType = dbType;
      }
    }

    /// <summary>
    /// ParseDbType returns the first entry whose name is a prefix of the declared type, so longer
    /// names must come before their own prefixes. INTEGER, INT64 and INT16 come before INT,
    /// LONGTEXT comes before LONG, DATETIME before DATE, and TIMESTAMP before TIME.
    /// </summary>
    private static TypeNameMapping[] s_sqldbTypeMap =
    {
      new TypeNameMapping("COUNTER", DbType.Int64), // Access
      new TypeNameMapping("AUTOINCREMENT", DbType.Int64), // Access
      new TypeNameMapping("AUTO_INCREMENT", DbType.Int64), // MySQL
      new TypeNameMapping("IDENTITY", DbType.Int64), //MS SQL,
      new TypeNameMapping("LONGTEXT", DbType.String), // Access
      new TypeNameMapping("LONGCHAR", DbType.String), // Access
      new TypeNameMapping("LONGVARCHAR", DbType.String), // Access ODBC
      new TypeNameMapping("LONG", DbType.Int64), // Access
      new TypeNameMapping("TINYINT", DbType.Byte), // Access, MySQL
      new TypeNameMapping("INTEGER", DbType.Int64),
      new TypeNameMapping("INT64", DbType.Int64), // Access
      new TypeNameMapping("INT16", DbType.Int16), // Access
      new TypeNameMapping("INT", DbType.Int32), // MySQL
      new TypeNameMapping("VARCHAR", DbType.String), // MySQL, MsSQL
      new TypeNameMapping("NVARCHAR", DbType.String), // MySQL, MsSQL
      new TypeNameMapping("CHAR", DbType.String), // MySQL
      new TypeNameMapping("NCHAR", DbType.String), // MySQL, MsSQL
      new TypeNameMapping("TEXT", DbType.String), // Access
      new TypeNameMapping("NTEXT", DbType.String), // Access ODBC
      new TypeNameMapping("STRING", DbType.String), // ODBC
      new TypeNameMapping("DOUBLE", DbType.Double),
      new TypeNameMapping("FLOAT", DbType.Double),
      new TypeNameMapping("REAL", DbType.Double), // ODBC
      new TypeNameMapping("NUMERIC", DbType.Double), // MySQL
      new TypeNameMapping("DECIMAL", DbType.Double), // MySQL, MsSQL
      new TypeNameMapping("MONEY", DbType.Double), // MsSQL
      new TypeNameMapping("CURRENCY", DbType.Double), // Access
      new TypeNameMapping("BIT", DbType.Boolean), // MS SQL
      new TypeNameMapping("YESNO", DbType.Boolean), // Access
      new TypeNameMapping("LOGICAL", DbType.Boolean), // Access ODBC
      new TypeNameMapping("BOOL", DbType.Boolean), // Access
      new TypeNameMapping("BOOLEAN", DbType.Boolean), // MySQL
      new TypeNameMapping("DATETIME", DbType.DateTime),
      new TypeNameMapping("TIMESTAMP", DbType.DateTime), // MsSQL // Access ODBC
      new TypeNameMapping("DATE", DbType.DateTime), // Access
      new TypeNameMapping("SMALLDATE", DbType.DateTime), // MsSQL
      new TypeNameMapping("TIME", DbType.Time), // Access
      new TypeNameMapping("BLOB", DbType.Binary),
      new TypeNameMapping("BINARY", DbType.Binary), // Access ODBC
      new TypeNameMapping("VARBINARY", DbType.Binary), // Access ODBC
      new TypeNameMapping("IMAGE", DbType.Binary), // Access
      new TypeNameMapping("GENERAL", DbType.Binary), // Access
      new TypeNameMapping("OLEOBJECT", DbType.Binary), // Access
      new TypeNameMapping("BYTEA", DbType.Binary), // PostgreSQL
      new TypeNameMapping("GUID", DbType.Guid), // Access
      new TypeNameMapping("UNIQUEIDENTIFIER", DbType.Guid), // MsSQL
      new TypeNameMapping("MEMO", DbType.String), // Access
      new TypeNameMapping("NOTE", DbType.String), // Access ODBC
      new TypeNameMapping("SMALLINT", DbType.Int16), // MySQL, MsSQL
      new TypeNameMapping("BIGINT", DbType.Int64) // MySQL, MsSQL
    };

    /// <summary>
    /// Goes through the CLR type. For example, DbType.Boolean maps to bool, whose TypeCode.Boolean
    /// maps to Int16 storage.
    /// </summary>
    [Obfuscation]
    internal static SqliteStorageType ToStorageType(DbType type)
    {
      return GetStorageType(GetClrType(type));
    }

    /// <summary>
    /// TypeCode.Object covers TimeSpan, Guid, DateTimeOffset, byte arrays and the provider's own
    /// types, so these are recognised one by one. Any other object type is stored as Text.
    /// </summary>
    internal static SqliteStorageType GetStorageType(Type type)
    {
      TypeCode code = Type.GetTypeCode(type);
      if (code == TypeCode.Object)
      {
        if (type == typeof(SQLiteText))
          return SqliteStorageType.Text;
        if (type == typeof(DateTimeOffset))
          return SqliteStorageType.DateTime;
        if (type == typeof(SqliteBlob))
          return SqliteStorageType.Blob;
        if (type == typeof(TimeSpan))
          return SqliteStorageType.Time;
        if (type == typeof(Guid))
          return SqliteStorageType.Guid;
        if (type == typeof(byte[]))
          return SqliteStorageType.Blob;
        return SqliteStorageType.Text;
      }

      return s_sqliteType[(int)code];
    }

    /// <summary>
    /// An out-of-range DbType value makes the array index throw IndexOutOfRangeException.
    /// </summary>
    internal static Type GetClrType(DbType type)
    {
      return s_typeMap[(int)type];
    }

    /// <summary>
    /// Converts file path with database file name to 
    /// a full file path automatically.
    /// </summary>
    /// <param name="FileName"> Path and file name </param>
    /// <returns> String in full file path format </returns>
    internal static string ResolveFilePath(string FileName)
    {
      if (IsNullOrEmpty(FileName))
        return FileName;

      // The |DataDirectory| token is matched case-insensitively. Its base directory comes from the
      // AppDomain's DataDirectory data, or from the application base directory when that is not
      // set.
      if (FileName.ToLower().StartsWith("|datadirectory|"))
      {
        string BasePath = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
        if (IsNullOrEmpty(BasePath))
          BasePath = AppDomain.CurrentDomain.BaseDirectory;

        // A separator directly after the token is removed because Path.Combine returns the second
        // path unchanged when it is rooted. Without this, "|DataDirectory|\db.sqlite" would ignore
        // the base directory instead of becoming base\db.sqlite.
        if (FileName.Length > "|DataDirectory|".Length)
          if (FileName["|DataDirectory|".Length] == Path.DirectorySeparatorChar
              || FileName["|DataDirectory|".Length] == Path.AltDirectorySeparatorChar)
          {
            FileName = FileName.Remove("|DataDirectory|".Length, 1);
          }

        FileName = Path.Combine(BasePath, FileName.Substring("|DataDirectory|".Length));
      }
      else if (FileName.TrimStart(' ').StartsWith("file:", StringComparison.OrdinalIgnoreCase))
      {
        FileName = FileName.Substring("file:".Length);
        int queryIndex = FileName.IndexOf("?");
        if (queryIndex >= 0)
          FileName = FileName.Remove(queryIndex);
        FileName = FileName.TrimEnd(' ').TrimStart('/');
      }

      FileName = Path.GetFullPath(FileName);

      return FileName;
    }

    internal static void WriteNilAttribute(XmlWriter writer)
    {
      writer.WriteAttributeString("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
    }

    /// <summary>
    /// When xsi:nil is true, the element is consumed so the reader moves past it. Otherwise the
    /// reader is left where it was, and the method returns false.
    /// </summary>
    internal static bool ReadNilElement(XmlReader reader)
    {
      string nil = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");
      bool isNil = (nil != null) && XmlConvert.ToBoolean(nil);
      if (isNil)
        reader.ReadElementString();
      return isNil;
    }

    /// <summary>
    /// Null or empty names and names matching no prefix all fall back to DbType.String. For
    /// example, "VARCHAR(50)" gives String and "DOUBLE PRECISION" gives Double.
    /// </summary>
    [Obfuscation]
    internal static DbType ParseDbType(string type)
    {
      if (IsNullOrEmpty(type))
        return DbType.String;

      int sqldbTypeMapLen = s_sqldbTypeMap.Length;

      for (int i = 0; i < sqldbTypeMapLen; i++)
      {
        // Compares at most the length of the mapping name, case-insensitively. A declared type
        // shorter than the name, such as "IN", therefore does not match INTEGER.
        if (string.Compare(type, 0, s_sqldbTypeMap[i].Name, 0,
          s_sqldbTypeMap[i].Name.Length, StringComparison.OrdinalIgnoreCase) == 0)
        {
          return s_sqldbTypeMap[i].DbType;
        }
      }

      return DbType.String;
    }
  }
}
