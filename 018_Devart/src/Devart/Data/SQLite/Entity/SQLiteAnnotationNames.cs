/*
 * Annotation key constants for SQLite metadata, each beginning with the Prefix value.
 */
namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteAnnotationNames
  {
    public const string Prefix = "Devart.Data.SQLite:";

    public const string Autoincrement = "Devart.Data.SQLite:Autoincrement";

    public const string Srid = "Devart.Data.SQLite:Srid";
  }
}
