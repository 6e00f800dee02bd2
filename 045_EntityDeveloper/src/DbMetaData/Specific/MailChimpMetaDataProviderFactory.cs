/*
 * Implements IMetaDataProviderFactory by returning the CloudMetaDataProvider subclass that clears
 * column read-only and computed flags, paired with its shared ServerInfo singleton.
 */
using System;
using System.Data.Common;
using DbProvider = System.Data.Common.DbProviderFactory;

namespace EntityDeveloper.DbMetaData.Specific
{
  public class MailChimpMetaDataProviderFactory : IMetaDataProviderFactory
  {
    public MetaDataProvider Create(Version version, System.Data.Common.DbConnection connection, System.Data.Common.DbConnectionStringBuilder connectionStringBuilder)
    {
      return new MailChimpMetaDataProvider(MailChimpServerInfo.Instance, connection);
    }
  }
}
