/*
 * Builds a ZohoMetaDataProvider from the shared ZohoServerInfo.Instance and the given connection;
 * the version and builder arguments go unused.
 */
using System.Data.Common;
using EntityDeveloper.DbMetaData;

namespace EntityDeveloper.DbMetaData.Specific
{
  public class ZohoBooksMetaDataProviderFactory : IMetaDataProviderFactory
  {
    public MetaDataProvider Create(System.Version version, DbConnection connection, DbConnectionStringBuilder connectionStringBuilder)
    {
      return new ZohoMetaDataProvider(ZohoServerInfo.Instance, connection);
    }
  }
}
