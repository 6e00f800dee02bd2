/*
 * Builds entity commands for an SQLite connection. The constructor reads the connection's settings
 * once from the shared settings cache, and those settings drive literal formatting, while
 * SQLiteParameterFactory creates the parameters.
 */
using System.Collections.Generic;
using Devart.Common;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{

  #region SQLiteEntityCommandFactory

  internal class SQLiteEntityCommandFactory : EntityCommandFactory
  {
    private SQLiteConnectionSettings settings;

    public SQLiteEntityCommandFactory(DbConnectionBase connection, List<EntityParameter> parameters)
      : base(connection, parameters)
    {
      // The cast throws InvalidCastException for any connection that is not an SQLiteConnection.
      settings = SQLiteConnectionSettingsCache.Instance.GetSettings((SQLiteConnection)connection);
    }

    protected override ParameterFactory CreateParameterFactory()
    {
      return new SQLiteParameterFactory();
    }

    protected override LiteralFormatter CreateLiteralFormatter()
    {
      return new SQLiteLiteralFormatter(settings);
    }
  }
  #endregion
}
