using System;
using System.Xml.Linq;
using System.Net;

namespace Devart.Data.Rest
{
    /// <summary>
    /// The exception that is thrown when an error occurs while fetching data from Xml Api.
    /// </summary>
    internal sealed class XmlRestException : RestExceptionBase
    {
        /// <summary>
        /// Gets or sets data received from the server.
        /// </summary>
        private XDocument xmlDocument;

        internal XmlRestException(string message)
            : base(message)
        { }

        internal XmlRestException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Keeps the XML received from the server so a handler can inspect the response body.
        /// </summary>
        internal XmlRestException(string message, Exception innerException, HttpStatusCode statusCode, XDocument data)
            : base(message, innerException, statusCode)
        {
            SetXmlDocument(data);
        }

        public XDocument GetXmlDocument()
        {
            return xmlDocument;
        }

        public void SetXmlDocument(XDocument value)
        {
            xmlDocument = value;
        }
    }

    /// <summary>
    /// The exception that is thrown when an error occurs while fetching data from Json Api.
    /// </summary>
    internal sealed class JsonRestException : RestExceptionBase
    {
        /// <summary>
        /// Gets or sets data received from the server.
        /// </summary>
        private Newtonsoft.Json.Linq.JsonToken jsonDocument;

        public JsonRestException(string message)
            : base(message)
        { }

        public JsonRestException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Keeps the JSON token received from the server alongside the status code.
        /// </summary>
        public JsonRestException(string message, Exception innerException, HttpStatusCode statusCode, Newtonsoft.Json.Linq.JsonToken data)
            : base(message, innerException, statusCode)
        {
            SetJsonDocument(data);
        }

        public Newtonsoft.Json.Linq.JsonToken GetJsonDocument()
        {
            return jsonDocument;
        }

        public void SetJsonDocument(Newtonsoft.Json.Linq.JsonToken value)
        {
            jsonDocument = value;
        }
    }

    /// <summary>
    /// Base for REST errors; it holds the HTTP status code, which stays at its default unless the
    /// status-code constructor or the setter sets it.
    /// </summary>
    internal abstract class RestExceptionBase : Exception
    {
        /// <summary>
        /// Gets or sets status code received from the server.
        /// </summary>
        private HttpStatusCode statusCode;

        internal RestExceptionBase(string message)
            : base(message)
        { }

        internal RestExceptionBase(string message, Exception innerException)
            : base(message, innerException)
        {}

        internal RestExceptionBase(string message, Exception innerException, HttpStatusCode statusCode)
            : base(message, innerException)
        {
            SetStatusCode(statusCode);
        }

        public HttpStatusCode GetStatusCode()
        {
            return statusCode;
        }

        public void SetStatusCode(HttpStatusCode value)
        {
            statusCode = value;
        }
    }
}
