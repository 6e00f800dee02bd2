/*
 * Adapts the shared operation translator to SQLite. It builds a SQLite SQL builder and a
 * SQLiteMigration that receives the translator's schema-change flag, target and source tables, and
 * operation time.
 */
namespace Devart.Data.SQLite.Entity.Migrations
{
  using System;

  using Devart.Common.Entity;
  using Devart.Common.Entity.Migrations;
  using Devart.Data.SQLite.Entity;

  internal class SQLiteMigrationFactory : MigrationOperationTranslator
  {
    internal SQLiteMigrationFactory(DateTime operationTime)
      : base(operationTime)
    { }

    protected override SqlBuilder CreateSqlBuilder(EntityProvider provider)
    {
      return new SQLiteSqlBuilder((SQLiteEntityProvider)provider);
    }

    /// <summary>
    /// The provider is cast to the SQLite provider, and the cast throws for any other provider
    /// type.
    /// </summary>
    protected override MigrationStatementGenerator CreateMigration(EntityProvider provider)
    {
      return new SQLiteMigration((SQLiteEntityProvider)provider, SchemaChanged, TargetTables, SourceTables, OperationTime);
    }
  }
}
