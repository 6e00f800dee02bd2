/*
 * Implements IMetaDataProviderFactory by building a new CloudMetaDataProvider from the connection
 * and one shared ServerInfo singleton.
 */
using System;
using DbProvider = System.Data.Common.DbProviderFactory;

namespace EntityDeveloper.DbMetaData.Specific
{
  public class ZohoMetaDataProviderFactory : IMetaDataProviderFactory
  {
    public MetaDataProvider Create(Version version, System.Data.Common.DbConnection connection, System.Data.Common.DbConnectionStringBuilder connectionStringBuilder)
    {
      return new CloudMetaDataProvider(ZohoServerInfo.Instance, connection);
    }
  }
}
