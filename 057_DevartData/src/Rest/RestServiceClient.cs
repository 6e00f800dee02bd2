/*
 * Sends HTTP requests to JSON REST services through RestClientBase and parses the replies into
 * JsonObject, JsonArray or JsonToken. SendRequest is the shared path: it fills in JSON defaults,
 * applies an optional byte range and authenticator, then writes any body. It turns a WebException
 * into a JsonRestException or XmlRestException that carries the status code and whatever the error
 * body held. The public helpers call SendRequest and pass the body text to ParseResponseText. That
 * method returns the parsed token, throws on non-empty unparsable text when throwOnError is set,
 * and otherwise returns null. RequestJsonObject and UploadJsonObject turn off throwing for 200 OK,
 * so a non-JSON success body becomes a status object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml.Linq;
using JsonToken = Newtonsoft.Json.Linq.JsonToken;
namespace Devart.Data.Rest
{
	internal class RestServiceClient : RestClientBase
	{
		internal RestServiceClient(IWebProxy proxy, bool A_1 = false, bool A_2 = false) : base(proxy, A_1, A_2)
		{
		}
		public JsonObject GetJsonObject(string url, string method = "GET", string contentType = null, int? timeout = null)
		{
			HttpWebResponse httpWebResponse = this.SendRequest(url, method, null, contentType, null, null, timeout, null, null, null);
			return this.ParseJsonObject(httpWebResponse, true);
		}
		public JsonObject RequestJsonObject(string url, string method, string contentType, IRequestAuthenticator authenticator = null)
		{
			HttpWebResponse httpWebResponse = this.SendRequest(url, method, null, contentType, null, authenticator, null, null, null, null);
			// On 200 OK a body that is not JSON does not throw. An empty body yields
			// {"status":"ok"} and a body such as done yields {"status":"done"}.
			return this.ParseJsonObject(httpWebResponse, httpWebResponse.StatusCode != HttpStatusCode.OK);
		}
		public JsonToken RequestJsonToken(string url, string method, string contentType, IRequestAuthenticator authenticator = null)
		{
			HttpWebResponse httpWebResponse = this.SendRequest(url, method, null, contentType, null, authenticator, null, null, null, null);
			JsonToken result;
			try
			{
				// A 204 reply returns null without parsing. The finally block disposes the
				// response on both paths.
				if (httpWebResponse.StatusCode == HttpStatusCode.NoContent)
				{
					result = null;
				}
				else
				{
					result = this.ParseJsonToken(httpWebResponse, true);
				}
			}
			finally
			{
				if (httpWebResponse != null)
				{
					((IDisposable)httpWebResponse).Dispose();
				}
			}
			return result;
		}
		public JsonObject UploadJsonObject(string url, string method, Stream content, string contentType = null, IRequestAuthenticator authenticator = null, int? timeout = null)
		{
			HttpWebResponse httpWebResponse = this.SendRequest(url, method, content, contentType, null, authenticator, timeout, null, null, null);
			return this.ParseJsonObject(httpWebResponse, httpWebResponse.StatusCode != HttpStatusCode.OK);
		}
		public JsonObject SendFormJsonObject(string url, string method, Dictionary<string, string> parameters, string contentType = null, int? timeout = null)
		{
			HttpWebResponse httpWebResponse = this.SendRequest(url, method, null, contentType, parameters, null, timeout, null, null, null);
			return this.ParseJsonObject(httpWebResponse, true);
		}
		public JsonObject UploadFormJsonObject(string url, string method, Dictionary<string, string> parameters, Stream content, string contentType = null, int? timeout = null)
		{
			HttpWebResponse httpWebResponse = this.SendRequest(url, method, content, contentType, parameters, null, timeout, null, null, null);
			return this.ParseJsonObject(httpWebResponse, true);
		}
		public override HttpWebResponse SendRequest(string url, string method = "GET", Stream content = null, string contentType = null, Dictionary<string, string> parameters = null, IRequestAuthenticator authenticator = null, int? timeout = null, int? rangeFrom = null, int? rangeTo = null, string accept = null)
		{
			HttpWebResponse result;
			HttpWebResponse httpWebResponse = null;
			// When the caller gives no values, the request falls back to UTF-8 JSON content and a
			// JSON Accept header.
			contentType = (string.IsNullOrEmpty(contentType) ? "application/json;charset=\"utf-8\"" : contentType);
			accept = (string.IsNullOrEmpty(accept) ? "application/json" : accept);
			HttpWebRequest httpWebRequest = this.CreateRequest(url, method, contentType, accept, parameters, timeout);
			// A Range header is added only when both bounds are given; a single bound is ignored.
			if (rangeFrom.HasValue && rangeTo.HasValue)
			{
				httpWebRequest.AddRange(rangeFrom.Value, rangeTo.Value);
			}
			if (authenticator != null)
			{
				// Runs before any body is written, since HttpWebRequest headers can no longer
				// change once GetRequestStream has been called.
				authenticator.Authenticate(httpWebRequest);
			}
			try
			{
				if (content != null)
				{
					// A MemoryStream is rewound first, so content the caller just wrote into it is
					// sent from the beginning.
					if (content is MemoryStream)
					{
						((MemoryStream)content).Position = 0L;
					}
					httpWebRequest.KeepAlive = false;
					// With write buffering off, ContentLength must be set before GetRequestStream
					// so the body can be streamed straight out.
					httpWebRequest.AllowWriteStreamBuffering = false;
					httpWebRequest.ContentLength = content.Length;
					using (Stream requestStream = httpWebRequest.GetRequestStream())
					{
						StreamExtensions.CopyStream(content, requestStream);
					}
				}
				else
				{
					// A request without a body still declares a zero length.
					httpWebRequest.ContentLength = 0L;
				}
				httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
				result = httpWebResponse;
			}
			catch (WebException ex)
			{
				// The message comes from the exception text, falling back to the fixed string, and
				// a readable error body may replace it below.
				string text = "Error accessing web service.";
				if (!string.IsNullOrEmpty(ex.Message))
				{
					text = ex.Message;
				}
				if (ex.Response != null)
				{
					httpWebResponse = (HttpWebResponse)ex.Response;
					if (httpWebResponse.ContentType != null && (httpWebResponse.ContentType.Contains("json") || httpWebResponse.ContentType.Contains("x-javascript")))
					{
						string responseText = base.ReadResponseText(httpWebResponse);
						// The body is parsed without throwing. If it is not JSON, the raw text
						// becomes the message; for example, an "application/json" reply whose body
						// is "Unauthorized" gives token null and message "Unauthorized".
						JsonToken token = this.ParseJsonTokenText(responseText, false);
						if (token == null && !string.IsNullOrEmpty(responseText))
						{
							text = responseText;
						}
						throw new JsonRestException(text, ex, httpWebResponse.StatusCode, token);
					}
					// HTML and plain-text error bodies are used as the message, and no token is
					// attached.
					if (httpWebResponse.ContentType != null && (httpWebResponse.ContentType.Contains("html") || httpWebResponse.ContentType.Contains("text/plain")))
					{
						string bodyText = base.ReadResponseText(httpWebResponse);
						if (!string.IsNullOrEmpty(bodyText))
						{
							text = bodyText;
						}
						throw new JsonRestException(text, ex, httpWebResponse.StatusCode, null);
					}
					if (httpWebResponse.ContentType != null && httpWebResponse.ContentType.Contains("xml"))
					{
						XDocument xDocument = this.ParseXmlResponse(httpWebResponse, true);
						throw new XmlRestException(text, ex, httpWebResponse.StatusCode, xDocument);
					}
					// For other content types the status code is saved before the response is
					// closed, so the exception can still carry it.
					HttpStatusCode statusCode = httpWebResponse.StatusCode;
					httpWebResponse.Close();
					throw new JsonRestException(text, ex, statusCode, null);
				}
				else
				{
					// With no response at all, the exception carries only the message and the
					// inner exception, with no status code.
					throw new JsonRestException(text, ex);
				}
			}
			return result;
		}
		public JsonObject ParseJsonObject(HttpWebResponse response, bool throwOnError = true)
		{
			// The body is trimmed first, so a reply of only whitespace counts as empty and gives a
			// status of "ok" when throwOnError is false.
			string str = base.ReadResponseText(response).Trim();
			JsonObject jsonObject = this.ParseResponseText<JsonObject>(str, throwOnError, new Func<string, JsonObject>(JsonObject.ParseObject));
			if (jsonObject == null && !throwOnError)
			{
				jsonObject = new JsonObject();
				if (str == string.Empty)
				{
					jsonObject.Set("status", JsonValue.FromText("ok"));
				}
				else
				{
					jsonObject.Set("status", JsonValue.FromText(str));
				}
			}
			return jsonObject;
		}
		public JsonArray ParseJsonArray(HttpWebResponse response, bool throwOnError = true)
		{
			return this.ParseResponse<JsonArray>(response, throwOnError, new Func<string, JsonArray>(JsonArray.Parse));
		}
		public JsonToken ParseJsonToken(HttpWebResponse response, bool throwOnError = true)
		{
			// Reads the first JSON token. Only an object or an array is parsed; a top-level scalar
			// or empty input returns null, which ParseResponseText treats as a failed parse.
			return this.ParseResponse<JsonToken>(response, throwOnError, text =>
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(text)))
				{
					if (reader.Read())
					{
						if (reader.GetToken() == Newtonsoft.Json.JsonToken.StartObject)
						{
							return JsonObject.ReadObject((JsonReaderBase)reader);
						}
						if (reader.GetToken() == Newtonsoft.Json.JsonToken.StartArray)
						{
							return JsonArray.ReadArray((JsonReaderBase)reader);
						}
					}
					return null;
				}
			});
		}
		/// <summary>
		/// Does the same as ParseJsonToken, but on text that was already read, as in the
		/// SendRequest error path where the body has been consumed once.
		/// </summary>
		public JsonToken ParseJsonTokenText(string responseText, bool throwOnError = true)
		{
			return this.ParseResponseText<JsonToken>(responseText, throwOnError, text =>
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(text)))
				{
					if (reader.Read())
					{
						if (reader.GetToken() == Newtonsoft.Json.JsonToken.StartObject)
						{
							return JsonObject.ReadObject((JsonReaderBase)reader);
						}
						if (reader.GetToken() == Newtonsoft.Json.JsonToken.StartArray)
						{
							return JsonArray.ReadArray((JsonReaderBase)reader);
						}
					}
					return null;
				}
			});
		}
		private T ParseResponse<T>(HttpWebResponse response, bool throwOnError, Func<string, T> parser) where T : JsonToken
		{
			string text = base.ReadResponseText(response);
			return this.ParseResponseText<T>(text, throwOnError, parser);
		}
		/// <summary>
		/// Empty or null text returns null without throwing, even when throwOnError is set. A
		/// JsonParseException and a parser result of null both fall through to the error check, so
		/// non-empty text that cannot be parsed throws only when throwOnError is set.
		/// </summary>
		protected T ParseResponseText<T>(string text, bool throwOnError, Func<string, T> parser) where T : JsonToken
		{
			T result;
			if (!string.IsNullOrEmpty(text))
			{
				try
				{
					T parsed = parser(text);
					if (parsed != null)
					{
						result = parsed;
						return result;
					}
				}
				catch (JsonParseException)
				{
				}
			}
			if (throwOnError && !string.IsNullOrEmpty(text))
			{
				throw new JsonRestException("Invalid response from service.");
			}
			result = default(T);
			return result;
		}
	}
}
