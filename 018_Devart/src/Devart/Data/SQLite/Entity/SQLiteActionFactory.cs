/*
 * Exposes one shared instance of the base action factory; the private constructor keeps it single.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteActionFactory : DbActionFactory
  {
    private SQLiteActionFactory()
    {
    }

    internal static SQLiteActionFactory Instance = new SQLiteActionFactory();
  }
}
