using System;
using System.Data;
using System.Data.Common;
using Devart.Common;
using Wire = MySqlConnector;

namespace Devart.Data.MySql
{
    /// <summary>
    /// Typed face of DbCommandBase: the new members only cast the base's connection, parameters,
    /// transaction and readers to the MySQL types.
    /// </summary>
    public class MySqlCommand : DbCommandBase
    {
        public MySqlCommand()
        {
        }

        public MySqlCommand(string commandText) : this(commandText, null)
        {
        }

        public MySqlCommand(string commandText, MySqlConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public new MySqlConnection Connection
        {
            get { return (MySqlConnection)DbConnection; }
            set { DbConnection = value; }
        }

        public new MySqlParameterCollection Parameters
        {
            get { return (MySqlParameterCollection)DbParameterCollection; }
        }

        public new MySqlTransaction Transaction
        {
            get { return (MySqlTransaction)DbTransaction; }
            set { DbTransaction = value; }
        }

        public new MySqlDataReader ExecuteReader()
        {
            return (MySqlDataReader)ExecuteDbDataReader(CommandBehavior.Default);
        }

        public new MySqlDataReader ExecuteReader(CommandBehavior behavior)
        {
            return (MySqlDataReader)ExecuteDbDataReader(behavior);
        }

        protected override DbParameterCollectionBase CreateParameterCollection()
        {
            return new MySqlParameterCollection();
        }

        // Parameters are written :name (or @name); MySqlConnector takes @name. Marks inside quotes, backticks and
        // comments stay, as do :: and := .
        protected override string PrepareCommandText(string text)
        {
            var result = new System.Text.StringBuilder(text.Length);
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                // A quoted run is copied whole. A backslash skips the next character inside '...'
                // and "..." but not inside backticks, so 'it\'s :x' stays one literal. An unclosed
                // quote runs to the end of the text.
                if (c == '\'' || c == '"' || c == '`')
                {
                    int end = i + 1;
                    while (end < text.Length && text[end] != c)
                        end += text[end] == '\\' && c != '`' ? 2 : 1;
                    // A backslash as the last character pushes end past text.Length, so it is
                    // clamped before the copy.
                    end = Math.Min(end + 1, text.Length);
                    result.Append(text, i, end - i);
                    i = end;
                }
                else if ((c == '-' && i + 1 < text.Length && text[i + 1] == '-') || c == '#')
                {
                    int end = text.IndexOf('\n', i);
                    end = end < 0 ? text.Length : end;
                    result.Append(text, i, end - i);
                    i = end;
                }
                else if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
                {
                    int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    end = end < 0 ? text.Length : end + 2;
                    result.Append(text, i, end - i);
                    i = end;
                }
                else if (c == ':' && i + 1 < text.Length && (char.IsLetter(text[i + 1]) || text[i + 1] == '_')
                    && (i == 0 || (text[i - 1] != ':' && !char.IsLetterOrDigit(text[i - 1]) && text[i - 1] != '_')))
                {
                    result.Append('@');
                    i++;
                }
                else
                {
                    result.Append(c);
                    i++;
                }
            }
            return result.ToString();
        }

        protected override DbDataReader CreateDataReader(DbDataReader inner, CommandBehavior behavior)
        {
            return new MySqlDataReader(inner, Connection, behavior);
        }
    }

    public class MySqlDataReader : DbDataReaderBase
    {
        internal MySqlDataReader(DbDataReader inner, MySqlConnection connection, CommandBehavior behavior)
            : base(inner, connection, behavior)
        {
        }
    }

    public enum MySqlType
    {
        Unknown,
        BigInt,
        Binary,
        Bit,
        Blob,
        Char,
        Date,
        DateTime,
        Decimal,
        Double,
        Float,
        Geometry,
        Guid,
        Int,
        LongText,
        SmallInt,
        Text,
        Time,
        TimeStamp,
        TinyInt,
        VarBinary,
        VarChar,
        Year
    }

    /// <summary>
    /// A MySqlType other than Unknown is copied onto the MySqlConnector parameter; otherwise that
    /// parameter's type is left to what the base copy gives it.
    /// </summary>
    public class MySqlParameter : DbParameterBase
    {
        private MySqlType mySqlType = MySqlType.Unknown;

        public MySqlParameter()
        {
        }

        public MySqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public MySqlParameter(string parameterName, MySqlType type)
        {
            ParameterName = parameterName;
            MySqlType = type;
        }

        public MySqlParameter(string parameterName, MySqlType type, int size) : this(parameterName, type)
        {
            Size = size;
        }

        public MySqlType MySqlType
        {
            get { return mySqlType; }
            set
            {
                mySqlType = value;
                IsTypeSet = value != MySqlType.Unknown;
            }
        }

        /// <summary>
        /// Setting DbType drops any MySqlType, so the last of the two set decides the type sent.
        /// </summary>
        protected override void OnDbTypeChanged(DbType type)
        {
            mySqlType = MySqlType.Unknown;
        }

        protected internal override void CopyTo(DbParameter target)
        {
            // This runs first, so the name and type set below are the ones the target keeps.
            base.CopyTo(target);
            // MySqlConnector names parameters with @ in the SQL text.
            target.ParameterName = "@" + ParameterName.TrimStart(':', '@', '?');
            // The target must be a MySqlConnector parameter for this cast. With Unknown the cast
            // is skipped.
            if (mySqlType != MySqlType.Unknown)
                ((Wire.MySqlParameter)target).MySqlDbType = ToWire(mySqlType);
        }

        /// <summary>
        /// Unknown, and any value not listed, throws; CopyTo never passes Unknown.
        /// </summary>
        private static Wire.MySqlDbType ToWire(MySqlType type)
        {
            switch (type)
            {
                case MySqlType.BigInt: return Wire.MySqlDbType.Int64;
                case MySqlType.Binary: return Wire.MySqlDbType.Binary;
                case MySqlType.Bit: return Wire.MySqlDbType.Bit;
                case MySqlType.Blob: return Wire.MySqlDbType.Blob;
                case MySqlType.Char: return Wire.MySqlDbType.String;
                case MySqlType.Date: return Wire.MySqlDbType.Date;
                case MySqlType.DateTime: return Wire.MySqlDbType.DateTime;
                case MySqlType.Decimal: return Wire.MySqlDbType.NewDecimal;
                case MySqlType.Double: return Wire.MySqlDbType.Double;
                case MySqlType.Float: return Wire.MySqlDbType.Float;
                case MySqlType.Geometry: return Wire.MySqlDbType.Geometry;
                case MySqlType.Guid: return Wire.MySqlDbType.Guid;
                case MySqlType.Int: return Wire.MySqlDbType.Int32;
                case MySqlType.LongText: return Wire.MySqlDbType.LongText;
                case MySqlType.SmallInt: return Wire.MySqlDbType.Int16;
                case MySqlType.Text: return Wire.MySqlDbType.Text;
                case MySqlType.Time: return Wire.MySqlDbType.Time;
                case MySqlType.TimeStamp: return Wire.MySqlDbType.Timestamp;
                case MySqlType.TinyInt: return Wire.MySqlDbType.Byte;
                case MySqlType.VarBinary: return Wire.MySqlDbType.VarBinary;
                case MySqlType.VarChar: return Wire.MySqlDbType.VarChar;
                case MySqlType.Year: return Wire.MySqlDbType.Year;
            }
            throw new ArgumentException("Unsupported type: " + type);
        }
    }

    public class MySqlParameterCollection : DbParameterCollectionBase
    {
        /// <summary>
        /// Returns the added parameter so a caller can keep setting it.
        /// </summary>
        public MySqlParameter Add(MySqlParameter parameter)
        {
            base.Add(parameter);
            return parameter;
        }

        public MySqlParameter Add(string parameterName, MySqlType type)
        {
            return Add(new MySqlParameter(parameterName, type));
        }

        public MySqlParameter Add(string parameterName, object value)
        {
            return Add(new MySqlParameter(parameterName, value));
        }

        public new MySqlParameter this[int index]
        {
            get { return (MySqlParameter)GetParameter(index); }
            set { SetParameter(index, value); }
        }

        public new MySqlParameter this[string parameterName]
        {
            get { return (MySqlParameter)GetParameter(parameterName); }
            set { SetParameter(parameterName, value); }
        }

        protected internal override DbParameter CreateParameter()
        {
            return new MySqlParameter();
        }
    }
}
