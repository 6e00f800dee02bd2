// Own code: the exceptions of the Salesforce provider and of its internal SQLite cache, with the constructors the
// parts throw them by.
using System;
using System.Data.Common;

namespace Devart.Data.Salesforce
{
	[Serializable]
	public class SalesforceException : DbException
	{
		private readonly SalesforceErrorCollection errors;

		public SalesforceException(string message, int code)
			: this(message, code, null, null)
		{
		}

		public SalesforceException(string message, Exception innerException)
			: base(message, innerException)
		{
			errors = new SalesforceErrorCollection();
		}

		public SalesforceException(string message, int code, string context)
			: this(message, code, context, null)
		{
		}

		internal SalesforceException(string message, int code, SalesforceErrorCollection errors)
			: this(message, code, null, errors)
		{
		}

		// context names the call the error came from ("Login", "Invalid Field", ...); nothing reads it back.
		internal SalesforceException(string message, int code, string context, SalesforceErrorCollection errors)
			: base(message, code)
		{
			this.errors = errors ?? new SalesforceErrorCollection();
		}

		public SalesforceErrorCollection Errors
		{
			get { return errors; }
		}
	}
}

namespace Devart.Data.SQLite
{
	[Serializable]
	internal class SQLiteException : DbException
	{
		public SQLiteException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		// result: the SQLite result code of the failed call.
		public SQLiteException(int result, string message)
			: base(message, result)
		{
		}

		// The primary SQLite result code.
		internal SqliteResultCode GetPrimaryResultCode()
		{
			return (SqliteResultCode)(ErrorCode & 0xFF);
		}
	}

	// SQLite result codes by the names the converter tests them: Corrupt is SQLITE_CORRUPT (the database file is
	// malformed; the connection is closed).
	internal enum SqliteResultCode
	{
		Corrupt = 11
	}
}
