// Own code: the data types of the SOAP Partner API proxy that the parts (Reference.cs, Typedefs.cs, 069) leave out,
// in the shape of the public Partner WSDL: records, call results, the SOAP headers and the faults (ApiFault and
// LoginFault are 041's, in SQLite/SchemaProvider.cs). Only the fields
// the callers use.
using System;
using System.Xml;
using System.Xml.Serialization;
using StatusCode = Devart.Data.Salesforce.Bulk.Api.StatusCode;

namespace Devart.Data.Internal.PartnerService
{
	/// <summary>
	/// Records use their own namespace, distinct from the partner namespace of the result types.
	/// </summary>
	[XmlType(Namespace = "urn:sobject.partner.soap.sforce.com")]
	public class sObject
	{
		/// <summary>
		/// Once one member has an Order, XmlSerializer requires it on every serialized member; the
		/// values fix the element sequence on the wire.
		/// </summary>
		[XmlElement(Order = 0)] public string type;
		/// <summary>
		/// Each name is a separate fieldsToNull element; it lists the fields to clear on update.
		/// </summary>
		[XmlElement("fieldsToNull", IsNullable = true, Order = 1)] public string[] fieldsToNull;
		[XmlElement(IsNullable = true, Order = 2)] public string Id;
		/// <summary>
		/// Takes every element not matched by the named members, i.e. the record's field values; it
		/// must come last in order.
		/// </summary>
		[XmlAnyElement(Order = 3)] public XmlElement[] Any;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class QueryResult
	{
		/// <summary>
		/// When false, the remaining records are fetched by passing queryLocator to queryMore.
		/// </summary>
		[XmlElement(Order = 0)] public bool done;
		[XmlElement(IsNullable = true, Order = 1)] public string queryLocator;
		/// <summary>
		/// Repeated records elements without a wrapper; the array holds only the records of this
		/// reply.
		/// </summary>
		[XmlElement("records", Order = 2)] public sObject[] records;
		[XmlElement(Order = 3)] public int size;
	}

	// A per-record error; the status codes are the same list the Bulk API returns.
	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class Error
	{
		[XmlElement("fields", Order = 0)] public string[] fields;
		[XmlElement(Order = 1)] public string message;
		/// <summary>
		/// A status code text with no matching StatusCode member makes deserialization throw.
		/// </summary>
		[XmlElement(Order = 2)] public StatusCode statusCode;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class SaveResult
	{
		[XmlElement("errors", Order = 0)] public Error[] errors;
		[XmlElement(IsNullable = true, Order = 1)] public string id;
		[XmlElement(Order = 2)] public bool success;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class DeleteResult
	{
		[XmlElement("errors", IsNullable = true, Order = 0)] public Error[] errors;
		[XmlElement(IsNullable = true, Order = 1)] public string id;
		[XmlElement(Order = 2)] public bool success;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class GetUserInfoResult
	{
		[XmlElement(Order = 0)] public bool accessibilityMode;
		[XmlElement(IsNullable = true, Order = 1)] public string currencySymbol;
		[XmlElement(IsNullable = true, Order = 2)] public string orgDefaultCurrencyIsoCode;
		[XmlElement(Order = 3)] public string organizationId;
		[XmlElement(Order = 4)] public bool organizationMultiCurrency;
		[XmlElement(Order = 5)] public string organizationName;
		[XmlElement(Order = 6)] public string profileId;
		[XmlElement(IsNullable = true, Order = 7)] public string roleId;
		[XmlElement(Order = 8)] public int sessionSecondsValid;
		[XmlElement(IsNullable = true, Order = 9)] public string userDefaultCurrencyIsoCode;
		[XmlElement(Order = 10)] public string userEmail;
		[XmlElement(Order = 11)] public string userFullName;
		[XmlElement(Order = 12)] public string userId;
		[XmlElement(Order = 13)] public string userLanguage;
		[XmlElement(Order = 14)] public string userLocale;
		[XmlElement(Order = 15)] public string userName;
		[XmlElement(Order = 16)] public string userTimeZone;
		[XmlElement(Order = 17)] public string userType;
		[XmlElement(Order = 18)] public string userUiSkin;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class LoginResult
	{
		[XmlElement(Order = 0)] public string metadataServerUrl;
		[XmlElement(Order = 1)] public bool passwordExpired;
		[XmlElement(Order = 2)] public bool sandbox;
		[XmlElement(Order = 3)] public string serverUrl;
		[XmlElement(Order = 4)] public string sessionId;
		[XmlElement(Order = 5)] public string userId;
		[XmlElement(Order = 6)] public GetUserInfoResult userInfo;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class DeletedRecord
	{
		[XmlElement(Order = 0)] public DateTime deletedDate;
		[XmlElement(Order = 1)] public string id;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class GetUpdatedResult
	{
		[XmlElement("ids", Order = 0)] public string[] ids;
		[XmlElement(Order = 1)] public DateTime latestDateCovered;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class GetDeletedResult
	{
		[XmlElement("deletedRecords", Order = 0)] public DeletedRecord[] deletedRecords;
		[XmlElement(Order = 1)] public DateTime earliestDateAvailable;
		[XmlElement(Order = 2)] public DateTime latestDateCovered;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class LimitInfo
	{
		[XmlElement(Order = 0)] public int current;
		[XmlElement(Order = 1)] public int limit;
		[XmlElement(Order = 2)] public string type;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class SessionHeader
	{
		[XmlElement(Order = 0)] public string sessionId;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class CallOptions
	{
		[XmlElement(Order = 0)] public string client;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class QueryOptions
	{
		[XmlElement(Order = 0)] public int batchSize;
		/// <summary>
		/// The Specified pattern: batchSize is written only when this is true, so setting batchSize
		/// alone sends nothing.
		/// </summary>
		[XmlIgnore] public bool batchSizeSpecified;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class MruHeader
	{
		[XmlElement(Order = 0)] public bool updateMru;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class EmailHeader
	{
		[XmlElement(Order = 0)] public bool triggerAutoResponseEmail;
		[XmlElement(Order = 1)] public bool triggerOtherEmail;
		[XmlElement(Order = 2)] public bool triggerUserEmail;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class AllOrNoneHeader
	{
		[XmlElement(Order = 0)] public bool allOrNone;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class AssignmentRuleHeader
	{
		[XmlElement(IsNullable = true, Order = 0)] public string assignmentRuleId;
		/// <summary>
		/// A null value is written as a nil element rather than omitted.
		/// </summary>
		[XmlElement(IsNullable = true, Order = 1)] public bool? useDefaultRule;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class PackageVersion
	{
		[XmlElement(Order = 0)] public int majorNumber;
		[XmlElement(Order = 1)] public int minorNumber;
		/// <summary>
		/// The @ only escapes the keyword; the element is named namespace.
		/// </summary>
		[XmlElement(Order = 2)] public string @namespace;
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public class PackageVersionHeader
	{
		[XmlElement("packageVersions", Order = 0)] public PackageVersion[] packageVersions;
	}

	/// <summary>
	/// Typed parses fault codes against these names, so the names must match the code text exactly;
	/// a code added here but not to FaultTypes becomes an UnexpectedErrorFault.
	/// </summary>
	[XmlType(Namespace = "urn:fault.partner.soap.sforce.com")]
	public enum ExceptionCode
	{
		INVALID_SESSION_ID, INVALID_LOGIN, INVALID_FIELD, INVALID_TYPE, INVALID_ID_FIELD, INVALID_QUERY_LOCATOR,
		MALFORMED_QUERY, MALFORMED_SEARCH, INVALID_NEW_PASSWORD, INVALID_OLD_PASSWORD, API_DISABLED_FOR_ORG,
		REQUEST_LIMIT_EXCEEDED, UNKNOWN_EXCEPTION
	}

	/// <summary>
	/// XmlInclude lets the serializer read and write the derived faults through this base type via
	/// xsi:type.
	/// </summary>
	[XmlType(Namespace = "urn:fault.partner.soap.sforce.com")]
	[XmlInclude(typeof(InvalidFieldFault))]
	[XmlInclude(typeof(InvalidSObjectFault))]
	[XmlInclude(typeof(MalformedQueryFault))]
	[XmlInclude(typeof(MalformedSearchFault))]
	public class ApiQueryFault : ApiFault
	{
		/// <summary>
		/// Row and column locate the error in the query text.
		/// </summary>
		[XmlElement(Order = 0)] public int row;
		[XmlElement(Order = 1)] public int column;
	}

	/// <summary>
	/// Empty subclasses: only the type differs, and Typed picks it from the fault code.
	/// </summary>
	[XmlType(Namespace = "urn:fault.partner.soap.sforce.com")] public class InvalidQueryLocatorFault : ApiFault { }
	[XmlType(Namespace = "urn:fault.partner.soap.sforce.com")] public class InvalidNewPasswordFault : ApiFault { }
	[XmlType(Namespace = "urn:fault.partner.soap.sforce.com")] public class InvalidOldPasswordFault : ApiFault { }
	[XmlType(Namespace = "urn:fault.partner.soap.sforce.com")] public class InvalidIdFault : ApiFault { }
	[XmlType(Namespace = "urn:fault.partner.soap.sforce.com")] public class UnexpectedErrorFault : ApiFault { }
	[XmlType(Namespace = "urn:fault.partner.soap.sforce.com")] public class InvalidFieldFault : ApiQueryFault { }
	[XmlType(Namespace = "urn:fault.partner.soap.sforce.com")] public class InvalidSObjectFault : ApiQueryFault { }
	[XmlType(Namespace = "urn:fault.partner.soap.sforce.com")] public class MalformedQueryFault : ApiQueryFault { }
	[XmlType(Namespace = "urn:fault.partner.soap.sforce.com")] public class MalformedSearchFault : ApiQueryFault { }
}

namespace Devart.Data.Internal.PartnerService
{
	// The field and SOAP types a describe call gives (Typedefs.cs's Field.type and Field.soapType).
	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public enum fieldType
	{
		/// <summary>
		/// The @ escapes C# keywords; the wire text is string, int, double and long.
		/// </summary>
		@string, picklist, multipicklist, combobox, reference, base64, boolean, currency, textarea, @int, @double,
		percent, phone, id, date, datetime, time, url, email, encryptedstring, datacategorygroupreference, location,
		address, anyType, json, complexvalue, @long
	}

	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public enum soapType
	{
		/// <summary>
		/// The wire text carries its prefix, e.g. xsd:string maps to xsdstring; an unlisted text
		/// makes deserialization throw.
		/// </summary>
		[XmlEnum("tns:ID")] tnsID,
		[XmlEnum("xsd:base64Binary")] xsdbase64Binary,
		[XmlEnum("xsd:boolean")] xsdboolean,
		[XmlEnum("xsd:double")] xsddouble,
		[XmlEnum("xsd:int")] xsdint,
		[XmlEnum("xsd:long")] xsdlong,
		[XmlEnum("xsd:string")] xsdstring,
		[XmlEnum("xsd:date")] xsddate,
		[XmlEnum("xsd:dateTime")] xsddateTime,
		[XmlEnum("xsd:time")] xsdtime,
		[XmlEnum("xsd:anyType")] xsdanyType,
		[XmlEnum("urn:address")] urnaddress,
		[XmlEnum("urn:location")] urnlocation,
		[XmlEnum("urn:JsonValue")] urnJsonValue
	}
}

namespace Devart.Data.Internal.PartnerService
{
	// The code of an extended error detail of a fault (SQLite/SchemaProvider.cs's ExtendedErrorDetails); no caller
	// reads a value of it.
	[XmlType(Namespace = "urn:partner.soap.sforce.com")]
	public enum ExtendedErrorCode
	{
	}
}
