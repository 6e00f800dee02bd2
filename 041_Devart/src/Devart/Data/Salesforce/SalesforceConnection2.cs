/*
 * Implements the data side of a Salesforce connection on top of the session code: SOAP queries and
 * record changes, Bulk API jobs and batches, and analytics report calls over REST. Each remote
 * call goes through InvokeApiCall, so it connects lazily and converts faults. The SOAP client's
 * endpoint host and session id are reused to build the bulk and REST requests. Login and Logout
 * manage a shared file-backed metadata cache unless the connection is in OAuth "direct" mode.
 * Header options set by ApplyHeaderOptions are stored in fields and attached to later SOAP calls.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Configuration;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using Devart.Data.Internal.PartnerService;
using System.IO.Compression;
using System.Xml.Serialization;
using Devart.Data.Salesforce.Bulk;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Api = Devart.Data.Salesforce.Bulk.Api;

namespace Devart.Data.Salesforce
{
  internal partial class SalesforceConnection2 : BulkApi
  {
    /// <summary>
    /// Guards the one-time creation of the SOAP client in SafeCreateConnection.
    /// </summary>
    private object lockObject;
    private UserInfo loginUserInfo;
    /// <summary>
    /// The SOAP client; non-null means a session is established, and its endpoint host is also used
    /// for bulk and analytics URLs.
    /// </summary>
    private SoapClient syncBinding;
    private SessionHeader sessionHeader;
    /// <summary>
    /// Kept so a later SendTimeout change can be applied to the live binding.
    /// </summary>
    private Binding binding;
    private CallOptions callOptions;
    private QueryOptions queryOptions;
    private AllOrNoneHeader allOrNone;
    private MruHeader mruHeader;
    private EmailHeader emailHeader;
    private AssignmentRuleHeader assignmentRuleHeader;
    private PackageVersion[] packageVersionHeader;
    private ConnectionSettings _settings;
    private string cacheFileName;
    private string metadataFileName;
    private SalesforceCache2 dbCache;
    private MetadataStore dbMetaData;
    private ObjectInfoCache objectInfoCache;
    private IOperationFactory operationFactory;
    private IMetaDataProvider metaDataProvider;
    /// <summary>
    /// Send timeout in seconds; zero or less is treated as no limit when applied to the binding.
    /// </summary>
    private int sendTimeout = 60;

    #region Bulk

    /// <summary>
    /// Bulk resources are appended to this path, which replaces the SOAP endpoint's path but keeps
    /// its host.
    /// </summary>
    private const string bulkEndpoint = "/services/async/59.0";

    /// <summary>
    /// Creates a bulk job that uses XML content and returns a BulkJob filled from the server's
    /// reply. The external id field is only sent for upserts. An empty assignment rule id is turned
    /// into null so no rule element is written.
    /// </summary>
    public BulkJob CreateJob(string objectType, BulkOperation operationType, string externalIdFieldName, bool parallelMode, string assignmentRuleId)
    {
      Api.JobInfo jobInfo = new Api.JobInfo();
      jobInfo.operation = BulkJob.ToApiOperation(operationType);
      if (operationType == BulkOperation.Upsert)
        jobInfo.externalIdFieldName = externalIdFieldName;
      jobInfo.operationSpecified = true;
      jobInfo.@object = objectType;
      jobInfo.contentType = Api.ContentType.XML;
      jobInfo.concurrencyModeSpecified = true;
      jobInfo.concurrencyMode = parallelMode ? Api.ConcurrencyModeEnum.Parallel : Api.ConcurrencyModeEnum.Serial;
      jobInfo.assignmentRuleId = string.IsNullOrEmpty(assignmentRuleId) ? null : assignmentRuleId;
      jobInfo = ExecuteBulkRequest<Api.JobInfo>("/job", jobInfo);

      BulkJob job = new BulkJob(objectType);
      job.ApplyInfo(jobInfo);
      return job;
    }

    /// <summary>
    /// A GET on the job resource, with no body, refreshes the job's state from the server.
    /// </summary>
    public void RefreshJob(BulkJob job)
    {
      Api.JobInfo jobInfo = ExecuteBulkRequest<Api.JobInfo>("/job/" + job.GetId(), null);
      job.ApplyInfo(jobInfo);
    }

    /// <summary>
    /// Posting a JobInfo with only the state set closes the job; the returned info is applied back
    /// to the job.
    /// </summary>
    public void CloseJob(BulkJob job)
    {
      Api.JobInfo jobInfo = new Api.JobInfo() { state = Api.JobStateEnum.Closed, stateSpecified = true };
      jobInfo = ExecuteBulkRequest<Api.JobInfo>("/job/" + job.GetId(), jobInfo);
      job.ApplyInfo(jobInfo);
    }

    void BulkApi.CloseJob(BulkJob job)
    {
      CloseJob(job);
    }

    /// <summary>
    /// Same as CloseJob but requests the Aborted state.
    /// </summary>
    public void AbortJob(BulkJob job)
    {
      Api.JobInfo jobInfo = new Api.JobInfo() { state = Api.JobStateEnum.Aborted, stateSpecified = true };
      jobInfo = ExecuteBulkRequest<Api.JobInfo>("/job/" + job.GetId(), jobInfo);
      job.ApplyInfo(jobInfo);
    }

    void BulkApi.AbortJob(BulkJob job)
    {
      AbortJob(job);
    }

    /// <summary>
    /// Posts the query text as the raw batch body. The useSeparateJob parameter does not affect the
    /// request.
    /// </summary>
    public BulkBatch CreateQueryBatch(BulkJob job, string query, bool useSeparateJob)
    {
      if (job == null)
        throw new ArgumentNullException("job");
      if (string.IsNullOrEmpty(query))
        throw new ArgumentNullException("query");

      Api.BatchInfo batchInfo = ExecuteBulkRequest<Api.BatchInfo>("/job/" + job.GetId() + "/batch", query);

      BulkBatch batch = new BulkBatch(job);
      batch.ApplyInfo(batchInfo);
      return batch;
    }

    /// <summary>
    /// Opens a batch upload without sending it. The request and its gzip stream are returned
    /// through BatchRequestState for BulkXmlWriter to fill. SubmitBatchStream must be called
    /// afterwards to finish and send it.
    /// </summary>
    public BulkXmlWriter CreateBatchStream(BulkJob job, BulkColumn[] fields)
    {
      if (job == null)
        throw new ArgumentNullException("job");
      if (fields == null || fields.Length == 0)
        throw new ArgumentNullException("fields");

      BatchRequestState state = new BatchRequestState();
      ExecuteBulkRequest<object>("/job/" + job.GetId() + "/batch", state);
      return new BulkXmlWriter(state.Request, state.Stream, job.GetObjectName(), fields, this.IsReadOnlyCache());
    }

    /// <summary>
    /// Completes the writer's document, then reads the server reply for the request opened by
    /// CreateBatchStream. An XML error body with a message becomes a SalesforceException; otherwise
    /// the WebException is rethrown.
    /// </summary>
    public BulkBatch SubmitBatchStream(BulkJob job, BulkXmlWriter batchStream)
    {
      if (job == null)
        throw new ArgumentNullException("job");
      if (batchStream == null)
        throw new ArgumentNullException("batchStream");

      batchStream.Complete();

      Api.BatchInfo batchInfo = null;
      try
      {
        batchInfo = DeserializeResponse<Api.BatchInfo>((HttpWebResponse)batchStream.GetRequest().GetResponse());
      }
      catch (WebException x)
      {
        if (x.Response != null)
        {
          HttpWebResponse response = (HttpWebResponse)x.Response;
          Api.Error error = DeserializeResponse<Api.Error>(response);
          if (error != null && !string.IsNullOrEmpty(error.exceptionMessage))
            throw new SalesforceException(error.exceptionMessage, x);
        }
        throw;
      }

      BulkBatch batch = new BulkBatch(job);
      batch.ApplyInfo(batchInfo);
      return batch;
    }

    public void RefreshBatch(BulkBatch batch)
    {
      Api.BatchInfo batchInfo = ExecuteBulkRequest<Api.BatchInfo>("/job/" + batch.GetJob().GetId() + "/batch/" + batch.GetId(), null);
      batch.ApplyInfo(batchInfo);
    }

    void BulkApi.RefreshBatch(BulkBatch batch)
    {
      RefreshBatch(batch);
    }

    /// <summary>
    /// One request lists all batches of the job. Only batches found in the dictionary and belonging
    /// to this job are updated, and unknown ids are ignored.
    /// </summary>
    public void RefreshBatches(BulkJob job, Dictionary<string, BulkBatch> batches)
    {
      Api.BatchInfoList batchInfoList = ExecuteBulkRequest<Api.BatchInfoList>("/job/" + job.GetId() + "/batch", null);

      foreach (Api.BatchInfo batchInfo in batchInfoList.batchInfo)
      {
        BulkBatch batch;
        if (batches.TryGetValue(batchInfo.id, out batch))
        {
          if (batch.GetJob().GetId() == batchInfo.jobId)
            batch.ApplyInfo(batchInfo);
        }
      }
    }

    /// <summary>
    /// Adds an error to the collection for each failed record's error that has a non-empty message;
    /// successful records are skipped.
    /// </summary>
    public void CollectBatchErrors(BulkBatch batch, SalesforceErrorCollection errors)
    {
      Api.BatchResult batchResult = ExecuteBulkRequest<Api.BatchResult>("/job/" + batch.GetJob().GetId() + "/batch/" + batch.GetId() + "/result", null);

      foreach (var r in batchResult.result)
        if (!r.success)
        {
          foreach (var e in r.errors)
          {
            if (!string.IsNullOrEmpty(e.message))
              errors.AddError(new SalesforceError((int)e.statusCode, e.message, e.fields));
          }
        }
    }

    /// <summary>
    /// Calls back once per record in result order with its id, success flag and error text.
    /// Multiple error messages are joined with line breaks, and the text is null for successful
    /// records.
    /// </summary>
    public void ReadBatchResults(BulkBatch batch, Action<string, bool, string> callback)
    {
      Api.BatchResult batchResult = ExecuteBulkRequest<Api.BatchResult>("/job/" + batch.GetJob().GetId() + "/batch/" + batch.GetId() + "/result", null);

      foreach (var r in batchResult.result)
      {
        string message = null;
        if (!r.success && r.errors != null && r.errors.Length > 0)
        {
          StringBuilder sb = new StringBuilder();
          foreach (var e in r.errors)
          {
            if (sb.Length > 0)
              sb.AppendLine();
            sb.Append(e.message);
          }
          message = sb.ToString();
        }
        callback(r.id, r.success, message);
      }
    }

    /// <summary>
    /// Only valid for query jobs. It returns the ids of the result sets, which GetQueryResultChunk
    /// or GetBatchResultStream then fetch one by one.
    /// </summary>
    public string[] GetQueryResultIds(BulkBatch batch)
    {
      if (batch == null)
        throw new ArgumentNullException("batch");
      if (batch.GetJob().GetOperation() != BulkOperation.Query)
        throw new InvalidOperationException("Invalid operation.");

      Api.QueryResultList queryResultList = ExecuteBulkRequest<Api.QueryResultList>("/job/" + batch.GetJob().GetId() + "/batch/" + batch.GetId() + "/result", null);
      return queryResultList.result;
    }

    string[] BulkApi.GetQueryResultIds(BulkBatch batch)
    {
      return GetQueryResultIds(batch);
    }

    public Api.QueryResult GetQueryResultChunk(BulkBatch batch, string queryId)
    {
      return ExecuteBulkRequest<Api.QueryResult>("/job/" + batch.GetJob().GetId() + "/batch/" + batch.GetId() + "/result/" + queryId, null);
    }

    Api.QueryResult BulkApi.GetQueryResultChunk(BulkBatch batch, string queryId)
    {
      return GetQueryResultChunk(batch, queryId);
    }

    public Stream GetBatchResultStream(BulkBatch batch, string resultId)
    {
      // Requesting Stream makes ExecuteBulkRequest return the undecoded response stream, so the
      // caller must read and dispose it.
      return ExecuteBulkRequest<Stream>("/job/" + batch.GetJob().GetId() + "/batch/" + batch.GetId() + "/result/" + resultId, null);
    }

    Stream BulkApi.GetBatchResultStream(BulkBatch batch, string queryId)
    {
      return GetBatchResultStream(batch, queryId);
    }

    /// <summary>
    /// Writes each result id into ids starting at startIndex. For example, startIndex 10 and three
    /// results fill slots 10 to 12, so the array must already be large enough.
    /// </summary>
    public void CopyBatchResultIds(BulkBatch batch, string[] ids, int startIndex)
    {
      Api.BatchResult batchResult = ExecuteBulkRequest<Api.BatchResult>("/job/" + batch.GetJob().GetId() + "/batch/" + batch.GetId() + "/result", null);

      foreach (var r in batchResult.result)
        ids[startIndex++] = r.id;
    }

    /// <summary>
    /// Sends one bulk request inside InvokeApiCall. A null body means GET; a body means POST of a
    /// gzip-compressed payload. Strings are sent as raw UTF-8 query text, and other objects are
    /// XML-serialised. A BatchRequestState is handed the open request and stream instead of being
    /// sent.
    /// </summary>
    private TResult ExecuteBulkRequest<TResult>(string resourceUri, object data = null)
    {
      return InvokeApiCall(() =>
      {
        // Because bulkEndpoint starts with a slash, this keeps only the scheme, host and port of
        // the SOAP endpoint.
        Uri uri = new Uri(syncBinding.Endpoint.Address.Uri, bulkEndpoint + resourceUri);
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
        request.Headers.Add("Content-Encoding", "gzip");
        request.Headers.Add("Accept-Encoding", "gzip");
        // The bulk API authenticates with the SOAP session id in this header rather than a bearer
        // token.
        request.Headers.Add("X-SFDC-Session", sessionHeader.sessionId);
        request.KeepAlive = true;
        request.UserAgent = "Devart dotConnect for Salesforce";
        request.ContentType = "application/xml;charset=\"utf-8\"";
        request.Accept = "application/xml";
        request.Method = data != null ? "POST" : "GET";

        HttpWebResponse response = null;
        try
        {
          if (data != null)
          {
            GZipStream requestStream = new GZipStream(request.GetRequestStream(), CompressionMode.Compress);
            if (data is BatchRequestState)
            {
              ((BatchRequestState)data).Request = request;
              ((BatchRequestState)data).Stream = requestStream;
              // The request is left unsent and the compressed stream open; BulkXmlWriter owns both
              // from here.
              return default(TResult);
            }
            using (requestStream)
            {
              if (data is string)
              {
                // if query
                byte[] result = Encoding.UTF8.GetBytes((string)data);
                requestStream.Write(result, 0, result.Length);
              }
              else
                new XmlSerializer(data.GetType()).Serialize(requestStream, data);
            }
          }
          response = (HttpWebResponse)request.GetResponse();
        }
        catch (WebException ex)
        {
          if (ex.Response != null)
          {
            response = (HttpWebResponse)ex.Response;
            Api.Error error = DeserializeResponse<Api.Error>(response);
            // A service error with a message is rethrown as SessionExpiredException, flagged when
            // its code is "InvalidSessionId"; other failures rethrow the original WebException.
            if (error != null && !String.IsNullOrEmpty(error.exceptionMessage))
              throw new SessionExpiredException(error.exceptionMessage, "InvalidSessionId".Equals(error.exceptionCode), ex);
          }
          throw;
        }

        // The Stream case casts through object because TResult is only known to be Stream at run
        // time.
        if (typeof(TResult).Equals(typeof(Stream)))
          return (TResult)(object)GetResponseStream(response);
        else
          return DeserializeResponse<TResult>(response);
      });
    }

    /// <summary>
    /// Returns the body stream, unzipped when the response says gzip. A declared length of zero is
    /// treated as an invalid response. An unknown length of -1 is allowed through.
    /// </summary>
    private static Stream GetResponseStream(HttpWebResponse response)
    {
      if (response.ContentLength == 0)
        throw new InvalidOperationException("Can't read. Invalid response from service.");
      Stream stream = response.GetResponseStream();
      if (response.ContentEncoding == "gzip")
        stream = new GZipStream(response.GetResponseStream(), CompressionMode.Decompress);
      return stream;
    }

    /// <summary>
    /// XML-deserialises the whole body into T and disposes the stream afterwards.
    /// </summary>
    private static T DeserializeResponse<T>(HttpWebResponse response)
    {
      using (Stream stream = GetResponseStream(response))
      {
        return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
      }
    }

    #endregion

    public ObjectInfoCache GetServiceContext()
    {
      return this.objectInfoCache;
    }

    #region Analytics

    /// <summary>
    /// Report ids are appended after this path; it pins the REST API to version 59.0.
    /// </summary>
    private const string analyticsEndpoint = "/services/data/v59.0/analytics/reports/";

    /// <summary>
    /// GETs the describe resource of a report on the same host as the SOAP endpoint, authenticated
    /// with the session id as a bearer token.
    /// </summary>
    public JObject DescribeReport(String resourceUri)
    {
      return InvokeApiCall(() =>
      {
        string uri = string.Format("https://{0}{1}{2}/describe", syncBinding.Endpoint.Address.Uri.Host, analyticsEndpoint, resourceUri);

        return ReadJObjectJson(uri, "GET", null);
      });
    }

    public JObject RunReport(String resourceUri, string data)
    {
      // Connects up front because the URI is built from syncBinding here, outside the
      // InvokeApiCall wrapper.
      SafeCreateConnection();
      string uri = string.Format("https://{0}{1}{2}", syncBinding.Endpoint.Address.Uri.Host, analyticsEndpoint, resourceUri);

      // Without a body the report is fetched with GET; with a body its JSON is POSTed to the same
      // resource.
      if (string.IsNullOrEmpty(data))
      {
        return InvokeApiCall(() => ReadJObjectJson(uri, "GET", null));
      }

      byte[] result = Encoding.UTF8.GetBytes(data);
      using (MemoryStream stream = new MemoryStream())
      {
        stream.Write(result, 0, result.Length);
        stream.Position = 0;

        return InvokeApiCall(() => ReadJObjectJson(uri, "POST", stream));
      }
    }

    /// <summary>
    /// Sends a JSON request with the session id as a bearer token and parses the reply as a JSON
    /// object. A body is copied unbuffered with a fixed Content-Length. Failures become
    /// ApiRequestException, carrying the parsed JSON error body when the reply is JSON, which
    /// InvokeApiCall then reads.
    /// </summary>
    private JObject ReadJObjectJson(String resourceUri, String method, MemoryStream data)
    {
      HttpWebRequest request = CreateRequest(resourceUri);
      request.Headers.Add("Authorization", "Bearer " + sessionHeader.sessionId);
      request.KeepAlive = true;
      request.ContentType = "application/json;charset=UTF-8";
      request.Method = method;

      if (data != null)
      {
        request.Accept = "application/json";
        request.Headers.Add("Accept-Encoding", "gzip");
        request.KeepAlive = false;
        request.AllowWriteStreamBuffering = false;
        request.ContentLength = data.Length;

        using (Stream stream = request.GetRequestStream())
        {
          StreamExtensions.CopyTo(data, stream);
        }
      }
      else
      {
        // An explicit zero length is needed for a body-less request, including a GET.
        request.ContentLength = 0;
      }

      HttpWebResponse response = null;
      try
      {
        response = (HttpWebResponse)request.GetResponse();

        return ParseJsonObject(response, true);
      }
      catch (WebException webExc)
      {
        string errorMessage = "Error accessing web service.";
        if (!string.IsNullOrEmpty(webExc.Message))
          errorMessage = webExc.Message;

        if (webExc.Response != null)
        {
          response = (HttpWebResponse)webExc.Response;

          if (response.ContentType != null && response.ContentType.Contains("json"))
          {
            var result = ParseJsonToken(response, false);

            throw new ApiRequestException(errorMessage, webExc, response.StatusCode, result);
          }
          else
            throw new ApiRequestException(errorMessage, webExc, response.StatusCode, null);
        }
        else
        {
          throw new ApiRequestException(errorMessage, webExc);
        }
      }
    }

    private HttpWebRequest CreateRequest(string resourceUri)
    {
      return CreateRequest(new Uri(resourceUri));
    }

    /// <summary>
    /// GetRequestTimeout() is in seconds; both timeouts are converted to milliseconds, so 60
    /// becomes 60000.
    /// </summary>
    private HttpWebRequest CreateRequest(Uri resourceUri)
    {
      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(resourceUri);
      request.Timeout = GetRequestTimeout() * 1000;
      request.ReadWriteTimeout = GetRequestTimeout() * 1000;
      request.UserAgent = "dotConnect for Salesforce";

      return request;
    }

    #endregion
    /// <summary>
    /// Reads the whole body as text, unzipping when gzip-encoded, and trims surrounding whitespace.
    /// </summary>
    private string ReadResponseStream(HttpWebResponse data)
    {
      Stream stream = data.GetResponseStream();
      if (data.ContentEncoding == "gzip")
        stream = new GZipStream(stream, CompressionMode.Decompress);
      using (StreamReader reader = new StreamReader(stream))
      {
        return reader.ReadToEnd().Trim();
      }
    }

    /// <summary>
    /// With throwException false, a body that is not a JSON object is still returned as an object:
    /// an empty body gives {"status":"ok"}, and the text "Done" gives {"status":"Done"}. With
    /// throwException true, an empty body returns null and malformed text throws.
    /// </summary>
    public JObject ParseJsonObject(HttpWebResponse data, bool throwException = true)
    {
      string responseString = ReadResponseStream(data).Trim();

      JObject result = SafeParseJson(responseString, throwException, JObject.Parse);
      if (result == null && !throwException)
      {
        result = new JObject();
        if (responseString == string.Empty)
          result.Add("status", JToken.FromObject("ok"));
        else
          result.Add("status", JToken.FromObject(responseString));
      }

      return result;
    }

    public JArray ParseJsonArray(HttpWebResponse data, bool throwException = true)
    {
      return SafeParseJson(data, throwException, JArray.Parse);
    }

    /// <summary>
    /// JSON syntax errors are swallowed here. They are then reported as InvalidOperationException
    /// only when throwError is set and the body is non-empty. An empty body always returns null.
    /// </summary>
    protected T SafeParseJson<T>(string responseBody, bool throwError, Func<string, T> parse)
      where T : JContainer
    {
      if (!String.IsNullOrEmpty(responseBody))
        try
        {
          var result = parse(responseBody);
          if (result != null)
            return result;
        }
        catch (JsonReaderException)
        {
        }

      if (throwError && !String.IsNullOrEmpty(responseBody))
        throw new InvalidOperationException("Invalid response from service.");
      return default(T);
    }

    private T SafeParseJson<T>(HttpWebResponse response, bool throwError, Func<string, T> parse)
      where T : JContainer
    {
      string result = ReadResponseStream(response);

      return SafeParseJson(result, throwError, parse);
    }

    /// <summary>
    /// Looks at the first token: an object or an array is loaded, and anything else, such as a bare
    /// string, counts as unparseable.
    /// </summary>
    public JContainer ParseJsonToken(HttpWebResponse response, bool throwException = true)
    {
      return SafeParseJson<JContainer>(response, throwException, json =>
      {
        using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
        {
          if (reader.Read())
          {
            if (reader.TokenType == JsonToken.StartObject)
              return JObject.Load(reader);
            else if (reader.TokenType == JsonToken.StartArray)
              return JArray.Load(reader);
          }
        }
        return null;
      });
    }

    /// <summary>
    /// Copies the settings so later changes by the caller do not affect this connection. In cache
    /// mode it fills in default cache and metadata file names. It also creates the operation
    /// factory, metadata provider and object cache, all bound to this connection.
    /// </summary>
    public SalesforceConnection2(ConnectionSettings settings)
    {
      this.lockObject = new object();

      this._settings = settings.Clone();
      this.cacheFileName = settings.CacheFileName;
      this.metadataFileName = settings.MetadataFileName;

      if (!_settings.UseOAuth)
      {
        if (string.IsNullOrEmpty(cacheFileName))
          cacheFileName = BuildCacheFileName(settings);

        // The metadata file sits next to the cache file: "abc.db" gives "abc_metadata.db" in the
        // same folder.
        if (string.IsNullOrEmpty(metadataFileName))
          metadataFileName = Path.Combine(Path.GetDirectoryName(cacheFileName), Path.GetFileNameWithoutExtension(cacheFileName) + "_metadata.db");
      }

      this.SetOperationFactory(new OperationFactory2(this));
      this.SetMetaDataProvider(new MetaDataProvider2(this));

      // All-or-none is requested for every create, update and delete this connection sends.
      allOrNone = new AllOrNoneHeader() { allOrNone = true };
      this.objectInfoCache = new ObjectInfoCache(this);

      callOptions = new CallOptions();
      callOptions.client = "YOUR_CLIENT_ID";
    }

    /// <summary>
    /// Turns header options into the SOAP header fields used by later calls. A header is set to
    /// null when its option is at the default, so it is not sent. For example, BatchSize 500 sends
    /// no QueryOptions, while 200 sends batchSize 200.
    /// </summary>
    internal void ApplyHeaderOptions(HeaderOptions value)
    {
      if (value.UpdateMru)
      {
        mruHeader = new MruHeader();
        mruHeader.updateMru = value.UpdateMru;
      }
      else
        mruHeader = null;

      if (value.TriggerAutoResponseEmail || value.TriggerOtherEmail || value.TriggerUserEmail)
      {
        emailHeader = new EmailHeader();
        emailHeader.triggerAutoResponseEmail = value.TriggerAutoResponseEmail;
        emailHeader.triggerOtherEmail = value.TriggerOtherEmail;
        emailHeader.triggerUserEmail = value.TriggerUserEmail;
      }
      else
        emailHeader = null;

      if (value.BatchSize != 500)
      {
        queryOptions = new QueryOptions();
        queryOptions.batchSize = value.BatchSize;
        queryOptions.batchSizeSpecified = true;
      }
      else
        queryOptions = null;

      if (value.UseAssignmentRules)
      {
        assignmentRuleHeader = new AssignmentRuleHeader();
        assignmentRuleHeader.useDefaultRule = true;
      }
      else
        assignmentRuleHeader = null;
    }

    /// <summary>
    /// In direct (OAuth) mode this only connects. Otherwise it obtains the shared cache and loads
    /// or refreshes metadata inside a cache transaction. It connects to the service only when the
    /// cache is not used or the metadata must be loaded from the server.
    /// </summary>
    public void Login()
    {
      if (_settings.UseOAuth)
      {
        SafeCreateConnection();
        return;
      }

      dbCache = FileCache.Instance().GetOrAdd(
        cacheFileName,
        metadataFileName,
        _settings.UseCacheFullLoad,
        out dbMetaData);

      try
      {
        if (!_settings.UseCache)
          SafeCreateConnection();

        dbCache.BeginTransaction();
        try
        {
          using (CacheTransaction transaction = dbCache.CreateTransaction())
          {
            // First use of a cache: metadata comes from the server, and every cached table is
            // disabled and cached model info invalidated, since both were built without current
            // metadata.
            if (!dbMetaData.MetaDataLoaded(transaction))
            {
              SafeCreateConnection();
              dbMetaData.LoadMetaData(this);

              List<string> cachedObjects = dbCache.GetTableNames();
              foreach (string objName in cachedObjects)
                dbCache.DisableItem(objName);
              dbMetaData.InvalidateModelInfoIfExists(transaction);
            }
            else
            {
              dbMetaData.AssignMetaData(transaction);
              if (_settings.EnableMetaDataUpdates)
                dbMetaData.StartMetaDataUpdate(this, dbCache);
            }

            // With forced caching, tables not yet cached are added using the configured interval
            // in seconds.
            if (_settings.ForceCaching)
              dbCache.AddMissingTables(_settings.ForceCachingInterval, RefreshIntervalUnit.Second, false, dbMetaData);
          }
        }
        finally
        {
          dbCache.EndTransaction();
        }
      }
      catch
      {
        // The cache reference taken above is released on any failure, so a failed login does not
        // keep it held.
        FileCache.Instance().Release(dbCache, dbMetaData);
        throw;
      }
    }

    /// <summary>
    /// Drops the session and releases the cache reference. Fields are nulled, so a second call
    /// finds nothing to release.
    /// </summary>
    public void Logout()
    {
      if (syncBinding != null)
      {
        SafeCloseConnection();
      }

      if (dbCache != null)
      {
        FileCache.Instance().Release(dbCache, dbMetaData);
        dbCache = null;
      }

      dbMetaData = null;
    }

    IOperationFactory IService.OperationFactory
    {
      get { return this.operationFactory; }
    }

    private void SetOperationFactory(IOperationFactory value)
    {
      this.operationFactory = value;
    }

    IMetaDataProvider IService.MetaDataProvider
    {
      get { return this.metaDataProvider; }
    }

    private void SetMetaDataProvider(IMetaDataProvider value)
    {
      this.metaDataProvider = value;
    }

    int IService.SendTimeout
    {
      get
      {
        return sendTimeout;
      }
      // A change takes effect on the live binding at once; a value of zero or less means no limit.
      set
      {
        if (sendTimeout != value)
        {
          sendTimeout = value;
          if (binding != null)
            binding.SendTimeout = sendTimeout > 0 ? TimeSpan.FromSeconds(sendTimeout) : TimeSpan.MaxValue;
        }
      }
    }

    /// <summary>
    /// Direct mode has no metadata store, so access throws instead of returning null.
    /// </summary>
    IMetadataSource BulkApi.MetaDataModel
    {
      get
      {
        if (_settings.UseOAuth)
          throw new InvalidOperationException("Metadata are not available in direct mode.");

        return this.dbMetaData;
      }
    }

    CacheSession BulkApi.DbCache
    {
      get
      {
        if (_settings.UseOAuth)
          throw new InvalidOperationException("Cache is not available in direct mode.");

        return this.dbCache;
      }
    }

    public bool IsCacheEnabled()
    {
      return _settings.EnableCache;
    }

    bool BulkApi.IsCacheEnabled()
    {
      return this.IsCacheEnabled();
    }

    public bool UsesSandbox()
    {
      return _settings.UseSandboxEnvironment;
    }

    bool BulkApi.UsesSandbox()
    {
      return this.UsesSandbox();
    }

    public bool IsReadOnlyCache()
    {
      return _settings.ReadOnlyCache;
    }

    bool BulkApi.IsReadOnlyCache()
    {
      return this.IsReadOnlyCache();
    }

    public bool IsDirectMode()
    {
      return _settings.UseOAuth;
    }

    bool BulkApi.IsDirectMode()
    {
      return this.IsDirectMode();
    }

    /// <summary>
    /// Returns the Namespace setting, not the login user name.
    /// </summary>
    public string GetUserName()
    {
      return _settings.Namespace;
    }

    /// <summary>
    /// Connects first so both values are available, even before any other call.
    /// </summary>
    public void GetSessionInfo(out string sessionId, out Uri serverUrl)
    {
      SafeCreateConnection();

      sessionId = sessionHeader.sessionId;
      serverUrl = syncBinding.Endpoint.Address.Uri;
    }

    /// <summary>
    /// Sends the query with the current query options, MRU header and package version header;
    /// QueryAll and QueryMore below send neither the MRU nor the package header.
    /// </summary>
    public QueryResult Query(string queryString)
    {
      return InvokeApiCall(() =>
      {
        QueryResult result;
        syncBinding.query(sessionHeader, callOptions, queryOptions, mruHeader, packageVersionHeader, queryString, out result);
        return result;
      });
    }

    QueryResult BulkApi.Query(string queryString)
    {
      return Query(queryString);
    }

    public QueryResult QueryAll(string queryString)
    {
      return InvokeApiCall(() =>
      {
        QueryResult result;
        syncBinding.queryAll(sessionHeader, callOptions, queryOptions, queryString, out result);
        return result;
      });
    }

    public QueryResult QueryMore(string queryString)
    {
      return InvokeApiCall(() =>
      {
        QueryResult result;
        syncBinding.queryMore(sessionHeader, callOptions, queryOptions, queryString, out result);

        return result;
      });
    }

    QueryResult BulkApi.QueryMore(string queryString)
    {
      return QueryMore(queryString);
    }

    /// <summary>
    /// A non-empty assignmentRuleId replaces the connection-wide assignment header for this call
    /// only. After the call, ProcessErrors throws if any record failed.
    /// </summary>
    public SaveResult[] Create(sObject[] sObjects, string assignmentRuleId)
    {
      SaveResult[] results = InvokeApiCall(() =>
      {
        AssignmentRuleHeader assignmentRuleHeader = this.assignmentRuleHeader;
        if (!string.IsNullOrEmpty(assignmentRuleId))
        {
          assignmentRuleHeader = new AssignmentRuleHeader();
          assignmentRuleHeader.assignmentRuleId = assignmentRuleId;
        }

        LimitInfo[] limitInfos;
        SaveResult[] saveResults;
        syncBinding.create(sessionHeader, callOptions, assignmentRuleHeader, mruHeader, null, null, null, allOrNone, null, null, null, packageVersionHeader, emailHeader, sObjects, out limitInfos, out saveResults);

        return saveResults;
      });
      ProcessErrors(results);
      return results;
    }

    SaveResult[] BulkApi.Create(sObject[] sObjects, string assignmentRuleId)
    {
      return Create(sObjects, assignmentRuleId);
    }

    /// <summary>
    /// Same header handling and error check as Create, applied to updates.
    /// </summary>
    public SaveResult[] Update(sObject[] sObjects, string assignmentRuleId)
    {
      SaveResult[] results = InvokeApiCall(() =>
      {
        AssignmentRuleHeader assignmentRuleHeader = this.assignmentRuleHeader;
        if (!string.IsNullOrEmpty(assignmentRuleId))
        {
          assignmentRuleHeader = new AssignmentRuleHeader();
          assignmentRuleHeader.assignmentRuleId = assignmentRuleId;
        }

        LimitInfo[] limitInfos;
        SaveResult[] saveResults;
        syncBinding.update(sessionHeader, callOptions, assignmentRuleHeader, mruHeader, null, null, null, allOrNone, null, null, null, packageVersionHeader, emailHeader, null, sObjects, out limitInfos, out saveResults);

        return saveResults;
      });
      ProcessErrors(results);
      return results;
    }

    SaveResult[] BulkApi.Update(sObject[] sObjects, string assignmentRuleId)
    {
      return Update(sObjects, assignmentRuleId);
    }


    /// <summary>
    /// Deletes by id under the all-or-none header; per-record errors surface through ProcessErrors
    /// as one exception.
    /// </summary>
    public DeleteResult[] Delete(string[] ids)
    {
      DeleteResult[] results = InvokeApiCall(() =>
      {
        LimitInfo[] limitInfos;
        DeleteResult[] deleteResults;
        syncBinding.delete(sessionHeader, callOptions, packageVersionHeader, null, emailHeader, null, null, null, allOrNone, null, null, null, ids, out limitInfos, out deleteResults);

        return deleteResults;
      });
      ProcessErrors(results);
      return results;
    }

    public DescribeGlobalResult DescribeGlobal()
    {
      return InvokeApiCall<DescribeGlobalResult>(DescribeGlobalCore);
    }

    DescribeGlobalResult BulkApi.DescribeGlobal()
    {
      return DescribeGlobal();
    }

    public DescribeSObjectResult[] DescribeSObjects(string[] objectNames)
    {
      return InvokeApiCall(() =>
      {
        DescribeSObjectResult[] describeSObjectResults;
        syncBinding.describeSObjects(sessionHeader, callOptions, packageVersionHeader, null, objectNames, out describeSObjectResults);

        return describeSObjectResults;
      });
    }

    public DescribeSObjectResult DescribeSObject(string objectName)
    {
      return InvokeApiCall(() =>
      {
        DescribeSObjectResult describeSObjectResult;
        syncBinding.describeSObject(sessionHeader, callOptions, packageVersionHeader, null, objectName, out describeSObjectResult);

        return describeSObjectResult;
      });
    }


    DescribeSObjectResult BulkApi.DescribeSObject(string objectName)
    {
      return DescribeSObject(objectName);
    }

    public DateTime GetServerTimestamp()
    {
      return InvokeApiCall<DateTime>(GetServerTimestampCore);
    }

    DateTime BulkApi.GetServerTimestamp()
    {
      return GetServerTimestamp();
    }

    public string[] GetUpdatedIds(string objectName, DateTime startDate, DateTime endDate, out DateTime latestCovered)
    {
      GetUpdatedResult result = InvokeApiCall(() =>
      {
        GetUpdatedResult updatedResult;
        syncBinding.getUpdated(sessionHeader, callOptions, objectName, startDate, endDate, out updatedResult);

        return updatedResult;
      });
      // latestCovered reports how far the server's change window actually reached, for use as the
      // next start date.
      latestCovered = result.latestDateCovered;

      return result.ids;
    }

    public string[] GetDeletedIds(string objectName, DateTime startDate, DateTime endDate, out DateTime latestCovered)
    {
      GetDeletedResult result = InvokeApiCall(() =>
      {
        GetDeletedResult deletedResult;
        syncBinding.getDeleted(sessionHeader, callOptions, objectName, startDate, endDate, out deletedResult);

        return deletedResult;
      });
      latestCovered = result.latestDateCovered;

      // No deleted records gives null rather than an empty array.
      if (result.deletedRecords == null)
        return null;

      return result.deletedRecords.Select(rec => rec.id).ToArray();
    }

    /// <summary>
    /// Wraps retrieved records in a QueryResult marked done, so callers can handle them like a
    /// single-page query.
    /// </summary>
    public QueryResult RetrieveRecords(string fieldList, string objectName, string[] ids)
    {
      sObject[] sobjects = InvokeApiCall(() =>
      {
        sObject[] retrieved;
        syncBinding.retrieve(sessionHeader, callOptions, queryOptions, mruHeader, packageVersionHeader, fieldList, objectName, ids, out retrieved);

        return retrieved;
      });

      QueryResult result = new QueryResult()
      {
        records = sobjects,
        size = sobjects.Length,
        done = true
      };
      return result;
    }

    /// <summary>
    /// Lets ExecuteBulkRequest hand back the open request and compressed stream for a batch upload
    /// instead of sending it.
    /// </summary>
    private sealed class BatchRequestState
    {
      internal HttpWebRequest Request;
      internal Stream Stream;
    }

    /// <summary>
    /// Raised by bulk requests when the service returns an error message; IsInvalidSession is true
    /// only when the error code is "InvalidSessionId".
    /// </summary>
    private sealed class SessionExpiredException : Exception
    {
      internal readonly bool IsInvalidSession;

      internal SessionExpiredException(string message, bool isInvalidSession, Exception innerException)
        : base(message, innerException)
      {
        this.IsInvalidSession = isInvalidSession;
      }
    }
  }
}
