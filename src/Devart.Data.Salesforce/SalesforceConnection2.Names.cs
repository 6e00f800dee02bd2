// Own code: BulkApi's calls under the other names its callers use, each passed on to the call 041 implements.
using System;
using System.Collections.Generic;
using Devart.Data.Internal.PartnerService;
using Devart.Data.Salesforce.Bulk;

namespace Devart.Data.Salesforce
{
	internal partial class SalesforceConnection2
	{
		/// <summary>
		/// Cast to the interface, so calls through Self reach BulkApi's explicit members rather
		/// than class members of the same name.
		/// </summary>
		private BulkApi Self { get { return this; } }

		/// <summary>
		/// All six names return the same metadata model.
		/// </summary>
		IMetadataSource BulkApi.MetaData { get { return Self.MetaDataModel; } }
		IMetadataSource BulkApi.GetMetaData() { return Self.MetaDataModel; }
		IMetadataSource BulkApi.GetMetadata() { return Self.MetaDataModel; }
		IMetadataSource BulkApi.GetMetadataSource() { return Self.MetaDataModel; }
		IMetadataSource BulkApi.GetObjectCache() { return Self.MetaDataModel; }
		IMetadataSource BulkApi.GetServiceInfo() { return Self.MetaDataModel; }
		/// <summary>
		/// All three names return the same cache session.
		/// </summary>
		CacheSession BulkApi.CacheManager { get { return Self.DbCache; } }
		CacheSession BulkApi.GetCache() { return Self.DbCache; }
		CacheSession BulkApi.GetCacheSession() { return Self.DbCache; }
		DateTime BulkApi.GetCurrentTime() { return GetServerTimestamp(); }

		string[] BulkApi.GetUpdated(string objectName, DateTime startDate, DateTime endDate, out DateTime latestCovered)
		{
			return GetUpdatedIds(objectName, startDate, endDate, out latestCovered);
		}

		string[] BulkApi.GetDeleted(string objectName, DateTime startDate, DateTime endDate, out DateTime latestCovered)
		{
			return GetDeletedIds(objectName, startDate, endDate, out latestCovered);
		}

		/// <summary>
		/// SelectQuery and ExecuteQuery run the same Query.
		/// </summary>
		QueryResult BulkApi.SelectQuery(string queryString) { return Query(queryString); }
		QueryResult BulkApi.SelectByIdsQuery(string fieldList, string objectName, string[] ids) { return RetrieveRecords(fieldList, objectName, ids); }
		QueryResult BulkApi.ExecuteQuery(string queryString) { return Query(queryString); }
		DeleteResult[] BulkApi.ExecuteDelete(string[] ids) { return Delete(ids); }
		QueryResult BulkApi.queryMore(string queryLocator) { return QueryMore(queryLocator); }
		// Dates are read as UTC when the connection says "UTC Dates".
		bool BulkApi.UseUtcDates() { return _settings.UtcDates; }
		/// <summary>
		/// The same value as UseUtcDates. UseConstantTypes below is its negation, so with "UTC
		/// Dates" on these two are true and that one is false.
		/// </summary>
		bool BulkApi.GetConverterFlag() { return _settings.UtcDates; }
		// Date constants of a query are read in local time unless the connection says "UTC Dates".
		bool BulkApi.UseConstantTypes() { return !_settings.UtcDates; }

		// The timeout of a REST call, in seconds.
		private int GetRequestTimeout()
		{
			// Zero or negative falls back to the default: a Timeout of 0 uses DefaultTimeout, a
			// Timeout of 30 uses 30.
			return _settings.Timeout > 0 ? _settings.Timeout : SalesforceConnection.DefaultTimeout;
		}
		bool BulkApi.IsBulkApiProxy() { return IsDirectMode(); }
		BulkXmlWriter BulkApi.CreateBatch(BulkJob job, BulkColumn[] fields) { return CreateBatchStream(job, fields); }
		BulkBatch BulkApi.ExecuteBatch(BulkJob job, BulkXmlWriter batchStream) { return SubmitBatchStream(job, batchStream); }
		void BulkApi.RefreshStatus(BulkJob job, Dictionary<string, BulkBatch> batches) { RefreshBatches(job, batches); }
		void BulkApi.ReadBatchResult(BulkBatch batch, Action<string, bool, string> callback) { ReadBatchResults(batch, callback); }
		void BulkApi.GetIDs(BulkBatch batch, string[] ids, int startIndex) { CopyBatchResultIds(batch, ids, startIndex); }
	}
}
