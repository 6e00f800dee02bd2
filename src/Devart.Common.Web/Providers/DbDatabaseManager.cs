using System;
using System.Data;
using System.Data.Common;

namespace Devart.Common.Web.Providers
{
    // The database of the extended (Web Pages) providers: its connections, commands and schema look-ups.
    public abstract class DbDatabaseManager
    {
        private readonly string connectionString;
        private DbConnectionStringBuilder builder;
        private DbAccess db;

        protected DbDatabaseManager(string connectionString)
        {
            this.connectionString = connectionString;
        }

        protected abstract DbProviderFactory providerFactory { get; }

        public string ConnectionString
        {
            get { return connectionString; }
        }

        // The parsed connection string, by the provider's own builder.
        protected DbConnectionStringBuilder stringBuilder
        {
            get
            {
                if (builder == null)
                {
                    // Parsed on first use; the connection string never changes after construction.
                    builder = providerFactory.CreateConnectionStringBuilder();
                    builder.ConnectionString = connectionString;
                }
                return builder;
            }
        }

        /// <summary>
        /// No schema unless a derived manager names one.
        /// </summary>
        public virtual string SchemaName
        {
            get { return null; }
        }

        public virtual object ReadField(IDataReader reader, int i, DbType dbType)
        {
            return reader.GetValue(i);
        }

        protected virtual void ApplyParameterInfo(DbParameter parameter, DbType dbType, object value)
        {
            DbAccess.DefaultApply(parameter, dbType, value);
        }

        internal DbAccess Db
        {
            // Built once per manager with the virtual hooks, so overrides of ReadField and
            // ApplyParameterInfo shape every command and row.
            get { return db ?? (db = new DbAccess(providerFactory.CreateConnection, connectionString, ApplyParameterInfo, ReadField)); }
        }

        // The columns of a table (one row per column, its name in COLUMN_NAME), read from the result of an empty query.
        internal virtual DataTable GetColumns(string tableName)
        {
            var columns = new DataTable("Columns");
            columns.Columns.Add("COLUMN_NAME", typeof(string));
            // DATA_TYPE holds the CLR field type, not the database type name.
            columns.Columns.Add("DATA_TYPE", typeof(Type));
            using (DbConnection connection = Db.Open())
            using (DbCommand command = connection.CreateCommand())
            {
                // The empty query yields the column names and types without reading rows; the
                // table name goes in as written.
                command.CommandText = "SELECT * FROM " + tableName + " WHERE 1 = 0";
                using (IDataReader reader = command.ExecuteReader())
                    for (int i = 0; i < reader.FieldCount; i++)
                        columns.Rows.Add(reader.GetName(i), reader.GetFieldType(i));
            }
            return columns;
        }

        internal virtual bool CheckTableExist(string tableName)
        {
            // Each check opens a new connection.
            using (DbConnection connection = Db.Open())
                return DbAccess.TableExists(tableName, connection);
        }
    }
}
