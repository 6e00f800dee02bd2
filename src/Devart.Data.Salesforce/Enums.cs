// Own code: the enums of the Salesforce assembly that no part declares, written from their callers. Where a caller
// names a member by a short letter beside its full name, the letter is the same value (declaration order).
using System;
using System.Xml.Serialization;

namespace Devart.Common
{
	[Flags]
	internal enum LexerBehavior
	{
		None = 0,
		ExtendedQuotations = 1,
		SkipWhitespaces = 2
	}
}

namespace Devart.Data.Salesforce.Bulk.Api
{
	[XmlType(Namespace = "http://www.force.com/2009/06/asyncapi/dataload")]
	public enum BatchStateEnum { Queued, InProgress, Completed, Failed, [XmlEnum("Not Processed")] NotProcessed }

	[XmlType(Namespace = "http://www.force.com/2009/06/asyncapi/dataload")]
	public enum OperationEnum { insert, upsert, update, delete, hardDelete, query }

	[XmlType(Namespace = "http://www.force.com/2009/06/asyncapi/dataload")]
	public enum JobStateEnum { Open, Closed, Aborted, Failed }

	[XmlType(Namespace = "http://www.force.com/2009/06/asyncapi/dataload")]
	public enum ConcurrencyModeEnum { Parallel, Serial }

	[XmlType(Namespace = "http://www.force.com/2009/06/asyncapi/dataload")]
	public enum ContentType { XML, CSV, ZIP_XML, ZIP_CSV, Contains = ZIP_XML }
}

namespace Devart.Data.Salesforce.Bulk
{
	internal enum JobState { Open, Closed, Aborted, Failed }

	internal enum BatchState { Queued, InProgress, Completed, Failed, NotProcessed }

	internal enum BulkOperation { insert, upsert, update, delete, hardDelete, query, Upsert = upsert, Query = query }
}

namespace Devart.Data.Salesforce
{
	// The values are the type codes the EF Core provider's mappings use (part 062's GetStoreTypeCode).
	public enum SalesforceType { Binary = 0, String = 1, Boolean = 2, Byte = 3, Int = 4, Double = 5, Time = 6, Date = 7, DateTime = 8 }

	public enum RefreshIntervalUnit { Second, Minute, Hour }

	[Flags]
	internal enum DmlOperations { None = 0, Insert = 1, Create = Insert, Update = 2, Delete = 4 }

	public enum AuthenticationType { UserNamePassword, SessionId, AccessRefreshToken }

	public enum SalesforceLoaderMode { Insert, Update, Upsert, Delete, HardDelete }

	[Flags]
	internal enum FieldFlags { None = 0, Filterable = 1, Sortable = 2, Groupable = 4, IdLookup = 8, NamePointing = 16, ExternalId = 32 }

	public enum CacheItemStatus { New, Actual, Dirty }

	[Flags]
	internal enum QueryFlags { None = 0, HasStar = 1, HasTables = 2, UseQueryAll = 4, SelectAndInfo = 8, SelectInfoSchema = 16 }
}

namespace Devart.Data.SQLite
{
	internal enum SqliteStorageType
	{
		// The numbering SqliteTypeConverter switches on (0 unknown, 1 Int64, 2 Double, 4 Blob, 5 Null, 10 DateTime,
		// 11 Time, 20 Int32, 30 Int16, 40 Guid), shared with SQLiteDbType.
		Unknown = 0, Integer = 1, Double = 2, Text = 3, Blob = 4, Null = 5, DateTime = 10, Time = 11, Int32 = 20, Int16 = 30, Guid = 40,
		NVarChar = Text
	}

	// Numbered as SqliteStorageType, which the reader converts it to and from.
	internal enum SQLiteDbType { Integer = 20, ShortInteger = 30, LongInteger = 1, Float = 2, Text = 3, BLOB = 4, Date = 10, Time = 11, Guid = 40, Null = 5 }

	internal enum EncryptionMode
	{
		None, AES128, AES192, AES256, Blowfish, Cast128, RC4, TripleDES, SEE, CEROD, SQLiteCrypt, SQLCipher,
		DevartCipher1 = AES128, DevartCipher2 = AES192, DevartCipher3 = AES256, DevartCipher4 = Blowfish,
		DevartCipher5 = Cast128, DevartCipher6 = RC4, DevartCipher7 = TripleDES, See = SEE, SqliteCrypt = SQLiteCrypt, SqlCipher = SQLCipher
	}

	internal enum JournalMode { Default, Delete, Truncate, Persist, Memory, Off, Wal }

	internal enum SynchronousMode { Off, Full, Normal, Extra }

	internal enum DateTimeFormatMode { ISO8601, Ticks }

	internal enum SelectModifier { None, All, Distinct }

	internal enum TempStoreMode { Default, File, Memory }

	internal enum LockingMode { Normal, Exclusive }

	internal enum ForeignKeyMode { Default, On, Off }

	internal enum AutoVacuumMode { None, Full, Incremental }

	internal enum SecureDeleteMode { Default, On, Off }

	// How BEGIN takes the database lock (SQLite's BEGIN DEFERRED, IMMEDIATE or EXCLUSIVE).
	internal enum TransactionBehavior { Deferred, Immediate, Exclusive }

	[Flags]
	internal enum DumpOptions { None = 0, Tables = 1, Views = 2, Indexes = 4, Triggers = 8 }
}

namespace Devart.Common
{
	// Which rows a data table or command builder reads back after an update; both spellings the parts use name
	// "none".
	[Flags]
	public enum RefreshRowMode { None = 0, No = None, InsertRow = 1, UpdateRow = 2 }
}
