/*
 * Entry point of the SQLite entity provider; its shared instance creates an SQLiteProviderFactory
 * and passes itself as the bootstrap.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteProviderBootstrap : EntityProviderBootstrap
  {
    protected override ProviderFactory CreateProviderFactory()
    {
      return new SQLiteProviderFactory(this);
    }

    public SQLiteProviderBootstrap()
    {
    }

    internal static SQLiteProviderBootstrap Instance = new SQLiteProviderBootstrap();
  }
}
