/*
 * Base class for the REST clients: it builds configured HttpWebRequests, decodes gzip responses
 * into text or XML, and decides whether to accept server certificates that have errors. When
 * useTls12 or useTls13 is set, CreateRequest wraps the address in a FlaggedUri. The process-wide
 * certificate callback, registered by the static constructor, can accept a flawed certificate only
 * for requests carrying such a URI. Subclasses implement SendRequest and apply the readers here to
 * its responses.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Linq;
using System.IO.Compression;

namespace Devart.Data.Rest
{
  interface IRequestAuthenticator
  {
    void Authenticate(WebRequest request);
  }

  abstract class RestClientBase
  {
    private const string UserAgent = "Devart";
    private IWebProxy webProxy;
    private bool useTls12;
    private bool useTls13;

    static RestClientBase()
    {
      // A static constructor runs once, so the callback is registered once; it applies to every
      // ServicePointManager-based request in the process, not only this client's.
      ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;
    }

    internal RestClientBase(IWebProxy webProxy, bool useTls12 = false, bool useTls13 = false)
    {
      this.webProxy = webProxy;
      this.useTls12 = useTls12;
      this.useTls13 = useTls13;
    }

    public abstract HttpWebResponse SendRequest(
      string resource,
      string method = "GET",
      Stream requestBody = null,
      string contentType = null,
      Dictionary<string, string> headers = null,
      IRequestAuthenticator authenticator = null,
      int? connectionTimeout = null,
      int? readWriteTimeout = null,
      int? queryRequestTimeout = null,
      string apiPostfix = null);

    protected HttpWebRequest CreateRequest(
      string uri,
      string method,
      string contentType,
      string accept,
      Dictionary<string, string> headers = null,
      int? connectionTimeout = null)
    {
      HttpWebRequest request;
      // Only a FlaggedUri lets ValidateServerCertificate tolerate certificate errors; with a plain
      // string address every error is rejected.
      if (useTls12 || useTls13)
        request = (HttpWebRequest)System.Net.WebRequest.Create(new FlaggedUri(uri, useTls12, useTls13));
      else
        request = (HttpWebRequest)System.Net.WebRequest.Create(uri);
      // Gzip is always requested, which is why both readers check ContentEncoding before reading.
      request.Headers.Add("Accept-Encoding", "gzip");
      request.UserAgent = UserAgent;
      request.Accept = accept;
      request.ContentType = contentType;
      request.Method = method;

      if (webProxy != null)
        request.Proxy = webProxy;

      if (connectionTimeout.HasValue)
      {
        // Seconds become milliseconds for both timeouts: 30 gives 30000, while 0 or a negative
        // value gives -1, meaning no timeout; the product must fit in an int, so at most 2147483
        // seconds.
        request.Timeout = (connectionTimeout.HasValue && connectionTimeout > 0) ? connectionTimeout.Value * 1000 : -1;
        request.ReadWriteTimeout = (connectionTimeout.HasValue && connectionTimeout > 0) ? connectionTimeout.Value * 1000 : -1;
      }

      if (headers != null)
        foreach (KeyValuePair<string, string> pair in headers)
          ((NameValueCollection)request.Headers)[pair.Key] = pair.Value;

      return request;
    }

    public string ReadResponseText(HttpWebResponse response)
    {
      using (Stream responseStream = response.GetResponseStream())
      {
        Stream decodedResponseStream = responseStream;
        // Only an exact "gzip" encoding is decompressed; disposing the reader disposes the
        // decoding stream, and the text is trimmed of surrounding whitespace.
        if (response.ContentEncoding == "gzip")
          decodedResponseStream = new GZipStream(responseStream, CompressionMode.Decompress);

        using (StreamReader reader = new StreamReader(decodedResponseStream))
          return reader.ReadToEnd().Trim();
      }
    }

    /// <exception cref="XmlRestException">
    /// The response from the service is not valid XML.
    /// </exception>
    protected XDocument ParseXmlResponse(HttpWebResponse response, bool throwOnInvalid = true)
    {
      XDocument xml;

      using (Stream responseStream = response.GetResponseStream())
      {
        Stream decodedResponseStream = responseStream;
        if (response.ContentEncoding == "gzip")
          decodedResponseStream = new GZipStream(responseStream, CompressionMode.Decompress);

        try
        {
          XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
          xml = XDocument.Load(XmlReader.Create(new StreamReader(decodedResponseStream), settings));
          return xml;
        }
        catch { } // Ignore errors
        finally
        {
          decodedResponseStream.Dispose();
        }
      }

      if (throwOnInvalid)
        throw new XmlRestException("Invalid response from service.");
      else
        return null;
    }

    public static Stream ToStream(string text)
    {
      MemoryStream ms = new MemoryStream();
      byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
      ms.Write(bytes, 0, bytes.Length);
      // Rewound so readers that copy from the current position, such as CopyStream, see all the
      // UTF-8 bytes; the caller owns and disposes the stream.
      ms.Position = 0;
      return ms;
    }

    /// <summary>
    /// Validate negotiation of SSL/TLS connection
    /// </summary>
    private static bool ValidateServerCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors policyErrors)
    {
      // A certificate without errors is always accepted; with errors, only requests whose
      // RequestUri is a FlaggedUri can still pass.
      if (policyErrors == SslPolicyErrors.None)
        return true;

      if (!(sender is System.Net.HttpWebRequest httpWebRequest))
        return false;

      var uriEx = httpWebRequest.RequestUri as FlaggedUri;
      if (uriEx == null)
        return false;

      // isValid is set to true for any reason to reject, and the method returns its negation.
      bool isValid = false;

      if ((policyErrors & SslPolicyErrors.RemoteCertificateChainErrors) != 0)
      {
        var chainError = false;
        // UntrustedRoot is tolerated only when GetFirstFlag returns true, and any other status
        // except NoError rejects. For example, a chain with only UntrustedRoot and GetFirstFlag
        // true, combined with a name mismatch and GetSecondFlag false, still returns false because
        // of the mismatch.
        foreach (var chainStatus in chain.ChainStatus)
        {
          switch (chainStatus.Status)
          {
            case X509ChainStatusFlags.NoError:
              continue;
            case X509ChainStatusFlags.UntrustedRoot:
              chainError |= !uriEx.GetFirstFlag();
              break;
            default:
              chainError = true;
              break;
          }
        }

        isValid |= chainError;
      }

      if ((policyErrors & SslPolicyErrors.RemoteCertificateNameMismatch) != 0)
        isValid |= !uriEx.GetSecondFlag();

      // A missing certificate is rejected whatever the flags say.
      if ((policyErrors & SslPolicyErrors.RemoteCertificateNotAvailable) != 0)
        isValid = true;

      return !isValid;
    }
  }

  static class StreamExtensions
  {
    public static void CopyStream(this Stream source, Stream destination)
    {
      // Copies in 16 KB chunks from the source's current position until Read returns 0; neither
      // stream is rewound or flushed.
      byte[] buffer = new byte[16384];
      int count;
      while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
        destination.Write(buffer, 0, count);
    }
  }
}
