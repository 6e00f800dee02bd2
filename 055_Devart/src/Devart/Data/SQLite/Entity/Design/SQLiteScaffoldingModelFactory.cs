/*
 * Scaffolds an Entity Framework Core model from a SQLite database. It runs the base relational
 * scaffolding with a SQLite type mapper, then marks the model to use the UseSQLite provider
 * method.
 */
using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.EntityFrameworkCore.Scaffolding.Internal;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Infrastructure;

using System.Linq;

namespace Devart.Data.SQLite.Entity.Design
{
  internal class SQLiteScaffoldingModelFactory : RelationalScaffoldingModelFactory
  {
    public SQLiteScaffoldingModelFactory(
          ILoggerFactory loggerFactory,
          IDatabaseModelFactory databaseModelFactory,
          CandidateNamingService candidateNamingService)
      : base(loggerFactory, new SQLiteTypeMapper(EFConstant.GetProviderName("SQLite")), databaseModelFactory, candidateNamingService)
    {
    }

    public override IModel Create(string connectionString, TableSelectionSet tableSelectionSet)
    {
      if (tableSelectionSet != null && tableSelectionSet.Schemas.Any())
      {
        // Schema arguments only produce a warning here, and every schema entry is marked matched
        // before the base runs.
        Logger.LogWarning("Scaffolding from a SQLite database will ignore schema selection arguments.");
        tableSelectionSet.Schemas.ToList().ForEach(a => a.IsMatched = true);
      }

      var model = base.Create(connectionString, tableSelectionSet);
      model.Scaffolding().UseProviderMethodName = "UseSQLite";
      return model;
    }
  }
}
