// Own code: the OAuth 1.0a request signing QuickBooksRestClient names (missing from 057): each request carries
// the consumer key and access token, a nonce and time stamp, and the HMAC-SHA1 signature of the request made with
// the consumer secret and the access token secret.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Devart.Data.Rest
{
	internal sealed class OAuthAuthenticator : IRequestAuthenticator
	{
		private readonly string token;
		private readonly string tokenSecret;
		private readonly string consumerKey;
		private readonly string consumerSecret;

		public OAuthAuthenticator(string token, string tokenSecret, string consumerKey, string consumerSecret)
		{
			this.token = token;
			this.tokenSecret = tokenSecret;
			this.consumerKey = consumerKey;
			this.consumerSecret = consumerSecret;
		}

		public void Authenticate(WebRequest request)
		{
			Dictionary<string, string> oauth = new Dictionary<string, string>
			{
				{ "oauth_consumer_key", consumerKey },
				{ "oauth_token", token },
				{ "oauth_nonce", Guid.NewGuid().ToString("N") },
				{ "oauth_timestamp", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString(CultureInfo.InvariantCulture) },
				{ "oauth_signature_method", "HMAC-SHA1" },
				{ "oauth_version", "1.0" }
			};
			oauth["oauth_signature"] = Sign(request.Method, request.RequestUri, oauth, consumerSecret, tokenSecret);
			request.Headers[HttpRequestHeader.Authorization] = "OAuth " + string.Join(", ", oauth.Select(p => Escape(p.Key) + "=\"" + Escape(p.Value) + "\""));
		}

		// The signature of a request: the method, the address without its query and every parameter (the query's
		// and the oauth ones, sorted), signed with both secrets.
		internal static string Sign(string method, Uri uri, IDictionary<string, string> oauth, string consumerSecret, string tokenSecret)
		{
			List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
			string query = uri.Query.TrimStart('?');
			foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string name = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
				string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
				parameters.Add(new KeyValuePair<string, string>(name, value));
			}
			foreach (KeyValuePair<string, string> p in oauth)
				if (p.Key != "oauth_signature")
					parameters.Add(p);
			string normalized = string.Join("&", parameters
				.Select(p => new KeyValuePair<string, string>(Escape(p.Key), Escape(p.Value)))
				.OrderBy(p => p.Key, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal)
				.Select(p => p.Key + "=" + p.Value));
			string baseUri = uri.Scheme + "://" + uri.Authority.ToLowerInvariant() + uri.AbsolutePath;
			string baseString = method.ToUpperInvariant() + "&" + Escape(baseUri) + "&" + Escape(normalized);
			using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Escape(consumerSecret) + "&" + Escape(tokenSecret))))
				return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
		}

		internal static string Escape(string value)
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
	}
}
