using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace QuickBooksOnlineServer
{
    // A stand-in for the QuickBooks Online REST service (v3), on loopback. It keeps the entities of one company in
    // memory and answers the calls the provider makes, each signed with OAuth 1.0a (HMAC-SHA1) by the consumer and
    // access token the server is given:
    //   GET  /v3/company/<id>/preferences          the company preferences
    //   GET  /v3/company/<id>/query?query=<q>      SELECT * | COUNT(*) FROM <entity> [WHERE ...] [ORDERBY f [ASC|DESC]]
    //                                              [STARTPOSITION n] [MAXRESULTS m]
    //   POST /v3/company/<id>/<entity>             create (no Id) or update (Id and SyncToken; sparse merges);
    //                                              "operation=delete" deletes
    //   POST /v3/company/<id>/batch                BatchItemRequest items (create, update, delete)
    //   GET  /v3/company/<id>/cdc?entities=<e>&changedSince=<t>   changed and deleted entities
    // and the OAuth 1.0a sign-in that gives the access token (Server.SignIn.cs).
    // Name-list entities (Account, Customer, Item, Vendor) are deactivated, not deleted, and a query leaves inactive
    // ones out unless its WHERE names Active. A stale SyncToken, an unknown entity or a bad query is a Fault.
    public sealed partial class Server : IDisposable
    {
        private static readonly string[] NameLists = { "Account", "Customer", "Item", "Vendor" };
        private readonly HttpListener listener = new HttpListener();
        private readonly string companyId, consumerKey, consumerSecret, token, tokenSecret;
        private readonly Dictionary<string, List<JObject>> entities = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Tombstones of deleted rows. They are the only source of cdc answers.
        /// </summary>
        private readonly List<JObject> deleted = new List<JObject>();
        private readonly object gate = new object();
        /// <summary>
        /// One counter serves every entity, so Ids are unique across entity types ("1", "2", ... in
        /// creation order).
        /// </summary>
        private int nextId = 1;

        public Server(int port, string companyId, string consumerKey, string consumerSecret, string token, string tokenSecret)
        {
            this.companyId = companyId;
            this.consumerKey = consumerKey;
            this.consumerSecret = consumerSecret;
            this.token = token;
            this.tokenSecret = tokenSecret;
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // A single background thread answers requests one at a time and does not keep the
            // process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        // The requests answered, as "METHOD path?query" lines.
        public List<string> Log { get; } = new List<string>();

        public void Dispose()
        {
            // Closing makes GetContext throw, which ends the Serve loop.
            listener.Close();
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
                // A request that SignIn takes is answered there. It is not logged or checked here.
                if (SignIn(context))
                    continue;
                int status = 200;
                JObject reply;
                try
                {
                    string body;
                    // The body is read before the lock is taken.
                    using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    lock (gate)
                    {
                        // Every request is logged, including ones that then fail authorization.
                        Log.Add(request.HttpMethod + " " + request.Url.PathAndQuery);
                        if (!Authorized(request))
                        {
                            status = 401;
                            reply = Fault("AUTHENTICATION", "3200", "message=AuthenticationFailed", "The request is not signed by a known consumer and token.");
                        }
                        else
                            reply = Answer(request, body);
                    }
                }
                catch (FaultException ex)
                {
                    status = 400;
                    reply = ex.Reply;
                }
                catch (Exception ex)
                {
                    status = 400;
                    reply = Fault("ValidationFault", "4000", "Error", ex.Message);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json;charset=UTF-8";
                context.Response.ContentLength64 = bytes.Length;
                try
                {
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (HttpListenerException) { }
            }
        }

        private sealed class FaultException : Exception
        {
            public FaultException(JObject reply) { Reply = reply; }
            public JObject Reply { get; }
        }

        /// <summary>
        /// Gives {"Fault":{"Error":[{"Message","Detail","code"}],"type"},"time"}.
        /// </summary>
        private static JObject Fault(string type, string code, string message, string detail)
        {
            return new JObject(new JProperty("Fault", new JObject(
                new JProperty("Error", new JArray(new JObject(new JProperty("Message", message), new JProperty("Detail", detail), new JProperty("code", code)))),
                new JProperty("type", type))), new JProperty("time", DateTime.UtcNow.ToString("o")));
        }

        private static FaultException Validation(string detail)
        {
            return new FaultException(Fault("ValidationFault", "2020", "Required param missing, need to supply the required value for the API", detail));
        }

        // OAuth 1.0a: the known consumer and token, and the HMAC-SHA1 signature of this request.
        private bool Authorized(HttpListenerRequest request)
        {
            string header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("OAuth "))
                return false;
            Dictionary<string, string> oauth = new Dictionary<string, string>();
            // Only lowercase and underscore names are read, values are percent-decoded, and a
            // repeated name keeps its last value.
            foreach (Match m in Regex.Matches(header.Substring(6), "([a-z_]+)=\"([^\"]*)\""))
                oauth[m.Groups[1].Value] = Uri.UnescapeDataString(m.Groups[2].Value);
            string signature;
            if (!oauth.TryGetValue("oauth_signature", out signature) || !oauth.ContainsKey("oauth_consumer_key") || !oauth.ContainsKey("oauth_token"))
                return false;
            if (oauth["oauth_consumer_key"] != consumerKey || oauth["oauth_token"] != token)
                return false;
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            // Query parameters join the OAuth parameters in the signature base. The request body
            // never does.
            foreach (string pair in request.Url.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                parameters.Add(new KeyValuePair<string, string>(Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq)),
                    eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '))));
            }
            parameters.AddRange(oauth.Where(p => p.Key != "oauth_signature"));
            // Pairs are escaped first, then sorted ordinally by key and then by value, as OAuth
            // 1.0a requires.
            string normalized = string.Join("&", parameters.Select(p => new KeyValuePair<string, string>(Escape(p.Key), Escape(p.Value)))
                .OrderBy(p => p.Key, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));
            // The base URI is scheme, lowercased host and port, and path, without the query.
            string baseUri = request.Url.Scheme + "://" + request.Url.Authority.ToLowerInvariant() + request.Url.AbsolutePath;
            string baseString = request.HttpMethod.ToUpperInvariant() + "&" + Escape(baseUri) + "&" + Escape(normalized);
            // The key is escapedConsumerSecret&escapedTokenSecret. The & stays even when the token
            // secret is empty.
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Escape(consumerSecret) + "&" + Escape(tokenSecret))))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString))) == signature;
        }

        /// <summary>
        /// Keeps the RFC 3986 unreserved characters and percent-encodes every other UTF-8 byte in
        /// uppercase hex. A space becomes %20 and "é" becomes %C3%A9; null gives "".
        /// </summary>
        private static string Escape(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(value ?? ""))
            {
                char c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
                    sb.Append(c);
                else
                    sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the first parameter with this exact name, decoded with + read as a space and
        /// trimmed. Returns null when the parameter is absent.
        /// </summary>
        private static string Query(HttpListenerRequest request, string name)
        {
            foreach (string pair in request.Url.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && Uri.UnescapeDataString(pair.Substring(0, eq)).Trim() == name)
                    return Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' ')).Trim();
            }
            return null;
        }

        private JObject Answer(HttpListenerRequest request, string body)
        {
            string prefix = "/v3/company/" + companyId + "/";
            string path = request.Url.AbsolutePath;
            if (!path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new FaultException(Fault("ValidationFault", "3100", "ApplicationAuthorizationFailed", "Unknown company."));
            string resource = path.Substring(prefix.Length);
            // Resource names here match case-sensitively. Entity names match in any case through
            // EntityName.
            if (request.HttpMethod == "GET" && resource == "preferences")
                return new JObject(new JProperty("Preferences", new JObject(new JProperty("SalesFormsPrefs", new JObject()))));
            if (request.HttpMethod == "GET" && resource == "query")
                return new JObject(new JProperty("QueryResponse", RunQuery(Query(request, "query"))));
            if (request.HttpMethod == "GET" && resource == "cdc")
                return ChangedData(Query(request, "entities"), DateTime.Parse(Query(request, "changedSince"), CultureInfo.InvariantCulture).ToUniversalTime());
            if (request.HttpMethod == "POST" && resource == "batch")
                return Batch(JObject.Parse(body));
            if (request.HttpMethod == "POST")
            {
                string entity = EntityName(resource);
                // Any operation value other than "delete" saves.
                JObject result = Query(request, "operation") == "delete" ? Delete(entity, JObject.Parse(body)) : Save(entity, JObject.Parse(body));
                return new JObject(new JProperty(entity, result));
            }
            throw Validation("Unsupported request " + request.HttpMethod + " " + resource + ".");
        }

        /// <summary>
        /// Returns the canonical casing, which becomes both the table key and the reply's property
        /// name.
        /// </summary>
        private string EntityName(string name)
        {
            foreach (string known in new[] { "Account", "Customer", "Item", "Vendor", "Invoice" })
                if (string.Equals(known, name, StringComparison.OrdinalIgnoreCase))
                    return known;
            throw Validation("Unknown entity " + name + ".");
        }

        private List<JObject> Table(string entity)
        {
            List<JObject> rows;
            if (!entities.TryGetValue(entity, out rows))
                entities[entity] = rows = new List<JObject>();
            return rows;
        }

        private static string Now()
        {
            // Whole-second precision in UTC, so cdc compares at second granularity.
            return DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
        }

        private JObject Save(string entity, JObject data)
        {
            List<JObject> rows = Table(entity);
            string id = (string)data["Id"];
            if (id == null)
            {
                // The stored row is a copy, so the caller's object is never stored. Any Id,
                // SyncToken or MetaData sent is overwritten.
                JObject row = (JObject)data.DeepClone();
                row["Id"] = (nextId++).ToString(CultureInfo.InvariantCulture);
                row["SyncToken"] = "0";
                row["MetaData"] = new JObject(new JProperty("CreateTime", Now()), new JProperty("LastUpdatedTime", Now()));
                // Only name-list entities get Active, and it defaults to true only when it was not
                // sent.
                if (NameLists.Contains(entity) && row["Active"] == null)
                    row["Active"] = true;
                rows.Add(row);
                return row;
            }
            JObject current = rows.FirstOrDefault(r => (string)r["Id"] == id);
            if (current == null)
                throw Validation("Object Not Found: " + entity + " " + id + ".");
            // The SyncToken must match exactly as a string. Leaving it out counts as stale.
            if ((string)data["SyncToken"] != (string)current["SyncToken"])
                throw new FaultException(Fault("ValidationFault", "5010", "Stale Object Error", "You and another user were working on the same thing."));
            if (!(bool?)data["sparse"] ?? true)
                foreach (JProperty p in current.Properties().Where(p => p.Name != "Id" && p.Name != "MetaData").ToList())
                    p.Remove();
            // A nested object is merged into the stored one, so its properties that were not sent
            // keep their values. Any other value replaces the stored one.
            foreach (JProperty p in data.Properties().Where(p => p.Name != "sparse" && p.Name != "Id" && p.Name != "SyncToken"))
                if (p.Value is JObject && current[p.Name] is JObject)
                    ((JObject)current[p.Name]).Merge(p.Value);
                else
                    current[p.Name] = p.Value.DeepClone();
            // Each save bumps the SyncToken: "0" becomes "1".
            current["SyncToken"] = (int.Parse((string)current["SyncToken"]) + 1).ToString(CultureInfo.InvariantCulture);
            current["MetaData"]["LastUpdatedTime"] = Now();
            return current;
        }

        private JObject Delete(string entity, JObject data)
        {
            // Name-list entities can only be made inactive through Save.
            if (NameLists.Contains(entity))
                throw Validation("A name-list object is deactivated (Active = false), not deleted.");
            List<JObject> rows = Table(entity);
            JObject current = rows.FirstOrDefault(r => (string)r["Id"] == (string)data["Id"]);
            // A missing row and a stale SyncToken give the same fault.
            if (current == null || (string)data["SyncToken"] != (string)current["SyncToken"])
                throw Validation("Object Not Found or stale: " + entity + " " + (string)data["Id"] + ".");
            rows.Remove(current);
            // The row leaves its table, and the tombstone is what cdc reports.
            JObject tombstone = new JObject(new JProperty("Id", current["Id"]), new JProperty("status", "Deleted"), new JProperty("Entity", entity),
                new JProperty("MetaData", new JObject(new JProperty("LastUpdatedTime", Now()))));
            deleted.Add(tombstone);
            return new JObject(new JProperty("Id", current["Id"]), new JProperty("status", "Deleted"), new JProperty("domain", "QBO"));
        }

        /// <summary>
        /// Items run in order and independently, with no rollback. A FaultException inside an item
        /// becomes that item's Fault, and later items still run.
        /// </summary>
        private JObject Batch(JObject request)
        {
            JArray replies = new JArray();
            foreach (JObject item in (JArray)request["BatchItemRequest"])
            {
                // The entity is the first property other than bId and operation. An item with
                // none, or with an unknown name, fails the whole request, and earlier items stay
                // applied.
                JProperty data = item.Properties().First(p => p.Name != "bId" && p.Name != "operation");
                string entity = EntityName(data.Name);
                try
                {
                    JObject result = (string)item["operation"] == "delete" ? Delete(entity, (JObject)data.Value) : Save(entity, (JObject)data.Value);
                    replies.Add(new JObject(new JProperty("bId", item["bId"]), new JProperty(entity, result)));
                }
                catch (FaultException ex)
                {
                    replies.Add(new JObject(new JProperty("bId", item["bId"]), new JProperty("Fault", ex.Reply["Fault"])));
                }
            }
            return new JObject(new JProperty("BatchItemResponse", replies));
        }

        /// <summary>
        /// Only deletions are reported, for a single entity name, at or after since.
        /// </summary>
        private JObject ChangedData(string entity, DateTime since)
        {
            entity = EntityName(entity);
            JArray rows = new JArray(deleted.Where(d => (string)d["Entity"] == entity && DateTime.Parse((string)d["MetaData"]["LastUpdatedTime"], CultureInfo.InvariantCulture).ToUniversalTime() >= since)
                .Select(d => new JObject(new JProperty("Id", d["Id"]), new JProperty("status", "Deleted"), new JProperty("MetaData", d["MetaData"]))));
            return new JObject(new JProperty("CDCResponse", new JArray(new JObject(new JProperty("QueryResponse",
                new JArray(new JObject(new JProperty(entity, rows))))))));
        }

        // The query language: SELECT * | COUNT(*) FROM e [WHERE c [AND c]*] [ORDERBY f [ASC|DESC]] [STARTPOSITION n] [MAXRESULTS m].
        private JObject RunQuery(string text)
        {
            // WHERE is lazy, so a trailing ORDERBY, STARTPOSITION or MAXRESULTS is split off from
            // it. The clauses must come in this order, keywords match in any case, and Singleline
            // lets the WHERE span lines.
            Match m = Regex.Match(text ?? "", @"^\s*SELECT\s+(\*|COUNT\(\*\))\s+FROM\s+(\w+)(?:\s+WHERE\s+(.*?))?(?:\s+ORDERBY\s+([\w.]+)(?:\s+(ASC|DESC))?)?(?:\s+STARTPOSITION\s+(\d+))?(?:\s+MAXRESULTS\s+(\d+))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success)
                throw new FaultException(Fault("ValidationFault", "4000", "Error parsing query", "QueryParserError: Encountered an unexpected query."));
            string entity = EntityName(m.Groups[2].Value);
            IEnumerable<JObject> rows = Table(entity);
            string where = m.Groups[3].Success ? m.Groups[3].Value : null;
            // This Active test is a case-sensitive word match anywhere in the WHERE text,
            // including inside a quoted literal. Naming Active at all turns off the default filter
            // that leaves out inactive rows.
            if (NameLists.Contains(entity) && (where == null || !Regex.IsMatch(where, @"\bActive\b")))
                rows = rows.Where(r => (bool?)r["Active"] ?? true);
            if (where != null)
                foreach (string condition in SplitAnd(where))
                {
                    Func<JObject, bool> test = Condition(condition);
                    // Conditions are ANDed. Each one is parsed here, before any row is read, so a
                    // bad condition faults even on an empty table.
                    rows = rows.Where(test);
                }
            if (m.Groups[4].Success)
            {
                string field = m.Groups[4].Value;
                // ASC is the default, and ties keep insertion order.
                rows = m.Groups[5].Value.ToUpperInvariant() == "DESC" ? rows.OrderByDescending(r => Field(r, field), Comparer<JToken>.Create(CompareTokens)) : rows.OrderBy(r => Field(r, field), Comparer<JToken>.Create(CompareTokens));
            }
            List<JObject> list = rows.ToList();
            // COUNT(*) ignores STARTPOSITION and MAXRESULTS and counts every matching row.
            if (m.Groups[1].Value != "*")
                return new JObject(new JProperty("totalCount", list.Count));
            // STARTPOSITION is 1-based. STARTPOSITION 11 MAXRESULTS 10 returns rows 11 to 20. A
            // STARTPOSITION of 0 acts as 1 but is echoed back as 0.
            int start = m.Groups[6].Success ? int.Parse(m.Groups[6].Value) : 1;
            int max = m.Groups[7].Success ? int.Parse(m.Groups[7].Value) : 100;
            if (max > 1000)
                throw new FaultException(Fault("ValidationFault", "4001", "Invalid query", "MAXRESULTS may not be more than 1000."));
            list = list.Skip(Math.Max(0, start - 1)).Take(max).ToList();
            // An empty page is an empty QueryResponse with no entity property at all.
            if (list.Count == 0)
                return new JObject();
            // maxResults reports how many rows came back, not how many were asked for.
            return new JObject(new JProperty(entity, new JArray(list)), new JProperty("startPosition", start), new JProperty("maxResults", list.Count));
        }

        private static IEnumerable<string> SplitAnd(string where)
        {
            List<string> parts = new List<string>();
            StringBuilder current = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < where.Length; i++)
            {
                char c = where[i];
                // A quote after a backslash is escaped and does not toggle the quoted state.
                if (c == '\'' && (i == 0 || where[i - 1] != '\\'))
                    quoted = !quoted;
                // A split happens only on " AND " with a single space each side and outside
                // quotes. "Name = 'A AND B' AND Active = true" splits into two parts, and an AND
                // next to a tab or newline does not split.
                if (!quoted && i + 5 <= where.Length && string.Compare(where, i, " AND ", 0, 5, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    // The loop's own increment makes this skip all five characters of " AND ".
                    i += 4;
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString());
            return parts;
        }

        /// <summary>
        /// Follows a dotted path such as MetaData.LastUpdatedTime. Gives null when a step is
        /// missing or is not an object.
        /// </summary>
        private static JToken Field(JObject row, string path)
        {
            JToken token = row;
            foreach (string step in path.Split('.'))
            {
                token = token is JObject ? token[step] : null;
                if (token == null)
                    return null;
            }
            return token;
        }

        /// <summary>
        /// Quoted text, with \' unescaped; lowercase true or false; otherwise a decimal. Anything
        /// else throws and comes back as a 400.
        /// </summary>
        private static JToken Literal(string text)
        {
            text = text.Trim();
            if (text.StartsWith("'"))
                return new JValue(text.Substring(1, text.Length - 2).Replace("\\'", "'"));
            if (text == "true" || text == "false")
                return new JValue(text == "true");
            return new JValue(decimal.Parse(text, CultureInfo.InvariantCulture));
        }

        private static int CompareTokens(JToken a, JToken b)
        {
            // A missing or null field sorts first and compares below every value. Such a row
            // passes <, <= and != but never =.
            if (a == null || a.Type == JTokenType.Null) return b == null || b.Type == JTokenType.Null ? 0 : -1;
            if (b == null || b.Type == JTokenType.Null) return 1;
            if (a.Type == JTokenType.Boolean || b.Type == JTokenType.Boolean)
                return ((bool)a).CompareTo((bool)b);
            decimal x, y;
            // Two values compare as numbers only when the field value is not a JSON string. A
            // stored string "100" against the literal 20 falls through to an ordinal compare, so
            // "100" sorts before "20".
            if (decimal.TryParse(a.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out x) && decimal.TryParse(b.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out y) && a.Type != JTokenType.String)
                return x.CompareTo(y);
            return string.CompareOrdinal(a.ToString(), b.ToString());
        }

        private static Func<JObject, bool> Condition(string condition)
        {
            Match m = Regex.Match(condition, @"^\s*([\w.]+)\s+IN\s*\((.*)\)\s*$", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                // Quoted items stay whole, even with commas inside. A row matches when any item
                // compares equal.
                List<JToken> values = Regex.Matches(m.Groups[2].Value, @"'(?:\\'|[^'])*'|[^,\s]+").Cast<Match>().Select(v => Literal(v.Value)).ToList();
                string field = m.Groups[1].Value;
                return r => values.Any(v => CompareTokens(Field(r, field), v) == 0);
            }
            m = Regex.Match(condition, @"^\s*([\w.]+)\s+LIKE\s+'(.*)'\s*$", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                // Only % is a wildcard, matching any run of characters; _ is literal. Matching
                // ignores case, so 'Ac%' matches "Acme".
                Regex like = new Regex("^" + Regex.Escape(m.Groups[2].Value.Replace("\\'", "'")).Replace("%", ".*") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                string field = m.Groups[1].Value;
                // A row without the field never matches.
                return r => Field(r, field) != null && like.IsMatch(Field(r, field).ToString());
            }
            m = Regex.Match(condition, @"^\s*([\w.]+)\s*(=|!=|<=|>=|<|>)\s*(.*?)\s*$");
            if (!m.Success)
                throw new FaultException(Fault("ValidationFault", "4000", "Error parsing query", "QueryParserError: " + condition));
            string name = m.Groups[1].Value, op = m.Groups[2].Value;
            JToken value = Literal(m.Groups[3].Value);
            return r =>
            {
                int c = CompareTokens(Field(r, name), value);
                switch (op)
                {
                    case "=": return c == 0;
                    case "!=": return c != 0;
                    case "<": return c < 0;
                    case "<=": return c <= 0;
                    case ">": return c > 0;
                    default: return c >= 0;
                }
            };
        }
    }

    // Sends the requests the provider makes to the service's own address to this server instead (registered for
    // the service's address with WebRequest.RegisterPrefix, or under system.net/webRequestModules).
    // The server the address goes to is the last one registered (a prefix is registered once per process).
    public sealed class Redirect : IWebRequestCreate
    {
        private static readonly Redirect instance = new Redirect();
        private static bool registered;
        private string target;

        public WebRequest Create(Uri uri)
        {
            return WebRequest.CreateDefault(new Uri(target + uri.PathAndQuery));
        }

        public static void Register(string serverUrl)
        {
            lock (instance)
            {
                // The target is replaced on every call, so later registrations retarget the one
                // instance. Trimming the slash avoids a double slash, since PathAndQuery starts
                // with "/".
                instance.target = serverUrl.TrimEnd('/');
                // Each prefix can be registered only once per process.
                if (registered)
                    return;
                WebRequest.RegisterPrefix("https://quickbooks.api.intuit.com/", instance);
                WebRequest.RegisterPrefix("https://sandbox-quickbooks.api.intuit.com/", instance);
                registered = true;
            }
        }
    }
}
