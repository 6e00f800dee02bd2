using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace SugarCrmServer
{
    // A stand-in for the SugarCRM REST service (v10), on loopback. It keeps the records of two modules (Accounts and
    // Contacts, Contacts.account_id referring to Accounts.id) in memory and answers the calls the provider makes:
    //   POST   /rest/v10/oauth2/token                 password grant: an access token for the one known user
    //   GET    /rest/v10/me                           the current user
    //   GET    /rest/v10/metadata?type_filter=...      the module list, or a module's fields and the relationships
    //   GET    /rest/v10/<module>/enum/<field>         the options of a pick-list field
    //   GET    /rest/v10/<module>[/filter]?fields=&filter=&order_by=&offset=&max_num=   records, page by page
    //   POST   /rest/v10/<module>                     create; PUT /rest/v10/<module>/<id> update;
    //   DELETE /rest/v10/<module>/<id>                 delete
    //   POST   /rest/v10/bulk                          several of those requests ({"requests":[{url,method,data}]})
    // Every call but the sign-in carries the token in the OAuth-Token header; another token is refused with 401.
    public sealed class Server : IDisposable
    {
        private const string Api = "/rest/v10";
        private readonly HttpListener listener = new HttpListener();
        private readonly string user, password;
        /// <summary>
        /// Module names match ordinally, so "accounts" is answered with 404.
        /// </summary>
        private readonly Dictionary<string, List<JObject>> records = new Dictionary<string, List<JObject>>(StringComparer.Ordinal);
        /// <summary>
        /// Tokens are never removed: expires_in is only reported, and every token issued stays
        /// valid while the server runs.
        /// </summary>
        private readonly HashSet<string> tokens = new HashSet<string>();
        /// <summary>
        /// One thread serves requests, but Answer runs under this lock, so records, tokens, nextId
        /// and Log change one request at a time.
        /// </summary>
        private readonly object gate = new object();
        /// <summary>
        /// One counter serves both modules. Creating an account and then a contact gives them ids
        /// "1" and "2".
        /// </summary>
        private int nextId = 1;

        private static readonly Dictionary<string, JObject> Fields = new Dictionary<string, JObject>
        {
            ["Accounts"] = JObject.Parse(@"{
                'id': {'name':'id','type':'id'},
                'name': {'name':'name','type':'name','len':150,'required':true},
                'industry': {'name':'industry','type':'enum','options':'industry_dom','len':50},
                'annual_revenue': {'name':'annual_revenue','type':'varchar','len':100},
                'date_modified': {'name':'date_modified','type':'datetime','readonly':true},
                'deleted': {'name':'deleted','type':'bool','default':false}}"),
            ["Contacts"] = JObject.Parse(@"{
                'id': {'name':'id','type':'id'},
                'first_name': {'name':'first_name','type':'varchar','len':100},
                'last_name': {'name':'last_name','type':'varchar','len':100,'required':true},
                'account_id': {'name':'account_id','type':'id'},
                'date_modified': {'name':'date_modified','type':'datetime','readonly':true},
                'deleted': {'name':'deleted','type':'bool','default':false}}")
        };

        private static readonly JObject Industries = JObject.Parse("{'':'','Banking':'Banking','Energy':'Energy','Retail':'Retail'}");

        private static readonly JObject Relationships = JObject.Parse(@"{
            '_hash': 'r1',
            'accounts_contacts': {'name':'accounts_contacts','relationship_type':'one-to-many','lhs_module':'Accounts','lhs_key':'id',
                                  'rhs_module':'Contacts','rhs_key':'account_id'}}");

        public Server(int port, string user, string password)
        {
            this.user = user;
            this.password = password;
            // Exactly the modules in Fields get a list; any other name fails in Module with 404.
            foreach (string module in Fields.Keys)
                records[module] = new List<JObject>();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // A background thread does not keep the process alive. Requests are answered as soon
            // as the constructor returns.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        // The requests answered, as "METHOD path?query" lines.
        public List<string> Log { get; } = new List<string>();

        public void Dispose()
        {
            // Closing makes GetContext throw, which ends the Serve loop through one of its
            // catches.
            listener.Close();
        }

        private sealed class ErrorException : Exception
        {
            public ErrorException(HttpStatusCode status, string error, string message) : base(message)
            {
                Status = status;
                Error = error;
            }

            public HttpStatusCode Status { get; }
            public string Error { get; }
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (InvalidOperationException) { return; }
                HttpListenerRequest request = context.Request;
                int status = 200;
                JToken reply;
                try
                {
                    string body;
                    // The body is read before taking the lock, so a slow upload does not hold up
                    // other requests.
                    using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    lock (gate)
                    {
                        // Logged before answering, so requests that fail still appear.
                        Log.Add(request.HttpMethod + " " + request.Url.PathAndQuery);
                        reply = Answer(request.HttpMethod, request.Url.AbsolutePath, request.QueryString, request.Headers["OAuth-Token"], body);
                    }
                }
                catch (ErrorException ex)
                {
                    status = (int)ex.Status;
                    reply = new JObject(new JProperty("error", ex.Error), new JProperty("error_message", ex.Message));
                }
                catch (Exception ex)
                {
                    // Any other failure is reported as 400 invalid_parameter. This covers
                    // malformed JSON, a bad cast, an unknown metadata module and a non-numeric
                    // offset.
                    status = 400;
                    reply = new JObject(new JProperty("error", "invalid_parameter"), new JProperty("error_message", ex.Message));
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json;charset=UTF-8";
                context.Response.ContentLength64 = bytes.Length;
                // A client that has already gone away only loses its reply; the loop goes on.
                try
                {
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (HttpListenerException) { }
            }
        }

        private JToken Answer(string method, string path, System.Collections.Specialized.NameValueCollection query, string token, string body)
        {
            if (!path.StartsWith(Api + "/", StringComparison.Ordinal))
                throw new ErrorException(HttpStatusCode.NotFound, "no_method", "No API at " + path + ".");
            // "/rest/v10/Accounts/filter" splits into ["Accounts", "filter"]. A trailing slash
            // adds an empty last part.
            string[] parts = path.Substring(Api.Length + 1).Split('/');
            // Sign-in is the only call answered before the token check.
            if (method == "POST" && parts.Length == 2 && parts[0] == "oauth2" && parts[1] == "token")
                return SignIn(JObject.Parse(body));
            if (token == null || !tokens.Contains(token))
                throw new ErrorException(HttpStatusCode.Unauthorized, "invalid_grant", "The access token provided is invalid.");
            // Answers "me" for any method and any further path parts.
            if (parts[0] == "me")
                return new JObject(new JProperty("current_user", new JObject(new JProperty("id", "1"), new JProperty("user_name", user))));
            if (parts[0] == "metadata")
                return Metadata(query["type_filter"], query["module_filter"]);
            if (parts[0] == "bulk" && method == "POST")
                return Bulk((JArray)JObject.Parse(body)["requests"]);
            List<JObject> module = Module(parts[0]);
            // This check comes before any method test, so every method gets the options. Only
            // Accounts/industry has any.
            if (parts.Length == 3 && parts[1] == "enum")
            {
                if (parts[0] != "Accounts" || parts[2] != "industry")
                    throw new ErrorException(HttpStatusCode.NotFound, "not_found", "field not found");
                return Industries;
            }
            // GET /<module> and GET /<module>/filter are answered alike; the filter always comes
            // from the query string.
            if (method == "GET" && (parts.Length == 1 || parts.Length == 2 && parts[1] == "filter"))
                return Query(parts[0], module, query);
            if (method == "POST" && parts.Length == 1)
                return Create(parts[0], module, JObject.Parse(body));
            if (method == "PUT" && parts.Length == 2)
                return Update(parts[0], module, parts[1], JObject.Parse(body));
            if (method == "DELETE" && parts.Length == 2)
                return Delete(module, parts[1]);
            throw new ErrorException(HttpStatusCode.NotFound, "no_method", "No " + method + " at " + path + ".");
        }

        private JObject SignIn(JObject request)
        {
            if ((string)request["grant_type"] != "password" || (string)request["client_id"] != "sugar"
                || (string)request["username"] != user || (string)request["password"] != password)
                throw new ErrorException(HttpStatusCode.Unauthorized, "need_login", "You must specify a valid username and password.");
            // Each sign-in adds one more token and leaves earlier ones valid. The refresh token is
            // never stored.
            string token = Guid.NewGuid().ToString("N");
            tokens.Add(token);
            return new JObject(new JProperty("access_token", token), new JProperty("expires_in", 3600),
                new JProperty("token_type", "bearer"), new JProperty("refresh_token", Guid.NewGuid().ToString("N")));
        }

        private List<JObject> Module(string name)
        {
            List<JObject> module;
            if (!records.TryGetValue(name, out module))
                throw new ErrorException(HttpStatusCode.NotFound, "no_method", "Module " + name + " does not exist.");
            return module;
        }

        private static JObject Metadata(string typeFilter, string moduleFilter)
        {
            JObject reply = new JObject();
            // Each section is picked by a substring test on type_filter. A missing type_filter
            // throws, which is answered as 400.
            if (typeFilter.Contains("full_module_list"))
            {
                JObject list = new JObject(new JProperty("_hash", "m1"));
                JObject info = new JObject();
                foreach (string module in Fields.Keys)
                {
                    list.Add(module, module);
                    info.Add(module, new JObject(new JProperty("enabled", true)));
                }
                reply.Add("full_module_list", list);
                reply.Add("modules_info", info);
            }
            if (typeFilter.Contains("modules") && moduleFilter != null)
            {
                // Cloned so adding "_hash" never changes the shared template. A module not in
                // Fields throws KeyNotFoundException and is answered as 400.
                JObject fields = (JObject)Fields[moduleFilter].DeepClone();
                fields.Add("_hash", "f1");
                reply.Add("modules", new JObject(new JProperty(moduleFilter, new JObject(new JProperty("fields", fields)))));
            }
            if (typeFilter.Contains("relationships"))
                reply.Add("relationships", Relationships.DeepClone());
            return reply;
        }

        private JObject Query(string name, List<JObject> module, System.Collections.Specialized.NameValueCollection query)
        {
            // Deleted records are left out unless deleted=true; with it, live and deleted records
            // both come back.
            IEnumerable<JObject> rows = module.Where(r => query["deleted"] == "true" || !(bool)r["deleted"]);
            if (query["filter"] != null)
            {
                JArray filter = JArray.Parse(query["filter"]);
                // Every entry of the top-level array must match, as if joined by $and.
                rows = rows.Where(r => filter.All(condition => Matches(r, (JObject)condition)));
            }
            string orderBy = query["order_by"];
            if (!string.IsNullOrEmpty(orderBy))
            {
                IOrderedEnumerable<JObject> ordered = null;
                foreach (string item in orderBy.Split(','))
                {
                    string[] pair = item.Split(':');
                    bool descending = pair.Length > 1 && pair[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
                    // Keys compare as ordinal text, so "10" sorts before "9". A missing or null
                    // field sorts as "". For "name:DESC,id", name decides first and id breaks
                    // ties.
                    Func<JObject, string> key = r => (string)r[pair[0]] ?? "";
                    ordered = ordered == null
                        ? (descending ? rows.OrderByDescending(key, StringComparer.Ordinal) : rows.OrderBy(key, StringComparer.Ordinal))
                        : (descending ? ordered.ThenByDescending(key, StringComparer.Ordinal) : ordered.ThenBy(key, StringComparer.Ordinal));
                }
                rows = ordered;
            }
            // Sorting and filtering finish before paging, so offsets count positions in the
            // ordered result.
            List<JObject> all = rows.ToList();
            // With 45 records and max_num 20, offset 20 gives records 21–40 and next_offset 40.
            // Offset 40 gives the last 5 and next_offset -1.
            int offset = int.Parse(query["offset"] ?? "0", CultureInfo.InvariantCulture);
            int max = int.Parse(query["max_num"] ?? "20", CultureInfo.InvariantCulture);
            string[] fields = (query["fields"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            JArray page = new JArray(all.Skip(offset).Take(max).Select(r => Project(r, fields)));
            // -1 marks the last page, including when the page ends exactly at the last record.
            int next = offset + max < all.Count ? offset + max : -1;
            return new JObject(new JProperty("next_offset", next), new JProperty("records", page));
        }

        private static JObject Project(JObject record, string[] fields)
        {
            if (fields.Length == 0)
                return (JObject)record.DeepClone();
            // id is always returned. A field the record lacks comes back as null instead of being
            // left out.
            JObject result = new JObject(new JProperty("id", record["id"]));
            foreach (string field in fields)
                if (field != "id")
                    result[field] = record[field] == null ? JValue.CreateNull() : record[field].DeepClone();
            return result;
        }

        // A filter: {"$and":[...]}, {"$or":[...]} or {"<field>": {"<operator>": <value>}}.
        private static bool Matches(JObject record, JObject condition)
        {
            // Each condition object must hold exactly one property; otherwise Single throws, which
            // is answered as 400.
            JProperty term = condition.Properties().Single();
            if (term.Name == "$and")
                return term.Value.All(c => Matches(record, (JObject)c));
            if (term.Name == "$or")
                return term.Value.Any(c => Matches(record, (JObject)c));
            JProperty test = ((JObject)term.Value).Properties().Single();
            JToken field = record[term.Name];
            // A missing field and a null field both read as null text.
            string text = field == null || field.Type == JTokenType.Null ? null : Text(field);
            string value = Text(test.Value);
            switch (test.Name)
            {
                // $equals and $not_equals compare case-sensitively, while $starts, $ends and
                // $contains ignore case.
                case "$equals": return text == value;
                case "$not_equals": return text != value;
                case "$is_null": return text == null;
                case "$not_null": return text != null;
                case "$starts": return text != null && text.StartsWith(value, StringComparison.OrdinalIgnoreCase);
                case "$ends": return text != null && text.EndsWith(value, StringComparison.OrdinalIgnoreCase);
                case "$contains": return text != null && text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
                case "$in": return test.Value.Any(v => Text(v) == text);
                case "$not_in": return test.Value.All(v => Text(v) != text);
                // Ordered operators compare numerically when both sides parse as decimals, e.g.
                // "9" < "10". Otherwise they compare ordinally as text.
                case "$lt": return text != null && Compare(text, value) < 0;
                case "$lte": return text != null && Compare(text, value) <= 0;
                case "$gt": return text != null && Compare(text, value) > 0;
                case "$gte": return text != null && Compare(text, value) >= 0;
                default: throw new ErrorException(HttpStatusCode.BadRequest, "invalid_parameter", "Unknown operator " + test.Name + ".");
            }
        }

        private static string Text(JToken value)
        {
            if (value.Type == JTokenType.Boolean)
                return (bool)value ? "true" : "false";
            return Convert.ToString(((JValue)value).Value, CultureInfo.InvariantCulture);
        }

        private static int Compare(string left, string right)
        {
            decimal a, b;
            // NumberStyles.Number accepts a leading sign, a decimal point and thousands
            // separators, so "1,000" parses as 1000.
            if (decimal.TryParse(left, NumberStyles.Number, CultureInfo.InvariantCulture, out a) && decimal.TryParse(right, NumberStyles.Number, CultureInfo.InvariantCulture, out b))
                return a.CompareTo(b);
            return string.CompareOrdinal(left, right);
        }

        private JObject Create(string name, List<JObject> module, JObject data)
        {
            JObject record = new JObject();
            foreach (JProperty field in Fields[name].Properties())
                record[field.Name] = JValue.CreateNull();
            record["deleted"] = false;
            Set(name, record, data);
            // The id is assigned after Set, so one sent in the data is never used.
            record["id"] = (nextId++).ToString(CultureInfo.InvariantCulture);
            module.Add(record);
            // A copy goes back, so later changes to the reply cannot reach the stored record.
            return (JObject)record.DeepClone();
        }

        private JObject Update(string name, List<JObject> module, string id, JObject data)
        {
            JObject record = Find(module, id);
            Set(name, record, data);
            return (JObject)record.DeepClone();
        }

        private static JObject Delete(List<JObject> module, string id)
        {
            // Only marked deleted; Find skips deleted records, so a second delete of the same id
            // gets 404.
            Find(module, id)["deleted"] = true;
            return new JObject(new JProperty("id", id));
        }

        private static JObject Find(List<JObject> module, string id)
        {
            JObject record = module.FirstOrDefault(r => (string)r["id"] == id && !(bool)r["deleted"]);
            if (record == null)
                throw new ErrorException(HttpStatusCode.NotFound, "not_found", "Could not find record: " + id);
            return record;
        }

        private static void Set(string name, JObject record, JObject data)
        {
            foreach (JProperty field in data.Properties())
            {
                // Unknown fields, "id" and read-only fields are skipped without error. "deleted"
                // is writable like any other field.
                JObject definition = Fields[name][field.Name] as JObject;
                if (definition == null || field.Name == "id" || (bool?)definition["readonly"] == true)
                    continue;
                record[field.Name] = field.Value.DeepClone();
            }
            // Stamped on every create and update, even when no field changed: UTC to the second,
            // with an explicit +00:00 offset.
            record["date_modified"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss+00:00", CultureInfo.InvariantCulture);
        }

        // Each request of a bulk call runs alone; its reply or error goes into the answer at the same position.
        private JArray Bulk(JArray requests)
        {
            JArray answers = new JArray();
            foreach (JObject request in requests)
            {
                // A url of "/v10/Accounts" becomes "/rest/v10/Accounts"; the first four characters
                // are replaced without checking them.
                string path = Api + ((string)request["url"]).Substring("/v10".Length);
                try
                {
                    // The inner request gets an empty query collection, so GET parameters written
                    // in its url are not applied. Any known token authorizes it.
                    JToken contents = Answer((string)request["method"], path, new System.Collections.Specialized.NameValueCollection(),
                        tokens.First(), request["data"] == null ? null : request["data"].ToString());
                    answers.Add(new JObject(new JProperty("status", 200), new JProperty("status_text", "OK"), new JProperty("contents", contents)));
                }
                catch (ErrorException ex)
                {
                    // Only ErrorException becomes a per-request error. Any other exception ends
                    // the whole bulk call with 400.
                    answers.Add(new JObject(new JProperty("status", (int)ex.Status), new JProperty("status_text", ex.Error),
                        new JProperty("contents", new JObject(new JProperty("error", ex.Error), new JProperty("error_message", ex.Message)))));
                }
            }
            return answers;
        }
    }
}
