// Own code: the HTTP client of the SugarCRM REST connection (066 SugarConnection2): JSON requests and replies, the
// proxy and certificate settings, and the error a failed request gives (written from the callers).
using System;
using Devart.Common;
using Devart.Data;
using System.Collections.Generic;

using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Devart.RestClient
{
  // A reply with an error status: its status code and the JSON it carried (null when none).
  internal sealed class WebResponseException : Exception
  {
    private readonly HttpStatusCode statusCode;
    private readonly JsonValue data;

    internal WebResponseException(string message, HttpStatusCode statusCode, JsonValue data, Exception innerException)
      : base(message, innerException)
    {
      this.statusCode = statusCode;
      this.data = data;
    }

    internal JsonValue GetData()
    {
      return data;
    }

    internal HttpStatusCode GetStatusCode()
    {
      return statusCode;
    }
  }

  internal sealed class RestHttpClient
  {
    private readonly ProxyOptions proxy;
    private readonly bool ignoreNameMismatch;
    private readonly bool ignoreUntrusted;
    private readonly bool keepAlive;
    private TraceSource traceSource;

    internal RestHttpClient(ProxyOptions proxy, bool ignoreNameMismatch, bool ignoreUntrusted, bool keepAlive)
    {
      this.proxy = proxy;
      this.ignoreNameMismatch = ignoreNameMismatch;
      this.ignoreUntrusted = ignoreUntrusted;
      this.keepAlive = keepAlive;
    }

    internal void SetTraceSource(TraceSource traceSource)
    {
      this.traceSource = traceSource;
    }

    // Sends a request; the caller disposes the reply. A reply with an error status throws WebResponseException.
    internal HttpWebResponse GetResponse(string url, string method, Stream body, string contentType,
      Dictionary<string, string> headers, string accept, int timeout)
    {
      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
      request.Method = method;
      request.KeepAlive = keepAlive;
      request.Accept = accept ?? "application/json";
      // Timeout is in seconds and applies both to the whole request and to each read; 30 becomes
      // 30000 ms. A value of zero or less keeps the platform defaults.
      if (timeout > 0)
        request.Timeout = request.ReadWriteTimeout = timeout * 1000;
      if (proxy != null && proxy.Proxy != null)
        request.Proxy = proxy.Proxy;
      // The callback is set only when some error is to be ignored. Otherwise the default
      // validation applies.
      if (ignoreNameMismatch || ignoreUntrusted)
        request.ServerCertificateValidationCallback = ValidateCertificate;
      if (headers != null)
        foreach (KeyValuePair<string, string> header in headers)
          request.Headers[header.Key] = header.Value;
      if (traceSource != null)
        traceSource.TraceEvent(TraceEventType.Verbose, 0, "{0} {1}", method, url);
      if (body != null)
      {
        request.ContentType = contentType;
        // Rewound so a stream already read or written is sent whole. Length and Position need a
        // seekable stream.
        body.Position = 0;
        request.ContentLength = body.Length;
        using (Stream requestStream = request.GetRequestStream())
          body.CopyTo(requestStream);
      }
      else if (method == "POST" || method == "PUT")
        request.ContentLength = 0;
      try
      {
        return (HttpWebResponse)request.GetResponse();
      }
      catch (WebException ex)
      {
        HttpWebResponse response = ex.Response as HttpWebResponse;
        // Failures without a reply, such as a timeout or a name that does not resolve, rethrow the
        // original WebException.
        if (response == null)
          throw;
        // The error reply is read and disposed here; the caller never sees it.
        using (response)
        {
          JsonValue data = null;
          string text = ReadText(response);
          try
          {
            // A body that is not JSON leaves data null. The WebResponseException is thrown either
            // way.
            data = JsonValue.Parse(text);
          }
          catch (Newtonsoft.Json.JsonParseException)
          {
          }
          throw new WebResponseException(ex.Message, response.StatusCode, data, ex);
        }
      }
    }

    private bool ValidateCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
      System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors errors)
    {
      // Only the chosen error flags are cleared. Any other error, such as no certificate at all,
      // still fails validation.
      if (ignoreNameMismatch)
        errors &= ~SslPolicyErrors.RemoteCertificateNameMismatch;
      if (ignoreUntrusted)
        errors &= ~SslPolicyErrors.RemoteCertificateChainErrors;
      return errors == SslPolicyErrors.None;
    }

    private static string ReadText(HttpWebResponse response)
    {
      using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
        return reader.ReadToEnd();
    }

    // The JSON of a reply; with allowEmpty an empty reply gives null.
    internal JsonValue ReadJson(HttpWebResponse response, bool allowEmpty)
    {
      string text = ReadText(response);
      if (traceSource != null)
        traceSource.TraceEvent(TraceEventType.Verbose, 0, "{0}", text);
      // A reply of whitespace only counts as empty.
      if (text.Trim().Length == 0)
      {
        if (allowEmpty)
          return null;
        throw new WebResponseException("The service returned an empty reply.", response.StatusCode, null, null);
      }
      return JsonValue.Parse(text);
    }

    internal JsonValue ReadJsonArray(HttpWebResponse response, bool allowEmpty)
    {
      JsonValue value = ReadJson(response, allowEmpty);
      // Null comes through only when allowEmpty is set. Any non-array reply throws.
      if (value != null && !(value is JsonArray))
        throw new WebResponseException("The service returned no JSON array.", response.StatusCode, value, null);
      return value;
    }

    internal JsonValue Request(string url, string method, Dictionary<string, string> headers, Stream body, string contentType, int timeout)
    {
      using (HttpWebResponse response = GetResponse(url, method, body, contentType, headers, null, timeout))
        return ReadJson(response, false);
    }

    internal JsonValue Request(string url, string method, Dictionary<string, string> headers, string body, int timeout)
    {
      if (body == null)
        return Request(url, method, headers, (Stream)null, null, timeout);
      // A string body is sent as UTF-8 JSON. A null body sends no content.
      using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(body)))
        return Request(url, method, headers, stream, "application/json;charset=\"utf-8\"", timeout);
    }
  }
}

namespace Devart.Common
{
  // The proxy the requests of a connection go through (none when the connection string names no proxy host).
  internal sealed class ProxyOptions
  {
    internal const string ProxyPasswordKeyword = "proxy password";

    internal ProxyOptions(IWebProxy proxy)
    {
      Proxy = proxy;
    }

    internal IWebProxy Proxy { get; private set; }
  }

  internal static class UrlUtils
  {
    // The address of the server, ending in "/", without the API path (a server given with the path works the
    // same) and with https when no scheme is given.
    internal static string GetBaseUrl(string server, string apiPath)
    {
      string url = (server ?? "").Trim();
      if (url.Length == 0)
        return url;
      if (url.IndexOf("://", StringComparison.Ordinal) < 0)
        url = "https://" + url;
      url = url.TrimEnd('/');
      if (url.EndsWith("/" + apiPath, StringComparison.OrdinalIgnoreCase))
        url = url.Substring(0, url.Length - apiPath.Length - 1);
      return url + "/";
    }
  }

  internal static class JsonUtils
  {
    /// <summary>
    /// True for null, JSON null, an empty array or object, and an empty string.
    /// </summary>
    internal static bool IsNullOrEmpty(JsonValue value)
    {
      if (value == null || value.Type == JTokenType.Null)
        return true;
      if (value is JsonToken)
        return ((JsonToken)value).Count == 0;
      return value.Type == JTokenType.String && ((string)value).Length == 0;
    }
  }
}
