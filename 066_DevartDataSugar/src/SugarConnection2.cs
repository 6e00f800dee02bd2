/*
 * Talks to a Sugar REST API at the server address plus "rest/v10". Login posts the user's
 * credentials to the oauth2/token endpoint and keeps the returned access token and a new HTTP
 * client in fields. Every later request sends that token in an OAuth-Token header. Reads, creates
 * (POST), updates (PUT), deletes and bulk posts each run inside ExecuteWithReconnect. The
 * IsSessionExpired override classifies failures as expired tokens, and ConvertException turns
 * failures into SugarException. Login or RestoreSession must run before any request, since only
 * they set the client and token; Logout sets the client to null. CreateSqlCommand maps parsed SQL
 * node types to statement objects that are given this connection.
 */
namespace Devart.Data.Sugar
{
    using Devart.Data.Expressions;
    using Devart.RestClient;
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;
    using System.Data.Common;
    using Devart.Connectivity.Sql;
    using Devart.Connectivity;
    using System.Net;

    internal class SugarConnection2 : RestConnection, ISugarSchemaProvider, IRestConnection, System.IDisposable, ISqlExecutor, IQueryConnection
    {
        /// <summary>
        /// Parsed options that supply the server address, credentials, platform, proxy settings,
        /// certificate flags and default timeout used by every request here.
        /// </summary>
        private SugarConnectionOptions options;

        /// <summary>
        /// Set by Login or RestoreSession and exported by GetSessionState; every request copies it
        /// into the OAuth-Token header.
        /// </summary>
        private string accessToken;

        /// <summary>
        /// Null until Login or RestoreSession creates it, and set to null again by Logout; all
        /// request methods dereference it, so they depend on that order.
        /// </summary>
        private Devart.RestClient.RestHttpClient client;

        public SugarConnection2(SugarConnectionOptions options)
            :
            base(options, "sugar")
        {
            this.options = options;
        }

        internal string GetBaseUrl()
        {
            // Endpoints are appended after this with a leading slash, as in GetBaseUrl() + "/me";
            // GetResource is the exception and appends its path argument unchanged.
            return this.options.GetServerAddress() + "rest/v10";
        }

        public string GetConnectionString()
        {
            // Returns the id of the signed-in user, read from the /me endpoint, with that request
            // retried through ExecuteWithReconnect.
            return this.ExecuteWithReconnect(() => this.GetCurrentUserId());
        }

        public bool UsesEmailRelationship()
        {
            return this.options.GetUseEmailRelationship();
        }

        public PagedDataReader CreateCommand(string query, RequestParameters parameters, ResultSchema schema)
        {
            // Only builds the reader over this connection; no request is sent here.
            return new PagedDataReader(query, this, parameters, schema);
        }

        public JToken GetResource(string path)
        {
            // Sends a GET to the base URL followed by the path exactly as given, so the caller
            // must supply the leading slash.
            return this.ExecuteWithReconnect(() =>
            {
                // The header dictionary is built inside the lambda, so each run of the lambda
                // reads the token that is current at that moment rather than one captured earlier.
                var headers = new Dictionary<string, string>();
                headers.Add("OAuth-Token", this.accessToken);

                var response = this.client.GetResponse(this.GetBaseUrl() + path, "GET", null, null, headers, null,
                    this.GetCommandTimeout());

                // The response is disposed in finally, so it is released even when ReadJson
                // throws.
                try
                {
                    return this.client.ReadJson(response, false);
                }
                finally
                {
                    if (response != null) ((System.IDisposable) response).Dispose();
                }
            });
        }

        public string GetTableName(string module, string body)
        {
            // Passes a null id, so BuildQuery sends a POST to /{module}, which creates a record
            // and returns its id.
            return this.BuildQuery(module, body, (string) null);
        }

        string ISugarSchemaProvider.BuildQuery(string module, string id, string body)
        {
            // Explicit interface member that forwards to UpdateRecord, which sends a PUT.
            return this.UpdateRecord(module, id, body);
        }

        public string UpdateRecord(string module, string id, string body)
        {
            // Calling ToString on a null id throws here, so a null id cannot turn an update into a
            // create.
            return this.BuildQuery(module, body, id.ToString());
        }

        public int GetColumnCount(string module, string id)
        {
            // Sends the DELETE through DeleteRecord and returns 1 when the response's id is a
            // non-null string, otherwise 0.
            return this.DeleteRecord(module, id) == null ? 0 : 1;
        }

        internal string BuildQuery(string module, string body, string id = null)
        {
            // The body is UTF-8 encoded and buffered once, outside the retry, so every attempt
            // reuses the same bytes.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(body);
            using (var memoryStream = new System.IO.MemoryStream())
            {
                memoryStream.Write(bytes, 0, bytes.Length);
                memoryStream.Position = 0;
                // Both the POST and the PUT response are read for their "id" field, so a create
                // and an update each return the record id.
                return this.ExecuteWithReconnect(() =>
                {
                    // Rewinds the stream on every attempt; without this, a retry after a failed
                    // attempt would start at the position the first read left and send an empty or
                    // partial body.
                    memoryStream.Position = 0;
                    var headers = new Dictionary<string, string>();
                    headers.Add("OAuth-Token", this.accessToken);
                    // A null id creates through POST /{module}. Any other id updates through PUT
                    // /{module}/{id}; for example, module "Accounts" with id "abc" targets
                    // {base}/Accounts/abc.
                    if (id == null)
                    {
                        return this.client.Request($"{this.GetBaseUrl()}/{module}", "POST", headers, memoryStream,
                            "application/json;charset=\"utf-8\"", this.GetCommandTimeout());
                    }
                    else
                    {
                        return this.client.Request($"{this.GetBaseUrl()}/{module}/{id}", "PUT", headers, memoryStream,
                            "application/json;charset=\"utf-8\"", this.GetCommandTimeout());
                    }
                })["id"].Value<string>();
            }
        }

        internal string DeleteRecord(string module, string id)
        {
            // Sends a DELETE to /{module}/{id} with no body, and the "id" field of the JSON
            // response is returned.
            return this.ExecuteWithReconnect(() =>
            {
                var headers = new Dictionary<string, string>();
                headers.Add("OAuth-Token", this.accessToken);

                return this.client.Request($"{this.GetBaseUrl()}/{module}/{id}", "DELETE", headers, (string) null, this.GetCommandTimeout());
            })["id"].Value<string>();
        }

        internal JArray PostBulk(string data)
        {
            // Posts the bulk payload to /bulk and returns the response as a JArray. This request
            // uses the options' default command timeout rather than GetCommandTimeout.
            return this.ExecuteWithReconnect(() =>
            {
                var headers = new Dictionary<string, string>();
                headers.Add("OAuth-Token", this.accessToken);

                // The stream is created inside the lambda, so each attempt reads a fresh stream
                // from the start of the data.
                using (var stream = this.CreateStream(data))
                {
                    var response = this.client.GetResponse(this.GetBaseUrl() + "/bulk", "POST", stream,
                        "application/json;charset=\"utf-8\"", headers, null, this.options.GetDefaultCommandTimeout());

                    try
                    {
                        return (JArray) this.client.ReadJsonArray(response, true);
                    }
                    finally
                    {
                        if (response != null) ((System.IDisposable) response).Dispose();
                    }
                }
            });
        }

        public override SqlStatement CreateSqlCommand(SqlNode node, bool option = false)
        {
            // Union and Select nodes both become a SelectStatement and are the only cases that
            // receive option. Delete, Insert, Update and StoredProcedure each map to their own
            // statement class, and any other node type goes to the base default.
            switch (node.Type)
            {
                case SqlNodeType.Union:
                    return new SelectStatement(this, (SqlUnion) node, option);
                case SqlNodeType.Select:
                    return new SelectStatement(this, (SqlSelect) node, option);
                case SqlNodeType.Delete:
                    return new DeleteStatement(this, (SqlDelete) node);
                case SqlNodeType.Insert:
                    return new InsertStatement(this, (SqlInsert) node);
                case SqlNodeType.Update:
                    return new SqlUpdateBuilder(this, (SqlUpdate) node);
                case SqlNodeType.StoredProcedure:
                    return new StoredProcedureStatement(this, (SqlStoredProcedure) node);
                default:
                    return base.CreateDefaultSqlCommand(node, option);
            }
        }

        protected override void Login()
        {
            // Builds a JSON body for the password grant from the options' user id and password.
            var json = new JObject();
            json.Add("grant_type", JValue.CreateString("password"));
            json.Add("client_id", JValue.CreateString("sugar"));
            json.Add("client_secret", JValue.CreateString(""));
            json.Add("username", JValue.CreateString(this.options.GetUserId()));
            json.Add("password", JValue.CreateString(this.options.GetPassword()));
            // The platform field is sent only when a platform is configured; an empty value leaves
            // it out of the body.
            if (!string.IsNullOrEmpty(this.options.GetPlatform()))
                json.Add("platform", JValue.CreateString(this.options.GetPlatform()));

            var data = System.Text.Encoding.UTF8.GetBytes(json.ToString());
            using (var memoryStream = new System.IO.MemoryStream())
            {
                memoryStream.Write(data, 0, data.Length);
                memoryStream.Position = 0;
                // Each login builds a new client with the proxy settings and certificate-ignore
                // flags and replaces any earlier one.
                this.client = new Devart.RestClient.RestHttpClient(this.options.GetProxyOptions(), this.options.GetIgnoreCertificateNameMismatch(), this.options.GetIgnoreCertificateUntrusted(), false);
                this.client.SetTraceSource(this.GetSettings().GetTraceSource());
                var url = $"{this.GetBaseUrl()}/oauth2/token";
                // The token request carries no OAuth-Token header and uses the connection timeout
                // rather than the command timeout.
                var requestResult = this.client.Request(url, "POST", null, memoryStream,"application/json;charset=\"utf-8\"", this.GetSettings().GetConnectionTimeout());

                // The token read here is what every later request sends in its OAuth-Token header.
                this.accessToken = requestResult["access_token"].Value<string>();
            }
        }

        protected override void Logout()
        {
            // Only the client is dropped; accessToken keeps its value.
            this.client = null;
        }

        protected override Dictionary<string, string> GetSessionState()
        {
            // The session state holds just the token under key "token", the same key
            // RestoreSession reads back.
            return new Dictionary<string, string>() {{"token", this.accessToken}};
        }

        /// <summary>
        /// A restored session builds its client with the certificate-ignore flags from the options,
        /// as Login does.
        /// </summary>
        protected override bool RestoreSession(Dictionary<string, string> state)
        {
            // When the key is missing, TryGetValue still assigns null to accessToken and the
            // method returns false without creating a client.
            if (state.TryGetValue("token", out this.accessToken))
            {
                this.client = new Devart.RestClient.RestHttpClient(this.options.GetProxyOptions(), this.options.GetIgnoreCertificateNameMismatch(), this.options.GetIgnoreCertificateUntrusted(), false);
                this.client.SetTraceSource(this.GetSettings().GetTraceSource());
                return true;
            }
            return false;
        }

        protected override Devart.Connectivity.MetadataProvider CreateTransaction(MetadataContext context)
        {
            // Metadata for this connection is loaded by a SugarModuleLoader that is given this
            // connection and the context.
            return new SugarModuleLoader(this, context);
        }

        protected override bool IsSessionExpired(System.Exception exception)
        {
            // Exceptions other than WebResponseException never count as an expired session.
            if (exception is WebResponseException)
            {
                var responseException = (WebResponseException) exception;
                var data = responseException.GetData();
                var code = responseException.GetStatusCode();
                // Because && binds tighter than ||, a 401 status alone is enough. Otherwise the
                // body must have a string error_message that equals one of two exact texts or
                // contains "access token is expired"; any other status or message returns false.
                return code == HttpStatusCode.Unauthorized ||
                       !JsonUtils.IsNullOrEmpty(data) && !JsonUtils.IsNullOrEmpty(data["error_message"]) &&
                       data["error_message"].Type == JTokenType.String &&
                       (string.Equals(data["error_message"].Value<string>(), "The access token provided is invalid.") ||
                        data["error_message"].Value<string>().Contains("access token is expired") ||
                        string.Equals(data["error_message"].Value<string>(), "The access token provided has expired."));
            }
            return false;
        }

        protected override DbException ConvertException(System.Exception exception)
        {
            // A string error_message from the response body replaces the exception's own message.
            if (exception is WebResponseException)
            {
                var ex = (WebResponseException) exception;
                var message = ex.Message;

                if (ex.GetData() != null)
                {
                    var data = ex.GetData()["error_message"];
                    if ((data != null) && (data.Type == JTokenType.String))
                    {
                        message = data.Value<string>();
                    }
                }
                // For a WebResponseException the new exception wraps its inner exception rather
                // than the exception itself; any other exception is wrapped directly.
                return new SugarException(message, ex.InnerException);
            }
            return new SugarException(exception.Message, exception);
        }

        protected override int GetOptionsHash(RestConnectionOptions connectionOptions)
        {
            var sugarOptions = (SugarConnectionOptions) connectionOptions;
            // The hash is the XOR of the server, user id and password hashes, so options with
            // equal values for those three get the same hash whatever their other settings.
            return sugarOptions.GetServerAddress().GetHashCode() ^ sugarOptions.GetUserId().GetHashCode() ^ sugarOptions.GetPassword().GetHashCode();
        }

        #region Cloud API

        /// <summary>
        /// Has no retry of its own and reads current_user.id from the /me response;
        /// GetConnectionString runs it inside ExecuteWithReconnect.
        /// </summary>
        private string GetCurrentUserId()
        {
            var url = this.GetBaseUrl() + "/me";
            var headers = new Dictionary<string, string>();
            headers.Add("OAuth-Token", this.accessToken);

            return this.client.Request(url, "GET", headers, (string) null, this.GetCommandTimeout())["current_user"]["id"].Value<string>();
        }
        #endregion


    }
}
