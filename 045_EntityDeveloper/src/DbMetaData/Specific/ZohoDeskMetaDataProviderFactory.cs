/*
 * Returns a ZohoMetaDataProvider built from ZohoServerInfo.Instance and the supplied connection;
 * the version and connection string builder are ignored.
 */
using System.Data.Common;
using EntityDeveloper.DbMetaData;

namespace EntityDeveloper.DbMetaData.Specific
{
  public class ZohoDeskMetaDataProviderFactory : IMetaDataProviderFactory
  {
    public MetaDataProvider Create(System.Version version, DbConnection connection, DbConnectionStringBuilder connectionStringBuilder)
    {
      return new ZohoMetaDataProvider(ZohoServerInfo.Instance, connection);
    }
  }
}
