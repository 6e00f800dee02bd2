/*
 * Builds an OracleMetaDataProvider for a connection and server version, giving it the single
 * shared OracleServerInfo instance so every Oracle provider consults the same server information
 * object.
 */
using System;
using System.Data.Common;
using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;
using EntityDeveloper.DbMetaData.Specific;

namespace EntityDeveloper.DbMetaData.Specific
{
    public class OracleMetaDataProviderFactory : IMetaDataProviderFactory
    {
        #region IMetaDataProviderFactory implementation

        public MetaDataProvider Create(Version version, DbConnection connection, DbConnectionStringBuilder connectionStringBuilder)
        {
            return new OracleMetaDataProvider(OracleServerInfo.Instance, connection, version);
        }

        #endregion
    }
}
