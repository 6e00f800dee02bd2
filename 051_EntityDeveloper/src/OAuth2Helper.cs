/*
 * Exchanges an OAuth 2 authorization code for a token. It POSTs a form-encoded request to the
 * token endpoint and reads the JSON reply, which may be gzip-compressed. It returns the value of
 * the member named by tokenName. An HTTP error that comes with a response body is turned into an
 * InvalidOperationException whose message is that body's text.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Xml;
using System.Runtime.Serialization.Json;

namespace EntityDeveloper
{
    internal static class OAuth2Helper
    {
        public static string ConnectionOAuthResult(string code, string clientId, string clientSecret, string redirectUri, string tokenEndpoint, string tokenName)
        {
            // A null or empty code stops the exchange here, before any network call is made.
            if (string.IsNullOrEmpty(code))
                throw new InvalidOperationException("Authorization failed.");

            StringBuilder requestTokenQuery = new StringBuilder();
            // Values are URL-encoded, so a code, secret or redirect URI holding '&' or '=' stays
            // one form field.
            requestTokenQuery.Append("code=").Append(Uri.EscapeDataString(code));
            requestTokenQuery.Append("&grant_type=authorization_code");
            requestTokenQuery.Append("&client_id=").Append(Uri.EscapeDataString(clientId ?? ""));
            requestTokenQuery.Append("&client_secret=").Append(Uri.EscapeDataString(clientSecret ?? ""));
            requestTokenQuery.Append("&redirect_uri=").Append(Uri.EscapeDataString(redirectUri ?? ""));

            // ContentLength takes the UTF-8 byte count, which can exceed the string's character
            // count when a value holds non-ASCII text.
            byte[] requestTokenData = System.Text.Encoding.UTF8.GetBytes(requestTokenQuery.ToString());

            HttpWebRequest requestToken = (HttpWebRequest)WebRequest.Create(tokenEndpoint);
            // Because gzip is requested here, both ReadText and ReadToken check ContentEncoding
            // and wrap the stream in a GZipStream when it is "gzip".
            requestToken.Headers.Add("Accept-Encoding", "gzip");
            requestToken.UserAgent = "Entity Developer";
            requestToken.Method = "POST";
            requestToken.ContentType = "application/x-www-form-urlencoded;charset=\"utf-8\"";
            requestToken.ContentLength = requestTokenData.Length;
            using (Stream reqSream = requestToken.GetRequestStream())
            {
                reqSream.Write(requestTokenData, 0, requestTokenData.Length);
            }

            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse)requestToken.GetResponse();
            }
            catch (WebException ex)
            {
                // For HTTP error statuses the WebException carries the server's response, and its
                // body becomes the exception message. When there is no response, for example after
                // a connection failure, the original exception is rethrown unchanged.
                if (ex.Response != null)
                {
                    response = (HttpWebResponse)ex.Response;

                    throw new InvalidOperationException(ReadText(response));
                }
                else
                    throw;
            }

            return ReadToken(response, tokenName);
        }

        private static string ReadText(HttpWebResponse response)
        {
            Stream stream = response.GetResponseStream();
            if (response.ContentEncoding == "gzip")
                stream = new System.IO.Compression.GZipStream(response.GetResponseStream(), System.IO.Compression.CompressionMode.Decompress);

            using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        private static string ReadToken(HttpWebResponse response, string tokenName)
        {
            Stream stream = response.GetResponseStream();
            if (response.ContentEncoding == "gzip")
                stream = new System.IO.Compression.GZipStream(response.GetResponseStream(), System.IO.Compression.CompressionMode.Decompress);

            // The JSON reader exposes each object member as an XML element named after its key.
            // For example, {"access_token":"abc"} with tokenName "access_token" returns "abc" from
            // the first element at any depth whose name matches.
            using (XmlReader reader = JsonReaderWriterFactory.CreateJsonReader(stream, new XmlDictionaryReaderQuotas()))
            {
                while (reader.Read())
                {
                    if (reader.Name == tokenName)
                        return reader.ReadElementContentAsString();
                }
            }

            // Returns an empty string when no member matches tokenName.
            return "";
        }
    }
}
