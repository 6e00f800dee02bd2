/*
 * Reads rows from a JSON result in which each record holds a dataCells array, and exposes them
 * through IResultSet and IDataRecord. Read advances the record index and loads the current
 * record's cells. The typed getters go through GetToken, which picks a cell by ordinal, and then
 * convert its token. Several IDataRecord members are not supported and throw.
 */
namespace Devart.Data.Salesforce
{
	using System;
	using System.Data;
	using System.Globalization;
	using Newtonsoft.Json.Linq;


	internal sealed partial class ResultRecordReader : IResultSet, IDataRecord
	{
		private FieldInfoCollection fieldsInfo;
		private int recordIndex;
		private int recordsCount;

		public void Dispose()
		{
			fieldsInfo = null;
			soqlResult = null;
			currentRecord = null;

		}

		int IResultSet.RecordsAffected
		{
			get { return 0; }
		}

		FieldInfoCollection IResultSet.FieldsInfo
		{
			get { return fieldsInfo; }
		}

		bool IResultSet.Eof
		{
			// Eof becomes true once Read has moved past the last record.
			get { return recordIndex >= recordsCount; }
		}

		bool IResultSet.HasRows
		{
			get { return recordsCount > 0; }
		}

		public bool Read()
		{
			// The index is advanced before the bounds check, so after the last record Read keeps
			// returning false and currentRecord keeps the last row.
			if (++recordIndex < recordsCount)
				currentRecord = (JArray)soqlResult[recordIndex]["dataCells"];

			return recordIndex < recordsCount;
		}

		public IDataRecord GetDataRecordImpl()
		{
			return this;
		}
#region IDataRecord Members

#region Column Formatting
		object System.Data.IDataRecord.this[string name] 
		{
			get { throw new NotSupportedException(); }
		}

		object System.Data.IDataRecord.this[int index]
		{
			get { throw new NotSupportedException(); }
		}

		int System.Data.IDataRecord.FieldCount
		{
			get { throw new NotSupportedException(); }
		}
#endregion Column Formatting

#region Get Data from Column
		public bool GetBoolean(int ordinal)
		{
			JToken token = GetToken(ordinal);
			// Non-boolean tokens are parsed as text: first as true/false, then as an integer where
			// any value above zero is true, so "2" gives true and "0" or "-1" give false. Anything
			// else falls back to an explicit cast.
			if (token.Type == JTokenType.Boolean)
				return (bool)token;

			bool result = false;
			if (!bool.TryParse(token.ToString(), out result))
			{
				int ires = 0;
				if (int.TryParse(token.ToString(), out ires))
					return ires > 0;
				else return (bool)token;	
			}

			return result;
		}

		public byte GetByte(int ordinal)
		{
			return Convert.ToByte(GetToken(ordinal));
		}

		public long GetBytes(int ordinal, long dataIndex, byte[] buffer, int bufferIndex, int length)
		{
			throw new NotSupportedException();
		}

		public char GetChar(int ordinal)
		{
			throw new NotSupportedException();
		}

		public long GetChars(int ordinal, long dataIndex, char[] buffer, int bufferIndex, int length)
		{
			throw new NotSupportedException();
		}

		public IDataReader GetData(int ordinal)
		{
			throw new NotSupportedException();
		}

		public string GetDataTypeName(int ordinal)
		{
			throw new NotSupportedException();
		}

		public DateTime GetDateTime(int ordinal)
		{
			JToken token = GetToken(ordinal);

			// Date tokens are converted to UTC. Strings are parsed with the invariant culture and
			// treated as UTC when no zone is given; a string that fails to parse gives DateTime's
			// default value.
			if (token.Type == JTokenType.Date)
				return ((DateTimeOffset)token).UtcDateTime;

			DateTime dt;
			DateTime.TryParse(token.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out dt);
			return dt;
		}

		public decimal GetDecimal(int ordinal)
		{
			return Convert.ToDecimal(GetToken(ordinal));
		}

		public double GetDouble(int ordinal)
		{
			return Convert.ToDouble(GetToken(ordinal));
		}

		/// <summary>
		/// Only String, Boolean, Double, the three date/time types and Int32 are mapped; any other
		/// type throws NotSupportedException.
		/// </summary>
		public Type GetFieldType(int ordinal)
		{
			FieldInfo col = ((IResultSet)this).FieldsInfo[ordinal];
			switch (col.DbType)
			{
				case DbType.String:
					return typeof(string);
				case DbType.Boolean:
					return typeof(bool);
				case DbType.Double:
					return typeof(double);
				case DbType.Date:
				case DbType.DateTime:
				case DbType.Time:
					return typeof(DateTime);
				case DbType.Int32:
					return typeof(int);
				default:
					throw new NotSupportedException(string.Format("Unknown type '{0}'.", ((IResultSet)this).FieldsInfo[ordinal].DbType));
			}
		}

		public float GetFloat(int ordinal)
		{
			return Convert.ToSingle(GetToken(ordinal));
		}

		public Guid GetGuid(int ordinal)
		{
			JToken token = GetToken(ordinal);
			return new Guid((string)token);
		}

		public short GetInt16(int ordinal)
		{
			return Convert.ToInt16(GetToken(ordinal));
		}

		public int GetInt32(int ordinal)
		{
			return Convert.ToInt32(GetToken(ordinal));
		}

		public long GetInt64(int ordinal)
		{
			return Convert.ToInt64(GetToken(ordinal));
		}

		public string GetName(int ordinal)
		{
			throw new NotSupportedException();
		}

		public int GetOrdinal(string name)
		{
			throw new NotSupportedException();
		}

		public string GetString(int ordinal)
		{
			JToken token = GetToken(ordinal);
			// A missing value, a null value and an empty string all read as null, the same rule
			// IsDBNull uses.
			if (token == null || token.Type == JTokenType.Null
				|| (token.Type == JTokenType.String && string.IsNullOrEmpty((string)token)))
				return null;
			
			return Convert.ToString(token);
		}

		public object GetValue(int ordinal)
		{
			// Dispatches on the field's DbType to the typed getters; other types return the raw
			// JValue contents.
			FieldInfo col = ((IResultSet)this).FieldsInfo[ordinal];
			switch (col.DbType)
			{
				case DbType.String:
					return GetString(ordinal);
				case DbType.Guid:
					return GetGuid(ordinal);
				case DbType.Boolean:
					return GetBoolean(ordinal);
				case DbType.Int16:
					return GetInt16(ordinal);
				case DbType.Int32:
					return GetInt32(ordinal);
				case DbType.Int64:
					return GetInt64(ordinal);
				case DbType.Double:
					return GetDouble(ordinal);
				case DbType.Decimal:
					return GetDecimal(ordinal);
				case DbType.Single:
					return GetFloat(ordinal);
				case DbType.Date:
				case DbType.DateTime:
				case DbType.Time:
					return GetDateTime(ordinal);
				default:
					JToken token = GetToken(ordinal);
					return ((JValue)token).Value;
			}

		}

		public int GetValues(object[] values)
		{
			throw new NotSupportedException();
		}
#endregion Get Data from Column

		public bool IsDBNull(int ordinal)
		{
			JToken token = GetToken(ordinal);
			return token == null || token.Type == JTokenType.Null
					|| (token.Type == JTokenType.String && string.IsNullOrEmpty((string)token));
		}
#endregion

		private JToken GetToken(int ordinal)
		{
			// Each cell holds a label and a value, and the getters read the label token. Null is
			// returned instead when the value is missing or JSON null, so such a cell reads as
			// DBNull.
			JToken cell = currentRecord[ordinal];
			JToken label = cell["label"];
			JToken value = cell["value"];
			if (value == null || value.Type == JTokenType.Null)
				return null;

			return label;
		}
	}
}
