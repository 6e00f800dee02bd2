using System;
using System.Data.Common;

namespace EntityDeveloper.DbMetaData.Specific
{
	public class SqlServerMetaDataProviderFactory : IMetaDataProviderFactory
	{
		public MetaDataProvider Create(Version version, DbConnection connection, DbConnectionStringBuilder connectionStringBuilder)
		{
			// Every provider made here shares the SqlServerInfo.Instance server info.
			return new SqlServerMetaDataProvider(SqlServerInfo.Instance, version, connection);
		}
	}
}
