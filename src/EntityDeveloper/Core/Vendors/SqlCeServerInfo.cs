using System;
using System.Collections.Generic;
using EntityDeveloper.UpdatingServices.Database;

namespace EntityDeveloper
{
  // SQL Server Compact: a single-file database without schemas, views or routines, whose
  // character types are all national. It quotes and reserves words as SQL Server does.
  public class SqlCeServerInfo : SqlServerInfo
  {
    /// <summary>
    /// The new modifier hides SqlServerInfo.Instance. Code that reaches Instance through the
    /// SqlServerInfo type gets the SQL Server object, not this one.
    /// </summary>
    public static new readonly SqlCeServerInfo Instance = new SqlCeServerInfo();

    /// <summary>
    /// Only these two versions are listed in GetSupportedVersions.
    /// </summary>
    public const string Version35 = "3.5";
    public const string Version40 = "4.0";

    public override string Name
    {
      get { return "SQL Server Compact"; }
    }

    public override ServerType ServerType
    {
      get { return ServerType.SQLServerCE; }
    }

    public override string RootObjectName
    {
      get { return "database"; }
    }

    public override bool IsSchemasSupported
    {
      get { return false; }
    }

    /// <summary>
    /// Without schemas there is nothing to relate across, so cross-schema relations are off as
    /// well.
    /// </summary>
    public override bool IsCrossSchemaRelationsSupported
    {
      get { return false; }
    }

    public override bool IsViewsSupported
    {
      get { return false; }
    }

    public override bool IsCommentSupported
    {
      get { return false; }
    }

    public override bool IsFunctionsSupported
    {
      get { return false; }
    }

    public override bool IsProceduresSupported
    {
      get { return false; }
    }

    protected override List<PredefineServerDataType> GetServerDataTypes()
    {
      // Only national character types are listed, so "char", "varchar" and "text" have no entry of
      // their own. "timestamp" is a synonym of rowversion, not a date type.
      return new List<PredefineServerDataType>
      {
        new PredefineServerDataType("bigint"),
        new PredefineServerDataType("int") { Synonims = new List<string> { "integer" } },
        new PredefineServerDataType("smallint"),
        new PredefineServerDataType("tinyint"),
        new PredefineServerDataType("bit"),
        new PredefineServerDataType("numeric") { IsPrecisionSupport = true, IsScaleSupport = true, Synonims = new List<string> { "decimal", "dec" } },
        new PredefineServerDataType("money"),
        new PredefineServerDataType("float") { Synonims = new List<string> { "double precision" } },
        new PredefineServerDataType("real"),
        new PredefineServerDataType("datetime"),
        new PredefineServerDataType("nchar") { IsLengthSupport = true, IsFixedLength = true, IsNational = true, Synonims = new List<string> { "national char", "national character" } },
        new PredefineServerDataType("nvarchar") { IsLengthSupport = true, IsNational = true, Synonims = new List<string> { "national char varying", "national character varying" } },
        new PredefineServerDataType("ntext") { IsLong = true, IsNational = true, Synonims = new List<string> { "national text" } },
        new PredefineServerDataType("binary") { IsLengthSupport = true, IsFixedLength = true },
        new PredefineServerDataType("varbinary") { IsLengthSupport = true, Synonims = new List<string> { "binary varying" } },
        new PredefineServerDataType("image") { IsLong = true },
        new PredefineServerDataType("rowversion") { Synonims = new List<string> { "timestamp" } },
        new PredefineServerDataType("uniqueidentifier")
      };
    }

    public override IBaseDataTypeGenerator CreateDataTypeGenerator(Version version)
    {
      // The SQL Server generator class is reused with true passed in. CreateSqlRules does the same
      // with the SQL Server rules. Quoting and keywords are inherited from SqlServerInfo
      // unchanged.
      return new SqlServerDataTypeGenerator(version, true);
    }

    internal override SqlRules CreateSqlRules(Version serverVersion)
    {
      return new SqlServerSqlRules(serverVersion, true);
    }

    protected override List<string> GetSupportedVersions()
    {
      return new List<string> { Version35, Version40 };
    }
  }
}
