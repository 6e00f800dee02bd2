using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;
using EntityDeveloper.Core;
using EntityDeveloper.DbMetaData;
using EntityDeveloper.DbMetaData.Specific;
using EntityDeveloper.ModelServices;
using EntityDeveloper.Common;

namespace EntityDeveloper
{
    class ZohoDeskVendor : Vendor, ICloudVendor, IOAuthVendor
    {
        /// <summary>
        /// Built on the first read of MetaDataProviderFactory and kept for later reads.
        /// </summary>
        private ZohoDeskMetaDataProviderFactory metaDataProviderFactory;
        
        /// <summary>
        /// Token endpoint used unless the redirect query supplies an accounts server that
        /// TryGetAccountsServer accepts.
        /// </summary>
        private const string AccessTokenUri = "https://accounts.zoho.com/oauth/v2/token";
        private const string ClientId = "YOUR_ZOHO_CLIENT_ID";
        private const string ClientSecret = "YOUR_ZOHO_CLIENT_SECRET";
        /// <summary>
        /// The same value goes into the authorization link and the token exchange, so both requests
        /// name the same redirect URL.
        /// </summary>
        private const string ClientRedirectUrl = "http://127.0.0.1:59996/zoho";
        
        public ZohoDeskVendor(string connectionString)
            : base("Devart.Data.ZohoDesk", connectionString) 
        {
            defaultProviderManifestToken = "ZohoDesk";
        }

        public override ServerType ServerType
        {
            get { return ServerType.ZohoDesk; }
        }

        /// <summary>
        /// This source has no database name; GetCurrentDatabase passes the same empty string on.
        /// </summary>
        public override string GetConnectionStringDatabase()
        {
            return "";
        }

        public override Version ServerVersion
        {
            // A parameterless Version, which reads as 0.0.
            get { return new Version(); }
        }

        public override string GetCurrentDatabase()
        {
            return GetConnectionStringDatabase();
        }

        protected override IMetaDataProviderFactory MetaDataProviderFactory
        {
            get { 
                if (metaDataProviderFactory == null) {
                    metaDataProviderFactory = new ZohoDeskMetaDataProviderFactory();
                }

                return metaDataProviderFactory; 
            }
        }

        public void RefreshCacheMetadata()
        {
        }

        public override UserControl GetConnectionFrame()
        {
            return new ZohoDeskConnectionUIControl(this);
        }

        public override void InitializeNewConnectionString(DbConnectionStringBuilder connectionString)
        {
        }

        public override string LinqConnectClassName
        {
            get { return ""; }
        }

        public override string LinqConnectClassAssembly
        {
            get { return ""; }
        }
        
        public string GetOAuthLink(DbConnectionStringBuilder strBuilder, out Dictionary<string, string> parameters)
        {
            parameters = null;

            string domain = ToDomain(strBuilder["DataCenter"].ToString());

            // The capacity is an estimate only; the builder grows if the link is longer.
            StringBuilder sb = new StringBuilder(300 + ClientId.Length + ClientRedirectUrl.Length + 64);
            sb.Append("https://accounts.").Append(domain).Append("/oauth/v2/auth");
            sb.Append("?response_type=code");
            sb.Append("&access_type=offline");
            // One scope value requests several Desk permission sets, separated by spaces.
            sb.Append("&scope=Desk.activities.ALL Desk.activities.calls.ALL Desk.tickets.ALL Desk.contacts.ALL Desk.tasks.ALL Desk.basic.ALL Desk.settings.ALL Desk.search.READ Desk.events.ALL Desk.articles.ALL");
            // The client id and redirect URL are percent-escaped when appended.
            sb.Append("&client_id=").Append(Uri.EscapeDataString(ClientId));
            sb.Append("&redirect_uri=").Append(Uri.EscapeDataString(ClientRedirectUrl));
            sb.Append("&prompt=consent");

            return sb.ToString();
        }

        private static string ToDomain(string dataCenter)
        {
            // Only these exact, case-sensitive names are known; any other value, including a
            // different casing, throws NotSupportedException quoting it.
            switch(dataCenter)
            {
                case "US": 
                    return "zoho.com";
                case "China": 
                    return "zoho.com.cn";
                case "Europe": 
                    return "zoho.eu";
                case "India": 
                    return "zoho.in";
                case "Australia": 
                    return "zoho.com.au";
                case "Japan": 
                    return "zoho.jp";
                case "UK": 
                    return "zoho.uk";
                case "Canada": 
                    return "zohocloud.ca";
                default: 
                    throw new NotSupportedException(String.Format("Unknown data center value: '{0}'.", dataCenter));
            }
        }
        
        public string OAuthDestinationHost
        {
            get { return "www.designer.example"; }
        }

        /// <summary>
        /// Splits the redirect query by hand: a leading '?' is removed, then the query is split on
        /// '&amp;' and each part on '='. The code is kept as is, while accounts-server is unescaped
        /// before it is checked. An empty query leaves code null and keeps the default endpoint.
        /// For example, an accepted Canada accounts server moves the exchange to that host's
        /// /oauth/v2/token.
        /// </summary>
        public string OAuthQueryToConnectionString(DbConnectionStringBuilder strBuilder, string query, Dictionary<string, string> parameters)
        {
            string code = null;
            string accessTokenUri = AccessTokenUri;

            if (!string.IsNullOrEmpty(query))
            {
                query = query.TrimStart(new[] { '?' });
                foreach (string part in query.Split(new[] { '&' }))
                {
                    string[] pair = part.Split(new[] { '=' });
                    if (pair[0] == "code")
                    {
                        code = pair[1];
                    }
                    else if (pair[0] == "accounts-server")
                    {
                        Uri accountsServer;
                        // If the server is not accepted, the default endpoint stays.
                        // GetLeftPart(Authority) keeps the scheme, host and port and drops the
                        // rest.
                        if (TryGetAccountsServer(Uri.UnescapeDataString(pair[1]), out accountsServer))
                            accessTokenUri = accountsServer.GetLeftPart(UriPartial.Authority) + "/oauth/v2/token";
                    }
                }
            }

            // The returned refresh token is what the new connection string stores under Refresh
            // Token.
            string refreshToken = OAuthTokenProvider.GetRefreshToken(code, ClientId, ClientSecret, ClientRedirectUrl, accessTokenUri, "refresh_token", "application/x-www-form-urlencoded;charset=\"utf-8\"", false, null);

            // A new builder is used, so the result holds only the four keys set below, with
            // DataCenter copied from the caller.
            DbConnectionStringBuilder cs = CreateConnectionStringBuilder();

            cs["DataCenter"] = strBuilder["DataCenter"];
            cs["Refresh Token"] = refreshToken;
            cs["Client Id"] = ClientId;
            cs["Client Secret"] = ClientSecret;

            return cs.ToString();
        }
        
        /// <summary>
        /// True only for an absolute HTTPS URI whose host matches "accounts." plus a known domain,
        /// compared ignoring case. Any other scheme or host gives false.
        /// </summary>
        private static bool TryGetAccountsServer(string server, out Uri uri)
        {
            if (!Uri.TryCreate(server, UriKind.Absolute, out uri) || uri.Scheme != Uri.UriSchemeHttps)
                return false;
            foreach (string dataCenter in new[] { "US", "China", "Europe", "India", "Australia", "Japan", "UK", "Canada" })
            {
                if (string.Equals(uri.Host, "accounts." + ToDomain(dataCenter), StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        public bool SupportsExternalBrowserOAuth
        {
            get { return true; }
        }
        
        /// <summary>
        /// Returns no redirect list, and SetActiveRedirectUrl does nothing, so the fixed redirect
        /// URL always applies.
        /// </summary>
        public Dictionary<int, string> RedirectUrlList
        {
            get { return null; }
        }

        public void SetActiveRedirectUrl(string url){}
    }
}
