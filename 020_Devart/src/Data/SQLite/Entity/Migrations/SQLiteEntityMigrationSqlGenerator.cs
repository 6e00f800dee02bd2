using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using Devart.Common.Entity;
using Devart.Common.Entity.Migrations;
using Devart.Data.SQLite.Entity;
using Devart.Data.SQLite.Entity.Configuration;
using Devart.Data.SQLite.Entity.Migrations;

namespace Devart.Data.SQLite.Entity.Migrations
{
  /// <summary>
  /// An implementation of MigrationSqlGenerator contract that generates SQLite specific SQL statements.
  /// </summary>
  public class SQLiteEntityMigrationSqlGenerator : MigrationSqlGenerator
  {
    /// <summary>
    /// Holds the time from the previous Generate call and is passed to the next factory; it starts
    /// at MinValue.
    /// </summary>
    DateTime operationTime;

    /// <summary>
    /// Initializes a new instance of SQLiteEntityMigrationSqlGenerator class.
    /// </summary>
    public SQLiteEntityMigrationSqlGenerator()
    {
      operationTime = DateTime.MinValue;
    }

    /// <summary>
    /// Generates SQLite specific SQL statements.
    /// </summary>
    /// <param name="migrationOperations">Collection of migration operations.</param>
    /// <param name="providerManifestToken">Provider manifest token.</param>
    /// <returns>SQL script.</returns>
    public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
    {
      // Always null here; CreateMigrationFactory ignores this argument.
      object providerManifest = null;
      SQLiteEntityProvider provider = GetProvider(providerManifestToken);
      SQLiteMigrationFactory migrationFactory = CreateMigrationFactory(providerManifest);
      IEnumerable<MigrationStatement> statements = migrationFactory.Generate(migrationOperations, (EntityProvider)provider);
      // Keeps the factory's operation time so the next Generate call hands it to its new factory.
      operationTime = migrationFactory.OperationTime;
      return statements;
    }

    private SQLiteEntityProvider GetProvider(string providerManifestToken)
    {
      return SQLiteEntityProviderServices.Instance.GetProvider(providerManifestToken);
    }

    private SQLiteMigrationFactory CreateMigrationFactory(object providerManifest)
    {
      return new SQLiteMigrationFactory(operationTime);
    }
  }
}
