using System;
using System.Data;
using System.Data.Common;
using Devart.Common;
using Wire = global::System.Data.SQLite;

namespace Devart.Data.SQLite
{
    public class SQLiteCommand : DbCommandBase
    {
        public SQLiteCommand()
        {
        }

        public SQLiteCommand(string commandText) : this(commandText, null)
        {
        }

        public SQLiteCommand(string commandText, SQLiteConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public new SQLiteConnection Connection
        {
            get { return (SQLiteConnection)DbConnection; }
            set { DbConnection = value; }
        }

        public new SQLiteParameterCollection Parameters
        {
            get { return (SQLiteParameterCollection)DbParameterCollection; }
        }

        public new SQLiteTransaction Transaction
        {
            get { return (SQLiteTransaction)DbTransaction; }
            set { DbTransaction = value; }
        }

        public new SQLiteDataReader ExecuteReader()
        {
            return (SQLiteDataReader)ExecuteDbDataReader(CommandBehavior.Default);
        }

        public new SQLiteDataReader ExecuteReader(CommandBehavior behavior)
        {
            return (SQLiteDataReader)ExecuteDbDataReader(behavior);
        }

        // One page of the command's rows: startRowIndex rows skipped, at most maximumRows read (all when not positive),
        // the bounds going as parameters of a LIMIT clause added for this execution.
        protected DbDataReader ExecutePageReader(CommandBehavior behavior, int startRowIndex, int maximumRows)
        {
            string text = CommandText;
            // A negative LIMIT means no upper bound in SQLite, so a maximumRows of zero or less
            // reads every row after the offset.
            var limit = new SQLiteParameter("page_limit", maximumRows > 0 ? maximumRows : -1);
            var offset = new SQLiteParameter("page_offset", startRowIndex);
            // The text is trimmed, then trailing semicolons are dropped, so the clause joins the
            // last statement and does not follow a terminator. For example, "SELECT * FROM t; "
            // becomes "SELECT * FROM t LIMIT :page_limit OFFSET :page_offset".
            CommandText = text.Trim().TrimEnd(';') + " LIMIT :page_limit OFFSET :page_offset";
            Parameters.Add(limit);
            Parameters.Add(offset);
            try
            {
                return ExecuteDbDataReader(behavior);
            }
            finally
            {
                // The text and the two parameters are restored whether execution succeeds or
                // throws. Otherwise a second call would append a second LIMIT and add the page
                // parameter names again.
                CommandText = text;
                Parameters.Remove(limit);
                Parameters.Remove(offset);
            }
        }

        protected override DbParameterCollectionBase CreateParameterCollection()
        {
            return new SQLiteParameterCollection();
        }

        protected override DbDataReader CreateDataReader(DbDataReader inner, CommandBehavior behavior)
        {
            return new SQLiteDataReader(inner, Connection, behavior);
        }
    }

    public class SQLiteDataReader : DbDataReaderBase
    {
        internal SQLiteDataReader(DbDataReader inner, SQLiteConnection connection, CommandBehavior behavior)
            : base(inner, connection, behavior)
        {
        }

        // Reads a column by its name, converting the stored value to the type asked for.
        public string GetString(string name) { return Convert.ToString(GetValue(GetOrdinal(name)), System.Globalization.CultureInfo.InvariantCulture); }
        /// <summary>
        /// A 64-bit stored integer outside the Int32 range throws OverflowException, and a NULL
        /// column throws InvalidCastException.
        /// </summary>
        public int GetInt32(string name) { return Convert.ToInt32(GetValue(GetOrdinal(name)), System.Globalization.CultureInfo.InvariantCulture); }
        /// <summary>
        /// An integer column converts to true when it is nonzero. A text column must hold "True" or
        /// "False" in any case, or a FormatException is thrown.
        /// </summary>
        public bool GetBoolean(string name) { return Convert.ToBoolean(GetValue(GetOrdinal(name)), System.Globalization.CultureInfo.InvariantCulture); }
        public object GetValue(string name) { return GetValue(GetOrdinal(name)); }
        public bool IsDBNull(string name) { return IsDBNull(GetOrdinal(name)); }

        // Times and offsets are stored as text.
        public TimeSpan GetTimeSpan(int ordinal)
        {
            // The text is parsed with the invariant culture, so "01:30:00" gives 1.5 hours
            // whatever the current culture is.
            return TimeSpan.Parse(GetString(ordinal), System.Globalization.CultureInfo.InvariantCulture);
        }

        public DateTimeOffset GetDateTimeOffset(int ordinal)
        {
            // Text without an offset, such as "2001-02-03 04:05:06", gets the local time zone's
            // offset.
            return DateTimeOffset.Parse(GetString(ordinal), System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public enum SQLiteType
    {
        Unknown,
        /// <summary>
        /// Int maps to DbType.Int32 and Integer to DbType.Int64. Real and Double, and Text and
        /// String, map to the same DbType.
        /// </summary>
        Int,
        Integer,
        Real,
        Double,
        Text,
        String,
        Blob,
        DateTime,
        Guid
    }

    public class SQLiteParameter : DbParameterBase
    {
        private SQLiteType sqliteType = SQLiteType.Unknown;

        public SQLiteParameter()
        {
        }

        public SQLiteParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public SQLiteParameter(string parameterName, SQLiteType type)
        {
            ParameterName = parameterName;
            SQLiteType = type;
        }

        public SQLiteType SQLiteType
        {
            get { return sqliteType; }
            set
            {
                // Setting Unknown clears the DbType instead of mapping it, so ToDbType never
                // receives Unknown from here.
                sqliteType = value;
                if (value != SQLiteType.Unknown)
                    SetDbType(ToDbType(value));
                else
                    ResetDbType();
            }
        }

        protected override void OnDbTypeChanged(DbType type)
        {
            // Assigning DbType directly drops the provider type, so SQLiteType never reports a
            // type that disagrees with DbType.
            sqliteType = SQLiteType.Unknown;
        }

        private static DbType ToDbType(SQLiteType type)
        {
            switch (type)
            {
                case SQLiteType.Int: return DbType.Int32;
                case SQLiteType.Integer: return DbType.Int64;
                case SQLiteType.Real:
                case SQLiteType.Double: return DbType.Double;
                case SQLiteType.Text:
                case SQLiteType.String: return DbType.String;
                case SQLiteType.Blob: return DbType.Binary;
                case SQLiteType.DateTime: return DbType.DateTime;
                case SQLiteType.Guid: return DbType.Guid;
            }
            // This is reached for Unknown and for any value outside the enum.
            throw new ArgumentException("Unsupported type: " + type);
        }
    }

    public class SQLiteParameterCollection : DbParameterCollectionBase
    {
        public SQLiteParameter Add(SQLiteParameter parameter)
        {
            base.Add(parameter);
            // The same instance is returned so the caller can go on setting Value on it.
            return parameter;
        }

        public SQLiteParameter Add(string parameterName, SQLiteType type)
        {
            return Add(new SQLiteParameter(parameterName, type));
        }


        public new SQLiteParameter this[int index]
        {
            get { return (SQLiteParameter)GetParameter(index); }
            set { SetParameter(index, value); }
        }

        public new SQLiteParameter this[string parameterName]
        {
            get { return (SQLiteParameter)GetParameter(parameterName); }
            set { SetParameter(parameterName, value); }
        }

        protected internal override DbParameter CreateParameter()
        {
            return new SQLiteParameter();
        }
    }
}
