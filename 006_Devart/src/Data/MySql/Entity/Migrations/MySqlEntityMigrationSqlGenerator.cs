/*
 * Turns migration operations into MySQL statements. Generate resolves the provider manifest from
 * the manifest token and builds a MigrationSqlFacade seeded with the stored history timestamp. The
 * facade produces the statements, and its last history-insert timestamp is saved so that the next
 * call on this instance starts from it.
 */
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Collections.Generic;
using System;

namespace Devart.Data.MySql.Entity.Migrations
{
  public class MySqlEntityMigrationSqlGenerator : MigrationSqlGenerator
  {
    /// <summary>
    /// Holds DateTime.MinValue until the first Generate call stores the facade's timestamp.
    /// </summary>
    private DateTime generatedAtUtc;

    public MySqlEntityMigrationSqlGenerator()
    {
      generatedAtUtc = DateTime.MinValue;
    }

    public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
    {
      object connection = null;
      ProviderManifest providerServices = GetEntityProviderServices(providerManifestToken);
      MigrationSqlFacade generator = GetSqlFacade(connection);
      IEnumerable<MigrationStatement> res = generator.GenerateStatements(migrationOperations, providerServices);
      generatedAtUtc = generator.LastHistoryInsertTimestamp;
      return res;
    }

    private ProviderManifest GetEntityProviderServices(string providerManifestToken)
    {
      return ManifestResolver.Instance.Resolve(providerManifestToken);
    }

    private MigrationSqlFacade GetSqlFacade(object connection)
    {
      return new MigrationSqlFacade(generatedAtUtc);
    }
  }
}
