using System;
using Devart.Common;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;

namespace Devart.Data.SQLite.Entity.Design
{
  internal class SQLiteScaffoldingModelFactory : IScaffoldingProviderCodeGenerator
  {
    public SQLiteScaffoldingModelFactory()
    {
    }

    /// <summary>
    /// Emits a UseDevartSQLite call only when providerOptions names the C# language; otherwise it
    /// returns null.
    /// </summary>
    public string GenerateUseProvider(string connectionString, string providerOptions)
    {
      if(providerOptions == "CSharp")
      {
        return ".UseDevartSQLite(@\"" + SqlLiteral(connectionString) + "\")";
      }
      else
        return null;
    }

    /// <summary>
    /// Doubles single and double quotes; double quotes must be doubled inside the generated C#
    /// verbatim string.
    /// </summary>
    private static string SqlLiteral(string v)
    {
      return v.Replace("'", "''").Replace("\"", "\"\"");
    }
  }
}
