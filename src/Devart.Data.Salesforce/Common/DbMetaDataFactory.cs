// Own code: the schema collections of a connection (GetSchema), written from SalesforceMetaDataFactory: a
// provider's factory answers each collection from the physical connection under the connection.
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
	// The physical connection under a provider's connection, as the metadata factory receives it.
	internal abstract class DbConnectionInternal : DbConnection
	{
	}

	internal abstract class DbMetaDataFactory
	{
		// The description of the collections (none when the provider answers them all itself) and the assembly
		// the provider's resources come from.
		protected DbMetaDataFactory(object metaDataDescription, string assemblyLocation, string assemblyName)
		{
			MetaDataDescription = metaDataDescription;
			AssemblyLocation = assemblyLocation;
			AssemblyName = assemblyName;
		}

		protected object MetaDataDescription { get; private set; }
		protected string AssemblyLocation { get; private set; }
		protected string AssemblyName { get; private set; }

		public abstract DataTable GetSchema(DbConnection connection, DbConnectionInternal innerConnection, string collectionName, string[] restrictions);
	}
}
