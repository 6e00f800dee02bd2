using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace SalesforceServer
{
    // A stand-in for the Salesforce service, on loopback over plain http. It keeps the records of two objects
    // (Account, and Contact whose AccountId refers to Account) in memory and answers the calls the provider makes:
    //   POST <any other path>                           the SOAP Partner API (Server.Soap.cs): login, query, queryAll,
    //                                                   queryMore, create, update, delete, retrieve, describeGlobal,
    //                                                   describeSObject(s), getServerTimestamp, getUpdated, getDeleted
    //   /services/async/59.0/job...                     the Bulk API (Server.Bulk.cs): jobs, batches, results
    //   POST /services/oauth2/token, GET /id/<org>/<user>  the OAuth refresh and the identity URL (Server.Bulk.cs)
    // The SOAP login returns a serverUrl on this server; every later call carries the session id it gave.
    public sealed partial class Server : IDisposable
    {
        internal const string OrganizationId = "00D000000000001AAA";
        internal const string UserId = "005000000000001AAA";
        private readonly HttpListener listener = new HttpListener();
        private readonly string user, password;
        private readonly HashSet<string> sessions = new HashSet<string>();
        private readonly object gate = new object();
        /// <summary>
        /// Object names are looked up ignoring case, so "account" in a query or call finds the
        /// Account type.
        /// </summary>
        private readonly Dictionary<string, SObjectType> types = new Dictionary<string, SObjectType>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// A single counter shared by all types, so no two records of any type ever get the same
        /// digits.
        /// </summary>
        private int nextId = 1;

        public Server(int port, string user, string password)
        {
            this.user = user;
            this.password = password;
            // A new random token for each server, so a token from one instance is not accepted by
            // another.
            RefreshToken = "5Aep" + Guid.NewGuid().ToString("N");
            Add(new SObjectType("Account", "001", "Account", "Accounts",
                new FieldDef("Name", "string") { Length = 255, Nillable = false, NameField = true },
                new FieldDef("Industry", "picklist") { Length = 255, Picklist = new[] { "Banking", "Energy", "Retail" } },
                new FieldDef("AnnualRevenue", "currency") { Precision = 18 },
                new FieldDef("NumberOfEmployees", "int") { Digits = 8 }));
            Add(new SObjectType("Contact", "003", "Contact", "Contacts",
                new FieldDef("FirstName", "string") { Length = 40 },
                new FieldDef("LastName", "string") { Length = 80, Nillable = false },
                new FieldDef("Email", "email") { Length = 80 },
                new FieldDef("AccountId", "reference") { Length = 18, ReferenceTo = "Account", RelationshipName = "Account" },
                new FieldDef("Birthdate", "date")));
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            // Started before the thread, so Serve finds IsListening already true and doesn't
            // return at once.
            listener.Start();
            // A background thread, so an undisposed server doesn't keep the process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        // The refresh token that the OAuth token endpoint accepts (with any client id).
        public string RefreshToken { get; private set; }

        // The requests answered, as "METHOD path operation" lines.
        public List<string> Log { get; } = new List<string>();

        // Ends every session given so far, as their expiry would: later calls with them get INVALID_SESSION_ID.
        public void ExpireSessions()
        {
            lock (gate)
                sessions.Clear();
        }

        public void Dispose()
        {
            // Closing makes a waiting GetContext throw, and Serve then returns.
            listener.Close();
        }

        private void Add(SObjectType type)
        {
            types.Add(type.Name, type);
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // A context is declared inside the loop, so each queued answer captures its
                    // own request.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // Answers run on pool threads, so a slow request doesn't hold up the next accept;
                // Log is shared among them.
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            int status = 200;
            string contentType, text;
            try
            {
                string body = "";
                if (request.HasEntityBody)
                {
                    Stream stream = request.InputStream;
                    // Request bodies sent gzip-compressed are inflated before they are read as
                    // UTF-8.
                    if (string.Equals(request.Headers["Content-Encoding"], "gzip", StringComparison.OrdinalIgnoreCase))
                        stream = new GZipStream(stream, CompressionMode.Decompress);
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                }
                // The route order matters: Bulk and OAuth paths are matched first, then any other
                // POST is taken as SOAP, and any other method gets 404.
                if (path.StartsWith(BulkPath, StringComparison.Ordinal))
                {
                    contentType = "application/xml; charset=utf-8";
                    text = Bulk(request, path.Substring(BulkPath.Length), body, ref status);
                }
                else if (path == "/services/oauth2/token" || path.StartsWith("/id/", StringComparison.Ordinal))
                {
                    contentType = "application/json; charset=utf-8";
                    text = OAuth(request, path, body, ref status);
                }
                else if (request.HttpMethod == "POST")
                {
                    contentType = "text/xml; charset=utf-8";
                    text = Soap(body, ref status);
                }
                else
                {
                    contentType = "text/plain";
                    text = "not found";
                    status = 404;
                }
                // Only requests answered without an exception are logged; the lock is needed
                // because answers run concurrently.
                lock (Log)
                    Log.Add(request.HttpMethod + " " + path);
            }
            catch (Exception e)
            {
                // Any exception becomes a 500 whose body is the exception text.
                contentType = "text/plain";
                text = e.ToString();
                status = 500;
            }
            // The length sent is the UTF-8 byte count, which differs from text.Length once there
            // are non-ASCII characters.
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        // ---- the data ----

        internal static string Now()
        {
            // UTC with milliseconds and a trailing Z; the invariant culture keeps the separators
            // the same on every machine.
            return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
        }

        private SObjectType TypeOfId(string id)
        {
            // Only 15- and 18-character ids name a record; the type is chosen by the id's first
            // three characters.
            if (id == null || (id.Length != 15 && id.Length != 18))
                return null;
            return types.Values.FirstOrDefault(t => id.StartsWith(t.KeyPrefix, StringComparison.Ordinal));
        }

        internal Dictionary<string, string> Find(string id)
        {
            SObjectType type = TypeOfId(id);
            // Only live rows are searched, so a deleted record's id finds nothing.
            return type == null ? null : type.Rows.FirstOrDefault(r => SameId(r["Id"], id));
        }

        private static bool SameId(string a, string b)
        {
            // Ids match on their first 15 characters, so the 15- and 18-character forms of one id
            // are equal.
            return a != null && b != null && string.CompareOrdinal(a, 0, b, 0, 15) == 0;
        }

        // Checks the given field values against the type: each must be a known field that the call may write, a
        // reference must name an existing record of its type; on create the fields that can't be null must be given.
        private bool Check(SObjectType type, IDictionary<string, string> values, bool create, out StatusCodeAndFields error)
        {
            error = null;
            foreach (KeyValuePair<string, string> value in values)
            {
                FieldDef field = type.Field(value.Key);
                if (field == null)
                {
                    error = new StatusCodeAndFields("INVALID_FIELD", "No such column '" + value.Key + "' on entity '" + type.Name + "'", value.Key);
                    return false;
                }
                // System fields (Id, IsDeleted, the dates and the ...ById fields) are neither
                // createable nor updateable, so giving them always fails here.
                if (create ? !field.Createable : !field.Updateable)
                {
                    error = new StatusCodeAndFields("INVALID_FIELD_FOR_INSERT_UPDATE", "Unable to create/update fields: " + field.Name, field.Name);
                    return false;
                }
                // A null reference skips the existence check, so clearing a reference is allowed
                // here.
                if (field.ReferenceTo != null && value.Value != null)
                {
                    Dictionary<string, string> target = Find(value.Value);
                    // Find succeeded, so TypeOfId isn't null; this rejects an existing record of
                    // the wrong type, such as a Contact id in AccountId.
                    if (target == null || TypeOfId(value.Value).Name != field.ReferenceTo)
                    {
                        error = new StatusCodeAndFields("INVALID_CROSS_REFERENCE_KEY", "invalid cross reference id", field.Name);
                        return false;
                    }
                }
            }
            // Fields filled by the server are skipped; a Contact created without LastName fails
            // with LastName as the field. Only the first failure is reported.
            if (create)
                foreach (FieldDef field in type.Fields)
                    if (!field.Nillable && field.Createable && !field.DefaultedOnCreate && (!values.ContainsKey(field.Name) || values[field.Name] == null))
                    {
                        error = new StatusCodeAndFields("REQUIRED_FIELD_MISSING", "Required fields are missing: [" + field.Name + "]", field.Name);
                        return false;
                    }
            return true;
        }

        private string Create(SObjectType type, IDictionary<string, string> values, out StatusCodeAndFields error)
        {
            if (!Check(type, values, true, out error))
                return null;
            string now = Now();
            Dictionary<string, string> row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Every field gets a key, null when not given, so readers can index the row by any
            // field name without KeyNotFoundException.
            foreach (FieldDef field in type.Fields)
                row[field.Name] = null;
            foreach (KeyValuePair<string, string> value in values)
                row[type.Field(value.Key).Name] = value.Value;
            // Prefix, 12 digits and "AAA" make 18 characters: the first record made is
            // "001000000000001AAA" if it is an Account.
            string id = type.KeyPrefix + (nextId++).ToString("D12", CultureInfo.InvariantCulture) + "AAA";
            row["Id"] = id;
            row["IsDeleted"] = "false";
            // The three timestamps start out equal.
            row["CreatedDate"] = row["LastModifiedDate"] = row["SystemModstamp"] = now;
            row["CreatedById"] = row["LastModifiedById"] = UserId;
            type.Rows.Add(row);
            return id;
        }

        private bool Update(string id, IDictionary<string, string> values, IEnumerable<string> toNull, out StatusCodeAndFields error)
        {
            Dictionary<string, string> row = Find(id);
            if (row == null)
            {
                // MALFORMED_ID when the id has the wrong length or prefix, ENTITY_IS_DELETED when
                // it is well formed but no live row has it.
                error = new StatusCodeAndFields(TypeOfId(id) == null ? "MALFORMED_ID" : "ENTITY_IS_DELETED", "entity is deleted or does not exist: " + id, "Id");
                return false;
            }
            SObjectType type = TypeOfId(id);
            // A name in toNull overrides the same name in values, whatever its case.
            Dictionary<string, string> all = new Dictionary<string, string>(values, StringComparer.OrdinalIgnoreCase);
            foreach (string name in toNull ?? Enumerable.Empty<string>())
                all[name] = null;
            if (!Check(type, all, false, out error))
                return false;
            // Check doesn't test nillability on update, so a field that can't be null is refused
            // here.
            foreach (KeyValuePair<string, string> value in all)
            {
                FieldDef field = type.Field(value.Key);
                if (value.Value == null && !field.Nillable)
                {
                    error = new StatusCodeAndFields("REQUIRED_FIELD_MISSING", "Required fields are missing: [" + field.Name + "]", field.Name);
                    return false;
                }
            }
            // Every check runs before the first write, so a failed update leaves the row
            // unchanged.
            foreach (KeyValuePair<string, string> value in all)
                row[type.Field(value.Key).Name] = value.Value;
            // CreatedDate and CreatedById are left as they were.
            row["LastModifiedDate"] = row["SystemModstamp"] = Now();
            return true;
        }

        private bool Delete(string id, out StatusCodeAndFields error)
        {
            error = null;
            Dictionary<string, string> row = Find(id);
            if (row == null)
            {
                error = new StatusCodeAndFields(TypeOfId(id) == null ? "MALFORMED_ID" : "ENTITY_IS_DELETED", "entity is deleted or does not exist: " + id, "Id");
                return false;
            }
            SObjectType type = TypeOfId(id);
            // The row moves to Deleted: Find no longer sees it, but a query run with all still
            // does.
            type.Rows.Remove(row);
            row["IsDeleted"] = "true";
            row["SystemModstamp"] = Now();
            type.Deleted.Add(row);
            // Contacts of a deleted account keep no reference to it.
            foreach (SObjectType other in types.Values)
                foreach (FieldDef field in other.Fields.Where(f => f.ReferenceTo == type.Name))
                    foreach (Dictionary<string, string> child in other.Rows.Where(r => r[field.Name] == row["Id"]))
                        child[field.Name] = null;
            return true;
        }

        internal sealed class StatusCodeAndFields
        {
            public StatusCodeAndFields(string code, string message, string field)
            {
                Code = code;
                Message = message;
                Field = field;
            }

            public string Code { get; }
            public string Message { get; }
            public string Field { get; }
        }
    }

    // An object type: its fields (the system fields first) and its rows, kept as field name -> text (null for null).
    internal sealed class SObjectType
    {
        public SObjectType(string name, string keyPrefix, string label, string labelPlural, params FieldDef[] fields)
        {
            Name = name;
            KeyPrefix = keyPrefix;
            Label = label;
            LabelPlural = labelPlural;
            Fields.Add(new FieldDef("Id", "id") { Length = 18, Nillable = false, Createable = false, Updateable = false, DefaultedOnCreate = true, IdLookup = true });
            Fields.Add(new FieldDef("IsDeleted", "boolean") { Nillable = false, Createable = false, Updateable = false, DefaultedOnCreate = true });
            Fields.AddRange(fields);
            foreach (string date in new[] { "CreatedDate", "LastModifiedDate", "SystemModstamp" })
                Fields.Add(new FieldDef(date, "datetime") { Nillable = false, Createable = false, Updateable = false, DefaultedOnCreate = true });
            foreach (string by in new[] { "CreatedById", "LastModifiedById" })
                Fields.Add(new FieldDef(by, "reference") { Length = 18, Nillable = false, Createable = false, Updateable = false, DefaultedOnCreate = true, ReferenceTo = "User" });
        }

        public string Name { get; }
        public string KeyPrefix { get; }
        public string Label { get; }
        public string LabelPlural { get; }
        public List<FieldDef> Fields { get; } = new List<FieldDef>();
        public List<Dictionary<string, string>> Rows { get; } = new List<Dictionary<string, string>>();
        /// <summary>
        /// Rows removed by Delete, marked IsDeleted "true".
        /// </summary>
        public List<Dictionary<string, string>> Deleted { get; } = new List<Dictionary<string, string>>();

        public FieldDef Field(string name)
        {
            // Case-insensitive; null for an unknown name.
            return Fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public FieldDef Relationship(string name)
        {
            // Fields without a RelationshipName never match a non-null name.
            return Fields.FirstOrDefault(f => string.Equals(f.RelationshipName, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    internal sealed class FieldDef
    {
        public FieldDef(string name, string type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public string Type { get; }
        public int Length { get; set; }
        public int Precision { get; set; }
        public int Digits { get; set; }
        /// <summary>
        /// Fields are nillable, createable and updateable unless they say otherwise; the system
        /// fields say otherwise.
        /// </summary>
        public bool Nillable { get; set; } = true;
        public bool Createable { get; set; } = true;
        public bool Updateable { get; set; } = true;
        public bool DefaultedOnCreate { get; set; }
        public bool IdLookup { get; set; }
        public bool NameField { get; set; }
        public string ReferenceTo { get; set; }
        public string RelationshipName { get; set; }
        public string[] Picklist { get; set; }

        public string SoapType
        {
            get
            {
                switch (Type)
                {
                    // picklist, email and string all go to xsd:string.
                    case "id": case "reference": return "tns:ID";
                    case "boolean": return "xsd:boolean";
                    case "currency": case "double": case "percent": return "xsd:double";
                    case "int": return "xsd:int";
                    case "date": return "xsd:date";
                    case "datetime": return "xsd:dateTime";
                    default: return "xsd:string";
                }
            }
        }
    }
}
