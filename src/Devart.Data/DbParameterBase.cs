using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
    // The base of the providers' parameters.
    public abstract class DbParameterBase : DbParameter
    {
        /// <summary>
        /// Kept non-null so name lookups and CopyTo never see null. The setter turns null into "".
        /// </summary>
        private string parameterName = "";
        private object value;
        private DbType dbType = DbType.Object;
        /// <summary>
        /// False means no type was given. CopyTo then leaves the target's DbType as it is.
        /// </summary>
        private bool dbTypeSet;
        private ParameterDirection direction = ParameterDirection.Input;
        private bool isNullable;
        private int size;
        private string sourceColumn = "";
        private bool sourceColumnNullMapping;
        private DataRowVersion sourceVersion = DataRowVersion.Current;

        public override string ParameterName
        {
            get { return parameterName; }
            set { parameterName = value ?? ""; }
        }

        public override object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public override DbType DbType
        {
            get { return dbType; }
            set
            {
                dbType = value;
                dbTypeSet = true;
                // Called after the field and the flag are set, so an override reads the new type.
                OnDbTypeChanged(value);
            }
        }

        // Whether the type was given (by DbType or the provider's own type) rather than taken from the value.
        protected bool IsTypeSet
        {
            get { return dbTypeSet; }
            set { dbTypeSet = value; }
        }

        /// <summary>
        /// Sets the type and the flag without calling OnDbTypeChanged, so calling it from inside
        /// that hook does not recurse.
        /// </summary>
        protected void SetDbType(DbType type)
        {
            dbType = type;
            dbTypeSet = true;
        }

        protected virtual void OnDbTypeChanged(DbType type)
        {
        }

        public override ParameterDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        public override bool IsNullable
        {
            get { return isNullable; }
            set { isNullable = value; }
        }

        public override int Size
        {
            get { return size; }
            set { size = value; }
        }

        public override string SourceColumn
        {
            get { return sourceColumn; }
            set { sourceColumn = value ?? ""; }
        }

        public override bool SourceColumnNullMapping
        {
            get { return sourceColumnNullMapping; }
            set { sourceColumnNullMapping = value; }
        }

        public override DataRowVersion SourceVersion
        {
            get { return sourceVersion; }
            set { sourceVersion = value; }
        }

        public override void ResetDbType()
        {
            // Back to Object with the flag cleared, so CopyTo passes no type afterwards.
            dbType = DbType.Object;
            dbTypeSet = false;
        }

        // Gives this parameter to a command of the served client.
        protected internal virtual void CopyTo(DbParameter target)
        {
            target.ParameterName = parameterName;
            // A null value is sent as DBNull.Value, so an unset value reaches the target as
            // database NULL.
            target.Value = value ?? DBNull.Value;
            target.Direction = direction;
            target.Size = size;
            target.SourceColumn = sourceColumn;
            target.SourceVersion = sourceVersion;
            // Only a type given explicitly is copied. Otherwise the target's own DbType is left
            // untouched.
            if (dbTypeSet)
                target.DbType = dbType;
        }
    }

    // The base of the providers' parameter collections.
    public abstract class DbParameterCollectionBase : DbParameterCollection
    {
        private readonly List<DbParameter> items = new List<DbParameter>();

        protected internal abstract DbParameter CreateParameter();

        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return ((ICollection)items).SyncRoot; } }

        public override int Add(object value)
        {
            // Anything but a DbParameter throws InvalidCastException. The return value is the new
            // item's index.
            items.Add((DbParameter)value);
            return items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            // Each element goes through Add, so one bad element stops the loop and leaves the
            // earlier ones added.
            foreach (object value in values)
                Add(value);
        }

        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains((DbParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf((DbParameter)value); }

        // A name matches with or without its prefix (:, @ or ?).
        public override int IndexOf(string parameterName)
        {
            string name = Bare(parameterName);
            // "@id", ":ID" and "id" all match each other. When several items match, the first one
            // wins.
            return items.FindIndex(p => string.Equals(Bare(p.ParameterName), name, StringComparison.OrdinalIgnoreCase));
        }

        private static string Bare(string name)
        {
            // A null name counts as "". TrimStart removes any run of the prefixes, so "@@x"
            // becomes "x".
            return name == null ? "" : name.TrimStart(':', '@', '?');
        }

        public override void Insert(int index, object value) { items.Insert(index, (DbParameter)value); }
        public override void Remove(object value) { items.Remove((DbParameter)value); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { items.RemoveAt(CheckedIndex(parameterName)); }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return items[CheckedIndex(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { items[index] = value; }
        protected override void SetParameter(string parameterName, DbParameter value) { items[CheckedIndex(parameterName)] = value; }

        private int CheckedIndex(string parameterName)
        {
            int index = IndexOf(parameterName);
            // Named access throws for an unknown name rather than returning null, as indexed
            // access does for a bad index.
            if (index < 0)
                throw new IndexOutOfRangeException("Parameter '" + parameterName + "' not found in the collection.");
            return index;
        }
    }
}
