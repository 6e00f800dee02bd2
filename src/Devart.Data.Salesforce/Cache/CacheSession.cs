// Own code: the cache of one session as the operations and SalesforceCache see it (SalesforceCache2 implements
// it), the names the callers give its calls, and the public description of one cached table.
using System.Collections.Generic;

namespace Devart.Data.Salesforce
{
	internal interface CacheSession
	{
		void DeleteTable(string tableName);
		CacheItemStatus GetStatus(string tableName);
		SalesforceCacheItem GetCacheItem(string tableName);

		void AlterCache(string tableName, string whereClause, int refreshInterval, RefreshIntervalUnit refreshIntervalUnit, bool fullRefresh, bool enabled, IMetadataSource objectCache);
		void AlterCache(string tableName, string whereClause, int? refreshInterval, RefreshIntervalUnit? refreshIntervalUnit, bool? fullRefresh, bool? enabled, IMetadataSource objectCache);
		void SetAllCache(int refreshInterval, RefreshIntervalUnit refreshIntervalUnit, bool fullRefresh, IMetadataSource objectCache);
		void DropCache(string tableName);
		void EnableCache(string tableName);
		void DisableCache(string tableName);
		void RefreshCache(BulkApi service, string tableName, bool forceFull);
		void RefreshCache(BulkApi service, string tableName, bool forceFull, bool deferred);
		bool ExistsCache(string tableName);
		bool ExistsAndEnabled(string tableName);
		List<string> GetCachedTables();

		bool IsCached(string tableName);
		void Refresh(BulkApi service, string tableName, bool forceFull);
		CacheItemStatus GetTableLastError(string tableName);
		void LoadTableMetadata(BulkApi service, string tableName, bool forceFull);
		bool IsTableWithTriggers(string tableName);
		string ApexTableCode(string tableName);

		void BeginAccess();
		void EndAccess();
		void SuspendCleanup();
		void ResumeCleanup();
		ITempTableHost CreateTempTableHost();
		ITempTableHost CreateStatementResult();
		ITempTableHost CreateCustomStatementResult();
	}

	// The settings and state of one cached table.
	public sealed class SalesforceCacheItem
	{
		public string TableName { get; set; }
		public bool Enabled { get; set; }
		public bool FullRefresh { get; set; }
		public int RefreshInterval { get; set; }
		public RefreshIntervalUnit RefreshIntervalUnit { get; set; }
		public string Filter { get; set; }
		public CacheItemStatus Status { get; set; }
	}

	// CacheSession's calls under the names SalesforceCache and the operations use, passed on to SalesforceCache2's.
	// A cached table is one the operations read locally and mirror their changes into; its stored query text is
	// the code the mirrored statements are built with.
	internal sealed partial class SalesforceCache2
	{
		void CacheSession.AlterCache(string tableName, string whereClause, int refreshInterval, RefreshIntervalUnit refreshIntervalUnit, bool fullRefresh, bool enabled, IMetadataSource objectCache)
		{
			AddTable(tableName, whereClause, refreshInterval, refreshIntervalUnit, fullRefresh, enabled, objectCache);
		}

		void CacheSession.AlterCache(string tableName, string whereClause, int? refreshInterval, RefreshIntervalUnit? refreshIntervalUnit, bool? fullRefresh, bool? enabled, IMetadataSource objectCache)
		{
			AddTable(tableName, whereClause, refreshInterval, refreshIntervalUnit, fullRefresh, enabled, objectCache);
		}

		void CacheSession.SetAllCache(int refreshInterval, RefreshIntervalUnit refreshIntervalUnit, bool fullRefresh, IMetadataSource objectCache)
		{
			AddMissingTables(refreshInterval, refreshIntervalUnit, fullRefresh, objectCache);
		}

		void CacheSession.DropCache(string tableName) { DeleteTable(tableName); }
		void CacheSession.EnableCache(string tableName) { EnableItem(tableName); }
		void CacheSession.DisableCache(string tableName) { DisableItem(tableName); }
		void CacheSession.RefreshCache(BulkApi service, string tableName, bool forceFull) { RefreshTable(service, tableName, forceFull); }
		void CacheSession.RefreshCache(BulkApi service, string tableName, bool forceFull, bool deferred) { RefreshTableForced(service, tableName, forceFull, deferred); }
		bool CacheSession.ExistsCache(string tableName) { return HasEntry(tableName); }
		bool CacheSession.ExistsAndEnabled(string tableName) { return IsEnabled(tableName); }
		List<string> CacheSession.GetCachedTables() { return GetTableNames(); }
		bool CacheSession.IsCached(string tableName) { return IsEnabled(tableName); }
		void CacheSession.Refresh(BulkApi service, string tableName, bool forceFull) { RefreshTable(service, tableName, forceFull); }
		CacheItemStatus CacheSession.GetTableLastError(string tableName) { return GetStatus(tableName); }
		void CacheSession.LoadTableMetadata(BulkApi service, string tableName, bool forceFull) { RefreshTable(service, tableName, forceFull); }
		bool CacheSession.IsTableWithTriggers(string tableName) { return IsEnabled(tableName); }
		string CacheSession.ApexTableCode(string tableName) { return GetQuery(tableName); }
		// A statement has the store to itself while it runs; the temporary tables it fills commit on their own.
		void CacheSession.BeginAccess() { System.Threading.Monitor.Enter(this); }
		void CacheSession.EndAccess() { System.Threading.Monitor.Exit(this); }
		void CacheSession.SuspendCleanup() { BeginTransaction(); }
		void CacheSession.ResumeCleanup() { EndTransaction(); }
		ITempTableHost CacheSession.CreateTempTableHost() { return new TempTableCommand(CreateTransaction()); }
		ITempTableHost CacheSession.CreateStatementResult() { return new CacheStatementCommand(CreateTransaction()); }
		ITempTableHost CacheSession.CreateCustomStatementResult() { return new TempTableCommand(CreateTransaction()); }
	}
}
