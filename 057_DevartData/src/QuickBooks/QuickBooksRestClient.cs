/*
 * Talks to the QuickBooks Online REST API v3 over OAuth and acts as the provider's underlying
 * connection. OnOpen builds the authenticator and REST client, picks the sandbox or production
 * base URL and loads company preferences; OnClose drops the authenticator and client. Queries,
 * single-entity posts, batch posts and change-data-capture requests all build their URLs from
 * baseUrl and the company id and run through ExecuteWithRetry. A Fault object in a JSON response
 * becomes a QuickBooksException through ThrowIfFault, and XML error bodies are parsed by
 * ParseXmlErrors for retry decisions and exception translation.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using System.Net;
using System.Data.Common;
using System.Collections.Generic;
using System.Globalization;
using Devart.Data.Expressions;
using Newtonsoft.Json.Linq;
using Devart.Data.Rest;

namespace Devart.Data.QuickBooks
{
	internal class QuickBooksRestClient : ConnectionBase, IQuickBooksService, IQuickBooksMetadata, IDisposable
	{
		private QuickBooksConnectionStringBuilder2 connectionSettings;
		/// <summary>
		/// This is the production default. OnOpen reassigns it from the Sandbox setting, and
		/// restClient is null until then, so every request method needs the connection opened
		/// first.
		/// </summary>
		private string baseUrl = "https://quickbooks.api.intuit.com/v3";
		private IRequestAuthenticator authenticator;
		private RestServiceClient restClient;
		private CustomFieldPreferences preferences;

		public QuickBooksRestClient(QuickBooksConnectionStringBuilder2 settings)
			: base(settings, "quickbooks")
		{
			this.connectionSettings = settings;
		}

		/// <summary>
		/// Company preferences loaded by OnOpen; the value is null until the connection has been
		/// opened.
		/// </summary>
		public CustomFieldPreferences Session
		{
			get
			{
				return this.preferences;
			}
		}

		/// <summary>
		/// Sends a query GET and repeats it while the answer is null or carries a status member,
		/// for at most 120 attempts spaced 500 ms apart, which is about a minute of waiting. The
		/// last answer is then checked for a Fault and returned. The query text goes into the URL
		/// exactly as passed.
		/// </summary>
		public JsonObject GetResponseJson(string query)
		{
			string id = baseUrl + string.Format("/company/{0}/query?query={1}", connectionSettings.CompanyId, query);

			JsonObject result = null;
			int i = 0;
			bool repeatRequest = true;
			int delay = 500;
			while (repeatRequest && i < 120)
			{
				result = this.ExecuteWithRetry<JsonObject>(delegate()
				{
					return this.restClient.RequestJsonObject(id, "GET", null, authenticator);
				});
				repeatRequest = result == null || result.Get("status") != null;
				if (repeatRequest)
				{
					i++;
					System.Threading.Thread.Sleep(delay);
				}
			}

			this.CheckResponse(result);
			return result;
		}

		public string QueryString(string entityName, string body, bool useMinorVersion)
		{
			// Posts one entity and returns the Id of the resulting object, read from the response
			// member named after the entity.
			return (string)((Newtonsoft.Json.Linq.JsonPrimitiveBase)this.PostEntity(entityName, body, useMinorVersion, null).Get(entityName).GetMember("Id")).GetRawValue();
		}

		public int DeleteRecord(string entityName, string body, bool softDelete)
		{
			// A hard delete adds operation=delete and counts as success when the returned status
			// is Deleted. A soft delete posts the body unchanged and counts as success when the
			// returned object has Active set to false. Either way the result is 1 or 0.
			string parameters = !softDelete ? "&operation=delete" : "";
			JsonObject result = this.PostEntity(entityName, body, false, parameters);
			int resultCount = 0;
			if (!softDelete)
			{
				string id = (string)((Newtonsoft.Json.Linq.JsonPrimitiveBase)result.Get(entityName).GetMember("Id")).GetRawValue();
				string status = (string)((Newtonsoft.Json.Linq.JsonPrimitiveBase)result.Get(entityName).GetMember("status")).GetRawValue();
				resultCount = !string.IsNullOrEmpty(id) && status == "Deleted" ? 1 : 0;
			}
			else
			{
				string id = (string)((Newtonsoft.Json.Linq.JsonPrimitiveBase)result.Get(entityName).GetMember("Id")).GetRawValue();
				bool enable = (bool)((Newtonsoft.Json.Linq.JsonPrimitiveBase)result.Get(entityName).GetMember("Active")).GetRawValue();
				resultCount = !string.IsNullOrEmpty(id) && !enable ? 1 : 0;
			}

			return resultCount;
		}

		/// <summary>
		/// Builds the URL from the lower-cased entity name, a fresh 32-hex-digit request id, any
		/// extra parameters and the minor version, for example
		/// .../company/123/customer?requestid=...&amp;operation=delete. Any Fault in the response
		/// throws.
		/// </summary>
		private JsonObject PostEntity(string entityName, string body, bool useMinorVersion, string parameters = null)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body);

			string requestId = Guid.NewGuid().ToString("N");
			// When minor versions are requested, the value is always 8.
			string minorVrs = useMinorVersion ? string.Format("&minorversion={0}", 8) : "";
			string contentUri = string.Format("{0}/company/{1}/{2}?requestid={3}{4}{5}", this.baseUrl, connectionSettings.CompanyId, entityName.ToLower(), requestId, parameters, minorVrs);
			
			JsonObject result = null;
			using (MemoryStream content = new MemoryStream())
			{
				content.Write(bytes, 0, bytes.Length);
				// Rewinds the stream so the upload reads the body from its start.
				content.Position = 0;
				result = this.ExecuteWithRetry<JsonObject>(delegate()
				{
					return this.restClient.UploadJsonObject(contentUri, "POST", (Stream)content, "application/json;charset=\"utf-8\"", this.authenticator, null);
				});

				this.CheckResponse(result);
			}

			return result;
		}

		/// <summary>
		/// Posts a batch body, such as the one BatchBuilder builds, to the batch endpoint. Unlike
		/// PostEntity, it does not check the whole response for a Fault; faults on individual items
		/// are handled by ParseBatchResponse.
		/// </summary>
		public NameFlag[] QueryRecords(string entityName, string body, bool throwOnFault, bool useMinorVersion)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body);

			string requestId = Guid.NewGuid().ToString("N");
			string minorVrs = useMinorVersion ? string.Format("&minorversion={0}", 8) : "";
			string contentUri = string.Format("{0}/company/{1}/batch?requestid={2}{3}", this.baseUrl, connectionSettings.CompanyId, requestId, minorVrs);

			JsonObject result = null;
			using (MemoryStream content = new MemoryStream())
			{
				content.Write(bytes, 0, bytes.Length);
				content.Position = 0;
				result = this.ExecuteWithRetry<JsonObject>(delegate()
				{
					return this.restClient.UploadJsonObject(contentUri, "POST", (Stream)content, "application/json;charset=\"utf-8\"", this.authenticator, null);
				});
			}

			return this.ParseBatchResponse(result, entityName, throwOnFault);
		}

		/// <summary>
		/// Uses the change data capture endpoint to list the ids of entities deleted in the given
		/// window. changedSince is moved back one second, so a record changed in that exact second
		/// is still returned. Records updated after changedBefore are dropped on the client side.
		/// TaxAgency always yields an empty array, and no request is sent for it.
		/// </summary>
		public string[] GetIdsInRange(string entityName, DateTime changedSince, DateTime changedBefore)
		{
			var contentUri = this.baseUrl + string.Format("/company/{0}/cdc?entities={1}&changedSince={2}",
				connectionSettings.CompanyId, entityName, changedSince.AddSeconds(-1).ToString("yyyy-MM-ddTHH:mm:ssZ"));

			List<string> resultList = new List<string>();
			if (string.Compare(entityName, "TaxAgency", true) != 0)
			{
				JsonObject result = this.ExecuteWithRetry<JsonObject>(delegate()
				{
					return this.restClient.RequestJsonObject(contentUri, "GET", null, authenticator);
				});
				this.CheckResponse(result);

				foreach (JsonObject oRaw in (JsonArray)result.Get("CDCResponse"))
				{

					foreach (JsonObject queryResponse in (JsonArray)oRaw.Get("QueryResponse"))
					{
						JsonArray objectsRaw = (JsonArray)queryResponse.Get(entityName);
						if (objectsRaw != null)
						{
							foreach (JsonObject objRaw in objectsRaw)
							{
								// LastUpdatedTime is parsed with the invariant culture and
								// converted to UTC, so changedBefore has to be a UTC time for the
								// comparison to hold.
								DateTime lastUpdate = DateTime.Parse(JsonValue.ToText(objRaw.Get("MetaData").GetMember("LastUpdatedTime")), CultureInfo.InvariantCulture).ToUniversalTime();
								if (lastUpdate > changedBefore)
								{
									continue;
								}

								JsonValue status = objRaw.Get("status");
								// Only entries whose status is deleted, compared without regard to
								// case, are collected; records that changed but still exist are
								// ignored.
								if (status != null && JsonValue.ToText(status).ToLower() == "deleted")
								{
									resultList.Add(JsonValue.ToText(objRaw.Get("Id")));
								}
							}
						}
					}
				}
			}

			return resultList.ToArray();
		}

		/// <summary>
		/// Select and Union nodes become ActiveFilterQuery, stored procedure calls become
		/// DeletedRecordsProcedure, and any other node type goes to the base unsupported-command
		/// path.
		/// </summary>
		public override ba CreateSqlCommand(SqlNode node, bool flag = false)
		{
			switch (node.Type)
			{
				case SqlNodeType.Union:
					return new ActiveFilterQuery(this, (SqlUnion)node, flag);
				case SqlNodeType.Select:
					return new ActiveFilterQuery(this, (SqlSelect)node, flag);
				case SqlNodeType.Delete:
					return new QuickBooksDeleteCommand(this, (SqlDelete)node);
				case SqlNodeType.Insert:
					return new InsertCommand2(this, (SqlInsert)node);
				case SqlNodeType.Update:
					return new QuickBooksUpdateCommand(this, (SqlUpdate)node);
				case SqlNodeType.StoredProcedure:
					return new DeletedRecordsProcedure(this, (SqlStoredProcedure)node);
			}
			return base.CreateUnsupportedCommand(node, flag);
		}

		/// <summary>
		/// The authenticator and REST client must exist before LoadPreferences sends the first
		/// request. That request is not wrapped in ExecuteWithRetry, so if it fails, the exception
		/// leaves open directly.
		/// </summary>
		protected override void OnOpen()
		{
			this.authenticator = new OAuthAuthenticator(connectionSettings.AccessToken, connectionSettings.AccessTokenSecret, connectionSettings.ConsumerKey, connectionSettings.ConsumerSecret);
			this.restClient = new RestServiceClient(connectionSettings.GetProxy(), false, false);
			if (connectionSettings.Sandbox)
			{
				baseUrl = "https://sandbox-quickbooks.api.intuit.com/v3";
			}
			else
			{
				baseUrl = "https://quickbooks.api.intuit.com/v3";
			}
			this.LoadPreferences();
		}

		protected override void OnClose()
		{
			this.authenticator = null;
			this.restClient = null;
		}

		protected override SchemaProvider CreateSession(SessionOptions options)
		{
			return new EntityFieldMapper(this);
		}

		/// <summary>
		/// XORs the hashes of the company id and the four OAuth values, so connections with equal
		/// credentials get equal hashes. Each of these values must be non-null, or GetHashCode
		/// throws.
		/// </summary>
		protected override int GetConnectionHash(ProviderConnection connection)
		{
			QuickBooksConnectionStringBuilder2 source = (QuickBooksConnectionStringBuilder2)connection;
			return source.CompanyId.GetHashCode() ^ source.AccessToken.GetHashCode() ^ source.AccessTokenSecret.GetHashCode() ^ source.ConsumerKey.GetHashCode() ^ source.ConsumerSecret.GetHashCode();
		}

		protected override bool IsRetryable(Exception exception)
		{
			return false;
		}

		/// <summary>
		/// Returns true for a service-type XML fault that contains error code 3001, after sleeping
		/// 10 seconds; every other exception is retried only if IsTimeout says so.
		/// </summary>
		protected override bool ShouldRetry(Exception exception)
		{
			if (exception is XmlRestException)
			{
				XmlRestException restEx = (XmlRestException)exception;
				string errorType;
				var quickBooksErrors = this.ParseXmlErrors(restEx, out errorType);
				if (errorType.ToLower() == "service")
				{
					if (quickBooksErrors.Count > 0)
					{
						foreach (QuickBooksError item in quickBooksErrors)
						{
							if (item.Code == 3001)
							{
								System.Threading.Thread.Sleep(10000);
								return true;
							}
						}
					}
				}
			}

			return this.IsTimeout(exception);
		}

		/// <summary>
		/// A JSON error body goes to CheckResponse, which throws a QuickBooksException if the body
		/// holds a Fault; a body without a Fault falls through to the generic wrapper at the end.
		/// An XML error with status 401 keeps the original message. Any other XML error uses the
		/// first error's Detail, or its Message when Detail is empty, and carries the error type
		/// and the parsed errors.
		/// </summary>
		protected override DbException TranslateException(Exception exception)
		{
			if (exception is JsonRestException)
			{
				JsonRestException jsonException = (JsonRestException)exception;
				if (jsonException.GetJsonDocument() != null)
				{
					JsonObject result = (JsonObject)jsonException.GetJsonDocument();
					this.CheckResponse(result);
				}
				else
					return new QuickBooksException(jsonException.Message, jsonException.InnerException);
			}
			if (exception is XmlRestException)
			{
				XmlRestException restEx = (XmlRestException)exception;
				if (restEx.GetStatusCode() == HttpStatusCode.Unauthorized)
				{
					return new QuickBooksException(exception.Message, exception.InnerException);
				}

				string errorType;
				var management8Errors = this.ParseXmlErrors(restEx, out errorType);
				string message = restEx.Message;
				if (management8Errors.Count > 0)
				{
					message = !String.IsNullOrEmpty(management8Errors[0].Detail) ? management8Errors[0].Detail : management8Errors[0].Message;
				}

				return new QuickBooksException(message, errorType, management8Errors);
			}

			return new QuickBooksException(exception.Message, exception);
		}

		/// <summary>
		/// Change data capture responses nest their results in CDCResponse and then QueryResponse
		/// arrays, so each inner query response is checked on its own; any other response is
		/// checked at its top level.
		/// </summary>
		private void CheckResponse(JsonObject response)
		{
			if (response.Get("CDCResponse") != null)
			{
				foreach (JsonObject oRaw in (JsonArray)response.Get("CDCResponse"))
				{
					foreach (JsonObject dr in (JsonArray)oRaw.Get("QueryResponse"))
					{
						this.ThrowIfFault(dr);
					}
				}
			}
			else
			{
				this.ThrowIfFault(response);
			}
		}

		/// <summary>
		/// Produces one NameFlag per BatchItemResponse entry, in the same order. A successful entry
		/// gives the Id from the entity member with true; a faulty entry gives its joined fault
		/// messages with false. With throwOnFault set, the first faulty entry throws instead.
		/// </summary>
		private NameFlag[] ParseBatchResponse(JsonObject response, string entityName, bool throwOnFault)
		{
			JsonArray batchItems = (JsonArray)response.Get("BatchItemResponse");
			NameFlag[] actions = new NameFlag[((JsonToken)batchItems).Count];
			for (int j = 0; j < ((JsonToken)batchItems).Count; j++)
			{
				JsonObject o = (JsonObject)batchItems.Get(j);
				if (o.Get("Fault") != null)
				{
					if (throwOnFault)
					{
						this.ThrowIfFault(o);
					}
					else
					{
						actions[j] = new NameFlag(GetFaultMessage((JsonObject)o.Get("Fault")), false);
					}
				}
				else
				{
					actions[j] = new NameFlag((string)((Newtonsoft.Json.Linq.JsonPrimitiveBase)o.Get(entityName).GetMember("Id")).GetRawValue(), true);
				}


			}
			return actions;
		}


		/// <summary>
		/// The thrown message is the first error's Detail, or its Message when Detail is missing or
		/// empty. The Fault type and all errors go with the exception. Each error's code must be a
		/// numeric string, because it is read with int.Parse.
		/// </summary>
		private void ThrowIfFault(JsonObject response)
		{
			if (response.Get("Fault") != null)
			{
				JsonObject faultObj = (JsonObject)response.Get("Fault");
				JsonArray errorsArr = (JsonArray)faultObj.Get("Error");
				var errors = new QuickBooksErrorCollection();

				string type = (string)((Newtonsoft.Json.Linq.JsonPrimitiveBase)faultObj.Get("type")).GetRawValue();
				foreach (JsonObject error in errorsArr)
				{
					string element = error.Get("element") != null ? (string)((Newtonsoft.Json.Linq.JsonPrimitiveBase)error.Get("element")).GetRawValue() : null;
					int code = int.Parse((string)((Newtonsoft.Json.Linq.JsonPrimitiveBase)error.Get("code")).GetRawValue());
					string message = (string)((Newtonsoft.Json.Linq.JsonPrimitiveBase)error.Get("Message")).GetRawValue();
					string detail = error.Get("Detail") != null ? (string)((Newtonsoft.Json.Linq.JsonPrimitiveBase)error.Get("Detail")).GetRawValue() : "";
					errors.AddError(new QuickBooksError(code, message, detail, element));
				}

				throw new QuickBooksException(string.IsNullOrEmpty(errors[0].Detail)
					? errors[0].Message : errors[0].Detail, type, errors);
			}
		}

		/// <summary>
		/// Joins each error's Detail, or its Message when Detail is absent, with CRLF; two errors
		/// "A" and "B" give "A\r\nB".
		/// </summary>
		private string GetFaultMessage(JsonObject fault)
		{
			JsonArray errorsArr = (JsonArray)fault.Get("Error");

			string message = "";
			foreach (JsonObject error in errorsArr)
			{
				string buf = error.Get("Detail") != null ? (string)((Newtonsoft.Json.Linq.JsonPrimitiveBase)error.Get("Detail")).GetRawValue() : (string)((Newtonsoft.Json.Linq.JsonPrimitiveBase)error.Get("Message")).GetRawValue();

				if (message == string.Empty)
				{
					message = buf;
				}
				else
				{
					message = string.Format("{0}\r\n{1}", message, buf);
				}

			}

			return message;
		}

		/// <summary>
		/// Reads IntuitResponse/Fault in the document's default namespace. The error type defaults
		/// to Unexpected, and a missing code, Message or Detail yields 0 or an empty string. When
		/// the exception has no XML document, the result is an empty collection.
		/// </summary>
		private QuickBooksErrorCollection ParseXmlErrors(XmlRestException exception, out string errorType)
		{
			errorType = "Unexpected";
			var errors = new QuickBooksErrorCollection();

			if (exception.GetXmlDocument() != null)
			{
				string ns = exception.GetXmlDocument().Root.GetDefaultNamespace().NamespaceName;
				XElement responseEl = exception.GetXmlDocument().Element(XName.Get("IntuitResponse", ns));
				if (responseEl != null)
					responseEl = responseEl.Element(XName.Get("Fault", ns));
				if (responseEl != null)
				{
					XAttribute attr = responseEl.Attribute(XName.Get("type"));
					if (attr != null && !string.IsNullOrEmpty(attr.Value))
					{
						errorType = attr.Value;
					}
					foreach (XElement error in responseEl.Elements(XName.Get("Error", ns)))
					{
						string message = "";
						string detail = "";
						int code = 0;

						attr = error.Attribute(XName.Get("code"));
						if (attr != null && !String.IsNullOrEmpty(attr.Value))
						{
							code = Int32.Parse(attr.Value);
						}
						XElement innErr = error.Element(XName.Get("Message", ns));
						if (innErr != null && !string.IsNullOrEmpty(innErr.Value))
						{
							message = innErr.Value;
						}
						innErr = error.Element(XName.Get("Detail", ns));
						if (innErr != null && !string.IsNullOrEmpty(innErr.Value))
						{
							detail = innErr.Value;
						}

						errors.AddError(new QuickBooksError(code, message, detail, null));
					}
				}
			}

			return errors;
		}

		/// <summary>
		/// Stores the parsed preferences in the field that backs Session and returns them.
		/// </summary>
		private CustomFieldPreferences LoadPreferences()
		{
			string url = baseUrl + string.Format("/company/{0}/preferences", connectionSettings.CompanyId);
			JsonObject result = this.restClient.RequestJsonObject(url, "GET", null, authenticator);
			this.preferences = CustomFieldPreferences.Parse(result);
			return this.preferences;
		}
	}
}
