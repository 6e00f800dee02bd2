/*
 * Forward-only reader over Partner API query results, in which every value is read as text and
 * parsed on demand. The constructor registers the column names and builds one ElementReader per
 * column. Read advances a position through the current batch; at the end of a batch that is not
 * done, it calls QueryMore with the locator and restarts at 0. Typed getters parse the text with
 * the invariant culture, and dates are taken as UTC.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;

using Expr = Devart.Data.Expressions;
using PartnerService = Devart.Data.Internal.PartnerService;

namespace Devart.Data.Salesforce {

[System.Reflection.DefaultMember("Item")]
internal sealed class SalesforceResultSet : IResultSet, IDataRecord {

 internal SalesforceResultSet(BulkApi connection, ColumnRef[] columns, PartnerService.QueryResult queryResult) {
  this.connection = connection;
  this.columns = columns;
  this.queryResult = queryResult;
  dateStyles = DateTimeStyles.AssumeUniversal;
  // With AssumeUniversal alone, DateTime.Parse converts the result to local time; adding
  // AdjustToUniversal keeps it in UTC.
  if (connection.UseUtcDates()) dateStyles |= DateTimeStyles.AdjustToUniversal;
  // The position starts at -1 so that the first Read moves to record 0.
  position = -1;
  recordCount = (queryResult.records != null) ? queryResult.records.Length : 0;
  fieldsInfo = new FieldInfoCollection();
  for (int index = 0; index < columns.Length; index++) {
   fieldsInfo.Add(new FieldInfo() { Name = columns[index].Name });
  }
  fieldsInfo.Init();
  BuildReaders();
 }

 public void Dispose() {
  connection = null;
  columns = null;
  queryResult = null;
  readers = null;
  fieldsInfo = null;
 }

 #region IResultSet Members
 int IResultSet.RecordsAffected { get { return 0; } }

 FieldInfoCollection IResultSet.FieldsInfo { get { return fieldsInfo; } }

 bool IResultSet.HasRows { get { return queryResult.records != null && queryResult.records.Length != 0; } }

 /// <summary>
 /// End of data requires both an exhausted batch and the server reporting that no batches remain.
 /// </summary>
 bool IResultSet.Eof { get { return position >= recordCount && queryResult.done; } }

 public bool Read() {
  position++;
  // For example, with a batch of 2 records and done false, Read yields positions 0 and 1; the
  // third Read reaches 2, fetches the next batch and resets to 0. If that batch is empty, Read
  // returns false.
  if (position >= recordCount && !queryResult.done) {
   queryResult = connection.QueryMore(queryResult.queryLocator);
   recordCount = (queryResult.records != null) ? queryResult.records.Length : 0;
   position = 0;
  }
  return position < recordCount;
 }

 public IDataRecord GetDataRecordImpl() {
  return this;
 }

 #endregion

 #region IDataRecord Members
 int IDataRecord.FieldCount { get { return columns.Length; } }

 public bool GetBoolean(int ordinal) {
  string text = GetText(ordinal);
  return bool.Parse(text);
 }

 public byte GetByte(int ordinal) {
  string text = GetText(ordinal);
  return byte.Parse(text, CultureInfo.InvariantCulture);
 }

 public long GetBytes(int ordinal, long fieldOffset, byte[] buffer, int bufferOffset, int length) {
  throw new NotSupportedException();
 }

 public char GetChar(int ordinal) {
  throw new NotSupportedException();
 }

 public long GetChars(int ordinal, long fieldOffset, char[] buffer, int bufferOffset, int length) {
  throw new NotSupportedException();
 }

 public IDataReader GetData(int ordinal) {
  throw new NotSupportedException();
 }

 public string GetDataTypeName(int ordinal) {
  throw new NotSupportedException();
 }

 public DateTime GetDateTime(int ordinal) {
  string text = GetText(ordinal);
  return DateTime.Parse(text, CultureInfo.InvariantCulture, dateStyles);
 }

 public decimal GetDecimal(int ordinal) {
  string text = GetText(ordinal);
  return decimal.Parse(text, CultureInfo.InvariantCulture);
 }

 public double GetDouble(int ordinal) {
  string text = GetText(ordinal);
  return double.Parse(text, CultureInfo.InvariantCulture);
 }

 public Type GetFieldType(int ordinal) {
  throw new NotSupportedException();
 }

 public float GetFloat(int ordinal) {
  string text = GetText(ordinal);
  return float.Parse(text, CultureInfo.InvariantCulture);
 }

 public Guid GetGuid(int ordinal) {
  throw new NotSupportedException();
 }

 public short GetInt16(int ordinal) {
  string text = GetText(ordinal);
  return short.Parse(text, CultureInfo.InvariantCulture);
 }

 public int GetInt32(int ordinal) {
  string text = GetText(ordinal);
  return int.Parse(text, CultureInfo.InvariantCulture);
 }

 public long GetInt64(int ordinal) {
  string text = GetText(ordinal);
  return long.Parse(text, CultureInfo.InvariantCulture);
 }

 public string GetName(int ordinal) {
  return columns[ordinal].Name;
 }

 public int GetOrdinal(string name) {
  throw new NotSupportedException();
 }

 public string GetString(int ordinal) {
  return GetText(ordinal);
 }

 public object GetValue(int ordinal) {
  // Values are always returned as the raw string, with no conversion by type.
  return GetText(ordinal);
 }

 public int GetValues(object[] values) {
  throw new NotSupportedException();
 }

 /// <summary>
 /// Reads from the record at the current position, so it is valid only after Read has returned
 /// true.
 /// </summary>
 public bool IsDBNull(int ordinal) {
  ElementReader reader = readers[ordinal];
  return reader.IsNil(queryResult.records[position]);
 }

 object IDataRecord.this[string name] { get { return ((IDataRecord)this)[GetOrdinal(name)]; } }
 object IDataRecord.this[int ordinal] { get { return GetValue(ordinal); } }
 #endregion

 private string GetText(int ordinal) {
  ElementReader reader = readers[ordinal];
  return (string)reader.GetText(queryResult.records[position]);
 }

 /// <summary>
 /// Columns without a table name take successive top-level slots. All columns of one table share a
 /// single slot and take successive inner positions within it, and a repeated table.name pair
 /// reuses its reader. For example, Id, Account.Name, Account.Phone and Name map to
 /// ElementReader(0), NestedElementReader(1,2), NestedElementReader(1,3) and ElementReader(2).
 /// </summary>
 private void BuildReaders() {
  readers = new ElementReader[columns.Length];
  Dictionary<string, int> tableSlots = new Dictionary<string, int>();
  Dictionary<string, ElementReader> readersByName = new Dictionary<string, ElementReader>();
  int index = 0;
  int slot = -1;
  while (index < columns.Length) {
   ColumnRef column = columns[index];
   // Keys are uppercased, so the same column in a different case shares a reader; unqualified keys
   // begin with ".".
   string key = (column.TableName + "." + column.Name).ToUpper();
   ElementReader reader;
   if (readersByName.TryGetValue(key, out reader)) {
    readers[index] = reader;
   }
   else {
    if (string.IsNullOrEmpty(column.TableName)) reader = new ElementReader(slot = slot + 1);
    else {
     int packed;
     if (!tableSlots.TryGetValue(column.TableName.ToUpper(), out packed)) {
      slot++;
      // The slot is packed into bits 16 and up, and the inner counter into the low byte. Both are
      // read back through 0xFF masks, and the stored value is advanced for each new column of that
      // table.
      packed = slot << 16 | 0x01;
     }
     int outer = (packed >> 16) & 0xFF;
     int inner = (packed & 0xFF) + 1;
     tableSlots[column.TableName.ToUpper()] = (outer << 16) | inner;
     reader = new NestedElementReader(outer, inner);
    }
    readers[index] = reader;
    readersByName[key] = reader;
   }
   index++;
  }
 }

 internal struct ColumnRef {
  internal string Name;
  internal string TableName;
 }
 private BulkApi connection;
 private PartnerService.QueryResult queryResult;
 private ColumnRef[] columns;
 private FieldInfoCollection fieldsInfo;
 private int position;
 private int recordCount;
 private ElementReader[] readers;
 private DateTimeStyles dateStyles;
}

}
