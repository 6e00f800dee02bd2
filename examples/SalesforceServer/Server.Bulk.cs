using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace SalesforceServer
{
    // The Bulk API (XML jobs) and the OAuth refresh.
    //   POST /job                          a jobInfo: a new open job; POST /job/<id> with a state: close or abort it
    //   GET  /job/<id>                     the jobInfo with its batch and record counts
    //   POST /job/<id>/batch               an <sObjects> document (insert, update, upsert, delete) or a SOQL text
    //                                      (query): a batch, run at once, so it is Completed (or Failed) when read
    //   GET  /job/<id>/batch[/<batch>]     the batchInfoList or one batchInfo
    //   GET  /job/<id>/batch/<batch>/result[/<result>]   the per-record results, or for a query the result-list and
    //                                      the queryResult of its records
    // Every call carries the SOAP session in X-SFDC-Session; an error comes back as HTTP 400 with an <error>.
    public sealed partial class Server
    {
        private const string BulkPath = "/services/async/59.0";
        private static readonly XNamespace D = "http://www.force.com/2009/06/asyncapi/dataload";
        private readonly Dictionary<string, Job> jobs = new Dictionary<string, Job>();
        private int nextJob = 1;

        private sealed class Job
        {
            public string Id, Operation, Object, ExternalIdFieldName, ConcurrencyMode, ContentType, State = "Open", Created;
            public List<Batch> Batches = new List<Batch>();
        }

        private sealed class Batch
        {
            public string Id, State = "Completed", StateMessage, Created, ResultId;
            public List<XElement> Results = new List<XElement>();
            public Soql Query;
            public List<Dictionary<string, string>> Rows;
            public int Processed, Failed;
        }

        private sealed class BulkError : Exception
        {
            public BulkError(string code, string message) : base(message)
            {
                Code = code;
            }

            public string Code { get; }
        }

        private string Bulk(HttpListenerRequest request, string path, string body, ref int status)
        {
            try
            {
                lock (gate)
                {
                    if (request.Headers["X-SFDC-Session"] == null || !sessions.Contains(request.Headers["X-SFDC-Session"]))
                        throw new BulkError("InvalidSessionId", "Invalid session id");
                    // "/job/<id>/batch/" splits into ["job", "<id>", "batch"]. Only a success
                    // carries the XML declaration.
                    return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Bulk(request.HttpMethod, path.Trim('/').Split('/'), body).ToString(SaveOptions.DisableFormatting);
                }
            }
            catch (BulkError error)
            {
                status = 400;
                return new XElement(D + "error", new XElement(D + "exceptionCode", error.Code), new XElement(D + "exceptionMessage", error.Message)).ToString();
            }
        }

        private XElement Bulk(string method, string[] parts, string body)
        {
            if (parts[0] != "job")
                throw new BulkError("InvalidUrl", "unknown resource");
            if (parts.Length == 1 && method == "POST")
            {
                XElement info = XElement.Parse(body);
                // Ids are "750", a 12-digit counter, then "AAA". The first job is
                // 750000000000001AAA. Batches (751) and query results (752) share the counter, so
                // no two numbers repeat.
                Job created = new Job
                {
                    Id = "750" + (nextJob++).ToString("D12", CultureInfo.InvariantCulture) + "AAA",
                    Operation = (string)info.Element(D + "operation"),
                    Object = Type((string)info.Element(D + "object")).Name,
                    ExternalIdFieldName = (string)info.Element(D + "externalIdFieldName"),
                    ConcurrencyMode = (string)info.Element(D + "concurrencyMode") ?? "Parallel",
                    ContentType = (string)info.Element(D + "contentType") ?? "XML",
                    Created = Now()
                };
                // An upsert job needs an external id field the object knows; a missing name is
                // checked as "".
                if (created.Operation == "upsert" && Type(created.Object).Field(created.ExternalIdFieldName ?? "") == null)
                    throw new BulkError("InvalidJob", "External ID was blank or invalid for " + created.Object);
                jobs.Add(created.Id, created);
                return JobInfo(created);
            }
            Job job;
            if (parts.Length < 2 || !jobs.TryGetValue(parts[1], out job))
                throw new BulkError("InvalidJob", "Invalid job id");
            if (parts.Length == 2)
            {
                if (method == "POST")
                {
                    // The job must still be Open. The new state is taken as sent, with no check of
                    // its value.
                    string state = (string)XElement.Parse(body).Element(D + "state");
                    if (job.State != "Open")
                        throw new BulkError("InvalidJobState", "Job is not open: " + job.State);
                    job.State = state;
                }
                return JobInfo(job);
            }
            if (parts.Length == 3 && method == "POST")
            {
                if (job.State != "Open")
                    throw new BulkError("InvalidJobState", "Job is not open: " + job.State);
                // The batch runs before the reply, so the batchInfo returned already holds its
                // final state and counts.
                Batch added = new Batch { Id = "751" + (nextJob++).ToString("D12", CultureInfo.InvariantCulture) + "AAA", Created = Now() };
                job.Batches.Add(added);
                Run(job, added, body);
                return BatchInfo(job, added);
            }
            if (parts.Length == 3)
                return new XElement(D + "batchInfoList", job.Batches.Select(b => BatchInfo(job, b)));
            Batch batch = job.Batches.FirstOrDefault(b => b.Id == parts[3]);
            if (batch == null)
                throw new BulkError("InvalidBatch", "Invalid batch id");
            if (parts.Length == 4)
                return BatchInfo(job, batch);
            // Results exist only for a Completed batch. A Failed query batch has none.
            if (batch.State != "Completed")
                throw new BulkError("InvalidBatch", "Batch not completed");
            // For a DML batch, the per-record results come back whatever the path holds past
            // "result".
            if (batch.Query == null)
                return new XElement(D + "results", batch.Results);
            if (parts.Length == 5)
                return new XElement(D + "result-list", new XElement(D + "result", batch.ResultId));
            if (parts[5] != batch.ResultId)
                throw new BulkError("InvalidBatch", "Invalid result id");
            return new XElement(D + "queryResult", new XAttribute(XNamespace.Xmlns + "xsi", Xsi.NamespaceName), new XAttribute(XNamespace.Xmlns + "sf", S.NamespaceName),
                batch.Rows.Select(r => batch.Query.Record(D + "records", r)));
        }

        private void Run(Job job, Batch batch, string body)
        {
            if (job.Operation == "query")
            {
                try
                {
                    batch.Query = Soql.Parse(this, body);
                    batch.Rows = batch.Query.Run(false);
                    batch.Processed = batch.Rows.Count;
                    batch.ResultId = "752" + (nextJob++).ToString("D12", CultureInfo.InvariantCulture) + "AAA";
                }
                catch (SoapFault fault)
                {
                    batch.State = "Failed";
                    batch.StateMessage = fault.Code + ": " + fault.Message;
                }
                return;
            }
            SObjectType type = Type(job.Object);
            // Each record stands alone. A failed record counts in Failed, and earlier records stay
            // applied.
            foreach (XElement record in XElement.Parse(body).Elements(D + "sObject"))
            {
                Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (XElement element in record.Elements())
                    values[Reference(type, element)] = element.Attribute(Xsi + "nil") != null ? null : Lookup(type, element);
                string id;
                // Id is taken out so it is never written as a field. It is null when not sent.
                values.TryGetValue("Id", out id);
                values.Remove("Id");
                StatusCodeAndFields error = null;
                bool created = false;
                switch (job.Operation)
                {
                    case "insert":
                        id = Create(type, values, out error);
                        created = id != null;
                        break;
                    case "upsert":
                        string key = type.Field(job.ExternalIdFieldName).Name;
                        string value = key == "Id" ? id : values.ContainsKey(key) ? values[key] : null;
                        // With no key value the record is created. With one, the first row that
                        // matches is updated.
                        Dictionary<string, string> existing = value == null ? null : type.Rows.FirstOrDefault(r => key == "Id" ? SameId(r["Id"], value) : r[key] == value);
                        if (existing != null)
                        {
                            id = existing["Id"];
                            Update(id, values, null, out error);
                        }
                        else if (key == "Id" && value != null)
                            error = new StatusCodeAndFields("ENTITY_IS_DELETED", "entity is deleted or does not exist: " + value, "Id");
                        else
                        {
                            id = Create(type, values, out error);
                            created = id != null;
                        }
                        break;
                    case "update":
                        Update(id, values, null, out error);
                        break;
                    // Every operation other than insert, upsert and update deletes.
                    default:
                        Delete(id, out error);
                        break;
                }
                // Processed counts every record, failed or not.
                batch.Processed++;
                if (error != null)
                    batch.Failed++;
                batch.Results.Add(new XElement(D + "result",
                    error == null ? null : new XElement(D + "errors",
                        error.Field == null ? null : new XElement(D + "fields", error.Field),
                        new XElement(D + "message", error.Message), new XElement(D + "statusCode", error.Code)),
                    Value(D + "id", error == null ? id : null),
                    new XElement(D + "success", error == null ? "true" : "false"),
                    new XElement(D + "created", created ? "true" : "false")));
            }
        }

        // A relationship element (<Account><sObject>...</sObject></Account>) sets the reference field it names.
        private static string Reference(SObjectType type, XElement element)
        {
            // An element is a relationship only when it holds an sObject and the type has a
            // relationship by that name. Otherwise its own name is the field.
            FieldDef reference = element.Element(D + "sObject") == null ? null : type.Relationship(element.Name.LocalName);
            return reference == null ? element.Name.LocalName : reference.Name;
        }

        // The value of an element; for a relationship, the id of the parent that its field (Id or an external id) names.
        private string Lookup(SObjectType type, XElement element)
        {
            XElement parent = element.Element(D + "sObject");
            if (parent == null)
                return (string)element;
            // The first child that is not <type> names the parent. If it is nil, the reference is
            // cleared.
            XElement key = parent.Elements().FirstOrDefault(e => e.Name.LocalName != "type");
            if (key == null || key.Attribute(Xsi + "nil") != null)
                return null;
            SObjectType target = Type(type.Relationship(element.Name.LocalName).ReferenceTo);
            // An Id is used as given.
            if (key.Name.LocalName == "Id")
                return (string)key;
            FieldDef field = target.Field(key.Name.LocalName);
            Dictionary<string, string> row = field == null ? null : target.Rows.FirstOrDefault(r => r[field.Name] == (string)key);
            // An external id that matches no row is returned as it was sent.
            return row == null ? (string)key : row["Id"];
        }

        private XElement JobInfo(Job job)
        {
            // Batches finish on POST, so queued and in-progress counts are always 0.
            Func<string, int> batches = state => job.Batches.Count(b => b.State == state);
            return new XElement(D + "jobInfo",
                new XElement(D + "id", job.Id),
                new XElement(D + "operation", job.Operation),
                new XElement(D + "object", job.Object),
                new XElement(D + "createdById", UserId),
                new XElement(D + "createdDate", job.Created),
                new XElement(D + "systemModstamp", job.Created),
                new XElement(D + "state", job.State),
                job.ExternalIdFieldName == null ? null : new XElement(D + "externalIdFieldName", job.ExternalIdFieldName),
                new XElement(D + "concurrencyMode", job.ConcurrencyMode),
                new XElement(D + "contentType", job.ContentType),
                new XElement(D + "numberBatchesQueued", 0),
                new XElement(D + "numberBatchesInProgress", 0),
                new XElement(D + "numberBatchesCompleted", batches("Completed")),
                new XElement(D + "numberBatchesFailed", batches("Failed")),
                new XElement(D + "numberBatchesTotal", job.Batches.Count),
                new XElement(D + "numberRecordsProcessed", job.Batches.Sum(b => b.Processed)),
                new XElement(D + "numberRetries", 0),
                new XElement(D + "apiVersion", "59.0"),
                new XElement(D + "numberRecordsFailed", job.Batches.Sum(b => b.Failed)),
                new XElement(D + "totalProcessingTime", 0),
                new XElement(D + "apiActiveProcessingTime", 0),
                new XElement(D + "apexProcessingTime", 0));
        }

        private static XElement BatchInfo(Job job, Batch batch)
        {
            return new XElement(D + "batchInfo",
                new XElement(D + "id", batch.Id),
                new XElement(D + "jobId", job.Id),
                new XElement(D + "state", batch.State),
                batch.StateMessage == null ? null : new XElement(D + "stateMessage", batch.StateMessage),
                new XElement(D + "createdDate", batch.Created),
                new XElement(D + "systemModstamp", batch.Created),
                new XElement(D + "numberRecordsProcessed", batch.Processed),
                new XElement(D + "numberRecordsFailed", batch.Failed),
                new XElement(D + "totalProcessingTime", 0),
                new XElement(D + "apiActiveProcessingTime", 0),
                new XElement(D + "apexProcessingTime", 0));
        }

        // POST /services/oauth2/token (grant_type=refresh_token, client_id, refresh_token): a new session as the access
        // token and the identity URL; GET /id/<org>/<user> with that token: the user and the partner SOAP URL.
        private string OAuth(HttpListenerRequest request, string path, string body, ref int status)
        {
            lock (gate)
            {
                if (path.StartsWith("/id/", StringComparison.Ordinal))
                {
                    string authorization = request.Headers["Authorization"] ?? "";
                    // The bearer token must be a live session.
                    if (!authorization.StartsWith("Bearer ", StringComparison.Ordinal) || !sessions.Contains(authorization.Substring(7)))
                    {
                        status = 403;
                        return new JObject { ["error"] = "Bad_OAuth_Token" }.ToString();
                    }
                    return new JObject
                    {
                        ["id"] = Url + "id/" + OrganizationId + "/" + UserId, ["user_id"] = UserId, ["organization_id"] = OrganizationId,
                        ["username"] = user, ["display_name"] = user,
                        ["urls"] = new JObject { ["partner"] = PartnerUrl("{version}"), ["rest"] = Url + "services/data/v{version}/" }
                    }.ToString();
                }
                // Values are compared as sent, with no URL-decoding. A pair without "=" is
                // dropped.
                Dictionary<string, string> form = body.Split('&').Select(p => p.Split(new[] { '=' }, 2))
                    .Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
                string value;
                // Any non-empty client_id passes. Only the refresh token is checked.
                if (request.HttpMethod != "POST" || !form.TryGetValue("grant_type", out value) || value != "refresh_token"
                    || !form.TryGetValue("client_id", out value) || value.Length == 0
                    || !form.TryGetValue("refresh_token", out value) || value != RefreshToken)
                {
                    status = 400;
                    return new JObject { ["error"] = "invalid_grant", ["error_description"] = "expired access/refresh token" }.ToString();
                }
                return new JObject
                {
                    ["access_token"] = NewSession(), ["signature"] = Guid.NewGuid().ToString("N"), ["scope"] = "api refresh_token",
                    ["instance_url"] = Url.TrimEnd('/'), ["id"] = Url + "id/" + OrganizationId + "/" + UserId, ["token_type"] = "Bearer",
                    ["issued_at"] = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString(CultureInfo.InvariantCulture)
                }.ToString();
            }
        }
    }
}
