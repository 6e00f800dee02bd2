using System;
using System.Collections;
using System.Collections.Generic;
using Devart.Shell;
using EntityDeveloper.UpdatingServices.Database;

namespace EntityDeveloper
{
  // Describes MySQL to the designer: its type names, versions, back-quote quoting and reserved
  // words, plus the factories of the script services. A database stands where other servers
  // have a schema.
  public class MySqlServerInfo : ServerInfoBase
  {
    /// <summary>
    /// One shared instance per process. The keyword cache below is static as well, so it is shared
    /// across all models.
    /// </summary>
    public static readonly MySqlServerInfo Instance = new MySqlServerInfo();

    /// <summary>
    /// These strings are the entries of GetSupportedVersions. Version80 also selects the generator
    /// that CheckPredefinedServerType uses.
    /// </summary>
    public const string Version50 = "5.0";
    public const string Version51 = "5.1";
    public const string Version55 = "5.5";
    public const string Version56 = "5.6";
    public const string Version57 = "5.7";
    public const string Version80 = "8.0";

    private static Hashtable keywords;

    public override string Name
    {
      get { return "MySQL"; }
    }

    public override ServerType ServerType
    {
      get { return ServerType.MySQL; }
    }

    public override string StartQuote
    {
      get { return "`"; }
    }

    public override string EndQuote
    {
      get { return "`"; }
    }

    public override string Quote(string name)
    {
      // Back quotes inside the name are doubled, so a`b becomes `a``b`. A null name throws,
      // because Replace is called on it.
      return StartQuote + name.Replace(EndQuote, EndQuote + EndQuote) + EndQuote;
    }

    // Names are compared with case only when the user's MySQL option says so (as on a server
    // with lower_case_table_names = 0).
    public override bool CaseSensitive
    {
      get
      {
        // When the options belong to another vendor or are missing, the result is false and names
        // compare without case.
        MySqlServerOptions options = GetServerOptions() as MySqlServerOptions;
        return options != null && options.IdentifierCaseSensitive;
      }
    }

    public override string RootObjectName
    {
      // The object above tables is called a database, matching the one-level namespace described
      // on the class.
      get { return "database"; }
    }

    public override bool IsCrossSchemaRelationsSupported
    {
      get { return true; }
    }

    public override bool IsCommentSupported
    {
      get { return true; }
    }

    public override bool IsFunctionsSupported
    {
      get { return true; }
    }

    public override bool IsProceduresSupported
    {
      get { return true; }
    }

    public override Hashtable Keywords
    {
      get
      {
        // The list is built on first read and kept for the life of the process. base.Keywords is
        // merged in at that moment. The static field is written without a lock.
        if (keywords == null)
          keywords = VendorKeywords.Extend(base.Keywords, "ACCESSIBLE", "ANALYZE", "BEFORE", "BIGINT", "BINARY", "BLOB", "BOTH", "CALL", "CASCADE", "CHANGE", "CHAR", "CHARACTER", "COLLATE", "COLUMN", "CONDITION", "CONTINUE", "CONVERT", "CURRENT_DATE", "CURRENT_TIME", "CURRENT_TIMESTAMP", "CURRENT_USER", "CURSOR", "DATABASE", "DATABASES", "DAY_HOUR", "DAY_MICROSECOND", "DAY_MINUTE", "DAY_SECOND", "DEC", "DECIMAL", "DECLARE", "DELAYED", "DESCRIBE", "DETERMINISTIC", "DISTINCTROW", "DIV", "DOUBLE", "DUAL", "EACH", "ELSEIF", "ENCLOSED", "ESCAPED", "EXIT", "EXPLAIN", "FALSE", "FETCH", "FLOAT", "FOR", "FORCE", "FULLTEXT", "GENERATED", "HIGH_PRIORITY", "HOUR_MICROSECOND", "HOUR_MINUTE", "HOUR_SECOND", "IF", "IGNORE", "INFILE", "INOUT", "INT", "INTEGER", "INTERVAL", "ITERATE", "KEYS", "KILL", "LEADING", "LEAVE", "LIMIT", "LINEAR", "LINES", "LOAD", "LOCALTIME", "LOCALTIMESTAMP", "LOCK", "LONG", "LONGBLOB", "LONGTEXT", "LOOP", "LOW_PRIORITY", "MATCH", "MEDIUMBLOB", "MEDIUMINT", "MEDIUMTEXT", "MOD", "MODIFIES", "NATURAL", "NO_WRITE_TO_BINLOG", "NUMERIC", "OPTIMIZE", "OPTION", "OPTIONALLY", "OUT", "OUTFILE", "PRECISION", "PROCEDURE", "PURGE", "RANGE", "READ", "READS", "REAL", "REGEXP", "RELEASE", "RENAME", "REPEAT", "REPLACE", "REQUIRE", "RESTRICT", "RETURN", "RLIKE", "SCHEMA", "SCHEMAS", "SENSITIVE", "SEPARATOR", "SHOW", "SMALLINT", "SPATIAL", "SPECIFIC", "SQL", "SSL", "STARTING", "STRAIGHT_JOIN", "TABLE", "TERMINATED", "TINYBLOB", "TINYINT", "TINYTEXT", "TO", "TRAILING", "TRIGGER", "TRUE", "UNDO", "UNLOCK", "UNSIGNED", "USAGE", "USE", "UTC_DATE", "UTC_TIME", "UTC_TIMESTAMP", "VARBINARY", "VARCHAR", "VARYING", "WHILE", "WRITE", "XOR", "YEAR_MONTH", "ZEROFILL");
        return keywords;
      }
    }

    protected override List<PredefineServerDataType> GetServerDataTypes()
    {
      // A name listed in Synonims counts as the same type, so "integer" checks as int and "fixed"
      // as decimal. None of the IsLong types carries a length.
      return new List<PredefineServerDataType>
      {
        new PredefineServerDataType("bit") { IsLengthSupport = true },
        new PredefineServerDataType("tinyint") { IsLengthSupport = true },
        new PredefineServerDataType("smallint") { IsLengthSupport = true },
        new PredefineServerDataType("mediumint") { IsLengthSupport = true },
        new PredefineServerDataType("int") { IsLengthSupport = true, Synonims = new List<string> { "integer" } },
        new PredefineServerDataType("bigint") { IsLengthSupport = true },
        new PredefineServerDataType("decimal") { IsPrecisionSupport = true, IsScaleSupport = true, Synonims = new List<string> { "dec", "numeric", "fixed" } },
        new PredefineServerDataType("float") { IsPrecisionSupport = true, IsScaleSupport = true },
        new PredefineServerDataType("double") { IsPrecisionSupport = true, IsScaleSupport = true, Synonims = new List<string> { "double precision", "real" } },
        new PredefineServerDataType("bool") { Synonims = new List<string> { "boolean" } },
        new PredefineServerDataType("date"),
        new PredefineServerDataType("datetime") { IsScaleSupport = true },
        new PredefineServerDataType("timestamp") { IsScaleSupport = true },
        new PredefineServerDataType("time") { IsScaleSupport = true },
        new PredefineServerDataType("year"),
        new PredefineServerDataType("char") { IsLengthSupport = true, IsFixedLength = true, Synonims = new List<string> { "character" } },
        new PredefineServerDataType("varchar") { IsLengthSupport = true, Synonims = new List<string> { "character varying" } },
        new PredefineServerDataType("nchar") { IsLengthSupport = true, IsFixedLength = true, IsNational = true, Synonims = new List<string> { "national char" } },
        new PredefineServerDataType("nvarchar") { IsLengthSupport = true, IsNational = true, Synonims = new List<string> { "national varchar" } },
        new PredefineServerDataType("binary") { IsLengthSupport = true, IsFixedLength = true },
        new PredefineServerDataType("varbinary") { IsLengthSupport = true },
        new PredefineServerDataType("tinyblob") { IsLong = true },
        new PredefineServerDataType("blob") { IsLong = true },
        new PredefineServerDataType("mediumblob") { IsLong = true },
        new PredefineServerDataType("longblob") { IsLong = true },
        new PredefineServerDataType("tinytext") { IsLong = true },
        new PredefineServerDataType("text") { IsLong = true },
        new PredefineServerDataType("mediumtext") { IsLong = true },
        new PredefineServerDataType("longtext") { IsLong = true },
        new PredefineServerDataType("enum"),
        new PredefineServerDataType("set"),
        new PredefineServerDataType("json") { IsLong = true },
        new PredefineServerDataType("geometry")
      };
    }

    // "tinyint unsigned" and the like; an unsigned column is widened on mapping.
    public override bool GetIsUnsigned(string serverType, Type clrType)
    {
      // Any type text that contains "unsigned" in any case counts, for example "INT(10) UNSIGNED".
      // A null type counts as signed.
      return serverType != null && serverType.IndexOf("unsigned", StringComparison.OrdinalIgnoreCase) >= 0;
    }

    // "CALL name(?p1, ?p2)" for a procedure; functions are selected.
    public override string FormatProcedureCallSQL(string procedureName, List<string> parameters, FunctionType functionType)
    {
      // Only stored procedures get a CALL statement here. Every function type is formatted by the
      // base class.
      if (functionType != FunctionType.StoredProcedure)
        return base.FormatProcedureCallSQL(procedureName, parameters, functionType);
      // With no parameters the text is "CALL name()". The procedure name is inserted as given,
      // without quoting. A null parameter list throws.
      List<string> args = parameters.ConvertAll(p => ":" + p);
      return "CALL " + procedureName + "(" + string.Join(", ", args.ToArray()) + ")";
    }

    // The type as the model holds it ("INT(11) NOT NULL", "varchar(50)") is stripped of its clauses
    // and dimensions by the newest version's generator before the list is checked.
    public override bool CheckPredefinedServerType(string serverType)
    {
      int length = 0, precision = 0, scale = 0;
      // The 8.0 generator is used whatever version the model targets. The length, precision and
      // scale it reads out are discarded, so only the bare type name is checked against the list.
      return base.CheckPredefinedServerType(CreateDataTypeGenerator(GetVersion(Version80)).GetNormalizedServerDataType(serverType, ref length, ref precision, ref scale));
    }

    public override ServerOptions GetNetShellServerOptions()
    {
      return VendorKeywords.GetOptions(Options.EntityDeveloperOptions.MySqlOptions);
    }

    public override ServerOptions CreateServerOptions()
    {
      return new MySqlServerOptions();
    }

    public override IBaseDataTypeGenerator CreateDataTypeGenerator(Version version)
    {
      return new MySqlDataTypeGenerator(version);
    }

    internal override ActionTextProvider CreateActionTextProvider(Version serverVersion)
    {
      return new MySqlActionTextProvider(this, serverVersion);
    }

    internal override ActionOptimizer CreateActionOptimizer(Version serverVersion)
    {
      return new MySqlActionOptimizer(serverVersion);
    }

    internal override SqlRules CreateSqlRules(Version serverVersion)
    {
      return new MySqlSqlRules(serverVersion);
    }

    protected override List<string> GetSupportedVersions()
    {
      // Adding a newer version here does not move CheckPredefinedServerType, which stays on
      // Version80.
      return new List<string> { Version50, Version51, Version55, Version56, Version57, Version80 };
    }
  }
}
