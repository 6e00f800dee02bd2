using System.Data;
using System.Data.Common;
using Devart.Common;

namespace Devart.Data.PostgreSql
{
    public class PgSqlCommand : DbCommandBase
    {
        public PgSqlCommand()
        {
        }

        public PgSqlCommand(string commandText) : this(commandText, null)
        {
        }

        public PgSqlCommand(string commandText, PgSqlConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public new PgSqlConnection Connection
        {
            get { return (PgSqlConnection)DbConnection; }
            set { DbConnection = value; }
        }

        public new PgSqlParameterCollection Parameters
        {
            get { return (PgSqlParameterCollection)DbParameterCollection; }
        }

        public new PgSqlTransaction Transaction
        {
            get { return (PgSqlTransaction)DbTransaction; }
            set { DbTransaction = value; }
        }

        public new PgSqlDataReader ExecuteReader()
        {
            return (PgSqlDataReader)ExecuteDbDataReader(CommandBehavior.Default);
        }

        public new PgSqlDataReader ExecuteReader(CommandBehavior behavior)
        {
            return (PgSqlDataReader)ExecuteDbDataReader(behavior);
        }

        protected override DbParameterCollectionBase CreateParameterCollection()
        {
            return new PgSqlParameterCollection();
        }

        protected override DbDataReader CreateDataReader(DbDataReader inner, CommandBehavior behavior)
        {
            return new PgSqlDataReader(inner, Connection, behavior);
        }
    }

    public class PgSqlDataReader : DbDataReaderBase
    {
        internal PgSqlDataReader(DbDataReader inner, PgSqlConnection connection, CommandBehavior behavior)
            : base(inner, connection, behavior)
        {
        }
    }
}
