/*
 * Exposes a settable DeleteDatabaseBehaviour for SQLite provider schema configuration.
 */
namespace Devart.Data.SQLite.Entity.Configuration
{
  internal interface ISQLiteEntityProviderSchemaConfig
  {
    DeleteDatabaseBehaviour DeleteDatabaseBehaviour { get; set; }
  }
}
