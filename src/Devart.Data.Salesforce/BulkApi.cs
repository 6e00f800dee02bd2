// Own code: the service contracts that SalesforceConnection2 implements (the SOAP calls, the Bulk API jobs, the
// metadata and the cache of one session), written from its explicit implementations and from the callers.
using System;
using System.Collections.Generic;
using System.IO;
using Devart.Data.Internal.PartnerService;
using Devart.Data.Salesforce.Bulk;
using Api = Devart.Data.Salesforce.Bulk.Api;

namespace Devart.Data.Salesforce
{
	internal interface IService
	{
		IOperationFactory OperationFactory { get; }
		IMetaDataProvider MetaDataProvider { get; }
		int SendTimeout { get; set; }
	}

	/// <summary>
	/// An implementation must supply every member, including the alternate names below, since
	/// callers use each of them.
	/// </summary>
	internal interface BulkApi : IService
	{
		UserInfo GetUserInfo();
		BulkJob CreateJob(string objectType, BulkOperation operationType, string externalIdFieldName, bool parallelMode, string assignmentRuleId);
		void CloseJob(BulkJob job);
		void AbortJob(BulkJob job);
		void RefreshBatch(BulkBatch batch);
		string[] GetQueryResultIds(BulkBatch batch);
		Api.QueryResult GetQueryResultChunk(BulkBatch batch, string queryId);
		Stream GetBatchResultStream(BulkBatch batch, string queryId);
		IMetadataSource MetaDataModel { get; }
		CacheSession DbCache { get; }
		bool IsCacheEnabled();
		bool UsesSandbox();
		bool IsReadOnlyCache();
		bool IsDirectMode();
		QueryResult Query(string queryString);
		QueryResult QueryAll(string queryString);
		QueryResult QueryMore(string queryString);
		SaveResult[] Create(sObject[] sObjects, string assignmentRuleId);
		SaveResult[] Update(sObject[] sObjects, string assignmentRuleId);
		DescribeGlobalResult DescribeGlobal();
		DescribeSObjectResult DescribeSObject(string objectName);
		DateTime GetServerTimestamp();
		ObjectInfoCache GetServiceContext();

		// The same calls under the names other callers give them.
		IMetadataSource MetaData { get; }
		IMetadataSource GetMetaData();
		IMetadataSource GetMetadata();
		IMetadataSource GetMetadataSource();
		IMetadataSource GetObjectCache();
		IMetadataSource GetServiceInfo();
		CacheSession CacheManager { get; }
		CacheSession GetCache();
		CacheSession GetCacheSession();
		DateTime GetCurrentTime();
		string[] GetUpdated(string objectName, DateTime startDate, DateTime endDate, out DateTime latestCovered);
		string[] GetDeleted(string objectName, DateTime startDate, DateTime endDate, out DateTime latestCovered);
		QueryResult SelectQuery(string queryString);
		QueryResult SelectByIdsQuery(string fieldList, string objectName, string[] ids);
		QueryResult ExecuteQuery(string queryString);
		DeleteResult[] ExecuteDelete(string[] ids);
		/// <summary>
		/// Differs from QueryMore only in case. In C# these are two members, so both must be
		/// implemented.
		/// </summary>
		QueryResult queryMore(string queryLocator);
		bool UseUtcDates();
		bool GetConverterFlag();
		bool UseConstantTypes();
		bool IsBulkApiProxy();
		BulkXmlWriter CreateBatch(BulkJob job, BulkColumn[] fields);
		BulkBatch ExecuteBatch(BulkJob job, BulkXmlWriter batchStream);
		void RefreshStatus(BulkJob job, Dictionary<string, BulkBatch> batches);
		void ReadBatchResult(BulkBatch batch, Action<string, bool, string> callback);
		void GetIDs(BulkBatch batch, string[] ids, int startIndex);
	}
}
