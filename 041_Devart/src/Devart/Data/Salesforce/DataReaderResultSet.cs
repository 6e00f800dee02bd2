/*
 * Exposes an open DbDataReader as an IResultSet, together with its field info and an optional
 * temp-table host. The constructor takes a reference on the host through AddRef, and Dispose
 * closes the reader and releases the host, which keeps the host alive for as long as the result
 * set lives. Read stores the end-of-data state that Eof reports.
 */
using System.Data;
using System.Data.Common;

namespace Devart.Data.Salesforce
{
	internal sealed class DataReaderResultSet : IResultSet
	{
		private DbDataReader reader;

		private FieldInfoCollection fieldsInfo;

		private ITempTableHost cacheEntry;

		private bool eof;

		private int recordsAffected;

		FieldInfoCollection Devart.Data.Salesforce.IResultSet.FieldsInfo
		{
			get
			{
				return fieldsInfo;
			}
		}

		int Devart.Data.Salesforce.IResultSet.RecordsAffected => recordsAffected;

		bool Devart.Data.Salesforce.IResultSet.HasRows => reader.HasRows;

		bool Devart.Data.Salesforce.IResultSet.Eof => eof;

		internal DataReaderResultSet(DbDataReader dataReader, FieldInfoCollection fields, ITempTableHost entry)
		{
			reader = dataReader;
			recordsAffected = dataReader.RecordsAffected;
			fieldsInfo = fields;
			cacheEntry = entry;
			if (entry != null)
			{
				entry.AddRef();
			}
		}

		public void Dispose()
		{
			if (reader != null)
			{
				reader.Close();
				reader = null;
			}
			if (cacheEntry != null)
			{
				cacheEntry.Dispose();
				cacheEntry = null;
			}
			fieldsInfo = null;
		}

		public bool Read()
		{
			eof = !reader.Read();
			return !eof;
		}

		public IDataRecord GetDataRecordImpl()
		{
			return reader;
		}
	}
}
