using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;

namespace EntityDeveloper.Core
{
  // The token exchange of an OAuth 2 sign-in: the authorization code the browser brought back is
  // posted to the token endpoint, and the named member of the JSON answer is returned.
  public static class OAuthTokenProvider
  {
    public static string GetRefreshToken(string code, string clientId, string clientSecret, string redirectUri, string tokenEndpoint,
      string tokenName, string contentType, bool jsonBody, Dictionary<string, string> headers)
    {
      // No request is sent without a code; an empty code is reported as a failed authorization.
      if (string.IsNullOrEmpty(code))
        throw new InvalidOperationException("Authorization failed.");

      StringBuilder body = new StringBuilder();
      if (jsonBody)
      {
        body.Append("{\"code\":\"").Append(code).Append("\",\"grant_type\":\"authorization_code\"");
        if (!string.IsNullOrEmpty(clientId))
          body.Append(",\"client_id\":\"").Append(clientId).Append('"');
        if (!string.IsNullOrEmpty(clientSecret))
          body.Append(",\"client_secret\":\"").Append(clientSecret).Append('"');
        body.Append(",\"redirect_uri\":\"").Append(redirectUri).Append("\"}");
      }
      else
      {
        // Form values are escaped with Uri.EscapeDataString. redirect_uri is always sent;
        // client_id and client_secret are sent only when given.
        body.Append("code=").Append(Uri.EscapeDataString(code)).Append("&grant_type=authorization_code");
        if (!string.IsNullOrEmpty(clientId))
          body.Append("&client_id=").Append(Uri.EscapeDataString(clientId));
        if (!string.IsNullOrEmpty(clientSecret))
          body.Append("&client_secret=").Append(Uri.EscapeDataString(clientSecret));
        body.Append("&redirect_uri=").Append(Uri.EscapeDataString(redirectUri));
      }
      byte[] data = Encoding.UTF8.GetBytes(body.ToString());

      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(tokenEndpoint);
      request.Method = "POST";
      request.ContentType = contentType;
      // ContentLength has to be set before the request stream is opened.
      request.ContentLength = data.Length;
      // Because gzip is requested, every body is read through OpenBody so it can be decompressed.
      request.Headers.Add("Accept-Encoding", "gzip");
      if (headers != null)
        foreach (KeyValuePair<string, string> header in headers)
          request.Headers.Add(header.Key, header.Value);
      using (Stream stream = request.GetRequestStream())
        stream.Write(data, 0, data.Length);

      HttpWebResponse response;
      try
      {
        response = (HttpWebResponse)request.GetResponse();
      }
      catch (WebException ex)
      {
        // The endpoint's error answer becomes the message.
        if (ex.Response == null)
          throw;
        // A failure with no response at all is rethrown unchanged. An error body is read through
        // OpenBody as well, since it may also be gzip encoded.
        using (StreamReader reader = new StreamReader(OpenBody((HttpWebResponse)ex.Response)))
          throw new InvalidOperationException(reader.ReadToEnd());
      }

      using (response)
      using (XmlReader reader = JsonReaderWriterFactory.CreateJsonReader(OpenBody(response), new XmlDictionaryReaderQuotas()))
      {
        while (reader.Read())
          if (reader.NodeType == XmlNodeType.Element && reader.Name == tokenName)
            return reader.ReadElementContentAsString();
      }
      // A response without that member gives an empty string, not an exception.
      return string.Empty;
    }

    private static Stream OpenBody(HttpWebResponse response)
    {
      Stream stream = response.GetResponseStream();
      if (string.Equals(response.ContentEncoding, "gzip", StringComparison.OrdinalIgnoreCase))
        stream = new GZipStream(stream, CompressionMode.Decompress);
      return stream;
    }
  }
}
