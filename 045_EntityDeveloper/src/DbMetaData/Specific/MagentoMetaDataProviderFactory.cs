/*
 * Implements IMetaDataProviderFactory by wrapping the connection in a new CloudMetaDataProvider
 * that uses one shared ServerInfo singleton.
 */
using System;
using DbProvider = System.Data.Common.DbProviderFactory;

namespace EntityDeveloper.DbMetaData.Specific
{
  public class MagentoMetaDataProviderFactory : IMetaDataProviderFactory
  {
    public MetaDataProvider Create(Version version, System.Data.Common.DbConnection connection, System.Data.Common.DbConnectionStringBuilder connectionStringBuilder)
    {
      return new CloudMetaDataProvider(MagentoServerInfo.Instance, connection);
    }
  }
}
