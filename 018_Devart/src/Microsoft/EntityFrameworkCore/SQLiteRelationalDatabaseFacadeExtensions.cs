using System;
using Devart.Data.SQLite;
using Devart.Data.SQLite.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Microsoft.EntityFrameworkCore
{
  /// <summary>
  ///   SQLite-specific extension methods for <see cref="DatabaseFacade" />.
  /// </summary>
  public static class SQLiteRelationalDatabaseFacadeExtensions
  {
    /// <summary>
    ///   Returns the underlying SQLite <see cref="SQLiteConnection" />.
    /// </summary>
    /// <param name="databaseFacade">The facade to obtain the connection from.</param>
    /// <returns>The underlying <see cref="SQLiteConnection" />.</returns>
    public static SQLiteConnection GetSQLiteConnection(this DatabaseFacade databaseFacade)
    {
      // The cast assumes that the context's DbConnection implements ISQLiteConnectionAdapter; any
      // other connection type throws InvalidCastException.
      return ((ISQLiteConnectionAdapter)RelationalDatabaseFacadeExtensions.GetDbConnection(databaseFacade)).Connection;
    }

    /// <summary>
    ///   Returns a value indicating whethe the type source
    ///   uses SQLite database or not.
    /// </summary>
    /// <param name="databaseFacade">The facade indicating the source.</param>
    /// <returns>
    ///   A value indicating whethe the type source uses SQLite database or not.
    /// </returns>
    public static bool IsSQLite(this DatabaseFacade databaseFacade)
    {
      // The provider name is compared ordinally against this assembly's simple name, so it must
      // match in both case and spelling.
      return String.Equals(databaseFacade.ProviderName, typeof(SQLiteRelationalDatabaseFacadeExtensions).Assembly.GetName().Name, StringComparison.Ordinal);
    }
  }
}
