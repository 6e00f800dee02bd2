using System;

namespace Devart.Data.SQLite.Entity.Migrations
{
  /// <summary>
  /// Creates the SQLite specific migration objects.
  /// </summary>
  internal class SqliteMigrationFactory : Devart.Common.Entity.Migrations.MigrationBase
  {
    /// <summary>
    /// Initializes a new instance of the SqliteMigrationFactory class.
    /// </summary>
    /// <param name="start">The start.</param>
    internal SqliteMigrationFactory(DateTime start) : base(start)
    {
    }

    /// <summary>
    /// Creates the entity definition.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <returns></returns>
    protected override Common.Entity.EntityDefinition CreateEntity(Common.Entity.EntityContext connection)
    {
      // Same cast as in CreateMigration: a context that is not a SqliteProvider fails with
      // InvalidCastException before any descriptor is built.
      return new SqliteEntityDescriptor((SqliteProvider)connection);
    }

    /// <summary>
    /// Creates the migration.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <returns></returns>
    protected override Devart.Common.Entity.Migrations.Migration CreateMigration(Common.Entity.EntityContext connection)
    {
      // The context is cast to SqliteProvider, so any other EntityContext throws
      // InvalidCastException here; the four settings come from the shared migration base and are
      // passed in this order.
      return new SqliteMigration((SqliteProvider)connection, this.GetFirstSetting(), this.GetSecondSetting(), this.GetThirdSetting(), this.GetFourthSetting());
    }
  }
}
