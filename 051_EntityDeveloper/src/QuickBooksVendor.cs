/*
 * Vendor for the QuickBooks provider, reporting a fixed server type, no database name and an empty
 * version, with a lazily created metadata factory. Sign-in uses OAuth 1 in two calls that must run
 * in order. GetOAuthLink obtains a request token and returns the authorization URL, handing the
 * token and its secret back through the parameters dictionary. OAuthQueryToConnectionString then
 * takes the redirected query and that same dictionary, checks the token, exchanges it for an
 * access token and builds the connection string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using EntityDeveloper.DbMetaData;
using EntityDeveloper.DbMetaData.Specific;
using System.Windows.Forms;

namespace EntityDeveloper
{
	internal class QuickBooksVendor : Vendor, ICloudVendor, IOAuthVendor
	{
		private const string RequestTokenUrl = "https://oauth.intuit.com/oauth/v1/get_request_token";
		private const string AccessTokenUrl = "https://oauth.intuit.com/oauth/v1/get_access_token";
		private const string AuthorizeUrl = "https://appcenter.intuit.com/connect/begin";

		/// <summary>
		/// The same consumer key and secret sign both token requests and are also written into the
		/// resulting connection string.
		/// </summary>
		private const string ConsumerKey = "YOUR_CONSUMER_KEY";
		private const string ConsumerSecret = "YOUR_CONSUMER_SECRET";

        public QuickBooksVendor(string connectionString)
        :base("Devart.Data.QuickBooks", connectionString)
        {
            defaultProviderManifestToken = "QuickBooks";
		}

		private QuickBooksMetaDataProviderFactory metaDataProviderFactory;
        public override ServerType ServerType
        {
            get { return ServerType.QuickBooks; }
        }
        
        public override string GetConnectionStringDatabase()
        {
            // There is no database name, so GetCurrentDatabase also returns an empty string.
            return "";
        }

        public override Version ServerVersion
        {
            // An empty Version, which is 0.0.
            get { return new Version(); }
		}

        public override string GetCurrentDatabase()
        {
            return GetConnectionStringDatabase();
        }

        protected override IMetaDataProviderFactory MetaDataProviderFactory
		{
			get
			{
				// Created on first access and then reused for every later call.
				if (metaDataProviderFactory == null)
					metaDataProviderFactory = new QuickBooksMetaDataProviderFactory();

				return metaDataProviderFactory;
			}
		}

		public void RefreshCacheMetadata()
		{
		}

		public override UserControl GetConnectionFrame()
		{
			return new QuickBooksConnectionUIControl(this);
		}

		public override string LinqConnectClassName
		{
			get { return ""; }
		}

		public override string LinqConnectClassAssembly
		{
			get { return ""; }
		}

		#region IOAuthVendor Members

		public string GetOAuthLink(DbConnectionStringBuilder strBuilder, out Dictionary<string, string> parameters)
		{
			// The redirect goes to localhost, the same host that OAuthDestinationHost reports.
			string redirectUri = "http://localhost";

			string token, tokenSecret;
			OAuth1Helper.GetRequestToken(RequestTokenUrl, redirectUri, ConsumerKey, ConsumerSecret, out token, out tokenSecret);

			// The keys "Token" and "TokenSecret" must match the ones OAuthQueryToConnectionString
			// reads back from this dictionary.
			parameters = new Dictionary<string, string>(2);
			parameters.Add("Token", token);
			parameters.Add("TokenSecret", tokenSecret);

			StringBuilder authorizeUrl = new StringBuilder(AuthorizeUrl.Length + token.Length + 32);
			authorizeUrl.Append(AuthorizeUrl);
			authorizeUrl.Append("?oauth_token=");
			authorizeUrl.Append(Uri.EscapeDataString(token));

			return authorizeUrl.ToString();
		}

		public string OAuthDestinationHost
		{
			get { return "localhost"; }
		}

		public string OAuthQueryToConnectionString(DbConnectionStringBuilder strBuilder, string query, Dictionary<string, string> parameters)
		{
			string token = null, verifier = null, realmId = null;
            if (!string.IsNullOrEmpty(query))
            {
                // Stripping the leading '?' lets the first key match. For example,
                // "?oauth_token=a&oauth_verifier=b&realmId=7" yields token a, verifier b and
                // realmId 7, with values taken as they stand.
                query = query.TrimStart(new char[] { '?' });

                foreach (string part in query.Split(new char[] { '&' }))
                {
                    string[] p = part.Split(new char[] { '=' });
                    if (p[0] == "oauth_token")
                    {
                        token = p[1];
                    }
                    else if (p[0] == "oauth_verifier")
                    {
                        verifier = p[1];
                    }
                    else if (p[0] == "realmId")
                    {
                        realmId = p[1];
                    }
                }
            }

			// These lookups throw if the dictionary did not come from GetOAuthLink.
			string initialToken = parameters["Token"];
			string initialTokenSecret = parameters["TokenSecret"];

			// The returned token must equal the request token issued in GetOAuthLink; a missing or
			// different value throws before any exchange.
			if (token != initialToken)
                throw new InvalidOperationException("Invalid oauth_token value.");

			string accessToken, accessTokenSecret;
            // The verifier, together with the request token and its secret, is traded for the
            // access token pair.
            OAuth1Helper.GetAccessToken(AccessTokenUrl, ConsumerKey, ConsumerSecret, verifier, token, initialTokenSecret, out accessToken, out accessTokenSecret);

			// realmId is stored as CompanyId, alongside the consumer and access credentials that
			// the provider needs to sign its calls.
			DbConnectionStringBuilder builder = CreateConnectionStringBuilder();
			builder["CompanyId"] = realmId;
			builder["ConsumerKey"] = ConsumerKey;
			builder["ConsumerSecret"] = ConsumerSecret;
			builder["AccessToken"] = accessToken;
			builder["AccessTokenSecret"] = accessTokenSecret;

			return builder.ToString();
		}

		#endregion
	}
}
