using System;
using Microsoft.VisualStudio.Data.AdoDotNet;

namespace Devart.Data.PostgreSql.Vs
{
  internal static class GuidList
  {
    // The command set of the package's menu commands.
    public static readonly Guid guidVsPackageCmdSet = new Guid("6E1C2D9A-3F4B-4C8E-9A57-2B8D0F61C4E3");
  }
}

namespace Devart.Data.PostgreSql.Addin
{
  internal class AddinHelper : Devart.Common.Addin.ProviderHelper
  {
  }
}

namespace Devart.Data.PostgreSql.Vs.DDEX
{
  // The DDEX provider's object factory (the ADO.NET base's objects; the identifier converter is made per
  // connection).
  internal class PgSqlProviderObjectFactory : AdoDotNetProviderObjectFactory
  {
  }

  internal class PgSqlDataObjectIdentifierResolver
  {
    // The number of identifier parts of a data object type (database, schema, object, its child, the child's
    // column); -1 for a type the provider doesn't have.
    internal static int GetIdentifierLength(string typeName)
    {
      switch (typeName)
      {
        case "":
          return 0;
        case "Database":
          return 1;
        case "Schema":
          return 2;
        case "Table":
        case "View":
        case "Sequence":
        case "StoredProcedure":
        case "StoredProcedureProcedure":
          return 3;
        case "Column":
        case "ViewColumn":
        case "Index":
        case "PrimaryKey":
        case "UniqueKey":
        case "ForeignKey":
        case "StoredProcedureParameter":
          return 4;
        case "IndexColumn":
        case "PrimaryKeyColumn":
        case "UniqueKeyColumn":
        case "ForeignKeyColumn":
          return 5;
      }
      return -1;
    }
  }

  internal static class IdentifierHelper
  {
    // A name the server would fold to lower case or not parse unquoted.
    public static bool RequiresQuoting(ref string name)
    {
      return PgSqlUtils.QuoteIfNeed(name) != name;
    }
  }
}
