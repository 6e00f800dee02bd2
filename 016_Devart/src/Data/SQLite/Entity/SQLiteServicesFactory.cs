/*
 * Supplies SQLite entity commands to the shared services layer; each request builds a new
 * SQLiteEntityCommandFactory for the given connection and parameter list.
 */
using System.Collections.Generic;
using Devart.Common;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  #region SQLiteServicesFactory

  internal class SQLiteServicesFactory : EntityServicesFactory
  {
    public SQLiteServicesFactory(ProviderFactory providerFactory)
      : base(providerFactory)
    {
    }

    protected override EntityCommandFactory CreateEntityCommand(DbConnectionBase connection, List<EntityParameter> parameters)
    {
      return new SQLiteEntityCommandFactory(connection, parameters);
    }
  }
  #endregion

}
