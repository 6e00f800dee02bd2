/*
 * Reads the records of a paged query result one at a time, fetching later pages through the
 * connection's queryMore when Read runs off the end of a page not marked done. The constructor
 * builds two arrays indexed by field ordinal: a ValueConverter chosen from each field's DbType,
 * and an ElementReader that locates the field in a record. Each typed getter takes the raw value
 * from the current record through the reader and converts it with the converter. Lookups by name,
 * GetName, GetValues and chunked reads throw NotSupportedException, so callers work by ordinal
 * after a successful Read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Devart.Data.Internal.PartnerService;

namespace Devart.Data.Salesforce
{
  [DefaultMember("Item")]
  internal partial class QueryResultReader : IResultSet, IDataRecord
  {
    BulkApi _connection;
    FieldInfoCollection _fieldsInfo;
    QueryResult _queryResult;
    /// <summary>
    /// Position in the current page; starts at -1 so the first Read moves to record 0.
    /// </summary>
    int _index;
    /// <summary>
    /// Record count of the current page, 0 when the page has no records array.
    /// </summary>
    int _length;
    /// <summary>
    /// Returned unchanged as RecordsAffected.
    /// </summary>
    int _execOut;
    ValueConverter[] _converters;
    ElementReader[] _readers;

		internal QueryResultReader(string tableName, BulkApi connection, FieldInfoCollection fieldsInfo, QueryResult queryResult)
      : this(tableName, connection, fieldsInfo, queryResult, 0)
    {
    }

    /// <summary>
    /// Converters are built before readers; which reader layout is used depends on whether the
    /// first record is an aggregate row.
    /// </summary>
    internal QueryResultReader(string tableName, BulkApi connection, FieldInfoCollection fieldsInfo, QueryResult queryResult, int execOut)
    {
      this._connection = connection;
      this._fieldsInfo = fieldsInfo;
      this._queryResult = queryResult;
      this._index = -1;
      this._length = queryResult.records == null ? 0 : queryResult.records.Length;
      this._execOut = execOut;

      this.CreateAccessors();

      // An aggregate result reads every field by position; otherwise the readers follow each
      // field's constant, expression and table metadata.
      if (queryResult.size > 0 && queryResult.records[0].type == "AggregateResult")
        this.CreateAggregateAccessors();
      else
        this.CreateAccessors(tableName);
    }

    /// <summary>
    /// Returns null once IsEof reports the end, otherwise the record at the current position of the
    /// current page.
    /// </summary>
    internal sObject GetCurrentRecord()
    {
      if (this.IsEof())
        return null;
      return this._queryResult.records[this._index];
    }

    #region IResultSet

    /// <summary>
    /// Releases the references to the connection, metadata, page and converters.
    /// </summary>
    public void Dispose()
		{
      this._connection = null;
      this._fieldsInfo = null;
      this._queryResult = null;
      this._converters = null;
    }

    int IResultSet.RecordsAffected
    {
      get { return this._execOut; }
    }
    FieldInfoCollection IResultSet.FieldsInfo
    {
      get { return this._fieldsInfo; }
    }

    bool IResultSet.HasRows
    {
      // Looks only at the current page, so after paging it reflects the most recently fetched
      // page.
      get { return this._queryResult.records != null && this._queryResult.records.Length > 0; }
    }
    bool IResultSet.Eof
    {
      // True only when the position is past the current page and that page is final; on a
      // non-final page the next Read fetches more instead.
      get { return (this._index >= this._length) && this._queryResult.done; }
    }

    public bool Read()
    {
      // Must run before the first getter, since the position starts at -1.
      this._index++;
      // On reaching the end of a page that is not final, the next page is fetched with the locator
      // and reading restarts at its first record; a fetched page without a records array counts as
      // empty.
      if ((this._index >= this._length) && !this._queryResult.done)
      {
        this._queryResult = this._connection.queryMore(this._queryResult.queryLocator);
        this._length = this._queryResult.records == null ? 0 : this._queryResult.records.Length;
        this._index = 0;
      }
      return this._index < this._length;
    }

    public IDataRecord GetDataRecordImpl()
		{
      return this;
    }

    #endregion

    #region IDataRecord

    int IDataRecord.FieldCount
    {
      get { return this._fieldsInfo.Count; }
    }

    public bool GetBoolean(int ordinal)
    {
      return this._converters[ordinal].ToBoolean(this.RResult(ordinal));
    }
    public byte GetByte(int ordinal)
    {
      return this._converters[ordinal].ToByte(this.RResult(ordinal));
    }

    public long GetBytes(int ordinal, long dataIndex, byte[] buffer, int bufferIndex, int length)
    {
      throw new NotSupportedException();
    }

    public char GetChar(int ordinal)
    {
      return this._converters[ordinal].ToChar(this.RResult(ordinal));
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
      return this._converters[ordinal].ToDateTime(this.RResult(ordinal));
    }
    public decimal GetDecimal(int ordinal)
    {
      return this._converters[ordinal].ToDecimal(this.RResult(ordinal));
    }
    public double GetDouble(int ordinal)
    {
      return this._converters[ordinal].ToDouble(this.RResult(ordinal));
    }
    public Type GetFieldType(int ordinal)
    {
      // Maps the same DbType set that SqliteTableHelper.ToSqliteTypeName accepts: Date, DateTime
      // and Time all report DateTime, and any other type, such as Decimal, throws.
      switch (this._fieldsInfo[ordinal].DbType)
			{
        case DbType.String:
        case DbType.StringFixedLength:
          return typeof(string);

        case DbType.Binary:
          return typeof(byte[]);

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
          throw new NotSupportedException(string.Format("Unknown type '{0}'.", this._fieldsInfo[ordinal].DbType));
      }
    }

    public float GetFloat(int ordinal)
    {
      return this._converters[ordinal].ToSingle(this.RResult(ordinal));
    }
    public Guid GetGuid(int ordinal)
    {
      return this._converters[ordinal].ToGuid(this.RResult(ordinal));
    }
    public short GetInt16(int ordinal)
    {
      return this._converters[ordinal].ToInt16(this.RResult(ordinal));
    }
    public int GetInt32(int ordinal)
    {
      return this._converters[ordinal].ToInt32(this.RResult(ordinal));
    }
    public long GetInt64(int ordinal)
    {
      return this._converters[ordinal].ToInt64(this.RResult(ordinal));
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
      return this._converters[ordinal].ToText(this.RResult(ordinal));
    }
    public object GetValue(int ordinal)
    {
      return this._converters[ordinal].ConvertValue(this.RResult(ordinal));
    }

    public int GetValues(object[] values)
    {
      throw new NotSupportedException();
    }

    public bool IsDBNull(int ordinal)
    {
      // Asks the field's reader whether the element is nil in the current record, without running
      // the converter.
      var accessor = this._readers[ordinal];
      var record = this._queryResult.records[this._index];
      return accessor.IsNil(record);
    }

    object IDataRecord.this[string name]
    {
      get
			{
        throw new NotSupportedException();
			}
		}
    object IDataRecord.this[int ordinal]
    {
      get
			{
        return this._converters[ordinal].ConvertValue(this.RResult(ordinal));
			}
		}

    #endregion

    /// <summary>
    /// Raw value of a field in the current record; every typed getter and the indexer pass it to
    /// that field's converter.
    /// </summary>
    private object RResult(int ordinal)
    {
      var accessor = this._readers[ordinal];
      var record = this._queryResult.records[this._index];
      return accessor.GetText(record);
    }

    /// <summary>
    /// One converter per field from its DbType and the connection's converter flag; the flag is
    /// read here once, so it stays fixed for this reader.
    /// </summary>
    private void CreateAccessors()
    {
      this._converters = new ValueConverter[this._fieldsInfo.Count];
      for (int index = 0; index < this._fieldsInfo.Count; ++index)
      {
        var fieldInfo = this._fieldsInfo[index];
        this._converters[index] = ConverterRegistry.GetConverter(fieldInfo.DbType, this._connection.GetConverterFlag());
      }
    }

    /// <summary>
    /// Field i gets ElementReader(i): globalIndex starts at -1 and is pre-incremented to 0 for the
    /// first field.
    /// </summary>
    private void CreateAggregateAccessors()
    {
      this._readers = new ElementReader[this.GetFieldsInfo().Count];
      for (int i = 0, globalIndex = -1; i < this.GetFieldsInfo().Count; ++i)
        this._readers[i] = new ElementReader(++globalIndex);
    }

    /// <summary>
    /// Assigns record positions in field order: constants take none, while expressions and fields
    /// of the queried table each take the next top-level position. Each other table takes one
    /// top-level position shared by all its fields, which are told apart by a tag index. A field
    /// repeated with the same table and name, compared case-insensitively, reuses the first reader.
    /// </summary>
    private void CreateAccessors(string tableName)
    {
      this._readers = new ElementReader[this._fieldsInfo.Count];
      var prefixes = new Dictionary<string, int>();
      var accessors = new Dictionary<string, ElementReader>();
      int n = 0;
      int globalIndex = -1;
      while (n < this._fieldsInfo.Count)
      {
        var fieldInfo = this._fieldsInfo[n];
        if (fieldInfo.IsConstant)
        {
          this._readers[n] = new ConstantReader(fieldInfo.Value);
        }
        else if (fieldInfo.IsExpression)
        {
          this._readers[n] = new ElementReader(++globalIndex);
        }
        else
        {
          if (string.IsNullOrEmpty(fieldInfo.Table))
            throw new InvalidOperationException("Field must belongs to a table.");

          var prefix = fieldInfo.Table.ToUpper();
          var name = fieldInfo.Name.ToUpper();
          var key = prefix + "." + name;
          ElementReader accessor;
          // A repeated table.name key reuses the same reader instance and consumes no new
          // position.
          if (accessors.TryGetValue(key, out accessor))
          {
            this._readers[n] = accessor;
          }
          else
          {
            if (String.Equals(tableName, fieldInfo.Table, StringComparison.OrdinalIgnoreCase))
            {
              accessor = new ElementReader(++globalIndex);
            }
            else
            {
              // Example with tableName Account and fields Account.Id, Account.Name, Owner.Name,
              // Owner.Email: the first two get positions 0 and 1; Owner.Name finds no prefix, so
              // globalIndex becomes 2, info is (2 << 16) + 1, and it gets NestedElementReader(2,
              // 2) with (2 << 16) + 2 stored; Owner.Email then gets NestedElementReader(2, 3).
              int info;
              if (!prefixes.TryGetValue(prefix, out info))
              {
                ++globalIndex;
                info = (globalIndex << 16) + 1;
              }
              // The counter is masked to 8 bits, so counter values above 255 wrap around.
              int index = info >> 16;
              int tagindex = (info & 0x000000FF) + 1;
              // The upper bits hold the table's shared position and the low bits the last tag used
              // for it.
              prefixes[prefix] = (index << 16) + tagindex;
              accessor = new NestedElementReader(index, tagindex);
            }
            this._readers[n] = accessor;
            accessors[key] = accessor;
          }
        }
        ++n;
      }
    }
  }
}
