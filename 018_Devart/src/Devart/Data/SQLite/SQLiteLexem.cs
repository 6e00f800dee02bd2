/*
 * Holds the SQLite token tables and the helpers built on them. SQLiteLexem copies the generic
 * SqlLexem symbol and keyword tables once, in its static constructor, and adds the double-quote
 * symbol and SQLite keywords. SQLiteUtils reads that keyword table in NeedQuote to decide whether
 * an identifier must be quoted. It also maps declared column type names to DbType, DbType to CLR
 * types and CLR types to SQLite storage types through static tables, and it writes and reads
 * xsi:nil markers for null values in XML.
 */
using System;
using System.Collections;
using System.Data;
using System.Xml;

using Devart.Common;

namespace Devart.Data.SQLite
{
  /// <summary>
  /// Static token tables for the SQLite dialect; the class is never instantiated, and every member
  /// is filled by the static constructor before first use.
  /// </summary>
  internal class SQLiteLexem
  {
    /// <summary>
    /// Both tables map token text to an integer code; they are public and mutable, so any later
    /// change is seen by every user of the dialect.
    /// </summary>
    public static Hashtable symbols;
    public static Hashtable keywords;

    /// <summary>
    /// Opening and closing identifier quote characters; both are the double quote.
    /// </summary>
    public static char[] prefixes;
    public static char[] suffixes;

    /// <summary>
    /// Codes from 3001 upward keep these keywords apart from the small codes given to the other
    /// words below.
    /// </summary>
    public const int Begin = 3001;
    public const int Trigger = 3002;
    public const int Cascade = 3003;
    public const int Constraint = 3004;
    public const int Foreign = 3005;
    public const int Key = 3006;
    public const int References = 3007;
    public const int Offset = 3008;
    public const int For = 3009;
    public const int Limit = 3010;
    public const int Intersect = 3011;
    public const int Except = 3012;
    public const int End = 3013;
    public const int When = 3014;

    /// <summary>
    /// Copies the SqlLexem tables instead of sharing them, so the additions stay local to SQLite.
    /// Hashtable.Add throws ArgumentException on a key that is already present, so each word added
    /// here must be absent from the copied table, or type initialization fails.
    /// </summary>
    static SQLiteLexem()
    {
      symbols = new Hashtable(SqlLexem.symbols);
      keywords = new Hashtable(SqlLexem.keywords);
      prefixes = new char[] { '\"' };
      suffixes = new char[] { '\"' };

      // Registers the double quote as a symbol token alongside the inherited symbols.
      symbols.Add( "\"", 10002);

      // Keys are upper case and the copied table compares them case-sensitively, so callers must
      // upper-case text before a lookup, as NeedQuote does.
      keywords.Add( "BEGIN", Begin);
      keywords.Add( "TRIGGER", Trigger);
      keywords.Add( "CASCADE", Cascade);
      keywords.Add( "CONSTRAINT", Constraint);
      keywords.Add( "FOREIGN", Foreign);
      keywords.Add( "KEY", Key);
      keywords.Add( "REFERENCES", References);
      keywords.Add( "OFFSET", Offset);
      keywords.Add( "FOR", For);
      keywords.Add( "LIMIT", Limit);
      keywords.Add( "INTERSECT", Intersect);
      keywords.Add( "EXCEPT", Except);
      keywords.Add( "END", End);
      keywords.Add( "WHEN", When);

      // NeedQuote only tests whether a word is present, so for quoting any code works; the values
      // matter only where token codes are compared.
      keywords.Add("ADD",1);
      keywords.Add("AFTER",2);
      keywords.Add("ALL",3);
      keywords.Add("ALTER",4);
      keywords.Add("ANALYZE",5);
      keywords.Add("ATTACH",6);
      keywords.Add("AUTOINCREMENT",7);
      keywords.Add("BEFORE",8);
      keywords.Add("BETWEEN",9);
      keywords.Add("BY",10);
      keywords.Add("CASE",11);
      keywords.Add("CAST",12);
      keywords.Add("CHECK",13);
      keywords.Add("COLLATE",14);
      keywords.Add("COMMIT",15);
      keywords.Add("CREATE",16);
      keywords.Add("CROSS",17);
      keywords.Add("CURRENT_DATE",18);
      keywords.Add("CURRENT_TIME",19);
      keywords.Add("CURRENT_TIMESTAMP",20);
      keywords.Add("DATABASE",21);
      keywords.Add("DEFAULT",22);
      keywords.Add("DEFERRABLE",23);
      keywords.Add("DEFERRED",24);
      keywords.Add("DELETE",25);
      keywords.Add("DESC",26);
      keywords.Add("DETACH",27);
      keywords.Add("DISTINCT",28);
      keywords.Add("DROP",29);
      keywords.Add("EACH",30);
      keywords.Add("ELSE",31);
      keywords.Add("ESCAPE",32);
      keywords.Add("EXCLUSIVE",34);
      keywords.Add("EXISTS",35);
      keywords.Add("EXPLAIN",36);
      keywords.Add("FAIL",37);
      keywords.Add("FROM",38);
      keywords.Add("FULL",39);
      keywords.Add("GLOB",40);
      keywords.Add("GROUP",41);
      keywords.Add("HAVING",42);
      keywords.Add("IF",43);
      keywords.Add("IGNORE",44);
      keywords.Add("IMMEDIATE",45);
      keywords.Add("IN",46);
      keywords.Add("INDEX",47);
      keywords.Add("INDEXED",48);
      keywords.Add("INITIALLY",49);
      keywords.Add("INNER",50);
      keywords.Add("INSERT",51);
      keywords.Add("INTO",52);
      keywords.Add("IS",53);
      keywords.Add("ISNULL",54);
      keywords.Add("JOIN",55);
      keywords.Add("LEFT",56);
      keywords.Add("LIKE",57);
      keywords.Add("MATCH",58);
      keywords.Add("NATURAL",59);
      keywords.Add("NOT",60);
      keywords.Add("NOTNULL",61);
      keywords.Add("NULL",62);
      keywords.Add("ON",63);
      keywords.Add("OR",64);
      keywords.Add("ORDER",65);
      keywords.Add("OUTER",66);
      keywords.Add("PRAGMA",67);
      keywords.Add("PRIMARY",68);
      keywords.Add("RAISE",69);
      keywords.Add("RELEASE",70);
      keywords.Add("RENAME",71);
      keywords.Add("REPLACE",72);
      keywords.Add("RESTRICT",73);
      keywords.Add("RIGHT",74);
      keywords.Add("ROLLBACK",75);
      keywords.Add("ROW",76);
      keywords.Add("SAVEPOINT",77);
      keywords.Add("SELECT",78);
      keywords.Add("SET",79);
      keywords.Add("TABLE",80);
    }
  }
  /// <summary>
  /// Stateless helpers for identifier quoting, version strings and type mapping, all backed by
  /// static lookup tables.
  /// </summary>
  public class SQLiteUtils
  {
    /// <summary>
    /// Pairs a declared column type prefix with the DbType that TypeNameToDbType returns for it.
    /// </summary>
    internal struct type_name
    {
      internal string name;
      internal DbType dbType;

      internal type_name(string _name, DbType _dbType)
      {
        name = _name;
        dbType = _dbType;
      }
    }

    /// <summary>
    /// Database names that denote an in-memory database, in plain and URI form.
    /// </summary>
    internal const string MemoryDatabaseName = ":memory:";
    internal const string URIMemoryDatabaseName = "file::memory:";

    /// <summary>
    /// Indexed by the integer value of a DbType; filled in the static constructor.
    /// </summary>
    private static Type[] dbtypeToType;

    /// <summary>
    /// Indexed by TypeCode value, from Empty = 0 to String = 18; position 17 has no TypeCode member
    /// and maps to Unknown. Decimal is grouped with the floating types under Real.
    /// </summary>
    private static SQLiteType[] typecodeAffinities = {
                                    SQLiteType.Unknown,		// Empty   = 0, 
                                    SQLiteType.Unknown,		// Object = 1, 
                                    SQLiteType.Unknown,		// DBNull = 2,
                                    SQLiteType.Integer,		// Boolean = 3, 
                                    SQLiteType.Integer,     // Char = 4,
                                    SQLiteType.Integer,     // SByte = 5,
                                    SQLiteType.Integer,     // Byte = 6,
                                    SQLiteType.Integer,     // Int16 = 7,
                                    SQLiteType.Integer,     // UInt16 = 8,
                                    SQLiteType.Integer,     // Int32 = 9,
                                    SQLiteType.Integer,      // UInt32 = 10,
                                    SQLiteType.Integer,     // Int64 = 11,
                                    SQLiteType.Integer,     // UInt64 = 12,
                                    SQLiteType.Real,      // Single = 13,
                                    SQLiteType.Real,      // Double = 14,
                                    SQLiteType.Real,      // Decimal = 15,
                                    SQLiteType.DateTime,	// DateTime = 16,
                                    SQLiteType.Unknown,		//  17
                                    SQLiteType.Text,			// String = 18
                                };


    /// <summary>
    /// First prefix match wins, so "INT" also matches "INTEGER", giving Int32; the unsigned names,
    /// "DATETIME" and "TIMESTAMP" are reached only because they are tested before the shorter
    /// names they start with.
    /// </summary>
    static type_name[] typeNames = new type_name[]
    {
      new type_name("SMALLINT UNSIGNED",      DbType.UInt16),
      new type_name("INT UNSIGNED",           DbType.UInt32),
      new type_name("BIGINT UNSIGNED",        DbType.UInt64),
      new type_name("TINYINT UNSIGNED",       DbType.Byte),
      new type_name("INT",                    DbType.Int32),
      new type_name("SMALLINT",               DbType.Int16),
      new type_name("BIGINT",                 DbType.Int64),
      new type_name("TINYINT",                DbType.SByte),

      new type_name("DATETIME",               DbType.DateTime),
      new type_name("DATE",                   DbType.Date),
      new type_name("TIMESTAMP",              DbType.DateTime),
      new type_name("TIME",                   DbType.Time),
      new type_name("YEAR",                   DbType.Int16),

      new type_name("BINARY",                 DbType.Binary),
      new type_name("BLOB",                   DbType.Binary),
      new type_name("MEDIUMBLOB",             DbType.Binary),
      new type_name("TINYBLOB",               DbType.Binary),
      new type_name("LONGBLOB",               DbType.Binary),
      new type_name("VARBINARY",              DbType.Binary),

      new type_name("CHAR",                   DbType.String),
      new type_name("VARCHAR",                DbType.String),

      new type_name("ENUM",                   DbType.String),
      new type_name("SET",                    DbType.String),

      new type_name("REAL",                   DbType.Single),
      new type_name("FLOAT",                  DbType.Single),
      new type_name("DOUBLE",                 DbType.Double),
      new type_name("DOUBLE PRECISION",       DbType.Double),
      new type_name("DECIMAL",                DbType.Decimal),
      new type_name("DEC",                    DbType.Decimal),
      new type_name("NUMERIC",                DbType.Decimal),
      new type_name("FIXED",                  DbType.Decimal),

      new type_name("TEXT",                   DbType.String),
      new type_name("MEDIUMTEXT",             DbType.String),
      new type_name("TINYTEXT",               DbType.String),
      new type_name("LONGTEXT",               DbType.String),
    };

    static SQLiteUtils()
    {
      // A size of 28 spans DbType values 0 through DateTimeOffset = 27. Slots not set below, such
      // as Xml, DateTime2 and DateTimeOffset, stay null, so DbTypeToType returns null for them.
      dbtypeToType = new Type[28];
      dbtypeToType[(int)DbType.AnsiString] = typeof(string);
      dbtypeToType[(int)DbType.AnsiStringFixedLength] = typeof(string);
      dbtypeToType[(int)DbType.Binary] = typeof(byte[]);
      dbtypeToType[(int)DbType.Byte] = typeof(byte);
      dbtypeToType[(int)DbType.Boolean] = typeof(bool);
      dbtypeToType[(int)DbType.Currency] = typeof(decimal);
      dbtypeToType[(int)DbType.Date] = typeof(DateTime);
      dbtypeToType[(int)DbType.DateTime] = typeof(DateTime);
      dbtypeToType[(int)DbType.Decimal] = typeof(decimal);
      dbtypeToType[(int)DbType.Double] = typeof(double);
      dbtypeToType[(int)DbType.Guid] = typeof(Guid);
      dbtypeToType[(int)DbType.Int16] = typeof(short);
      dbtypeToType[(int)DbType.Int32] = typeof(int);
      dbtypeToType[(int)DbType.Int64] = typeof(long);
      dbtypeToType[(int)DbType.Object] = typeof(object);
      dbtypeToType[(int)DbType.SByte] = typeof(sbyte);
      dbtypeToType[(int)DbType.Single] = typeof(float);
      dbtypeToType[(int)DbType.String] = typeof(string);
      dbtypeToType[(int)DbType.StringFixedLength] = typeof(string);
      dbtypeToType[(int)DbType.Time] = typeof(DateTime);
      dbtypeToType[(int)DbType.UInt16] = typeof(ushort);
      dbtypeToType[(int)DbType.UInt32] = typeof(uint);
      dbtypeToType[(int)DbType.UInt64] = typeof(ulong);
      // VarNumeric maps to string rather than to a numeric type, so its values are carried as
      // text.
      dbtypeToType[(int)DbType.VarNumeric] = typeof(string);

    }

    /// <summary>
    /// An already quoted name never needs quoting. Surrounding whitespace, a keyword, a leading
    /// digit, or any character other than a letter, digit, underscore or a non-leading $ forces
    /// quoting. Examples: my_col and a$b give false; order, " x", 1abc, $a and "my col" give true.
    /// Null throws ArgumentNullException.
    /// </summary>
    public static bool NeedQuote(string name)
    {
      if (name == null)
        throw new ArgumentNullException("name");

      string _name;
      int len = name.Length;
      // IsQuoted needs at least three characters, so a bare pair such as two backticks falls
      // through to the checks below.
      if (IsQuoted(name))
        return false;

      char c;
      int j;
      bool is_digit;
      char beginQuote = '`';
      char endQuote = '"';

      is_digit = true;
      c = '\0';

      // Leading or trailing whitespace forces quoting, because the raw name differs from its
      // trimmed form; QuoteIfNeed then quotes the untrimmed name, keeping the spaces.
      _name = name.Trim();
      if (_name != name)
        return true;

      // The lookup covers the inherited generic keywords as well as the SQLite ones, since the
      // table was copied from SqlLexem.
      if (SQLiteLexem.keywords[_name.ToUpper()] != null)
        return true;
    
      len = _name.Length;
      if (len > 0)
      {
        // Names wrapped in backticks, double quotes or brackets skip the character checks; this
        // catches the two-character pairs that IsQuoted rejected.
        if (!((_name[0] == beginQuote) && (_name[len - 1] == beginQuote)))
          if (!((_name[0] == endQuote) && (_name[len - 1] == endQuote)))
            if (!((_name[0] == '[') && (_name[len - 1] == ']')))
            {
              is_digit = true;
              for (j = 0; j < len; j++)
              {
                c = _name[j];
                // is_digit stays true only while every character so far is a digit.
                if (is_digit && !char.IsDigit(c))
                  is_digit = false;
    	
                // A leading digit returns true at once, on the first character.
                if (char.IsDigit(c) && (j == 0))
                  return true;

                // char.IsLetterOrDigit accepts any Unicode letter or digit, so a name made of
                // accented letters needs no quoting; $ is allowed anywhere except first.
                if ((!char.IsLetterOrDigit(c)) && (c != '_'))
                  if (!((c == '$') && (j > 0)))
                    return true;
              }
              if (is_digit) // TABLE NAME CANNOT BE COMPOSED ONLY FROM DIGITS
                return true;
            }
      }
      // Reached only when no rule above asked for quotes.
      return false;
    }

    /// <summary>
    /// A name counts as quoted when it is longer than two characters and starts and ends with a
    /// matching backtick, double-quote or bracket pair. Inner characters are not checked, so "a"b"
    /// counts as quoted. Null gives false.
    /// </summary>
    public static bool IsQuoted(string name)
    {
      if (name == null)
        return false;

      int len = name.Length;
      if (len > 2)
        if (((name[0] == '`') && (name[len - 1] == '`')) ||
            ((name[0] == '"') && (name[len - 1] == '"')) ||
            ((name[0] == '[') && (name[len - 1] == ']')))
          return true;
      return false;
    }

    /// <summary>
    /// Wraps the name in double quotes and doubles any embedded double quote, so my"col (with a
    /// space before it) becomes " my""col"; names that need no quoting come back unchanged, and
    /// null throws through NeedQuote.
    /// </summary>
    public static string QuoteIfNeed(string name)
    {
      if (NeedQuote(name))
        return "\"" + name.Replace("\"", "\"\"") + "\"";
      return name;
    }

    /// <summary>
    /// Always quotes in double quotes unless the name is already wrapped in exactly one pair; null
    /// and empty strings come back unchanged.
    /// </summary>
    public static string QuoteName(string name)
    {
      if (name != null && name != string.Empty)
      {
        // The count test compares the length before and after removing every double quote. A
        // wrapped "ab" loses 2 and is kept as it is; "a"b" loses 3 and becomes """a""b""".
        if (!(name[0] == '"' && name[name.Length - 1] == '\"' && name.Length - name.Replace("\"", string.Empty).Length == 2))
          return "\"" + name.Replace("\"", "\"\"") + "\"";
      }
      return name;
    }

    /// <summary>
    /// Strips one outer pair of backticks, double quotes or brackets and turns each doubled closing
    /// character inside back into one, so [a]]b] becomes a]b and "x""y" becomes x"y. Names without
    /// a matching pair, and null or empty ones, come back unchanged.
    /// </summary>
    public static string UnQuoteName(string name)
    {
      if (name == null || name.Length == 0)
        return name;
      int len = name.Length - 1;
      if (name[0] == '`' && name[len] == '`')
      {
        name = name.Remove(len, 1);
        name = name.Remove(0, 1);
        return name.Replace("``", "`");
      }
      else
        if (name[0] == '"' && name[len] == '"')
        {
          name = name.Remove(len, 1);
          name = name.Remove(0, 1);
          return name.Replace("\"\"", "\"");
        }
        else
          if (name[0] == '[' && name[len] == ']')
          {
            name = name.Remove(len, 1);
            name = name.Remove(0, 1);
            return name.Replace("]]", "]");
          }
      return name;
    }

    internal static bool StringIsNullOrEmpty(string str)
    {
      return str == null || str.Length == 0;
    }

    /// <summary>
    /// Turns a version such as 3.8.11 into 003.008.011, so versions with parts below 1000 compare
    /// correctly as plain strings. The index i is shared by the three Utils.TryParseInt calls, and
    /// each i++ steps over one separator character.
    /// </summary>
    internal static string NormalizeServerVersion(string version)
    {
      if (version == null)
        throw new ArgumentNullException("version");
      
      int i = 0;

      int first = Utils.TryParseInt(version, ref i);
      i++;
      int second = Utils.TryParseInt(version, ref i);
      i++;
      int third = Utils.TryParseInt(version, ref i);

      return first.ToString("000") + "." + second.ToString("000") + "." + third.ToString("000");
    }

    /// <summary>
    /// Goes through the CLR type, so a DbType with no CLR entry gives null there and ends as
    /// String.
    /// </summary>
    internal static SQLiteType DbTypeToSQLiteType(DbType t)
    {
      return TypeToSQLiteType(DbTypeToType(t));
    }

    /// <summary>
    /// Ordered type checks where the first match wins: bool maps to Int16; char, sbyte and byte map
    /// to Int64; float, double and decimal all map to Double. Any other type, including string or a
    /// null argument, falls through to String.
    /// </summary>
    internal static SQLiteType TypeToSQLiteType(Type typ)
    {
      if (typ == typeof(SQLiteDateTime))
        return SQLiteType.DateTime;
      if (typ == typeof(Guid))
        return SQLiteType.Guid;
      if (typ == typeof(byte[]) || typ == typeof(SQLiteBlob))
        return SQLiteType.Blob;
      if (typ == typeof(bool))
        return SQLiteType.Int16;
      if (typ == typeof(char) || typ == typeof(sbyte) || typ == typeof(byte))
        return SQLiteType.Int64;
      if (typ == typeof(short) || typ == typeof(ushort))
        return SQLiteType.Int16;
      if (typ == typeof(int) || typ == typeof(uint))
        return SQLiteType.Int32;
      if (typ == typeof(long) || typ == typeof(ulong))
        return SQLiteType.Int64;
      if (typ == typeof(float) || typ == typeof(double) || typ == typeof(decimal))
        return SQLiteType.Double;
      if (typ == typeof(DateTime))
        return SQLiteType.DateTime;
      return SQLiteType.String;
    }

    /// <summary>
    /// Indexes the table directly, so a value outside 0 to 27 throws IndexOutOfRangeException and
    /// an unset slot gives null.
    /// </summary>
    internal static Type DbTypeToType(DbType typ)
    {
      return dbtypeToType[(int)typ];
    }

    internal static string ExpandFileName(string sourceFile)
    {
      SQLiteUtils.StringIsNullOrEmpty(sourceFile);
      return sourceFile;
    }

    /// <summary>
    /// Writes xsi:nil="true" on the element currently being started, so it must be called after
    /// WriteStartElement and before any content; ReadNullValueFromXml reads the same marker.
    /// </summary>
    internal static void WriteNullValueToXml(XmlWriter writer)
    {
      writer.WriteAttributeString("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
    }

    /// <summary>
    /// Returns true and moves past the element when it carries xsi:nil set to true or 1; otherwise
    /// it leaves the reader on the element so the caller can read its value. A nil value that is
    /// not a valid boolean makes XmlConvert.ToBoolean throw FormatException.
    /// </summary>
    internal static bool ReadNullValueFromXml(XmlReader reader)
    {
      string attribute = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");
      bool result = (attribute != null) && XmlConvert.ToBoolean(attribute);
      // ReadElementString consumes the whole nil element, which must be empty or hold only text,
      // so the next read starts after it.
      if (result)
        reader.ReadElementString();
      return result;
    }

    /// <summary>
    /// Maps a declared column type to a DbType by prefix, scanning typeNames in order; null or
    /// empty gives String. For example, integer gives Int32 through INT, VARCHAR(50) reaches
    /// VARCHAR and gives String, and nvarchar matches nothing and gives String.
    /// </summary>
    internal static DbType TypeNameToDbType(string name)
    {
      if (SQLiteUtils.StringIsNullOrEmpty(name))
        return DbType.String;

      int count = typeNames.Length;

      for (int i = 0; i < count; i++)
      {
        // Comparing only the entry's length from the start of both strings works as a
        // case-insensitive starts-with test; a name shorter than the entry compares unequal.
        if (string.Compare(name, 0, typeNames[i].name, 0, typeNames[i].name.Length, StringComparison.OrdinalIgnoreCase) == 0)
          return typeNames[i].dbType;
      }
      return DbType.String; // unknown types are strings.
    }
  }
}
