/*
 * Exception for a failed bulk load that carries counts of the records that succeeded and failed.
 * It passes the error collection to SalesforceException together with a localized message and the
 * fixed value -1. Both counts are set only by the internal constructor, because their setters are
 * private.
 */
using System;
using System.Diagnostics;
using Devart.Common;
namespace Devart.Data.Salesforce
{
	[Serializable]
	public sealed class SalesforceLoaderException : SalesforceException
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _RecordsSucceded;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _RecordsFailed;
		internal SalesforceLoaderException(int recordsSucceded, int recordsFailed, SalesforceErrorCollection errors)
			: base(Devart.Common.LocalizationManager.GetString("SalesforceLoader_BulkLoadFailed"), -1, errors)
		{
			RecordsSucceded = recordsSucceded;
			RecordsFailed = recordsFailed;
		}
		public int RecordsSucceded
		{
			get
			{
				return _RecordsSucceded;
			}
			private set
			{
				_RecordsSucceded = value;
			}
		}
		public int RecordsFailed
		{
			get
			{
				return _RecordsFailed;
			}
			private set
			{
				_RecordsFailed = value;
			}
		}
	}
}
