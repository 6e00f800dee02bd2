/*
 * Vendor for the MailChimp data provider. It reports no database name and a zero server version,
 * creates its metadata provider factory lazily, and supplies its own connection UI control. It
 * also implements the OAuth 2 authorization-code flow. GetOAuthLink builds the authorize URL the
 * user is sent to. Once the browser reaches OAuthDestinationHost, OAuthQueryToConnectionString
 * takes the code from the redirect query and exchanges it for an access token through
 * OAuth2Helper. It then stores that token as the APIKey value of a new connection string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data.Common;


using EntityDeveloper.DbMetaData;
using EntityDeveloper.Common;
using EntityDeveloper.DbMetaData.Specific;

namespace EntityDeveloper
{
	internal class MailChimpVendor : Vendor, ICloudVendor, IOAuthVendor
	{
		public MailChimpVendor(string connectionString)
			: base("Devart.Data.MailChimp", connectionString)
		{
			this.defaultProviderManifestToken = "MailChimp";
		}

		public override ServerType ServerType
		{
			get { return ServerType.MailChimp; }
		}

		/// <summary>
		/// The service has no database to name, so the result is empty; GetCurrentDatabase forwards
		/// to this method.
		/// </summary>
		public override string GetConnectionStringDatabase()
		{
			return "";
		}

		public override Version ServerVersion
		{
			// new Version() is 0.0, because no real server version is known.
			get { return new Version(); }
		}

		public override string GetCurrentDatabase()
		{
			return GetConnectionStringDatabase();
		}

		private MailChimpMetaDataProviderFactory metaDataProviderFactory;

		/// <summary>
		/// The factory is created on first access and reused by this vendor instance afterwards.
		/// </summary>
		protected override IMetaDataProviderFactory MetaDataProviderFactory
		{
			get
			{
				if (this.metaDataProviderFactory == null)
				{
					this.metaDataProviderFactory = new MailChimpMetaDataProviderFactory();
				}
				return this.metaDataProviderFactory;
			}
		}

		public void RefreshCacheMetadata()
		{
		}

		public override UserControl GetConnectionFrame()
		{
			return new MailChimpConnectionUIControl(this);
		}

		public override string LinqConnectClassName
		{
			get { return ""; }
		}

		public override string LinqConnectClassAssembly
		{
			get { return ""; }
		}

		#region IOAuthVendor methods

		private const string AuthorizeUri = "https://login.mailchimp.com/oauth2/authorize";
		private const string AccessTokenUri = "https://login.mailchimp.com/oauth2/token";

		private const string ClientId = "YOUR_CLIENT_ID";
		private const string ClientSecret = "YOUR_CLIENT_SECRET";
		private const string ClientRedirectUrl = "https://www.vendor.example/entitydeveloper";

		/// <summary>
		/// The out parameters are always null, so no extra state is carried to
		/// OAuthQueryToConnectionString. The builder's capacity adds 64 characters for the fixed
		/// query parts. Both values are escaped with Uri.EscapeDataString.
		/// </summary>
		public string GetOAuthLink(DbConnectionStringBuilder strBuilder, out Dictionary<string, string> parameters)
		{
			parameters = null;

			var sb = new StringBuilder(AuthorizeUri.Length + ClientId.Length + ClientRedirectUrl.Length + 64);
			sb.Append(AuthorizeUri);
			sb.Append("?response_type=code");
			sb.Append("&client_id=").Append(Uri.EscapeDataString(ClientId));
			sb.Append("&redirect_uri=").Append(Uri.EscapeDataString(ClientRedirectUrl));

			return sb.ToString();
		}

		public string OAuthDestinationHost
		{
			get { return "www.vendor.example"; }
		}

		/// <summary>
		/// Strips a leading '?' and splits the query on '&amp;' and '='. The value of the last
		/// "code" pair wins, and it is used without URL-decoding.
		/// </summary>
		public string OAuthQueryToConnectionString(DbConnectionStringBuilder strBuilder, string query, Dictionary<string, string> parameters)
		{
			string code = null;

			if (!string.IsNullOrEmpty(query))
			{
				query = query.TrimStart('?');

				foreach (string pair in query.Split('&'))
				{
					string[] keyValue = pair.Split('=');

					if (keyValue[0] == "code")
						code = keyValue[1];
				}
			}

			string accessToken = OAuth2Helper.ConnectionOAuthResult(code, ClientId, ClientSecret, ClientRedirectUrl, AccessTokenUri, "access_token");

			var bld = CreateConnectionStringBuilder();
			// The access token becomes the APIKey value, so later connections authenticate with
			// it.
			bld["APIKey"] = accessToken;

			return bld.ToString();
		}

		#endregion
	}
}
