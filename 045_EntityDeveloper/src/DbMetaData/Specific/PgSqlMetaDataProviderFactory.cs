/*
 * Creates a PgSqlMetaDataProvider for the given connection, passing the server version and the
 * shared PgSqlServerInfo instance.
 */
using System;
using System.Data.Common;

namespace EntityDeveloper.DbMetaData.Specific
{
	public class PgSqlMetaDataProviderFactory : IMetaDataProviderFactory
	{
		#region IMetaDataProviderFactory Members

		public MetaDataProvider Create(Version version, DbConnection connection, DbConnectionStringBuilder connectionStringBuilder)
		{
			return new PgSqlMetaDataProvider(PgSqlServerInfo.Instance, connection, version);
		}

		#endregion
	}
}
