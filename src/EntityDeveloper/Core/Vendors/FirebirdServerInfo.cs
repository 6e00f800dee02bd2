using System;
using System.Collections;
using System.Collections.Generic;
using EntityDeveloper.UpdatingServices.Database;

namespace EntityDeveloper
{
  // Describes Firebird to the designer: its type names, versions, double-quote quoting (names
  // unquoted are folded to upper case) and reserved words, plus the script service factories.
  // Firebird has no schemas.
  public class FirebirdServerInfo : ServerInfoBase
  {
    /// <summary>
    /// One shared instance describes the server for every model.
    /// </summary>
    public static readonly FirebirdServerInfo Instance = new FirebirdServerInfo();

    public override string Name
    {
      get { return "Firebird"; }
    }

    public override ServerType ServerType
    {
      get { return ServerType.Firebird; }
    }

    public override ProviderOriginalCase OriginalCase
    {
      // Unquoted names are stored in upper case.
      get { return ProviderOriginalCase.Upper; }
    }

    public override bool IsSchemasSupported
    {
      get { return false; }
    }

    public override string RootObjectName
    {
      get { return "database"; }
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
      // The same keyword table is returned on every call.
      get { return FirebirdLexem.keywords; }
    }

    protected override List<PredefineServerDataType> GetServerDataTypes()
    {
      // Synonyms are alternate spellings of the same type. Only NUMERIC and DECIMAL take precision
      // and scale, only the character types take a length, and the BLOB sub type spellings all map
      // to BLOB.
      return new List<PredefineServerDataType>
      {
        new PredefineServerDataType("SMALLINT"),
        new PredefineServerDataType("INTEGER") { Synonims = new List<string> { "INT" } },
        new PredefineServerDataType("BIGINT"),
        new PredefineServerDataType("BOOLEAN"),
        new PredefineServerDataType("NUMERIC") { IsPrecisionSupport = true, IsScaleSupport = true },
        new PredefineServerDataType("DECIMAL") { IsPrecisionSupport = true, IsScaleSupport = true },
        new PredefineServerDataType("FLOAT"),
        new PredefineServerDataType("DOUBLE PRECISION"),
        new PredefineServerDataType("DATE"),
        new PredefineServerDataType("TIME"),
        new PredefineServerDataType("TIMESTAMP"),
        new PredefineServerDataType("CHAR") { IsLengthSupport = true, IsFixedLength = true, Synonims = new List<string> { "CHARACTER" } },
        new PredefineServerDataType("VARCHAR") { IsLengthSupport = true, Synonims = new List<string> { "CHARACTER VARYING", "CHAR VARYING" } },
        new PredefineServerDataType("NCHAR") { IsLengthSupport = true, IsFixedLength = true, IsNational = true, Synonims = new List<string> { "NATIONAL CHARACTER", "NATIONAL CHAR" } },
        new PredefineServerDataType("NVARCHAR") { IsLengthSupport = true, IsNational = true, Synonims = new List<string> { "NATIONAL CHARACTER VARYING", "NATIONAL CHAR VARYING", "NCHAR VARYING" } },
        new PredefineServerDataType("BLOB") { IsLong = true, Synonims = new List<string> { "BLOB SUB_TYPE TEXT", "BLOB SUB_TYPE 1", "BLOB SUB_TYPE 0" } }
      };
    }

    // "execute procedure name(:p1, :p2)"; functions are selected from RDB$DATABASE.
    public override string FormatProcedureCallSQL(string procedureName, List<string> parameters, FunctionType functionType)
    {
      // Each parameter is passed by name with a colon prefix. Procedure P with a and b gives
      // "execute procedure P(:a, :b)"; with no parameters it gives "P()".
      List<string> args = parameters.ConvertAll(p => ":" + p);
      string call = procedureName + "(" + string.Join(", ", args.ToArray()) + ")";
      if (functionType == FunctionType.StoredProcedure)
        return "execute procedure " + call;
      // A scalar function is selected as one value named return_value from the one-row
      // RDB$DATABASE.
      if (functionType == FunctionType.ScalarValuedFunction)
        return "select " + call + " as return_value from rdb$database";
      // Any other function type is treated as returning rows and selected from.
      return "select * from " + call;
    }

    public override ServerOptions GetNetShellServerOptions()
    {
      return VendorKeywords.GetOptions(Options.EntityDeveloperOptions.FirebirdOptions);
    }

    public override ServerOptions CreateServerOptions()
    {
      return new FirebirdServerOptions();
    }

    /// <summary>
    /// Each factory call creates a new object for the given server version.
    /// </summary>
    public override IBaseDataTypeGenerator CreateDataTypeGenerator(Version version)
    {
      return new FirebirdDataTypeGenerator(version);
    }

    internal override ActionTextProvider CreateActionTextProvider(Version serverVersion)
    {
      return new FirebirdActionTextProvider(this, serverVersion);
    }

    internal override ActionOptimizer CreateActionOptimizer(Version serverVersion)
    {
      return new FirebirdActionOptimizer(serverVersion);
    }

    internal override SqlRules CreateSqlRules(Version serverVersion)
    {
      return new FirebirdSqlRules(serverVersion);
    }

    protected override List<string> GetSupportedVersions()
    {
      // The versions offered, oldest first.
      return new List<string> { "2.0", "2.1", "2.5", "3.0", "4.0" };
    }
  }
}
