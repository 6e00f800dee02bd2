/*
 * Sends XML requests over HTTP and turns the replies into XDocuments or a no-content check.
 * SendRequest builds the request through the inherited CreateRequest, applies the authenticator
 * and streams any body. It converts each WebException into an XmlRestException that carries the
 * status code and, where available, the parsed XML error body. The Execute helpers call
 * SendRequest, then parse or inspect the response.
 */
using System.IO;
using System.Net;
using System.Xml.Linq;

namespace Devart.Data.Rest
{

  class XmlRestClient : RestServiceClient
  {
    internal XmlRestClient(IWebProxy webProxy, bool useTls12 = false, bool useTls13 = false)
      : base(webProxy, useTls12, useTls13)
    { }

    public override HttpWebResponse SendRequest(string resource, string method = "GET", Stream requestBody = null, string contentType = null, System.Collections.Generic.Dictionary<string, string> headers = null, IRequestAuthenticator authenticator = null, int? queryRequestTimeout = null, int? connectionTimeout = null, int? readWriteTimeout = null, string apiPostfix = null)
    {
      HttpWebResponse response = null;

      // A null or empty content type falls back to UTF-8 XML; responses are always requested as
      // application/xml.
      contentType = string.IsNullOrEmpty(contentType) ? "application/xml;charset=\"utf-8\"" : contentType;
      // Only queryRequestTimeout reaches CreateRequest, where it sets both request timeouts in
      // seconds.
      HttpWebRequest request = CreateRequest(resource, method, contentType, "application/xml", headers, queryRequestTimeout);

      if (authenticator != null)
        authenticator.Authenticate(request);

      try
      {
        if (requestBody != null)
        {
          // With write buffering off, ContentLength must be set before GetRequestStream. It is
          // taken from the body's full Length, so the body must be seekable and positioned at its
          // start, as ToStream leaves it.
          request.KeepAlive = false;
          request.AllowWriteStreamBuffering = false;
          request.ContentLength = requestBody.Length;
          using (Stream requestStream = request.GetRequestStream())
            requestBody.CopyStream(requestStream);
        }
        // On success the caller owns the returned response.
        response = (HttpWebResponse)request.GetResponse();
        return response;
      }
      catch (WebException e)
      {
        string message = "Error accessing web service.";
        // When the exception message is empty, the error response is not inspected and only the
        // generic message is used.
        if (!string.IsNullOrEmpty(e.Message))
        {
          message = e.Message;
          if (e.Response != null)
          {
            response = (HttpWebResponse)e.Response;
            if (response.ContentType != null && response.ContentType.Contains("xml"))
            {
              // ParseXmlResponse throws its own XmlRestException if the error body is not valid
              // XML, and that exception replaces this one.
              XDocument xml = ParseXmlResponse(response);
              throw new XmlRestException(message, e, response.StatusCode, xml);
            }
            else if (response.ContentType != null && response.ContentType.Contains("html"))
            {
              // For HTML errors the page text, when not empty, becomes the message.
              string texted = ReadResponseText(response);
              if (!string.IsNullOrEmpty(texted))
                message = texted;
              throw new XmlRestException(message, e, response.StatusCode, null);
            }
            else
            {
              throw new XmlRestException(message, e, response.StatusCode, null);
            }
          }
          else
            throw new XmlRestException(message, e);
        }
        else
          throw new XmlRestException(message, e);
      }
    }

    /// <exception cref="XmlRestException">
    /// Webexception that contains information about the error.
    /// </exception>
    public XDocument ExecuteWithBody(string resource, string method, Stream inputStream, System.Collections.Generic.Dictionary<string, string> headers = null, IRequestAuthenticator authenticator = null, int? queryRequestTimeout = null)
    {
      // A null content type selects the XML default in SendRequest; a successful response with an
      // empty or non-XML body raises XmlRestException from ParseXmlResponse.
      var response = SendRequest(resource, method, inputStream, null, headers, authenticator, queryRequestTimeout);
      return ParseXmlResponse(response);
    }

    public XDocument ExecuteWithoutBody(string resource, string method, IRequestAuthenticator authenticator = null, int? queryRequestTimeout = null)
    {
      var response = SendRequest(resource, method, null, null, null, authenticator, queryRequestTimeout);
      return ParseXmlResponse(response);
    }

    /// <returns>
    /// <para>true</para> if the response from the service contains the "No Content" status
    /// </returns>
    public bool ExecuteExpectNoContent(string resource, string method, IRequestAuthenticator authenticator = null)
    {
      // Error statuses throw from SendRequest, so this returns false only for non-error codes
      // other than 204, such as 200; the response is disposed either way.
      var response = SendRequest(resource, method, null, null, null, authenticator);
      try
      {
        return (response.StatusCode == HttpStatusCode.NoContent);
      }
      finally
      {
        response?.Dispose();
      }
    }
  }

}
