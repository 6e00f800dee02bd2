using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;

namespace Devart.Common.Web.Providers
{
    // The SQL work of one web provider: connections of its ADO.NET provider, commands whose values go as parameters
    // (name, DbType, value triples; the SQL marks them :name), typed through the provider's parameter and field hooks.
    internal sealed class DbAccess
    {
        /// <summary>
        /// Static, so the schema check is done once per provider assembly and connection string for
        /// the whole process, across instances.
        /// </summary>
        private static readonly HashSet<string> preparedSchemas = new HashSet<string>();
        private readonly Func<DbConnection> createConnection;
        private readonly Action<DbParameter, DbType, object> apply;
        private readonly Func<IDataReader, int, DbType, object> read;

        public DbAccess(Func<DbConnection> createConnection, string connectionString, Action<DbParameter, DbType, object> apply, Func<IDataReader, int, DbType, object> read)
        {
            this.createConnection = createConnection;
            ConnectionString = connectionString;
            // A null hook falls back to the default: the DbType and value are set as given, and
            // the value is read as the reader returns it.
            this.apply = apply ?? DefaultApply;
            this.read = read ?? ((reader, i, type) => reader.GetValue(i));
        }

        public string ConnectionString { get; private set; }

        public static void DefaultApply(DbParameter parameter, DbType type, object value)
        {
            parameter.DbType = type;
            // A null Value means "no value" to ADO.NET providers, so NULL has to be sent as
            // DBNull.Value.
            parameter.Value = value ?? DBNull.Value;
        }

        public DbConnection Open()
        {
            // The caller owns the open connection and must dispose it.
            DbConnection connection = createConnection();
            connection.ConnectionString = ConnectionString;
            connection.Open();
            return connection;
        }

        public DbCommand Command(DbConnection connection, string sql, object[] parameters)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            // Parameters come in threes; a trailing group of one or two items is ignored, e.g. 7
            // items make 2 parameters. A name that is not a string or a type that is not a DbType
            // throws InvalidCastException.
            for (int i = 0; i + 2 < parameters.Length; i += 3)
                command.Parameters.Add(Parameter(command, (string)parameters[i], (DbType)parameters[i + 1], parameters[i + 2]));
            return command;
        }

        public DbParameter Parameter(DbCommand command, string name, DbType type, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            apply(parameter, type, value);
            return parameter;
        }

        public int Execute(string sql, params object[] parameters)
        {
            using (DbConnection connection = Open())
            using (DbCommand command = Command(connection, sql, parameters))
                return command.ExecuteNonQuery();
        }

        /// <summary>
        /// A scalar of null gives 0; DBNull.Value makes Convert.ToInt32 throw InvalidCastException.
        /// </summary>
        public int Count(string sql, params object[] parameters)
        {
            using (DbConnection connection = Open())
            using (DbCommand command = Command(connection, sql, parameters))
                return System.Convert.ToInt32(command.ExecuteScalar());
        }

        // The rows of a query, each field read as the given DbType (null for NULL).
        public List<object[]> Rows(string sql, DbType[] types, params object[] parameters)
        {
            using (DbConnection connection = Open())
            using (DbCommand command = Command(connection, sql, parameters))
                return Read(command, types);
        }

        public List<object[]> Read(DbCommand command, DbType[] types)
        {
            var rows = new List<object[]>();
            using (IDataReader reader = command.ExecuteReader())
                while (reader.Read())
                {
                    // Only the first types.Length columns are read, and the query must return at
                    // least that many.
                    var row = new object[types.Length];
                    for (int i = 0; i < types.Length; i++)
                        row[i] = reader.IsDBNull(i) ? null : ToType(read(reader, i, types[i]), types[i]);
                    rows.Add(row);
                }
            return rows;
        }

        private static object ToType(object value, DbType type)
        {
            switch (type)
            {
                case DbType.Guid:
                    if (value is string)
                        return new Guid((string)value);
                    if (value is byte[])
                        return new Guid((byte[])value);
                    return (Guid)value;
                case DbType.Boolean:
                    return System.Convert.ToBoolean(value);
                case DbType.Int32:
                    return System.Convert.ToInt32(value);
                case DbType.DateTime:
                    return System.Convert.ToDateTime(value);
                case DbType.String:
                case DbType.AnsiString:
                    return System.Convert.ToString(value);
                case DbType.Binary:
                    // Binary read back as text is taken to be base64.
                    return value is string ? System.Convert.FromBase64String((string)value) : value;
            }
            return value;
        }

        // The provider tables: when table is missing, the install script of the provider's assembly (the embedded
        // InstallWebTables.sql, statements ended by ';' at a line end) creates them, once per database.
        public void EnsureSchema(Assembly providerAssembly, string table, Func<string, DbConnection, bool> tableExists)
        {
            // The key is built from the exact connection string, so the same database behind a
            // differently written string is prepared again.
            string key = providerAssembly.GetName().Name + "|" + ConnectionString;
            // The lock covers the check, the script and the record, so the script is never run
            // twice at once for one key; it also makes every first call wait on the others.
            lock (preparedSchemas)
            {
                if (preparedSchemas.Contains(key))
                    return;
                using (DbConnection connection = Open())
                {
                    // Only this one table is probed; when it exists, the script is not run, even
                    // if other tables are absent.
                    if (!tableExists(table, connection))
                    {
                        string script;
                        // The resource name must match exactly; a missing resource gives a null
                        // stream, and the StreamReader constructor throws.
                        using (var reader = new StreamReader(providerAssembly.GetManifestResourceStream("InstallWebTables.sql")))
                            script = reader.ReadToEnd();
                        // Line ends are unified first so CRLF scripts split too, e.g. "CREATE A
                        // (x);\nCREATE B (y);\n" gives two statements; a ';' not at a line end
                        // does not split.
                        foreach (string statement in script.Replace("\r\n", "\n").Split(new[] { ";\n" }, StringSplitOptions.RemoveEmptyEntries))
                            if (statement.Trim().Length > 0)
                                using (DbCommand command = Command(connection, statement.Trim().TrimEnd(';'), new object[0]))
                                    command.ExecuteNonQuery();
                    }
                }
                // The key is recorded only after success, so an exception leaves it out and the
                // next call tries again.
                preparedSchemas.Add(key);
            }
        }

        public static bool TableExists(string table, DbConnection connection)
        {
            try
            {
                using (DbCommand command = connection.CreateCommand())
                {
                    // "WHERE 1 = 0" returns no rows, so only whether the table can be queried is
                    // tested; the name goes into the SQL as written.
                    command.CommandText = "SELECT COUNT(*) FROM " + table + " WHERE 1 = 0";
                    command.ExecuteScalar();
                    return true;
                }
            }
            catch (DbException)
            {
                // Any provider error counts as "no such table", not only a missing one.
                return false;
            }
        }
    }
}
