using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Devart.Data.Salesforce
{
	/// <summary>
	/// A wrapper class encapsulating access to cache operations.
	/// </summary>
	public sealed class SalesforceCache
	{
		/// <summary>
		/// The session and metadata source are taken from the service once, when this object is
		/// made, and reused for every call.
		/// </summary>
		private CacheSession cacheController;
		private IMetadataSource metadataCache;
		private BulkApi service;

		internal SalesforceCache(BulkApi service)
		{
			// Fails early, since the session and metadata source are both read from the service.
			if (service == null)
				throw new ArgumentNullException("service");
			this.service = service;
			this.cacheController = service.GetCacheSession();
			this.metadataCache = service.GetMetadataSource();
		}

		/// <summary>
		/// Creates a cache item for the specified table.
		/// </summary>
		/// <param name="tableName">
		/// The table name to create the cache for.
		/// </param>
		/// <param name="refreshInterval">
		/// The interval previously set to refresh cached results.
		/// </param>
		/// <param name="intervalUnit">
		/// One of the values of the <see cref="RefreshIntervalUnit"/> enumeration. Specifies the unit of the refresh interval.
		/// </param>
		/// <param name="fullRefresh">
		/// false to refresh using incremental refresh; true to drop existing cache and get the complete result set.
		/// </param>
		public void Create(string tableName, int refreshInterval, RefreshIntervalUnit intervalUnit, bool fullRefresh)
		{
			// Passes an empty filter rather than null, so creating without a filter is sent as an
			// explicit empty filter.
			Create(tableName, string.Empty, refreshInterval, intervalUnit, fullRefresh);
		}

		/// <summary>
		/// Creates a cache item for the specified table.
		/// </summary>
		/// <param name="tableName">
		/// The table name to create the cache for.
		/// </param>
		/// <param name="filter">
		/// The string which represents the column with the condition.
		/// </param>
		/// <param name="refreshInterval">
		/// The interval previously set to refresh cached results.
		/// </param>
		/// <param name="intervalUnit">
		/// One of the values of the <see cref="RefreshIntervalUnit"/> enumeration. Specifies the unit of the refresh interval.
		/// </param>
		/// <param name="fullRefresh">
		/// false to refresh using incremental refresh; true to drop existing cache and get the complete result set.
		/// </param>
		public void Create(string tableName, string filter, int refreshInterval, RefreshIntervalUnit intervalUnit, bool fullRefresh)
		{
			// New caches made here are always enabled, and the metadata source lets the session
			// resolve the table.
			cacheController.AlterCache(tableName, filter, refreshInterval, intervalUnit, fullRefresh, true, metadataCache);
		}

		/// <summary>
		/// Creates a cache item of the specified <see cref="SalesforceCacheItem"/>.
		/// </summary>
		/// <param name="cacheItem">
		/// The <see cref="SalesforceCacheItem"/> to create.
		/// </param>
		public void Create(SalesforceCacheItem cacheItem)
		{
			// Unlike Create with a table name, this uses the item's own Enabled flag, so a cache
			// can be created disabled.
			cacheController.AlterCache(cacheItem.TableName, cacheItem.Filter, cacheItem.RefreshInterval,
				cacheItem.RefreshIntervalUnit, cacheItem.FullRefresh, cacheItem.Enabled, metadataCache);
		}

		/// <summary>
		/// Creates a cache item for all tables.
		/// </summary>
		/// <param name="refreshInterval">
		/// The interval previously set to refresh cached results.
		/// </param>
		/// <param name="intervalUnit">
		/// One of the values of the <see cref="RefreshIntervalUnit"/> enumeration. Specifies the unit of the refresh interval.
		/// </param>
		/// <param name="fullRefresh">
		/// false to refresh using incremental refresh; true to drop existing cache and get the complete result set.
		/// </param>
		public void CreateForAll(int refreshInterval, RefreshIntervalUnit intervalUnit, bool fullRefresh)
		{
			// Applies one interval and refresh mode to every table in one session call.
			cacheController.SetAllCache(refreshInterval, intervalUnit, fullRefresh, metadataCache);
		}

		/// <summary>
		/// Alters the filter of the specified table.
		/// </summary>
		/// <param name="tableName">
		/// The table name to alter the cache for.
		/// </param>
		/// <param name="filter">
		/// The string which represents the column with the condition.
		/// </param>
		public void Alter(string tableName, string filter)
		{
			// Null arguments mark settings that the session call is given no new value for.
			cacheController.AlterCache(tableName, filter, null, null, null, null, metadataCache);
		}

		/// <summary>
		/// Alters the refresh interval of the specified table.
		/// </summary>
		/// <param name="tableName">
		/// The table name to alter the cache for.
		/// </param>
		/// <param name="refreshInterval">
		/// The interval previously set to refresh cached results.
		/// </param>
		/// <param name="intervalUnit">
		/// One of the values of the <see cref="RefreshIntervalUnit"/> enumeration. Specifies the unit of the refresh interval.
		/// </param>
		public void Alter(string tableName, int refreshInterval, RefreshIntervalUnit intervalUnit)
		{
			// Only the interval and its unit are passed; the filter, refresh mode and enabled
			// state are null.
			cacheController.AlterCache(tableName, null, refreshInterval, intervalUnit, null, null, metadataCache);
		}

		/// <summary>
		/// Alters the full refresh attribute of the specified table.
		/// </summary>
		/// <param name="tableName">
		/// The table name to alter the cache for.
		/// </param>
		/// <param name="fullRefresh">
		/// False to refresh using incremental refresh; true to drop existing cache and get the complete result set.
		/// </param>
		public void Alter(string tableName, bool fullRefresh)
		{
			// Only the refresh mode is passed; every other setting is null.
			cacheController.AlterCache(tableName, null, null, null, fullRefresh, null, metadataCache);
		}

		/// <summary>
		/// Alters the specified table.
		/// </summary>
		/// <param name="tableName">
		/// The table name to alter the cache for.
		/// </param>
		/// <param name="filter">
		/// The string which represents the column with the condition.
		/// </param>
		/// <param name="refreshInterval">
		/// The interval previously set to refresh cached results.
		/// </param>
		/// <param name="intervalUnit">
		/// One of the values of the <see cref="RefreshIntervalUnit"/> enumeration. Specifies the unit of the refresh interval.
		/// </param>
		/// <param name="fullRefresh">
		/// False to refresh using incremental refresh; true to drop existing cache and get the complete result set.
		/// </param>
		public void Alter(string tableName, string filter, int refreshInterval, RefreshIntervalUnit intervalUnit, bool fullRefresh)
		{
			// A null filter becomes an empty string, so this overload always passes a filter,
			// unlike Alter with only an interval.
			cacheController.AlterCache(tableName, filter == null ? string.Empty : filter, refreshInterval,
				intervalUnit, fullRefresh, null, metadataCache);
		}

		/// <summary>
		/// Alters the specified <see cref="SalesforceCacheItem">salesforce cache</see> item.
		/// </summary>
		/// <param name="cacheItem">
		/// The <see cref="SalesforceCacheItem"/> to alter the cache for.
		/// </param>
		public void Alter(SalesforceCacheItem cacheItem)
		{
			// The item's Enabled flag is passed too, so this overload can also turn the cache on
			// or off.
			cacheController.AlterCache(cacheItem.TableName, cacheItem.Filter == null ? string.Empty : cacheItem.Filter,
				cacheItem.RefreshInterval, cacheItem.RefreshIntervalUnit, cacheItem.FullRefresh, cacheItem.Enabled, metadataCache);
		}

		/// <summary>
		/// Drops a cache for the specified table.
		/// </summary>
		/// <param name="tableName">
		/// The table name to drop the cache for.
		/// </param>
		public void Drop(string tableName)
		{
			cacheController.DropCache(tableName);
		}

		/// <summary>
		/// Drops a cache for a <see cref="SalesforceCacheItem"/> item.
		/// </summary>
		/// <param name="cacheItem">
		/// The <see cref="SalesforceCacheItem"/> to drop the cache for.
		/// </param>
		public void Drop(SalesforceCacheItem cacheItem)
		{
			Drop(cacheItem.TableName);
		}

		/// <summary>
		/// Enables a cache for the specified table.
		/// </summary>
		/// <param name="tableName">
		/// The table name to enable the cache for.
		/// </param>
		public void Enable(string tableName)
		{
			cacheController.EnableCache(tableName);
		}

		/// <summary>
		/// Enables a cache for the specified <see cref="SalesforceCacheItem"/> item.
		/// </summary>
		/// <param name="cacheItem">
		/// The <see cref="SalesforceCacheItem"/> to enable the cache for.
		/// </param>
		public void Enable(SalesforceCacheItem cacheItem)
		{
			Enable(cacheItem.TableName);
		}

		/// <summary>
		/// Disables a cache for the specified table.
		/// </summary>
		/// <param name="tableName">
		/// The table name to disable the cache for.
		/// </param>
		public void Disable(string tableName)
		{
			cacheController.DisableCache(tableName);
		}

		/// <summary>
		/// Disables a cache for the specified <see cref="SalesforceCacheItem"/> item.
		/// </summary>
		/// <param name="cacheItem">
		/// The <see cref="SalesforceCacheItem"/> to disable the cache for.
		/// </param>
		public void Disable(SalesforceCacheItem cacheItem)
		{
			Disable(cacheItem.TableName);
		}

		/// <summary>
		/// Refreshes a cache for the specified table.
		/// </summary>
		/// <param name="tableName">
		/// The table name to refresh the cache for.
		/// </param>
		public void Refresh(string tableName)
		{
			// Always passes true for the last argument; the overload without a refresh mode calls
			// a session method that takes fewer arguments.
			cacheController.RefreshCache(service, tableName, true);
		}

		/// <summary>
		/// Refreshes a cache for the specified table.
		/// </summary>
		/// <param name="tableName">
		/// The table name to refresh the cache for.
		/// </param>
		/// <param name="fullRefresh">
		/// False to refresh using incremental refresh; true to drop existing cache and get the complete result set.
		/// </param>
		public void Refresh(string tableName, bool fullRefresh)
		{
			// Uses the refresh mode given here, not the one stored for the table.
			cacheController.RefreshCache(service, tableName, fullRefresh, true);
		}

		/// <summary>
		/// Refreshes a cache for the <see cref="SalesforceCacheItem"/> item.
		/// </summary>
		/// <param name="cacheItem">
		/// The <see cref="SalesforceCacheItem"/> to refresh the cache for.
		/// </param>
		public void Refresh(SalesforceCacheItem cacheItem)
		{
			// Refreshes with the item's FullRefresh flag; the other settings of the item are not
			// used.
			Refresh(cacheItem.TableName, cacheItem.FullRefresh);
		}

		/// <summary>
		/// Refreshes a cache for the metadata.
		/// </summary>
		public void RefreshMetadata()
		{
			// The session is passed in so that the metadata refresh can act on the cached tables.
			this.metadataCache.RefreshMetadata(service, cacheController);
		}

		/// <summary>
		/// Returns whether a cached table exists.
		/// </summary>
		/// <param name="tableName">
		/// The table name to check for existence.
		/// </param>
		/// <returns>
		/// true if the specified table exists in the cache; otherwise, false.
		/// </returns>
		public bool Exists(string tableName)
		{
			return cacheController.ExistsCache(tableName);
		}

		/// <summary>
		/// Returns whether a cached table exists and is enabled.
		/// </summary>
		/// <param name="tableName">
		/// The table name to check for existence and enabled status.
		/// </param>
		/// <returns>
		/// true if the specified table exists in the cache and is enabled; otherwise, false.
		/// </returns>
		public bool ExistsAndEnabled(string tableName)
		{
			// Both exists and enabled must hold, so a disabled cache returns false here but true
			// from Exists.
			return cacheController.ExistsAndEnabled(tableName);
		}

		/// <summary>
		/// Gets all the cached tables.
		/// </summary>
		/// <returns>
		/// A string list containing all the cached tables.
		/// </returns>
		public List<string> GetCachedTables()
		{
			return cacheController.GetCachedTables();
		}

		/// <summary>
		/// Gets the <see cref="SalesforceCacheItem">salesforce cache item</see> of the specified table.
		/// </summary>
		/// <param name="tableName">
		/// The table name to get the cache item for.
		/// </param>
		/// <returns>
		/// The <see cref="SalesforceCacheItem"/> of the specified table.
		/// </returns>
		public SalesforceCacheItem GetCacheItem(string tableName)
		{
			return cacheController.GetCacheItem(tableName);
		}

		#region Hidden Methods

		/// <summary>
		/// Determines whether the specified <see cref="SalesforceCache"/> is equal to the current <see cref="SalesforceCache"/>.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object"/> to compare with the current <see cref="SalesforceCache"/>.</param>
		/// <returns>
		/// true if the specified <see cref="SalesforceCache"/> is equal to the current <see cref="SalesforceCache"/>;
		/// otherwise, false.
		/// </returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current <see cref="SalesforceCache"/>.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="SalesforceCache"/>.
		/// </summary>
		/// <returns>
		/// The String that represents the current <see cref="SalesforceCache"/>.
		/// </returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToString()
		{
			return base.ToString();
		}

		/// <summary>
		/// Gets the type of the current instance.
		/// </summary>
		/// <returns>
		/// The exact runtime type of the current instance.
		/// </returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new Type GetType()
		{
			// Hides the inherited method from IntelliSense; the result is the same as
			// object.GetType.
			return base.GetType();
		}
		#endregion
	}
}
