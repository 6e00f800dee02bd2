using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Devart.Shell;
using EntityDeveloper.UpdatingServices.Database;

namespace EntityDeveloper
{
  // Describes SQL Server to the designer: its type names, versions, bracket quoting and T-SQL
  // keywords, plus the factories of the script services.
  public class SqlServerInfo : ServerInfoBase
  {
    /// <summary>
    /// Shared instance, returned by SqlServerOptions.ServerInfo.
    /// </summary>
    public static readonly SqlServerInfo Instance = new SqlServerInfo();

    public const string Version2000 = "8.0";
    public const string Version2005 = "9.0";
    public const string Version2008 = "10.0";
    public const string Version2012 = "11.0";
    public const string Version2014 = "12.0";
    public const string Version2016 = "13.0";
    public const string Version2017 = "14.0";
    public const string Version2019 = "15.0";

    /// <summary>
    /// Built on the first read of Keywords and shared by every instance.
    /// </summary>
    private static Hashtable keywords;

    public override string Name
    {
      get { return "SQL Server"; }
    }

    public override ServerType ServerType
    {
      get { return ServerType.SQLServer; }
    }

    public override string StartQuote
    {
      get { return "["; }
    }

    public override string EndQuote
    {
      get { return "]"; }
    }

    // A closing bracket inside the name is doubled: a]b gives [a]]b].
    public override string Quote(string name)
    {
      // A null name throws NullReferenceException; an empty name gives "[]".
      return StartQuote + name.Replace(EndQuote, EndQuote + EndQuote) + EndQuote;
    }

    public override bool CaseSensitive
    {
      get { return false; }
    }

    public override string RootObjectName
    {
      get { return "schema"; }
    }

    public override bool IsCrossSchemaRelationsSupported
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

    // The SQL keywords and the reserved words of T-SQL.
    public override Hashtable Keywords
    {
      get
      {
        if (keywords == null)
        {
          // The copy uses a case-insensitive comparer, so "top" and "TOP" match alike, in line
          // with CaseSensitive being false.
          Hashtable table = new Hashtable(base.Keywords, StringComparer.InvariantCultureIgnoreCase);
          foreach (string word in new[] { "BACKUP", "BREAK", "BROWSE", "BULK", "CHECKPOINT", "CLUSTERED", "COMPUTE", "CONTAINSTABLE", "DBCC", "DENY", "DISK", "DUMP", "ERRLVL", "EXIT", "FILE", "FILLFACTOR", "FREETEXT", "FREETEXTTABLE", "HOLDLOCK", "IDENTITY_INSERT", "IDENTITYCOL", "KILL", "LINENO", "LOAD", "MERGE", "NOCHECK", "NONCLUSTERED", "OFFSETS", "OPENDATASOURCE", "OPENQUERY", "OPENROWSET", "OPENXML", "PERCENT", "PIVOT", "PRINT", "PROC", "RAISERROR", "READTEXT", "RECONFIGURE", "REPLICATION", "RESTORE", "REVERT", "ROWCOUNT", "ROWGUIDCOL", "RULE", "SAVE", "SETUSER", "SHUTDOWN", "STATISTICS", "TABLESAMPLE", "TEXTSIZE", "TOP", "TRAN", "TRUNCATE", "TRY_CONVERT", "TSEQUAL", "UNPIVOT", "UPDATETEXT", "WAITFOR", "WRITETEXT" })
            if (!table.ContainsKey(word))
              table.Add(word, word);
          // The table is stored only after it is filled, so a reader never sees it half built.
          keywords = table;
        }
        return keywords;
      }
    }

    protected override List<PredefineServerDataType> GetServerDataTypes()
    {
      // A new list is built on every call.
      return new List<PredefineServerDataType>
      {
        new PredefineServerDataType("bigint"),
        new PredefineServerDataType("int") { Synonims = new List<string> { "integer" } },
        new PredefineServerDataType("smallint"),
        new PredefineServerDataType("tinyint"),
        new PredefineServerDataType("bit"),
        new PredefineServerDataType("decimal") { IsPrecisionSupport = true, IsScaleSupport = true, Synonims = new List<string> { "dec", "numeric" } },
        new PredefineServerDataType("money"),
        new PredefineServerDataType("smallmoney"),
        new PredefineServerDataType("float") { IsPrecisionSupport = true, Synonims = new List<string> { "double precision" } },
        new PredefineServerDataType("real"),
        new PredefineServerDataType("date"),
        new PredefineServerDataType("time") { IsScaleSupport = true },
        new PredefineServerDataType("datetime"),
        new PredefineServerDataType("datetime2") { IsScaleSupport = true },
        new PredefineServerDataType("datetimeoffset") { IsScaleSupport = true },
        new PredefineServerDataType("smalldatetime"),
        new PredefineServerDataType("char") { IsLengthSupport = true, IsFixedLength = true, Synonims = new List<string> { "character" } },
        new PredefineServerDataType("varchar") { IsLengthSupport = true, Synonims = new List<string> { "char varying", "character varying" } },
        new PredefineServerDataType("text") { IsLong = true },
        new PredefineServerDataType("nchar") { IsLengthSupport = true, IsFixedLength = true, IsNational = true, Synonims = new List<string> { "national char", "national character" } },
        new PredefineServerDataType("nvarchar") { IsLengthSupport = true, IsNational = true, Synonims = new List<string> { "national char varying", "national character varying" } },
        new PredefineServerDataType("ntext") { IsLong = true, IsNational = true, Synonims = new List<string> { "national text" } },
        new PredefineServerDataType("binary") { IsLengthSupport = true, IsFixedLength = true },
        new PredefineServerDataType("varbinary") { IsLengthSupport = true, Synonims = new List<string> { "binary varying" } },
        new PredefineServerDataType("image") { IsLong = true },
        new PredefineServerDataType("timestamp") { Synonims = new List<string> { "rowversion" } },
        new PredefineServerDataType("uniqueidentifier"),
        new PredefineServerDataType("sql_variant"),
        new PredefineServerDataType("xml") { IsLong = true },
        new PredefineServerDataType("hierarchyid"),
        new PredefineServerDataType("geography"),
        new PredefineServerDataType("geometry")
      };
    }

    // A rowversion changes with every update, so it is never checked for concurrency itself.
    public override bool GetIsNeverUpdateCheck(string serverType)
    {
      // The match ignores case but nothing else: "timestamp(8)" or " timestamp" gives false.
      return string.Equals(serverType, "timestamp", StringComparison.OrdinalIgnoreCase) || string.Equals(serverType, "rowversion", StringComparison.OrdinalIgnoreCase);
    }

    // "EXEC name @p1, @p2"; a scalar function is selected, a table-valued one selected from.
    public override string FormatProcedureCallSQL(string procedureName, List<string> parameters, FunctionType functionType)
    {
      StringBuilder sb = new StringBuilder();
      // Every FunctionType other than StoredProcedure is treated as a function. Only a scalar
      // function is selected directly; any other is selected from.
      bool function = functionType != FunctionType.StoredProcedure;
      if (!function)
        sb.Append("EXEC ");
      else if (functionType == FunctionType.ScalarValuedFunction)
        sb.Append("SELECT ");
      else
        sb.Append("SELECT * FROM ");
      sb.Append(procedureName);
      // Examples: "EXEC dbo.p @a, @b", "SELECT dbo.f(@a) AS return_value", "SELECT * FROM
      // dbo.t(@a)".
      sb.Append(function ? "(" : " ");
      for (int i = 0; i < parameters.Count; i++)
      {
        if (i > 0)
          sb.Append(", ");
        // Parameter names come in without '@'; the prefix is added here.
        sb.Append("@").Append(parameters[i]);
      }
      if (function)
        sb.Append(")");
      if (functionType == FunctionType.ScalarValuedFunction)
        sb.Append(" AS return_value");
      // TrimEnd drops the space that "EXEC name " leaves when there are no parameters, giving
      // "EXEC name".
      return sb.ToString().TrimEnd();
    }

    // The options the user set in the servers' option group.
    public override ServerOptions GetNetShellServerOptions()
    {
      IOptionService options = ServiceManager.Options;
      IOptionGroup group = options == null ? null : options.GetOptionGroup("ServersOptions");
      // Null when there is no option service, no "ServersOptions" group, or the stored value is
      // not a ServerOptions.
      return group == null ? null : group.GetValue(Options.EntityDeveloperOptions.SqlServerOptions) as ServerOptions;
    }

    public override ServerOptions CreateServerOptions()
    {
      return new SqlServerOptions();
    }

    public override IBaseDataTypeGenerator CreateDataTypeGenerator(Version version)
    {
      // Always the non-Compact generator.
      return new SqlServerDataTypeGenerator(version, false);
    }

    internal override ActionTextProvider CreateActionTextProvider(Version serverVersion)
    {
      return new SqlServerActionTextProvider(this, serverVersion);
    }

    internal override ActionOptimizer CreateActionOptimizer(Version serverVersion)
    {
      return new SqlServerActionOptimizer(serverVersion);
    }

    internal override SqlRules CreateSqlRules(Version serverVersion)
    {
      return new SqlServerSqlRules(serverVersion, false);
    }

    protected override List<string> GetSupportedVersions()
    {
      // Oldest first.
      return new List<string> { Version2000, Version2005, Version2008, Version2012, Version2014, Version2016, Version2017, Version2019 };
    }
  }
}
