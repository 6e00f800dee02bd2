using Devart.Common.Entity;
using Devart.Data.SQLite;
using Devart.Data.SQLite.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System;
using System.Data.Common;

namespace Microsoft.EntityFrameworkCore
{
  /// <summary>
  /// Entry points that register the SQLite options extension on a DbContextOptionsBuilder.
  /// </summary>
  public static class SQLiteDbContextOptionsBuilderExtensions
  {
    /// <summary>
    /// Configures the context to connect to a SQLite database using the given connection string.
    /// </summary>
    /// <param name="options">The builder being used to configure the contex.</param>
    /// <param name="connectionString">The connection string to the database.</param>
    /// <param name="optionAction">An optional action to allow additional Sqlite specific configuration.</param>
    /// <returns>The options builder so that further configuration can be chained.</returns>
    public static SQLiteDbContextOptionsBuilder UseSQLite(
      this DbContextOptionsBuilder options,
      string connectionString,
      Action<SQLiteDbContextOptionsBuilder> optionAction = null)
    {
      Check.NotNull(options, "options");
      // Null is allowed so the connection string can be supplied later; an empty string is
      // rejected.
      Check.CanBeNullButNotEmpty(connectionString, "connectionString");

			// The existing extension is copied, not mutated, because options extensions are
			// treated as immutable once added.
			var extension = (SQLiteOptionsExtension)GetOrCreateExtension(options).WithConnectionString(connectionString);
			var builder = WithOption(options, extension);

      if (optionAction != null)
        optionAction(builder);

      return builder;
    }

    /// <summary>
    /// Configures the context to connect to a SQLite database using an existing <see cref="DbConnection"/>.
    /// </summary>
    /// <param name="options">The builder being used to configure the contex.</param>
    /// <param name="connection">An existing <see cref="DbConnection" /> to be used to connect to the database.</param>
    /// <param name="optionAction">An optional action to allow additional Sqlite specific configuration.</param>
    /// <returns>The options builder so that further configuration can be chained.</returns>
    public static SQLiteDbContextOptionsBuilder UseSQLite(
      this DbContextOptionsBuilder options,
      DbConnection connection,
      Action<SQLiteDbContextOptionsBuilder> optionAction = null)
    {
      Check.NotNull(options, "options");
      Check.NotNull(connection, "connection");

			// Only SQLiteConnection or SQLiteEntityConnection are accepted; any other connection
			// type throws InvalidOperationException.
			var extension = (SQLiteOptionsExtension)GetOrCreateExtension(options).WithConnection(connection.GetSQLiteConnection());
			var builder = WithOption(options, extension);

      if (optionAction != null)
        optionAction(builder);

      return builder;
    }

    private static SQLiteOptionsExtension GetOrCreateExtension(DbContextOptionsBuilder options)
    {
			var existing = options.Options.FindExtension<SQLiteOptionsExtension>();

			return existing != null
        ? new SQLiteOptionsExtension(existing)
        : new SQLiteOptionsExtension();
    }

    /// <summary>
    /// Always returns a new SQLiteEntityConnection wrapping the underlying SQLiteConnection,
    /// unwrapping an existing entity connection first to avoid nesting wrappers.
    /// </summary>
    private static DbConnection GetSQLiteConnection(this DbConnection connection)
    {
      DbConnection result;

      if (connection is SQLiteConnection)
        result = connection;
      else
        if (connection is SQLiteEntityConnection)
          result = ((SQLiteEntityConnection)connection).InternalConnection;
        else
          throw new InvalidOperationException("Connection for database provider cannot be of type " + connection.GetType().FullName + ".");

      return new SQLiteEntityConnection(result);
    }

    /// <summary>
    /// AddOrUpdateExtension replaces an earlier extension of the same type, so repeated UseSQLite
    /// calls keep only the latest settings.
    /// </summary>
    private static SQLiteDbContextOptionsBuilder WithOption(DbContextOptionsBuilder optionsBuilder, SQLiteOptionsExtension extension)
    {
	    ((IDbContextOptionsBuilderInfrastructure) optionsBuilder).AddOrUpdateExtension(extension);

		  return new SQLiteDbContextOptionsBuilder(optionsBuilder);
    }
	}
}
