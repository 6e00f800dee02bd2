using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using EntityDeveloper.UpdatingServices.Database;

namespace EntityDeveloper
{
  // Describes Oracle to the designer: its type names, versions, double-quote quoting (names
  // unquoted are folded to upper case), packages and reserved words, plus the script service
  // factories.
  public class OracleServerInfo : ServerInfoBase
  {
    /// <summary>
    /// One shared instance per process.
    /// </summary>
    public static readonly OracleServerInfo Instance = new OracleServerInfo();

    public override string Name
    {
      get { return "Oracle"; }
    }

    public override ServerType ServerType
    {
      get { return ServerType.Oracle; }
    }

    public override ProviderOriginalCase OriginalCase
    {
      // Oracle folds unquoted names to upper case, so names read back from the server arrive in
      // upper case.
      get { return ProviderOriginalCase.Upper; }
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

    public override bool IsPackagesSupported
    {
      get { return true; }
    }

    public override Hashtable Keywords
    {
      // This list comes straight from the Oracle lexer's table. Unlike the MySQL and PostgreSQL
      // lists, base.Keywords is not merged in.
      get { return OracleLexem.keywords; }
    }

    protected override List<PredefineServerDataType> GetServerDataTypes()
    {
      // Each synonym names the same server type. So "VARCHAR" reads as VARCHAR2, "INT" and
      // "SMALLINT" as INTEGER, and "REAL" as FLOAT.
      return new List<PredefineServerDataType>
      {
        new PredefineServerDataType("NUMBER") { IsPrecisionSupport = true, IsScaleSupport = true, Synonims = new List<string> { "NUMERIC", "DECIMAL", "DEC" } },
        new PredefineServerDataType("INTEGER") { Synonims = new List<string> { "INT", "SMALLINT" } },
        new PredefineServerDataType("FLOAT") { IsPrecisionSupport = true, Synonims = new List<string> { "DOUBLE PRECISION", "REAL" } },
        new PredefineServerDataType("BINARY_FLOAT"),
        new PredefineServerDataType("BINARY_DOUBLE"),
        new PredefineServerDataType("CHAR") { IsLengthSupport = true, IsFixedLength = true, Synonims = new List<string> { "CHARACTER" } },
        new PredefineServerDataType("VARCHAR2") { IsLengthSupport = true, Synonims = new List<string> { "VARCHAR", "CHARACTER VARYING", "CHAR VARYING" } },
        new PredefineServerDataType("NCHAR") { IsLengthSupport = true, IsFixedLength = true, IsNational = true, Synonims = new List<string> { "NATIONAL CHAR", "NATIONAL CHARACTER" } },
        new PredefineServerDataType("NVARCHAR2") { IsLengthSupport = true, IsNational = true, Synonims = new List<string> { "NATIONAL CHAR VARYING", "NATIONAL CHARACTER VARYING", "NCHAR VARYING" } },
        new PredefineServerDataType("LONG") { IsLong = true },
        new PredefineServerDataType("CLOB") { IsLong = true },
        new PredefineServerDataType("NCLOB") { IsLong = true, IsNational = true },
        new PredefineServerDataType("BLOB") { IsLong = true },
        new PredefineServerDataType("BFILE") { IsLong = true },
        new PredefineServerDataType("RAW") { IsLengthSupport = true },
        new PredefineServerDataType("LONG RAW") { IsLong = true },
        new PredefineServerDataType("DATE"),
        new PredefineServerDataType("TIMESTAMP") { IsScaleSupport = true },
        new PredefineServerDataType("TIMESTAMP WITH TIME ZONE") { IsScaleSupport = true },
        new PredefineServerDataType("TIMESTAMP WITH LOCAL TIME ZONE") { IsScaleSupport = true },
        new PredefineServerDataType("INTERVAL DAY TO SECOND") { IsScaleSupport = true },
        new PredefineServerDataType("INTERVAL YEAR TO MONTH"),
        new PredefineServerDataType("ROWID"),
        new PredefineServerDataType("UROWID") { IsLengthSupport = true },
        new PredefineServerDataType("XMLTYPE") { IsLong = true },
        new PredefineServerDataType("SDO_GEOMETRY")
      };
    }

    // A procedure is called in an anonymous block; a scalar function is selected from DUAL and
    // a table function through TABLE().
    public override string FormatProcedureCallSQL(string procedureName, List<string> parameters, FunctionType functionType)
    {
      // Parameters are written as ":a, :b". With none, the argument list is empty. A null
      // parameter list throws on Count.
      StringBuilder args = new StringBuilder();
      for (int i = 0; i < parameters.Count; i++)
        args.Append(i > 0 ? ", :" : ":").Append(parameters[i]);
      switch (functionType)
      {
        case FunctionType.StoredProcedure:
          // Example: procedure p with parameters a and b gives "begin p(:a, :b); end;". The
          // semicolon after the call belongs inside the PL/SQL block.
          return string.Format("begin {0}({1}); end;", procedureName, args);
        case FunctionType.ScalarValuedFunction:
          // DUAL has one row, so the scalar comes back as a single column named return_value.
          return string.Format("select {0}({1}) as return_value from dual", procedureName, args);
        default:
          // Every other function type, including table-valued and pipelined ones, is read through
          // TABLE(), for example "select * from table(f(:a))".
          return string.Format("select * from table({0}({1}))", procedureName, args);
      }
    }

    public override ServerOptions GetNetShellServerOptions()
    {
      return VendorKeywords.GetOptions(Options.EntityDeveloperOptions.OracleOptions);
    }

    public override ServerOptions CreateServerOptions()
    {
      return new OracleServerOptions();
    }

    public override IBaseDataTypeGenerator CreateDataTypeGenerator(Version version)
    {
      return new OracleDataTypeGenerator(version);
    }

    internal override ActionTextProvider CreateActionTextProvider(Version serverVersion)
    {
      return new OracleActionTextProvider(this, serverVersion);
    }

    internal override ActionOptimizer CreateActionOptimizer(Version serverVersion)
    {
      return new OracleActionOptimizer(serverVersion);
    }

    internal override SqlRules CreateSqlRules(Version serverVersion)
    {
      return new OracleSqlRules(serverVersion);
    }

    protected override List<string> GetSupportedVersions()
    {
      // Versions are kept as plain strings here, with no named constants as MySQL has.
      return new List<string> { "9.2", "10.2", "11.2", "12.1", "12.2", "18.0", "19.0", "21.0" };
    }
  }
}
