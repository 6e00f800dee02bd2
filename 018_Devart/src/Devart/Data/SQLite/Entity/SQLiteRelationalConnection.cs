/*
 * Supplies EF Core's relational connection for SQLite. The database connection is an
 * SQLiteEntityConnection built from the configured connection string, and the options extension is
 * the first SQLiteOptionsExtension on the context options.
 */
namespace Devart.Data.SQLite.Entity
{
  using System.Data.Common;
  using System.Linq;



  using Microsoft.EntityFrameworkCore.Infrastructure;
  using Microsoft.EntityFrameworkCore.Storage;

  internal class SQLiteRelationalConnection : Devart.Common.Entity.DbRelationalConnection
  {
    public SQLiteRelationalConnection(RelationalConnectionDependencies dependencies)
      : base(dependencies)
    {
    }

    protected override DbConnection CreateDbConnection()
    {
      return new SQLiteEntityConnection(ConnectionString);
    }

    protected override RelationalOptionsExtension GetEntityOptionsExtension(IDbContextOptions options)
    {
      // FirstOrDefault returns null when no SQLiteOptionsExtension is registered.
      return options.Extensions.OfType<SQLiteOptionsExtension>().FirstOrDefault();
    }
  }
}
