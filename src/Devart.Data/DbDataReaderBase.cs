using System;
using System.Collections;
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
    // The base of the providers' readers: reads through the served client's reader; closing it closes the
    // owner connection when the command was run with CommandBehavior.CloseConnection.
    public abstract class DbDataReaderBase : DbDataReader
    {
        private readonly DbDataReader inner;
        private readonly DbConnection connection;
        private readonly CommandBehavior behavior;

        protected DbDataReaderBase(DbDataReader inner, DbConnection connection, CommandBehavior behavior)
        {
            this.inner = inner;
            this.connection = connection;
            this.behavior = behavior;
        }

        /// <summary>
        /// Both indexers go through GetValue, so an override of GetValue applies to them. A name is
        /// resolved by the inner reader's GetOrdinal.
        /// </summary>
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override int Depth { get { return inner.Depth; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }

        public override void Close()
        {
            // A second Close does nothing, so the connection is closed at most once along this
            // path.
            if (inner.IsClosed)
                return;
            inner.Close();
            // The command strips CloseConnection from the inner reader, so this check is where the
            // flag takes effect.
            if ((behavior & CommandBehavior.CloseConnection) != 0 && connection != null)
                connection.Close();
        }

        public override bool GetBoolean(int ordinal) { return inner.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return inner.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return inner.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return inner.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return inner.GetDouble(ordinal); }
        /// <summary>
        /// When CloseConnection was requested, the enumerator closes this reader once enumeration
        /// ends.
        /// </summary>
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this, (behavior & CommandBehavior.CloseConnection) != 0); }
        public override Type GetFieldType(int ordinal) { return inner.GetFieldType(ordinal); }
        public override float GetFloat(int ordinal) { return inner.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return inner.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return inner.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return inner.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
        public override string GetString(int ordinal) { return inner.GetString(ordinal); }
        public override object GetValue(int ordinal) { return inner.GetValue(ordinal); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override bool NextResult() { return inner.NextResult(); }
        public override bool Read() { return inner.Read(); }

        public override int GetValues(object[] values)
        {
            // At most the smaller of the array length and FieldCount is filled. A 3-element array
            // over 5 fields gets 3 values and returns 3.
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        protected override void Dispose(bool disposing)
        {
            // Close runs only when disposing, so a finalizer never touches the inner reader or the
            // connection.
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }
}
