/*
 * Performs OAuth 1.0 token requests signed with HMAC-SHA1. GetRequestToken obtains a temporary
 * token, signing with the consumer secret alone. GetAccessToken exchanges that token and the
 * user's verifier for access credentials, signing with both secrets. Both methods build a
 * parameter dictionary and add a signature computed over the sorted parameters.
 * ExecuteOAuthRequest then sends the parameters as a GET query and reads oauth_token and
 * oauth_token_secret from the form-encoded reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Web;
using System.Security.Cryptography;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace EntityDeveloper
{
	internal static class OAuth1Helper
	{
		private const string SignatureMethod = "HMAC-SHA1";
		private const string Version = "1.0";

		public static void GetRequestToken(string url, string callbackUrl,
			string consumerKey, string consumerSecret,
			out string token, out string tokenSecret)
		{
			var queryString = new Dictionary<string, string>()
			{
				{ "oauth_callback", callbackUrl },
				{ "oauth_consumer_key", consumerKey },
				{ "oauth_nonce", Guid.NewGuid().ToString("n") },
				{ "oauth_signature_method", SignatureMethod },
				{ "oauth_timestamp", Timestamp() },
				{ "oauth_version", Version }
			};
			// With no token yet, the signing key is the consumer secret followed by '&' and an
			// empty token secret. The signature is added only after it is computed, so it is not
			// part of its own base string.
			queryString["oauth_signature"] = GetSignature(consumerSecret + "&", "GET", url, queryString);
			ExecuteOAuthRequest(url, queryString, out token, out tokenSecret);
		}

		public static void GetAccessToken(string url, string consumerKey, string consumerSecret, string oauthVerifier, string oauthToken, string oauthTokenSecret,
			out string token, out string tokenSecret)
		{
			var queryString = new Dictionary<string, string>()
			{
				{ "oauth_consumer_key", consumerKey },
				{ "oauth_nonce", Guid.NewGuid().ToString("n") },
				{ "oauth_signature_method", SignatureMethod },
				{ "oauth_timestamp", Timestamp() },
				{ "oauth_token", oauthToken },
				{ "oauth_verifier", oauthVerifier },
				{ "oauth_version", Version }
			};
			// Here the signing key joins the consumer secret and the temporary token secret with
			// '&'.
			queryString["oauth_signature"] = GetSignature(consumerSecret + "&" + oauthTokenSecret, "GET", url, queryString);
			ExecuteOAuthRequest(url, queryString, out token, out tokenSecret);
		}

		private static void ExecuteOAuthRequest(string url, Dictionary<string, string> queryString,
			out string token, out string tokenSecret)
		{
			token = null;
			tokenSecret = null;

			var getUrl = GetUrl(url, queryString);

			var req = (HttpWebRequest)WebRequest.Create(getUrl);
			req.Method = "GET";
			req.UserAgent = "Entity Developer";

			HttpWebResponse response = null;
			try
			{
				response = (HttpWebResponse)req.GetResponse();
			}
			catch (WebException wex)
			{
				// The error body is read and discarded. The bare throw then rethrows the original
				// WebException with its stack trace unchanged.
				if (wex.Response != null)
					ReadResponseString((HttpWebResponse)wex.Response);
				throw;
			}
			string result = ReadResponseString(response);

			if (!string.IsNullOrEmpty(result))
			{
				// The reply has the form "oauth_token=a&oauth_token_secret=b". Other keys are
				// ignored, and values are not URL-decoded.
				foreach (string pair in result.Split('&'))
				{
					string[] keyValue = pair.Split('=');

					if (keyValue[0] == "oauth_token_secret")
						tokenSecret = keyValue[1];
					else if (keyValue[0] == "oauth_token")
						token = keyValue[1];
				}
			}

			// Both values must be present; a reply missing either one raises
			// InvalidOperationException.
			if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(tokenSecret))
				throw new InvalidOperationException("Empty response from server.");
		}

		private static string GetUrl(string url, Dictionary<string, string> queryString)
		{
			var sb = new StringBuilder();

			sb.Append(url);
			sb.Append("?");

			// The flag becomes true once a pair has been written, so '&' goes before every pair
			// except the first. The order of pairs in the URL does not affect the signature, which
			// sorts the keys separately.
			bool firstValue = false;
			foreach (var item in queryString)
			{
				if (firstValue)
					sb.Append("&");
				sb.Append(item.Key).Append("=").Append(Uri.EscapeDataString(item.Value));
				firstValue = true;
			}

			return sb.ToString();
		}

		private static string GetSignature(string signingKey,
			string method, string url, Dictionary<string, string> queryString
			)
		{
			var paramSb = new StringBuilder();
			// Keys are sorted before joining, so the base string does not depend on dictionary
			// order. The base string is "GET", the escaped URL and the escaped parameter string,
			// joined by '&'.
			foreach (string key in queryString.Keys.OrderBy(x => x))
			{
				if (paramSb.Length > 0)
					paramSb.Append("&");
				paramSb.Append(key).Append("=").Append(Uri.EscapeDataString(queryString[key]));
			}

			string signatureBase =
				"GET" + "&" +
				Uri.EscapeDataString(url) + "&" +
				Uri.EscapeDataString(paramSb.ToString());

			var hmacsha1 = new HMACSHA1(Encoding.ASCII.GetBytes(signingKey));

			byte[] dataBuffer = Encoding.ASCII.GetBytes(signatureBase);
			byte[] hashBytes = hmacsha1.ComputeHash(dataBuffer);

			return Convert.ToBase64String(hashBytes);
		}

		private static string Timestamp()
		{
			// Whole seconds since the Unix epoch, truncated. For example, 90.7 seconds after the
			// epoch gives "90".
			return ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
		}

		private static string ReadResponseString(HttpWebResponse response)
		{
			Stream stream = response.GetResponseStream();

			// A gzip-encoded reply is read through a decompressing wrapper, so the caller always
			// gets plain text.
			if (response.ContentEncoding == "gzip")
				stream = new GZipStream(response.GetResponseStream(), CompressionMode.Decompress);

			// Disposing the reader also disposes the underlying stream.
			using (var sr = new StreamReader(stream))
			{
				return sr.ReadToEnd();
			}
		}
	}
}
