/*
 * Result set with no rows that only reports an affected-record count and a field collection;
 * DmlOperation returns it for non-RETURNING statements.
 */
namespace Devart.Data.Salesforce
{
	using System;
	using System.Data;

	internal sealed class EmptyResultSet : IResultSet
	{
		private int recordsAffected;
		private FieldInfoCollection fieldsInfo;

		internal EmptyResultSet(int recordsAffected)
		{
			this.recordsAffected = recordsAffected;
			this.fieldsInfo = new FieldInfoCollection();
			this.fieldsInfo.Init();
		}

		/// <summary>
		/// Lets a caller supply the field list; Init is called on it just as on the empty
		/// collection.
		/// </summary>
		internal EmptyResultSet(int recordsAffected, FieldInfoCollection fieldsInfo)
		{
			this.recordsAffected = recordsAffected;
			this.fieldsInfo = fieldsInfo;
			this.fieldsInfo.Init();
		}

		int IResultSet.RecordsAffected
		{
			get { return this.recordsAffected; }
		}

		FieldInfoCollection IResultSet.FieldsInfo
		{
			get { return this.fieldsInfo; }
		}

		bool IResultSet.HasRows
		{
			get { return false; }
		}

		bool IResultSet.Eof
		{
			get { return true; }
		}



		public bool Read()
		{
			return false;
		}

		/// <summary>
		/// Column lookups throw because this set never has a current row.
		/// </summary>
		public string GetColumnName(int ordinal)
		{
			throw new NotSupportedException();
		}

		public bool IsColumnNull(int ordinal)
		{
			throw new NotSupportedException();
		}

		public IDataRecord GetDataRecordImpl()
		{
			return null;
		}


		public void Dispose()
		{
			this.fieldsInfo = null;
		}
	}
}
