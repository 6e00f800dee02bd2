using System;
using System.Collections;
using System.Collections.Generic;
using EntityDeveloper.UpdatingServices.Database;

namespace EntityDeveloper
{
  // Describes PostgreSQL to the designer: its type names, versions, double-quote quoting (names
  // unquoted are folded to lower case) and reserved words, plus the script service factories.
  public class PgSqlServerInfo : ServerInfoBase
  {
    /// <summary>
    /// One shared instance per process. The keyword cache below is static and shared in the same
    /// way.
    /// </summary>
    public static readonly PgSqlServerInfo Instance = new PgSqlServerInfo();

    private static Hashtable keywords;

    public override string Name
    {
      get { return "PostgreSQL"; }
    }

    public override ServerType ServerType
    {
      get { return ServerType.PostgreSQL; }
    }

    public override ProviderOriginalCase OriginalCase
    {
      // PostgreSQL folds unquoted names to lower case, so names read back from the server arrive
      // in lower case.
      get { return ProviderOriginalCase.Lower; }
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

    public override Hashtable Keywords
    {
      get
      {
        // The list is built on first read and kept for the life of the process. base.Keywords is
        // merged in at that moment. The static field is written without a lock.
        if (keywords == null)
          keywords = VendorKeywords.Extend(base.Keywords, "ANALYSE", "ANALYZE", "ANY", "ARRAY", "ASYMMETRIC", "BOTH", "CAST", "COLLATE", "COLUMN", "CURRENT_CATALOG", "CURRENT_DATE", "CURRENT_ROLE", "CURRENT_TIME", "CURRENT_TIMESTAMP", "CURRENT_USER", "DEFERRABLE", "DO", "END", "EXCEPT", "FALSE", "FETCH", "FOR", "FREEZE", "ILIKE", "INITIALLY", "INTERSECT", "ISNULL", "LATERAL", "LEADING", "LIMIT", "LOCALTIME", "LOCALTIMESTAMP", "NATURAL", "NOTNULL", "OFFSET", "ONLY", "OVERLAPS", "PLACING", "RETURNING", "SESSION_USER", "SIMILAR", "SOME", "SYMMETRIC", "TABLE", "TO", "TRAILING", "TRUE", "USER", "VARIADIC", "VERBOSE", "WINDOW");
        return keywords;
      }
    }

    protected override List<PredefineServerDataType> GetServerDataTypes()
    {
      // int2/int4/int8 and float4/float8 are the internal names, and the standard spellings are
      // their synonyms, so "integer" checks as int4. bpchar is the fixed-length type behind
      // "char".
      return new List<PredefineServerDataType>
      {
        new PredefineServerDataType("int2") { Synonims = new List<string> { "smallint" } },
        new PredefineServerDataType("int4") { Synonims = new List<string> { "integer", "int" } },
        new PredefineServerDataType("int8") { Synonims = new List<string> { "bigint" } },
        new PredefineServerDataType("numeric") { IsPrecisionSupport = true, IsScaleSupport = true, Synonims = new List<string> { "decimal" } },
        new PredefineServerDataType("float4") { Synonims = new List<string> { "real" } },
        new PredefineServerDataType("float8") { Synonims = new List<string> { "double precision" } },
        new PredefineServerDataType("money"),
        new PredefineServerDataType("bool") { Synonims = new List<string> { "boolean" } },
        new PredefineServerDataType("bpchar") { IsLengthSupport = true, IsFixedLength = true, Synonims = new List<string> { "char", "character" } },
        new PredefineServerDataType("varchar") { IsLengthSupport = true, Synonims = new List<string> { "character varying" } },
        new PredefineServerDataType("text") { IsLong = true },
        new PredefineServerDataType("bytea") { IsLong = true },
        new PredefineServerDataType("date"),
        new PredefineServerDataType("time") { IsScaleSupport = true, Synonims = new List<string> { "time without time zone" } },
        new PredefineServerDataType("timetz") { IsScaleSupport = true, Synonims = new List<string> { "time with time zone" } },
        new PredefineServerDataType("timestamp") { IsScaleSupport = true, Synonims = new List<string> { "timestamp without time zone" } },
        new PredefineServerDataType("timestamptz") { IsScaleSupport = true, Synonims = new List<string> { "timestamp with time zone" } },
        new PredefineServerDataType("interval") { IsScaleSupport = true },
        new PredefineServerDataType("uuid"),
        new PredefineServerDataType("bit") { IsLengthSupport = true, IsFixedLength = true },
        new PredefineServerDataType("varbit") { IsLengthSupport = true, Synonims = new List<string> { "bit varying" } },
        new PredefineServerDataType("xml") { IsLong = true },
        new PredefineServerDataType("json") { IsLong = true },
        new PredefineServerDataType("jsonb") { IsLong = true },
        new PredefineServerDataType("oid"),
        new PredefineServerDataType("inet"),
        new PredefineServerDataType("cidr"),
        new PredefineServerDataType("macaddr")
      };
    }

    // The type as the model holds it ("INT4 NOT NULL", "varchar(50)") is stripped of its clauses
    // and dimensions by the newest version's generator before the list is checked.
    public override bool CheckPredefinedServerType(string serverType)
    {
      int length = 0, precision = 0, scale = 0;
      // "16.0" is written out here and matches the newest entry of GetSupportedVersions. Adding a
      // newer version leaves this check on 16.0 until this line changes too. The dimensions read
      // out are discarded.
      return base.CheckPredefinedServerType(CreateDataTypeGenerator(GetVersion("16.0")).GetNormalizedServerDataType(serverType, ref length, ref precision, ref scale));
    }

    public override ServerOptions GetNetShellServerOptions()
    {
      return VendorKeywords.GetOptions(Options.EntityDeveloperOptions.PgSqlOptions);
    }

    public override ServerOptions CreateServerOptions()
    {
      return new PgSqlServerOptions();
    }

    public override IBaseDataTypeGenerator CreateDataTypeGenerator(Version version)
    {
      return new PgSqlDataTypeGenerator(version);
    }

    internal override ActionTextProvider CreateActionTextProvider(Version serverVersion)
    {
      return new PostgresActionTextProvider(this, serverVersion);
    }

    internal override ActionOptimizer CreateActionOptimizer(Version serverVersion)
    {
      return new PostgresActionOptimizer(serverVersion);
    }

    internal override SqlRules CreateSqlRules(Version serverVersion)
    {
      return new PgSqlSqlRules(serverVersion);
    }

    protected override List<string> GetSupportedVersions()
    {
      return new List<string> { "8.0", "8.4", "9.0", "9.6", "10.0", "11.0", "12.0", "13.0", "14.0", "15.0", "16.0" };
    }
  }
}
