/*
 * Exposes a SQLiteConnection through a get-only Connection property.
 */
namespace Devart.Data.SQLite.Entity
{
  public interface ISQLiteConnectionAdapter
  {
    SQLiteConnection Connection { get; }
  }
}
