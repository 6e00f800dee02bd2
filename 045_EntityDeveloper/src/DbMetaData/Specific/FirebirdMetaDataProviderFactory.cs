/*
 * Creates the Firebird provider from the shared FirebirdServerInfo instance, the connection and
 * the server version; the connection string builder is not used.
 */
using System;
using System.Data.Common;
using EntityDeveloper.DbMetaData.Specific;

namespace EntityDeveloper.DbMetaData.Specific
{
    public class FirebirdMetaDataProviderFactory : IMetaDataProviderFactory
    {
        public MetaDataProvider Create(Version version, DbConnection connection, DbConnectionStringBuilder connectionStringBuilder)
        {
            return new FirebirdMetaDataProvider(
                FirebirdServerInfo.Instance, connection, version);
        }
    }
}
