/*
 * Presents one string value as a one-row, one-column result; InsertCommand2 uses it to return an
 * inserted Id. Read returns true once and then false, which also marks the set closed. Value
 * accessors accept only ordinal 0 and throw once the set is closed. Most typed getters throw
 * NotSupportedException, and the field type is always reported as string.
 */
using System;
using System.Data;

using Expr = Devart.Data.Expressions;
using PartnerService = Devart.Data.Internal.PartnerService;

namespace Devart.Data.Salesforce {
[System.Reflection.DefaultMember("Item")]
internal sealed class SingleValueResultSet : IResultSet, IDataRecord {

 internal SingleValueResultSet(FieldInfoCollection fieldsInfo, string value, int recordsAffected) {
  this.recordsAffected = recordsAffected;
  this.value = value;
  this.fieldsInfo = fieldsInfo;
  // Init is called on the collection supplied by the caller, not on a copy made here.
  this.fieldsInfo.Init();
 }

 #region IResultSet Members
 int IResultSet.RecordsAffected { get { return recordsAffected; } }

 FieldInfoCollection IResultSet.FieldsInfo { get { return fieldsInfo; } }

 /// <summary>
 /// Eof becomes true only after a Read past the row or after Dispose.
 /// </summary>
 bool IResultSet.Eof { get { return closed; } }

 /// <summary>
 /// Rows are reported even when the value is null or empty.
 /// </summary>
 bool IResultSet.HasRows { get { return true; } }

 public bool Read() {
  if (readCount == 0) {
   readCount++;
   return true;
  }
  else {
   closed = true;
   return false;
  }
 }

 public IDataRecord GetDataRecordImpl() {
  return this;
 }
 public void Dispose() {
  closed = true;
 }
 #endregion

 #region IDataRecord Members
 int IDataRecord.FieldCount { get { return fieldsInfo.Count; } }

 public bool GetBoolean(int ordinal) {
  throw new NotSupportedException();
 }

 public byte GetByte(int ordinal) {
  throw new NotSupportedException();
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
  throw new NotSupportedException();
 }

 public decimal GetDecimal(int ordinal) {
  throw new NotSupportedException();
 }

 public double GetDouble(int ordinal) {
  throw new NotSupportedException();
 }

 public Type GetFieldType(int ordinal) {
  CheckOrdinal(ordinal);
  return typeof(string);
 }

 public float GetFloat(int ordinal) {
  throw new NotSupportedException();
 }

 public Guid GetGuid(int ordinal) {
  throw new NotSupportedException();
 }

 public short GetInt16(int ordinal) {
  throw new NotSupportedException();
 }

 public int GetInt32(int ordinal) {
  throw new NotSupportedException();
 }

 public long GetInt64(int ordinal) {
  throw new NotSupportedException();
 }

 public string GetName(int ordinal) {
  throw new NotSupportedException();
 }

 public int GetOrdinal(string name) {
  throw new NotSupportedException();
 }

 public string GetString(int ordinal) {
  CheckOpen();
  CheckOrdinal(ordinal);
  return value;
 }

 public object GetValue(int ordinal) {
  CheckOpen();
  CheckOrdinal(ordinal);
  return value;
 }

 public int GetValues(object[] values) {
  CheckOpen();
  // Only slot 0 is written and one value is reported; the array length is not checked.
  values[0] = value;
  return 1;
 }

 public bool IsDBNull(int ordinal) {
  CheckOpen();
  CheckOrdinal(ordinal);
  // A null or empty value is reported as DB null.
  return string.IsNullOrEmpty(value);
 }
 object IDataRecord.this[string name] { get { throw new NotSupportedException(); } }
 object IDataRecord.this[int ordinal] { get { return GetValue(ordinal); } }
 #endregion

 /// <summary>
 /// Ordinal 0 is the only valid column.
 /// </summary>
 private void CheckOrdinal(int ordinal) {
  if (ordinal != 0)
   throw new System.IndexOutOfRangeException();
 }

 /// <summary>
 /// The set is closed by Dispose or by a Read past the single row.
 /// </summary>
 private void CheckOpen() {
  if (closed)
   throw new InvalidOperationException();
 }

 private bool closed;
 private int readCount;
 private string value;
 private int recordsAffected;
 private FieldInfoCollection fieldsInfo;
}

}
