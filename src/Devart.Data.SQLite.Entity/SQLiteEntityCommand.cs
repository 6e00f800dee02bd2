// Own code: SQLite keeps a value as the storage class it has (an INTEGER PRIMARY KEY reads back as Int64), while
// Entity Framework materializes each column as the CLR type of its EDM type: the commands the provider writes read
// their rows through a reader that converts every value to the type of its column in the tree's result.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using System.Globalization;
using System.Linq;

namespace Devart.Data.SQLite.Entity
{
    internal class SQLiteEntityCommand : SQLiteCommand
    {
        public Type[] ColumnTypes { get; set; }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            DbDataReader reader = base.ExecuteDbDataReader(behavior);
            // With no ColumnTypes, the server's reader is returned as it is and no value is
            // converted.
            return ColumnTypes == null ? reader : new SQLiteTypedReader(reader, ColumnTypes);
        }

        // The CLR types of the columns of a tree's result: the primitive members of its rows, nested rows flattened.
        public static Type[] ResultTypes(TypeUsage result)
        {
            var collection = result.EdmType as CollectionType;
            // A query result is a collection of rows. Any other result is taken as the row type
            // itself.
            EdmType element = collection != null ? collection.TypeUsage.EdmType : result.EdmType;
            var types = new List<Type>();
            // Types come out in member order, depth first, and this must match the column order of
            // the written SELECT. For example, a row {Id Int32, Address {City String}} gives
            // [Int32, String].
            Add(types, element);
            return types.ToArray();
        }

        private static void Add(List<Type> types, EdmType type)
        {
            var structural = type as StructuralType;
            if (structural == null)
            {
                var primitive = type as PrimitiveType;
                // Types that are neither rows nor primitives map to object, and their values pass
                // through unconverted.
                types.Add(primitive != null ? primitive.ClrEquivalentType : typeof(object));
                return;
            }
            foreach (EdmMember member in structural.Members)
                if (!(member is NavigationProperty))
                    Add(types, member.TypeUsage.EdmType);
        }
    }

    internal class SQLiteEntityCommandDefinition : DbCommandDefinition
    {
        private readonly SQLiteEntityCommand prototype;

        public SQLiteEntityCommandDefinition(SQLiteEntityCommand prototype)
        {
            this.prototype = prototype;
        }

        /// <summary>
        /// Each call builds a fresh command with its own copies of the parameters, so commands made
        /// from one definition share no parameter objects.
        /// </summary>
        public override DbCommand CreateCommand()
        {
            var command = new SQLiteEntityCommand { CommandText = prototype.CommandText, ColumnTypes = prototype.ColumnTypes };
            foreach (SQLiteParameter parameter in prototype.Parameters)
            {
                var copy = new SQLiteParameter { ParameterName = parameter.ParameterName, Direction = parameter.Direction, Size = parameter.Size, Value = parameter.Value };
                // DbType is set last, so the copy ends with the prototype's type whatever
                // assigning Value did.
                copy.DbType = parameter.DbType;
                command.Parameters.Add(copy);
            }
            return command;
        }
    }

    internal class SQLiteTypedReader : DbDataReader
    {
        private readonly DbDataReader inner;
        private readonly Type[] types;

        public SQLiteTypedReader(DbDataReader inner, Type[] types)
        {
            this.inner = inner;
            this.types = types;
        }

        private Type TypeOf(int ordinal)
        {
            // Ordinals beyond the known types report the server reader's own field type.
            return ordinal < types.Length ? types[ordinal] : inner.GetFieldType(ordinal);
        }

        public override object GetValue(int ordinal)
        {
            object value = inner.GetValue(ordinal);
            // Nulls are returned as they are and are never converted.
            if (value == null || value is DBNull)
                return value;
            Type type = TypeOf(ordinal);
            if (type == typeof(object) || type.IsInstanceOfType(value))
                return value;
            if (type == typeof(Guid))
                return value is byte[] ? new Guid((byte[])value) : new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
            if (type == typeof(TimeSpan))
                return TimeSpan.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            if (type == typeof(DateTimeOffset))
                return DateTimeOffset.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            // Only text is parsed to DateTime. Other values go to Convert.ChangeType.
            if (type == typeof(DateTime) && value is string)
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
            // For example, an Int64 5 for an Int32 column becomes 5, but a value outside the
            // target's range makes ChangeType throw OverflowException.
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public override int GetValues(object[] values)
        {
            // Fills no more slots than the array holds or the row has, and returns how many were
            // filled.
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        /// <summary>
        /// These cast the converted value directly, so each works only when its column's type is
        /// exactly bool, byte, DateTime or Guid.
        /// </summary>
        public override bool GetBoolean(int ordinal) { return (bool)GetValue(ordinal); }
        public override byte GetByte(int ordinal) { return (byte)GetValue(ordinal); }
        public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
        public override DateTime GetDateTime(int ordinal) { return (DateTime)GetValue(ordinal); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override Guid GetGuid(int ordinal) { return (Guid)GetValue(ordinal); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override Type GetFieldType(int ordinal) { return TypeOf(ordinal); }
        /// <summary>
        /// GetBytes, GetChars and IsDBNull read the server reader directly, with no conversion.
        /// </summary>
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override int Depth { get { return inner.Depth; } }
        public override bool NextResult() { return inner.NextResult(); }
        public override bool Read() { return inner.Read(); }
        public override void Close() { inner.Close(); }
        public override DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        protected override void Dispose(bool disposing)
        {
            // The server reader is disposed with this one, and only on an explicit Dispose.
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
