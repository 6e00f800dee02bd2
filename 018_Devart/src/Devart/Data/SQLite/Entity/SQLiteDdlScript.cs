/*
 * Supplies the script header: the database name SQLite, and a product version made from
 * GeneratorAssemblyProduct by two substring replacements, such as turning Direct SQLite into
 * SQLite.
 */
using System;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteDdlScript : DdlScript
  {
    internal SQLiteDdlScript(SQLiteStorage storage) : base(storage)
    {
    }
    protected override string HeaderDatabaseName
    {
      get
      {
        return "SQLite";
      }
    }
    protected override string HeaderProductVersion
    {
      get
      {
        return GeneratorAssemblyProduct.Replace("ADO.NET Entity Framework QVarSize", "EF Core").Replace("Direct SQLite", "SQLite");
      }
    }
  }
}
