/*
 * Entity Framework calls this generator's Generate with a batch of migration operations and a
 * provider manifest token. It gets a cached manifest for the token, creates a new
 * PgSqlMigrationProvider with the stored database version and has it produce the statements. It
 * then stores the provider's maximum supported version, so the next call starts from that value.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using Devart.Common.Entity;
using Devart.Common.Entity.Migrations;
using Devart.Data.PostgreSql.Entity;
using Devart.Data.PostgreSql.Entity.Migrations;

namespace Devart.Data.PostgreSql.Entity.Migrations
{
  public class PgSqlEntityMigrationSqlGenerator : MigrationSqlGenerator
  {
    /// <summary>
    /// The value starts at DateTime.MinValue for the first Generate call, and each later call
    /// passes in the version stored by the call before it.
    /// </summary>
    private DateTime _databaseVersion;

    public PgSqlEntityMigrationSqlGenerator()
    {
      _databaseVersion = DateTime.MinValue;
    }

    public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
    {
      object connection = null;

      new PgSqlMigrationHistoryGenerator();
      Type historyContextType = typeof(PgSqlMigrationHistoryContext);

      // Manifests come from a shared cache keyed by the token, so calls that use the same token
      // get the same manifest instance.
      PgSqlMigrationManifest manifest = GetProviderManifest(providerManifestToken);

      PgSqlMigrationProvider implementation = GetSqlMigrationsToRowsImplementation(connection);

      IEnumerable<MigrationStatement> statements = implementation.Implement(migrationOperations, manifest);
      // The version is read only after Implement returns, so it affects the next call and not the
      // statements returned here.
      _databaseVersion = implementation.GetMaxSupportedDatabaseVersion();

      return statements;
    }

    private PgSqlMigrationManifest GetProviderManifest(String providerManifestToken)
    {
      return PgSqlMigrationManifestCache.Default.Instance(providerManifestToken);
    }

    private PgSqlMigrationProvider GetSqlMigrationsToRowsImplementation(Object connection)
    {
      return new PgSqlMigrationProvider(_databaseVersion);
    }
  }
}
