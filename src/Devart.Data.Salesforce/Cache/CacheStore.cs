// Own code: the cache store under SalesforceCache2 (CacheStoreBase), one cached table's entry (CacheEntry) and
// the shared metadata store (MetadataStore), written from their callers.
using System;
using System.Data;

namespace Devart.Data.Salesforce
{
	internal abstract partial class CacheStoreBase : IDisposable
	{
		protected abstract void ReadTableDataFromReader(IDataRecord reader, int indexBase, CacheEntry table);

		public virtual void Dispose()
		{
		}
	}

	internal sealed partial class CacheEntry
	{
	}

	internal sealed partial class MetadataStore : IDisposable
	{
		public void Dispose()
		{
		}
	}
}
