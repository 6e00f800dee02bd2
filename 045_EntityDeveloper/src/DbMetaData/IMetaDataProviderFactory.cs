using System;

namespace EntityDeveloper.DbMetaData
{
	/// <summary>
	/// Represent the factory methods for ADO.NET MetaData Provider
	/// </summary>
	public interface IMetaDataProviderFactory
	{
		/// <summary>
		/// version is the server version passed to the new provider.
		/// </summary>
		MetaDataProvider Create(Version version, System.Data.Common.DbConnection connection, System.Data.Common.DbConnectionStringBuilder connectionStringBuilder);
	}
}
