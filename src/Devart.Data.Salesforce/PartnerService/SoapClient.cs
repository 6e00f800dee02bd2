// Own code: the WCF client of the SOAP Partner API that SalesforceConnection2 calls (login, query, queryAll,
// queryMore, create, update, delete, retrieve, describeGlobal, describeSObject(s), getServerTimestamp,
// getUpdated, getDeleted), written from its calls. Each call sends one SOAP 1.1 request: the call's headers,
// then the request element with its arguments; the reply's result elements are read with the XML serializer.
// A SOAP fault (raised by the WCF client as a plain FaultException) comes back as the typed FaultException<...Fault>
// that SalesforceConnection2 catches, picked by the fault code (sf:<exception code>); a fault whose code is no
// exception code stays a plain FaultException.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Serialization;

namespace Devart.Data.Internal.PartnerService
{
	[ServiceContract(Namespace = SoapClient.Namespace)]
	internal interface IPartnerSoap
	{
		/// <summary>
		/// One untyped operation carries every call: requests are built by hand and sent with an
		/// empty action, and replies, faults included, come back as raw messages.
		/// </summary>
		[OperationContract(Action = "*", ReplyAction = "*")]
		Message Invoke(Message request);
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class GetServerTimestampResult
	{
		[XmlElement(Order = 0)] public DateTime timestamp;
	}

	internal partial class SoapClient : ClientBase<IPartnerSoap>
	{
		internal const string Namespace = "urn:partner.soap.sforce.com";

		/// <summary>
		/// The security mode must be set before the base constructor builds the channel factory, so
		/// it is done in the base call's argument; a binding that is not a BasicHttpBinding throws
		/// InvalidCastException.
		/// </summary>
		public SoapClient(Binding binding, EndpointAddress address) : base(ByScheme(binding, address), address)
		{
		}

		// The transport security follows the endpoint's scheme: TLS for https, none for an http (loopback) server.
		private static Binding ByScheme(Binding binding, EndpointAddress address)
		{
			((BasicHttpBinding)binding).Security.Mode = address.Uri.Scheme == Uri.UriSchemeHttp ? BasicHttpSecurityMode.None : BasicHttpSecurityMode.Transport;
			return binding;
		}

		public LoginResult login(object loginScopeHeader, CallOptions callOptions, string username, string password)
		{
			// Only CallOptions goes into the header, and loginScopeHeader is not sent; indexing
			// [0] throws when the reply holds no result, unlike Single.
			return Call<LoginResult>("login", new object[] { callOptions },
				new KeyValuePair<string, object>("username", username), new KeyValuePair<string, object>("password", password))[0];
		}

		public void describeGlobal(SessionHeader sessionHeader, CallOptions callOptions, PackageVersion[] packageVersionHeader, out DescribeGlobalResult result)
		{
			result = Single<DescribeGlobalResult>(Call<DescribeGlobalResult>("describeGlobal", Headers(sessionHeader, callOptions, packageVersionHeader)));
		}

		public void getServerTimestamp(SessionHeader sessionHeader, CallOptions callOptions, out GetServerTimestampResult result)
		{
			result = Single(Call<GetServerTimestampResult>("getServerTimestamp", Headers(sessionHeader, callOptions)));
		}

		public void query(SessionHeader sessionHeader, CallOptions callOptions, QueryOptions queryOptions, MruHeader mruHeader, PackageVersion[] packageVersionHeader, string queryString, out QueryResult result)
		{
			result = Single(Call<QueryResult>("query", Headers(sessionHeader, callOptions, queryOptions, mruHeader, packageVersionHeader),
				new KeyValuePair<string, object>("queryString", queryString)));
		}

		public void queryAll(SessionHeader sessionHeader, CallOptions callOptions, QueryOptions queryOptions, string queryString, out QueryResult result)
		{
			result = Single(Call<QueryResult>("queryAll", Headers(sessionHeader, callOptions, queryOptions),
				new KeyValuePair<string, object>("queryString", queryString)));
		}

		public void queryMore(SessionHeader sessionHeader, CallOptions callOptions, QueryOptions queryOptions, string queryLocator, out QueryResult result)
		{
			result = Single(Call<QueryResult>("queryMore", Headers(sessionHeader, callOptions, queryOptions),
				new KeyValuePair<string, object>("queryLocator", queryLocator)));
		}

		public void create(SessionHeader sessionHeader, CallOptions callOptions, AssignmentRuleHeader assignmentRuleHeader, MruHeader mruHeader,
			object allowFieldTruncationHeader, object disableFeedTrackingHeader, object streamingEnabledHeader, AllOrNoneHeader allOrNoneHeader,
			object duplicateRuleHeader, object localeOptions, object debuggingHeader, PackageVersion[] packageVersionHeader, EmailHeader emailHeader,
			sObject[] sObjects, out LimitInfo[] limitInfos, out SaveResult[] results)
		{
			// The reply's limit information is not read, so limitInfos is always null.
			limitInfos = null;
			// Only these headers are sent, in this order; the object parameters are accepted and
			// dropped.
			results = Call<SaveResult>("create", Headers(sessionHeader, callOptions, assignmentRuleHeader, mruHeader, allOrNoneHeader, packageVersionHeader, emailHeader),
				Items("sObjects", sObjects));
		}

		public void update(SessionHeader sessionHeader, CallOptions callOptions, AssignmentRuleHeader assignmentRuleHeader, MruHeader mruHeader,
			object allowFieldTruncationHeader, object disableFeedTrackingHeader, object streamingEnabledHeader, AllOrNoneHeader allOrNoneHeader,
			object duplicateRuleHeader, object localeOptions, object debuggingHeader, PackageVersion[] packageVersionHeader, EmailHeader emailHeader,
			object ownerChangeOptions, sObject[] sObjects, out LimitInfo[] limitInfos, out SaveResult[] results)
		{
			limitInfos = null;
			results = Call<SaveResult>("update", Headers(sessionHeader, callOptions, assignmentRuleHeader, mruHeader, allOrNoneHeader, packageVersionHeader, emailHeader),
				Items("sObjects", sObjects));
		}

		public void delete(SessionHeader sessionHeader, CallOptions callOptions, PackageVersion[] packageVersionHeader, object userTerritoryDeleteHeader,
			EmailHeader emailHeader, object allowFieldTruncationHeader, object disableFeedTrackingHeader, object streamingEnabledHeader,
			AllOrNoneHeader allOrNoneHeader, object duplicateRuleHeader, object localeOptions, object debuggingHeader, string[] ids,
			out LimitInfo[] limitInfos, out DeleteResult[] results)
		{
			limitInfos = null;
			results = Call<DeleteResult>("delete", Headers(sessionHeader, callOptions, packageVersionHeader, emailHeader, allOrNoneHeader), Items("ids", ids));
		}

		public void describeSObjects(SessionHeader sessionHeader, CallOptions callOptions, PackageVersion[] packageVersionHeader, object localeOptions,
			string[] sObjectTypes, out DescribeSObjectResult[] results)
		{
			results = Call<DescribeSObjectResult>("describeSObjects", Headers(sessionHeader, callOptions, packageVersionHeader), Items("sObjectType", sObjectTypes));
		}

		public void describeSObject(SessionHeader sessionHeader, CallOptions callOptions, PackageVersion[] packageVersionHeader, object localeOptions,
			string sObjectType, out DescribeSObjectResult result)
		{
			result = Single(Call<DescribeSObjectResult>("describeSObject", Headers(sessionHeader, callOptions, packageVersionHeader),
				new KeyValuePair<string, object>("sObjectType", sObjectType)));
		}

		public void getUpdated(SessionHeader sessionHeader, CallOptions callOptions, string sObjectType, DateTime startDate, DateTime endDate, out GetUpdatedResult result)
		{
			result = Single(Call<GetUpdatedResult>("getUpdated", Headers(sessionHeader, callOptions),
				new KeyValuePair<string, object>("sObjectType", sObjectType), new KeyValuePair<string, object>("startDate", startDate),
				new KeyValuePair<string, object>("endDate", endDate)));
		}

		public void getDeleted(SessionHeader sessionHeader, CallOptions callOptions, string sObjectType, DateTime startDate, DateTime endDate, out GetDeletedResult result)
		{
			result = Single(Call<GetDeletedResult>("getDeleted", Headers(sessionHeader, callOptions),
				new KeyValuePair<string, object>("sObjectType", sObjectType), new KeyValuePair<string, object>("startDate", startDate),
				new KeyValuePair<string, object>("endDate", endDate)));
		}

		public void retrieve(SessionHeader sessionHeader, CallOptions callOptions, QueryOptions queryOptions, MruHeader mruHeader, PackageVersion[] packageVersionHeader,
			string fieldList, string sObjectType, string[] ids, out sObject[] result)
		{
			// Arguments are written in list order, so fieldList, sObjectType and then the ids must
			// stay in this order.
			List<KeyValuePair<string, object>> arguments = new List<KeyValuePair<string, object>>();
			arguments.Add(new KeyValuePair<string, object>("fieldList", fieldList));
			arguments.Add(new KeyValuePair<string, object>("sObjectType", sObjectType));
			arguments.AddRange(Items("ids", ids));
			result = Call<sObject>("retrieve", Headers(sessionHeader, callOptions, queryOptions, mruHeader, packageVersionHeader), arguments.ToArray());
		}

		private static object[] Headers(params object[] headers)
		{
			return headers;
		}

		/// <summary>
		/// Each item becomes its own sibling element with the same name, e.g. two ids give two ids
		/// elements; a null array gives none.
		/// </summary>
		private static KeyValuePair<string, object>[] Items<T>(string name, T[] items)
		{
			List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
			if (items != null)
				foreach (T item in items)
					list.Add(new KeyValuePair<string, object>(name, item));
			return list.ToArray();
		}

		/// <summary>
		/// Gives null (or the default) when the reply carries no result element; Call never returns
		/// a null array.
		/// </summary>
		private static T Single<T>(T[] results)
		{
			return results.Length > 0 ? results[0] : default(T);
		}

		// One call: the request element <operation> with its arguments in order, the non-null headers in the SOAP
		// header; the <result> elements of the <operationResponse> reply.
		private T[] Call<T>(string operation, object[] headers, params KeyValuePair<string, object>[] arguments)
		{
			Message request = Message.CreateMessage(MessageVersion.Soap11, "", new RequestWriter(operation, arguments));
			foreach (object header in headers)
			{
				if (header == null)
					continue;
				object value = header;
				// The header element is named after the CLR type, so renaming a header class
				// changes its name on the wire.
				string name = header.GetType().Name;
				// A PackageVersion array has no element name of its own, so it is wrapped in a
				// PackageVersionHeader.
				if (header is PackageVersion[])
				{
					value = new PackageVersionHeader { packageVersions = (PackageVersion[])header };
					name = "PackageVersionHeader";
				}
				request.Headers.Add(MessageHeader.CreateHeader(name, Namespace, value, new XmlObjectSerializerAdapter(value.GetType(), name)));
			}
			Message reply;
			try
			{
				// The filter matches only the exact FaultException type, so a FaultException<T>
				// already typed passes through unchanged.
				reply = Channel.Invoke(request);
			}
			catch (FaultException fault) when (fault.GetType() == typeof(FaultException))
			{
				throw Typed(fault);
			}
			// With the untyped contract a fault can also arrive as a reply message rather than an
			// exception; int.MaxValue places no limit on the buffered fault size.
			if (reply.IsFault)
				throw Typed(new FaultException(MessageFault.CreateFault(reply, int.MaxValue), ""));
			List<T> results = new List<T>();
			XmlSerializer serializer = new XmlSerializer(typeof(T), new XmlRootAttribute("result") { Namespace = Namespace });
			using (XmlDictionaryReader reader = BodyReader(reply))
			{
				// Throws XmlException when the first body element is not operationResponse in the
				// partner namespace.
				reader.ReadStartElement(operation + "Response", Namespace);
				// Reading stops at the first element that is not a result, so a reply without
				// results gives an empty array.
				while (reader.IsStartElement("result", Namespace))
					results.Add((T)serializer.Deserialize(reader));
			}
			return results.ToArray();
		}

		private static readonly Dictionary<string, Type> FaultTypes = new Dictionary<string, Type>
		{
			{ "INVALID_LOGIN", typeof(LoginFault) }, { "INVALID_FIELD", typeof(InvalidFieldFault) }, { "INVALID_TYPE", typeof(InvalidSObjectFault) },
			{ "INVALID_ID_FIELD", typeof(InvalidIdFault) }, { "INVALID_QUERY_LOCATOR", typeof(InvalidQueryLocatorFault) },
			{ "MALFORMED_QUERY", typeof(MalformedQueryFault) }, { "MALFORMED_SEARCH", typeof(MalformedSearchFault) },
			{ "INVALID_NEW_PASSWORD", typeof(InvalidNewPasswordFault) }
		};

		// Any other exception code (INVALID_SESSION_ID among them) is an unexpected error.
		private static FaultException Typed(FaultException fault)
		{
			ExceptionCode code;
			// Code.Name is the local name without its prefix, e.g. INVALID_LOGIN; a name that is
			// not an ExceptionCode keeps the plain fault.
			if (!Enum.TryParse(fault.Code.Name, out code))
				return fault;
			Type type;
			// A known code with no entry in FaultTypes, such as REQUEST_LIMIT_EXCEEDED, maps to
			// UnexpectedErrorFault.
			if (!FaultTypes.TryGetValue(fault.Code.Name, out type))
				type = typeof(UnexpectedErrorFault);
			ApiFault detail = (ApiFault)Activator.CreateInstance(type);
			detail.exceptionCode = code;
			detail.exceptionMessage = fault.Reason.GetMatchingTranslation().Text;
			// Built by reflection because the detail type is chosen at run time; the (detail,
			// reason, code) constructor is selected from the argument types.
			return (FaultException)Activator.CreateInstance(typeof(FaultException<>).MakeGenericType(type), detail, fault.Reason, fault.Code);
		}

		private static XmlDictionaryReader BodyReader(Message reply)
		{
			XmlDictionaryReader reader = reply.GetReaderAtBodyContents();
			reader.MoveToContent();
			return reader;
		}

		private sealed class RequestWriter : BodyWriter
		{
			private readonly string operation;
			private readonly KeyValuePair<string, object>[] arguments;

			/// <summary>
			/// Buffered, so the body can be written more than once, as when the message is copied.
			/// </summary>
			public RequestWriter(string operation, KeyValuePair<string, object>[] arguments) : base(true)
			{
				this.operation = operation;
				this.arguments = arguments;
			}

			protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
			{
				writer.WriteStartElement(operation, Namespace);
				foreach (KeyValuePair<string, object> argument in arguments)
				{
					// A null argument is left out, not written as a nil element.
					if (argument.Value == null)
						continue;
					if (argument.Value is string)
						writer.WriteElementString(argument.Key, Namespace, (string)argument.Value);
					else if (argument.Value is DateTime)
						writer.WriteElementString(argument.Key, Namespace, XmlConvert.ToString((DateTime)argument.Value, XmlDateTimeSerializationMode.Utc));
					else
						new XmlSerializer(argument.Value.GetType(), new XmlRootAttribute(argument.Key) { Namespace = Namespace }).Serialize(writer, argument.Value);
				}
				writer.WriteEndElement();
			}
		}

		// A SOAP header written with the XML serializer under its element name.
		private sealed class XmlObjectSerializerAdapter : System.Runtime.Serialization.XmlObjectSerializer
		{
			private readonly XmlSerializer serializer;

			public XmlObjectSerializerAdapter(Type type, string name)
			{
				serializer = new XmlSerializer(type, new XmlRootAttribute(name) { Namespace = Namespace });
			}

			public override bool IsStartObject(XmlDictionaryReader reader) { return serializer.CanDeserialize(reader); }
			public override object ReadObject(XmlDictionaryReader reader, bool verifyObjectName) { return serializer.Deserialize(reader); }
			/// <summary>
			/// The message writes the header element itself, so only the content is produced here.
			/// </summary>
			public override void WriteStartObject(XmlDictionaryWriter writer, object graph) { throw new NotSupportedException(); }
			public override void WriteEndObject(XmlDictionaryWriter writer) { throw new NotSupportedException(); }

			// The header element is written by the message; its content is the serialized object's children.
			public override void WriteObjectContent(XmlDictionaryWriter writer, object graph)
			{
				XmlDocument document = new XmlDocument();
				using (XmlWriter documentWriter = document.CreateNavigator().AppendChild())
					serializer.Serialize(documentWriter, graph);
				// The root that the serializer wrote is dropped: a SessionHeader yields only its
				// sessionId child under the message's own header element.
				foreach (XmlNode child in document.DocumentElement.ChildNodes)
					child.WriteTo(writer);
			}
		}
	}
}
