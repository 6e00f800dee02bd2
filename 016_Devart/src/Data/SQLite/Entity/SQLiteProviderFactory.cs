/*
 * Links the bootstrap to SQLite entity services by creating an SQLiteServicesFactory that refers
 * back to this factory.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteProviderFactory : ProviderFactory
  {
    public SQLiteProviderFactory(ProviderBootstrapBase bootstrap)
      : base(bootstrap)
    {
    }

    protected override EntityServicesFactory CreateServicesFactory()
    {
      return new SQLiteServicesFactory(this);
    }
  }
}
