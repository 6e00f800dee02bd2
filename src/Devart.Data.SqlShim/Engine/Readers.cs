// Own code: command parameters, result columns and the row sources (readers) of the cloud providers' executors,
// written from the callers.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Devart.Data
{
	internal enum ReaderBehavior { Default }

	internal sealed class ParameterValue
	{
		public string Name;
		public object Value;
		public DbType DbType;
	}

	// The values of a command's parameters, by name (with or without its ':'/'@' mark) or by position.
	internal sealed class ParameterValues
	{
		private readonly List<ParameterValue> items = new List<ParameterValue>();

		public void Add(string name, object value, DbType dbType)
		{
			// The mark is stripped on Add, so ":Id", "@Id" and "Id" name the same parameter.
			items.Add(new ParameterValue { Name = Strip(name), Value = value, DbType = dbType });
		}

		private static string Strip(string name)
		{
			// Only one leading ':' or '@' is removed. Null and empty names pass through unchanged.
			return name != null && name.Length > 0 && (name[0] == ':' || name[0] == '@') ? name.Substring(1) : name;
		}

		public int Count { get { return items.Count; } }

		public ParameterValue GetParameter(int index)
		{
			return items[index];
		}

		public ParameterValue GetParameter(string name)
		{
			string key = Strip(name);
			// The lookup ignores case. Add does not check for duplicates, so the first value added
			// under a name wins.
			ParameterValue p = items.FirstOrDefault(i => string.Equals(i.Name, key, StringComparison.OrdinalIgnoreCase));
			if (p == null)
				throw new InvalidOperationException(string.Format("Parameter '{0}' is not found.", name));
			return p;
		}

		/// <summary>
		/// Unlike GetParameter, a missing name is added here with a null value and the default
		/// DbType, which is AnsiString.
		/// </summary>
		public ParameterValue this[string name]
		{
			get
			{
				string key = Strip(name);
				ParameterValue p = items.FirstOrDefault(i => string.Equals(i.Name, key, StringComparison.OrdinalIgnoreCase));
				if (p == null)
				{
					p = new ParameterValue { Name = key };
					items.Add(p);
				}
				return p;
			}
		}
	}

	// A result column: a table column, or COUNT(*).
	internal sealed class SelectItem
	{
		public SelectItem(FieldBase column)
		{
			Column = column;
			Name = column.Name;
		}

		public SelectItem(string name, bool countStar)
		{
			Name = name;
			IsCountStar = countStar;
		}

		public string Name { get; set; }
		internal string GetName() { return Name; }
		public FieldBase Column { get; private set; }
		public bool IsCountStar { get; private set; }

		public Type FieldType
		{
			// COUNT(*) is always int. Other items take their type from the column.
			get { return IsCountStar ? typeof(int) : Column.GetFieldType(); }
		}
	}

	internal class ColumnCollection : List<SelectItem>
	{
		private bool committed;

		// Closes the list: the columns of a result do not change once it is read.
		public void Commit()
		{
			committed = true;
		}

		/// <summary>
		/// This hides List.Add rather than overriding it, so an Add made through a
		/// List&lt;SelectItem&gt; reference skips the closed check.
		/// </summary>
		public new void Add(SelectItem item)
		{
			if (committed)
				throw new InvalidOperationException("The column list is closed.");
			base.Add(item);
		}
	}

	// The rows an executor gives: Read moves to the next row.
	internal abstract class ShimDataReader : IDataRecord, IDisposable
	{
		private readonly ColumnCollection columns;

		protected ShimDataReader(ColumnCollection columns)
		{
			this.columns = columns;
		}

		public ColumnCollection Columns { get { return columns; } }
		public int FieldCount { get { return columns.Count; } }
		public abstract bool HasRows { get; }
		public abstract bool Read();
		public bool MoveNext() { return Read(); }
		public abstract object GetValue(int i);

		public object this[int i] { get { return GetValue(i); } }
		public object this[string name] { get { return GetValue(GetOrdinal(name)); } }
		public string GetName(int i) { return columns[i].Name; }
		public Type GetFieldType(int i) { return columns[i].FieldType; }
		public string GetDataTypeName(int i) { return GetFieldType(i).Name; }

		/// <summary>
		/// The first name that matches case-insensitively wins. A missing name throws
		/// IndexOutOfRangeException, as IDataRecord callers expect.
		/// </summary>
		public int GetOrdinal(string name)
		{
			for (int i = 0; i < columns.Count; i++)
				if (string.Equals(columns[i].Name, name, StringComparison.OrdinalIgnoreCase))
					return i;
			throw new IndexOutOfRangeException(name);
		}

		/// <summary>
		/// Both null and DBNull count as a database null.
		/// </summary>
		public bool IsDBNull(int i) { object v = GetValue(i); return v == null || v is DBNull; }
		public int GetValues(object[] values)
		{
			// Copies min(buffer length, FieldCount) values and returns that count.
			int n = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < n; i++)
				values[i] = GetValue(i);
			return n;
		}

		public bool GetBoolean(int i) { return Convert.ToBoolean(GetValue(i)); }
		public byte GetByte(int i) { return Convert.ToByte(GetValue(i)); }
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
		public char GetChar(int i) { return Convert.ToChar(GetValue(i)); }
		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
		public IDataReader GetData(int i) { throw new NotSupportedException(); }
		public virtual DateTime GetDateTime(int i) { return Convert.ToDateTime(GetValue(i)); }
		public decimal GetDecimal(int i) { return Convert.ToDecimal(GetValue(i)); }
		public double GetDouble(int i) { return Convert.ToDouble(GetValue(i)); }
		public float GetFloat(int i) { return Convert.ToSingle(GetValue(i)); }
		/// <summary>
		/// The value is read through GetString and parsed as a Guid.
		/// </summary>
		public Guid GetGuid(int i) { return new Guid(GetString(i)); }
		public short GetInt16(int i) { return Convert.ToInt16(GetValue(i)); }
		public int GetInt32(int i) { return Convert.ToInt32(GetValue(i)); }
		public long GetInt64(int i) { return Convert.ToInt64(GetValue(i)); }
		public virtual string GetString(int i) { return Convert.ToString(GetValue(i), CultureInfo.InvariantCulture); }

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}

	// One column of given values, a row each.
	internal class ValueListReader<T> : ShimDataReader
	{
		private readonly int column;
		private readonly T[] values;
		private int position = -1;

		public ValueListReader(ColumnCollection columns, int column, T[] values)
			: base(columns)
		{
			this.column = column;
			this.values = values;
		}

		public override bool HasRows { get { return values.Length > 0; } }

		public override bool Read()
		{
			if (position + 1 >= values.Length)
				return false;
			position++;
			return true;
		}

		public override object GetValue(int i)
		{
			// Only the single configured column can be read; any other index throws.
			if (i != column)
				throw new IndexOutOfRangeException();
			return values[position];
		}
	}

	// Rows read page by page from JSON replies: LoadNextPage fills currentSource with the next page's rows.
	internal abstract class PagedResultBase : ShimDataReader
	{
		protected JsonArray currentSource;
		protected JsonObject currentSourceRow;
		protected int currentSourceRowNumber = -1;
		protected int currentSourceRowCount;
		protected bool hasMoreRows;
		private bool started;
		private bool? hasRows;

		protected PagedResultBase(ColumnCollection columns, int rowCount)
			: base(columns)
		{
		}

		protected void Reset()
		{
			currentSource = null;
			currentSourceRow = null;
			currentSourceRowNumber = -1;
			currentSourceRowCount = 0;
			hasMoreRows = true;
			started = false;
		}

		protected abstract bool LoadNextPage();
		protected abstract JsonValue GetColumnValue(int index);

		public override bool HasRows
		{
			get
			{
				// The answer is cached. Asked before any Read, HasRows loads the first page and
				// marks the reader started, so Read does not load it again.
				if (!hasRows.HasValue)
					hasRows = started ? currentSourceRowCount > 0 : EnsurePage();
				return hasRows.Value;
			}
		}

		private bool EnsurePage()
		{
			started = true;
			return LoadNextPage();
		}

		public override bool Read()
		{
			// The first Read loads the first page.
			if (!started)
				EnsurePage();
			// Empty pages are skipped. The loop ends only when LoadNextPage resets
			// currentSourceRowNumber and currentSourceRowCount to a page with rows, returns false,
			// or hasMoreRows is false.
			while (currentSourceRowNumber + 1 >= currentSourceRowCount)
			{
				if (!hasMoreRows || !LoadNextPage())
				{
					// Past the last row no current row remains.
					currentSourceRow = null;
					return false;
				}
			}
			currentSourceRowNumber++;
			// Every row of a page must be a JSON object, or the cast throws.
			currentSourceRow = (JsonObject)currentSource[currentSourceRowNumber];
			return true;
		}

		public override object GetValue(int i)
		{
			JsonValue value = GetColumnValue(i);
			// A missing member reads as DBNull.
			if (value == null)
				return DBNull.Value;
			// Objects and arrays come back as their JSON text.
			object raw = value is JsonPrimitiveBase ? ((JsonPrimitiveBase)value).GetRawValue() : value.ToString();
			if (raw == null)
				return DBNull.Value;
			Type type = GetFieldType(i);
			if (type == typeof(string))
				return Convert.ToString(raw, CultureInfo.InvariantCulture);
			// A date string without a zone is taken as UTC, and the result is in UTC.
			if (type == typeof(DateTime) && raw is string)
				return DateTime.Parse((string)raw, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
			if (type == typeof(bool) && raw is string)
				return bool.Parse((string)raw);
			// Everything else converts with the invariant culture, e.g. the string "12" becomes 12
			// for an int column.
			return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
		}
	}
}
