/*
 * Connects the designer to BigQuery through a Devart provider and treats the connection string's
 * DataSet Id as the database name. Open first opens the base connection and then rejects it if no
 * DataSet Id is set. The current database and metadata access, through a lazily created factory,
 * come from the same connection string builder. OAuth sign-in runs in two steps: GetOAuthLink
 * builds a consent URL, and OAuthQueryToConnectionString takes the redirect query, extracts its
 * code, exchanges the code for a refresh token and returns a connection string holding the client
 * credentials and that token.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;
using EntityDeveloper.DbMetaData;
using EntityDeveloper.DbMetaData.Specific;
using Version = System.Version;

namespace EntityDeveloper
{
	internal class BigQueryVendor : Vendor, ICloudVendor, IOAuthVendor
	{
		/// <summary>
		/// The base class gets the provider's invariant name, and the manifest token is fixed
		/// because BigQuery reports no usable server version.
		/// </summary>
		public BigQueryVendor(string connectionString) : base("Devart.Data.BigQuery", connectionString)
		{
			this.defaultProviderManifestToken = "BigQuery";
		}

		public override ServerType ServerType
		{
			get
			{
				return ServerType.BigQuery;
			}
		}

		public override void Open()
		{
			base.Open();
			// The check runs after base.Open, so the connection is already open when the exception
			// is thrown.
			if (string.IsNullOrEmpty(this.GetConnectionStringDatabase()))
			{
				throw new EDApplicationException("DataSet Id cannot be empty.");
			}
		}

		/// <summary>
		/// There are three outcomes: an empty string when there is no builder or the lookup throws
		/// (for example a missing key), null when the key holds null, and otherwise the DataSet Id
		/// text.
		/// </summary>
		public override string GetConnectionStringDatabase()
		{
			try
			{
				if (this.connectionStringBuilder == null)
				{
					return "";
				}
				return (this.connectionStringBuilder["DataSet Id"] == null) ? null : (string)this.connectionStringBuilder["DataSet Id"];
			}
			catch
			{
			}
			return "";
		}

		public override Version ServerVersion
		{
			get
			{
				// This always returns version 0.0, so version-based feature checks see the lowest
				// version.
				return new Version();
			}
		}

		public override string GetCurrentDatabase()
		{
			return this.GetConnectionStringDatabase();
		}

		protected override IMetaDataProviderFactory MetaDataProviderFactory
		{
			get
			{
				// The factory is created on first use and reused for the lifetime of this vendor.
				if (this.metaDataProviderFactory == null)
				{
					this.metaDataProviderFactory = new BigQueryMetaDataProviderFactory();
				}
				return this.metaDataProviderFactory;
			}
		}

		public void RefreshCacheMetadata()
		{
		}

		public override UserControl GetConnectionFrame()
		{
			return new BigQueryConnectionUIControl(this);
		}

		public override string LinqConnectClassName
		{
			get
			{
				return "";
			}
		}

		public override string LinqConnectClassAssembly
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// parameters is always set to null. The client id and redirect URL are escaped for the
		/// query string. access_type=offline together with approval_prompt=force asks Google to
		/// issue a refresh token every time, and OAuthQueryToConnectionString relies on that token.
		/// </summary>
		public string GetOAuthLink(DbConnectionStringBuilder strBuilder, out Dictionary<string, string> parameters)
		{
			parameters = null;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(AuthorizeUri);
			stringBuilder.Append("?response_type=code");
			stringBuilder.Append("&client_id=").Append(Uri.EscapeDataString(ClientId));
			stringBuilder.Append("&redirect_uri=").Append(Uri.EscapeDataString(ClientRedirectUrl));
			stringBuilder.Append("&access_type=offline");
			stringBuilder.Append("&scope=https://www.googleapis.com/auth/devstorage.read_write https://www.googleapis.com/auth/bigquery https://www.googleapis.com/auth/bigquery.insertdata");
			stringBuilder.Append("&approval_prompt=force");
			return stringBuilder.ToString();
		}

		public string OAuthDestinationHost
		{
			get
			{
				return "www.oauth-redirect.example";
			}
		}

		/// <summary>
		/// A query such as "?code=abc&amp;state=x" loses its leading '?', is split on '&amp;' and
		/// then '=', and yields code "abc". If several code pairs appear, the last one wins. With
		/// no query or no code pair, code stays null.
		/// </summary>
		public string OAuthQueryToConnectionString(DbConnectionStringBuilder strBuilder, string query, Dictionary<string, string> parameters)
		{
			string code = null;
			if (!string.IsNullOrEmpty(query))
			{
				query = query.TrimStart(new char[]
				{
					'?'
				});
				foreach (string part in query.Split(new char[]
				{
					'&'
				}))
				{
					string[] pair = part.Split(new char[]
					{
						'='
					});
					if (pair[0] == "code")
					{
						code = pair[1];
					}
				}
			}
			// The authorization code is exchanged at the token endpoint for a long-lived refresh
			// token using the same client id, secret and redirect URL as the consent link.
			string refreshToken = Core.OAuthTokenProvider.GetRefreshToken(code, ClientId, ClientSecret, ClientRedirectUrl, AccessTokenUri, "refresh_token", "application/x-www-form-urlencoded;charset=\"utf-8\"", false, null);
			// A fresh builder is used, so the returned string contains only the client id, the
			// client secret and the refresh token.
			DbConnectionStringBuilder dbConnectionStringBuilder = this.CreateConnectionStringBuilder();
			dbConnectionStringBuilder["Client Id"] = ClientId;
			dbConnectionStringBuilder["Client Secret"] = ClientSecret;
			dbConnectionStringBuilder["Refresh Token"] = refreshToken;
			return dbConnectionStringBuilder.ToString();
		}

		public bool SupportsExternalBrowserOAuth
		{
			get
			{
				return false;
			}
		}

		public Dictionary<int, string> RedirectUrlList
		{
			get
			{
				return null;
			}
		}

		public void SetActiveRedirectUrl(string url)
		{
		}

		private BigQueryMetaDataProviderFactory metaDataProviderFactory;

		/// <summary>
		/// This is Google's authorization endpoint, used as the base of the consent link.
		/// </summary>
		private const string AuthorizeUri = "https://accounts.google.com/o/oauth2/auth";

		/// <summary>
		/// This is Google's token endpoint, where the code from the redirect is traded for a
		/// refresh token.
		/// </summary>
		private const string AccessTokenUri = "https://accounts.google.com/o/oauth2/token";

		private const string ClientId = "YOUR_CLIENT_ID";

		private const string ClientSecret = "YOUR_CLIENT_SECRET";

		private const string ClientRedirectUrl = "https://www.oauth-redirect.example";
	}
}
