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

        /// <summary>
        /// Any IPgSqlConnection that is not a PgSqlConnection throws InvalidCastException here,
        /// while null passes.
        /// </summary>
        public PgSqlCommand(string commandText, IPgSqlConnection connection) : this(commandText, (PgSqlConnection)connection)
        {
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

        public string GetString(string name)
        {
            return GetString(GetOrdinal(name));
        }

        // The provider type of each column is given as a PgSqlType, known by the server's type name.
        public override DataTable GetSchemaTable()
        {
            DataTable table = base.GetSchemaTable();
            if (table == null || !table.Columns.Contains(SchemaTableColumn.ProviderType) || !table.Columns.Contains("DataTypeName"))
                return table;
            DataColumn providerType = table.Columns[SchemaTableColumn.ProviderType];
            providerType.ReadOnly = false;
            foreach (DataRow row in table.Rows)
                row[providerType] = (int)PgSqlTypes.FromName(row["DataTypeName"] as string);
            return table;
        }
    }
}
