/*
 * Shares one SalesforceCache2 per full file path and one MetadataStore per store name among all
 * users of the single static instance, and counts references so each object is disposed only after
 * its last user lets it go. GetOrAdd finds or creates both objects under one lock and adds a
 * reference to each. Release drops one reference from each under the same lock. Each GetOrAdd
 * should be matched by one Release of the returned pair, or the objects stay alive.
 */
using System.Collections.Generic;

namespace Devart.Data.Salesforce
{
	internal sealed class FileCache
	{
		private static FileCache instance;

		private object syncRoot;

		private FileCache.Cache<SalesforceCache2> caches;

		private FileCache.Cache<MetadataStore> stores;

		static FileCache()
		{
			FileCache.instance = new FileCache();
		}

		private FileCache()
		{
			this.syncRoot = new object();
			this.caches = new FileCache.Cache<SalesforceCache2>();
			this.stores = new FileCache.Cache<MetadataStore>();
		}

		internal static FileCache Instance()
		{
			return FileCache.instance;
		}

		internal SalesforceCache2 GetOrAdd(string fileName, string storeName, bool option, out MetadataStore store)
		{
			fileName = System.IO.Path.GetFullPath(fileName);
			string fileKey = fileName;
			string storeKey = storeName;
			// Off Unix both keys are upper-cased, so c:\data\a.db and C:\DATA\A.DB share one
			// entry; the cache itself still gets the path as given.
			if (!PlatformHelper.IsUnixPlatform())
			{
				fileKey = fileName.ToUpper();
				storeKey = storeName.ToUpper();
			}
			object obj = this.syncRoot;
			System.Threading.Monitor.Enter(obj);
			try
			{
				SalesforceCache2 result;
				// Cache and store are looked up independently, so one file opened with two store
				// names shares the cache but gets two stores; option only matters when an object
				// is created.
				if (!this.caches.TryGet(fileKey, out result))
				{
					result = new SalesforceCache2(fileName, storeName, option, ObjectFactory.Instance());
					this.caches.Add(fileKey, result);
				}
				if (!this.stores.TryGet(storeKey, out store))
				{
					store = new MetadataStore(option);
					this.stores.Add(storeKey, store);
				}
				return result;
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		internal void Release(SalesforceCache2 cache, MetadataStore store)
		{
			object obj = this.syncRoot;
			System.Threading.Monitor.Enter(obj);
			try
			{
				this.caches.ReleaseItem(cache);
				this.stores.ReleaseItem(store);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		/// <summary>
		/// Reference-counted map kept in two dictionaries, by key for lookup and by value for
		/// release; Add starts a count at 1 and each successful TryGet adds 1.
		/// </summary>
		private sealed class Cache<T> where T : System.IDisposable
		{
			private Dictionary<string, FileCache.Cache<T>.Item> itemsByKey;

			private Dictionary<T, FileCache.Cache<T>.Item> itemsByValue;

			internal Cache()
			{
				this.itemsByKey = new Dictionary<string, FileCache.Cache<T>.Item>();
				this.itemsByValue = new Dictionary<T, FileCache.Cache<T>.Item>();
			}

			internal bool TryGet(string key, out T value)
			{
				FileCache.Cache<T>.Item item;
				if (this.itemsByKey.TryGetValue(key, out item))
				{
					item.refCount++;
					value = item.value;
					return true;
				}
				value = default(T);
				return false;
			}

			internal void Add(string key, T value)
			{
				FileCache.Cache<T>.Item item = new FileCache.Cache<T>.Item();
				item.value = value;
				item.key = key;
				item.refCount = 1;
				this.itemsByKey.Add(key, item);
				this.itemsByValue.Add(value, item);
			}

			internal void ReleaseItem(T value)
			{
				FileCache.Cache<T>.Item item;
				if (this.itemsByValue.TryGetValue(value, out item))
				{
					item.refCount--;
					// Two GetOrAdd calls for one file give a count of 2: the first release leaves
					// 1, the second removes and disposes it. Values not held here are ignored.
					if (item.refCount <= 0)
					{
						this.itemsByValue.Remove(value);
						this.itemsByKey.Remove(item.key);
						item.value.Dispose();
					}
				}
			}

			private sealed class Item
			{
				internal string key;

				internal T value;

				internal int refCount;
			}
		}
	}
}
