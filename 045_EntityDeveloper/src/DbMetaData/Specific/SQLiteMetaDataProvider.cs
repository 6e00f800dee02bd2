/*
 * Reads an SQLite database's tables, columns and foreign keys into the schema model through the
 * shared MetaDataProvider hooks. Tables come from FillTableInfo. FillColumnsAndForeignKeys then
 * runs one column query per table, and after that one foreign-key query per table. Columns are
 * keyed in a dictionary by ids built from lowercased table and column names. The foreign-key pass
 * looks up both ends of each key in that dictionary, so columns must be filled first. The
 * reader-based constraint and column hooks throw NotSupportedException, and no procedures or
 * functions are read.
 */
namespace EntityDeveloper.DbMetaData.Specific
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using DbColumn = EntityDeveloper.DbColumn;
    using System.Linq;
    using System.Text.RegularExpressions;
    using EntityDeveloper.DbMetaData.Data;
    using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;
    using Syntax = EntityDeveloper.DbMetaData.MetadataSyntaxProvider.SQLiteMetaDataSyntax;

    /// <summary>
    /// Specific part of the base class MetaDataProvider for SQLite
    /// </summary>
    internal class SQLiteMetaDataProvider : MetaDataProvider
    {
        /// <summary>
        /// Placeholders are the owning table name, the referenced table name and the key id read
        /// from the reader, e.g. "FK_Orders_Customers_0".
        /// </summary>
        private const string foreignKeyNameFormat = "FK_{0}_{1}_{2}";

        /// <summary>
        /// Ctr
        /// </summary>
        public SQLiteMetaDataProvider(ServerInfoBase serverInfo, DbConnection connection)
            : base(serverInfo, connection, new SQLiteMetaDataSyntax())
        {
        }

        /// <summary>
        /// Gets current schema name.
        /// </summary>
        /// <returns>Current Schema Name</returns>
        public override string GetCurrentSchema()
        {
            // SQLite gives its primary database the name "main", and that name is always reported
            // here.
            return "main";
        }

        /// <summary>
        /// Gets Schema Name in Reader
        /// </summary>
        /// <param name="reader">Current reader</param>
        /// <returns>Current Schema Name</returns>
        protected override string GetSchemaName(IDataReader reader)
        {
            return reader.GetString(Syntax.SCHEMA_NAME_INDEX);
        }

        /// <summary>
        /// Read information about current table
        /// </summary>
        /// <param name="reader">Current reader</param>
        /// <param name="schema">Current schema</param>
        /// <returns>Table or view object</returns>
        protected override DbTableBase FillTableInfo(IDataReader reader, DbSchema schema)
        {
            // string.Compare is case-sensitive, so only a type value of exactly "view" produces a
            // view; every other value becomes a table.
            bool isView = string.Compare(reader.GetString(Syntax.TABLE_TYPE_INDEX), "view") == 0;
            DbTableBase table;
            if (isView)
            {
                table = schema.AddNewView();
            }
            else
            {
                table = schema.AddNewTable();
            }

            table.Name = reader.GetString(Syntax.TABLE_NAME_TABLEINFO_INDEX);
            return table;
        }

        protected override void FillColumnsAndForeignKeys(DbSchema schema, Dictionary<string, DbTableBase> tables)
        {
            // With no tables there is nothing to describe, so neither per-table query is run.
            if (tables.Count == 0)
            {
                return;
            }

            // Generate and execute query in tables scope
            Dictionary<int, DbColumn> columns = FillColumns(schema, tables);

            // Generate and execute query in tables scope
            FillTableForeignKeys(schema, tables, columns);

            columns.Clear();
            columns = null;
        }

        protected override Dictionary<int, DbColumn> FillColumns(DbSchema schema, Dictionary<string, DbTableBase> tables)
        {
            var columns = new Dictionary<int, DbColumn>();
            // One command is reused for every table; only its CommandText changes per iteration.
            IDbCommand command = Connection.CreateCommand();
            foreach (DbTableBase dbTableBase in tables.Values)
            {
                command.CommandText = QueryTextProvider.GetOneTableColumnsDescribeSql(Database, 
                    schema.Name, dbTableBase.Name);
                // Any exception while executing or reading one table's query is caught, including
                // a duplicate id from columns.Add. The loop then moves to the next table, and
                // columns already added for the failed table stay in the dictionary.
                try
                {
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            DbColumn column = FillColumnInfo(reader, dbTableBase);
                            if (column != null)
                            {
                                // This id is the key the foreign-key pass later rebuilds from
                                // table and column names, so both must produce the same value.
                                int colId = GetColumnId(column);
                                columns.Add(colId, column);
                            }
                        }
                    }

                }
                catch
                {
                }
            }
            
            return columns;
        }

        protected override DbColumn FillColumnInfo(IDataReader reader, DbTableBase table)
        {
            // Column Creation + First info
            DbColumn column = table.AddNewColumn();
            column.Name = reader.GetString(Syntax.COLUMN_NAME_COLUMNINFO_INDEX);

            // Additional Information
            string dataTypeName = reader.GetString(Syntax.COLUMN_DATA_TYPE_INDEX);
            string pureDataType;

            int dataLen;
            // Splits the declared type, e.g. "varchar(100)" into "varchar" and 100; types without
            // a character length give -1.
            getDataMaxLength(dataTypeName, out pureDataType, out dataLen);

            column.ServerDataType = pureDataType;
            
            column.MaxLength = dataLen;
            column.DataType = GetTypeFromServerType(column.ServerDataType, column.MaxLength, column.Precision, column.Scale, false);
            // A default written as the literal NULL, in any letter case, is stored as no default.
            column.DefaultValue = reader.IsDBNull(Syntax.COLUMN_DEFAULT_VALUE_INDEX) ? null : reader.GetString(Syntax.COLUMN_DEFAULT_VALUE_INDEX);
            if (String.Equals(column.DefaultValue, "NULL", StringComparison.InvariantCultureIgnoreCase))
            {
                column.DefaultValue = null;
            }

            // Any value other than "0" marks the column as part of the primary key, so positions
            // such as "1" or "2" in a composite key both count.
            var isPrimaryKey = !string.Equals(reader[Syntax.COLUMN_PRIMARY_KEY_INDEX].ToString(), "0");

            // The value read here is treated as a not-null flag. On a non-key column "0" gives
            // Nullable true and "1" gives false. Key columns are never nullable.
            column.Nullable = !isPrimaryKey && !ConvertToBool(reader[Syntax.COLUMN_IS_NULLABLE_INDEX].ToString());
            column.IsLong = ServerInfo.GetIsLong(pureDataType);
            // A column is an identity only when the server option is on, it is in the key, and its
            // declared type is exactly "integer" ignoring case, so "int" does not qualify.
            column.IsIdentity = ((SQLiteServerOptions)ServerInfo.GetServerOptions()).IntegerPrimaryKeyAsIdentity && isPrimaryKey && String.Compare(column.ServerDataType, "integer", true) == 0;

            // SQLite metadata supplies no precision or scale here, so -1 marks them as absent.
            column.Precision = -1;
            column.Scale = -1;
            column.IsExpression = false;
            column.IsUnsigned = false;
            column.Unicode = false;
            column.IsRowVersion = false;
            column.IsReadOnly = column.IsIdentity;

            if (isPrimaryKey)
            {
                // Every key column is added to one key named "PrimaryKey"; the override below then
                // reconsiders identity once the key has several columns.
                CreateOrUpdatePrimayKey("PrimaryKey", column);
            }

            return column;
        }

        protected override void CreateOrUpdatePrimayKey(string constraintName, DbColumn column)
        {
            base.CreateOrUpdatePrimayKey(constraintName, column);

            var table = column.Owner as DbTableBase;
            // Once the key holds more than one column, identity and read-only are cleared on all
            // of its columns, including ones marked earlier. For example, with two integer key
            // columns a and b, a is an identity after the first call and neither is after the
            // second.
            if (table != null && table.PrimaryKey != null && table.PrimaryKey.Columns.Count > 1)
            {
                foreach (DbColumn cl in table.PrimaryKey.Columns)
                {
                    cl.IsIdentity = false;
                    cl.IsReadOnly = false;
                }

            }
        }

        /// <summary>
        /// Rows are grouped by key id in tableForeignKeys, which is cleared for each table, so
        /// grouping only happens within the current table.
        /// </summary>
        private void FillTableForeignKeys(DbSchema schema,
                                     Dictionary<string, DbTableBase> tables,
                                     Dictionary<int, DbColumn> columns)
        {
            var tableForeignKeys = new Dictionary<string, DbForeignKey>();
            IDbCommand command = Connection.CreateCommand();
            IDataReader reader;
            foreach (DbTableBase dbTableBase in tables.Values)
            {
                
                command.CommandText = QueryTextProvider.GetTableForeignKeysDescribeSql(Database, 
                    schema.Name,dbTableBase.Name);

                tableForeignKeys.Clear();
                // The reader is opened before the try so the finally block can dispose it even
                // when reading a row fails.
                reader = command.ExecuteReader();
                try
                {
                    while (reader.Read())
                    {
                        FillOneForeignKey(reader, dbTableBase, tables, columns, tableForeignKeys);
                    }
                }
                finally
                {
                    if (reader != null) reader.Dispose();
                }

                foreach (DbForeignKey fk in tableForeignKeys.Values.ToList())
                {
                    // A foreign key built only from primary-key columns, such as a child key that
                    // also references the parent, loses identity on those columns because its
                    // values come from the referenced table.
                    if (fk.Columns.All(c => c.IsPrimaryKey))
                    {
                        foreach (DbColumn c in fk.Columns)
                        {
                            c.IsIdentity = false;
                        }
                    }
                }
            }
        }

        private void FillOneForeignKey(IDataReader reader, DbTableBase table, Dictionary<string, DbTableBase> tables, 
            Dictionary<int, DbColumn> columns, Dictionary<string, DbForeignKey> tableForeignKeys)
        {
            var dbTable = table as DbTable;
            // The key id is converted to a string because it serves both as the grouping key and
            // as part of the generated name.
            var foreignKeyId = Convert.ToString(reader.GetValue(Syntax.ID_FK_INDEX));
            var refTable = reader.GetString(Syntax.RELATION_TABLE_NAME_FK_INDEX);
            var thisColumn = reader.GetString(Syntax.SOURCE_COLUMN_NAME_FK_INDEX);
            var refColumn = reader.IsDBNull(Syntax.RELATION_COLUMN_NAME_FK_INDEX) ? string.Empty : reader.GetString(Syntax.RELATION_COLUMN_NAME_FK_INDEX);
            var delAction = reader.IsDBNull(Syntax.DELETE_RULE_FK_INDEX) ? string.Empty : reader.GetString(Syntax.DELETE_RULE_FK_INDEX);
            var updAction = reader.IsDBNull(Syntax.UPDATE_RULE_FK_INDEX) ? string.Empty : reader.GetString(Syntax.UPDATE_RULE_FK_INDEX);


            // If the referenced table is not among the loaded tables, the row is skipped and no
            // key is created for it.
            var refTableId = GetTableId(refTable);

            DbTable referencedTable;
            if (tables.ContainsKey(refTableId))
            {
                referencedTable = tables[GetTableId(refTable)] as DbTable;
            }
            else
            {
                return;
            }

            DbForeignKey fk;
            // Several rows with the same id form a composite key; each row appends one column pair
            // in the order read.
            if (tableForeignKeys.ContainsKey(foreignKeyId))
            {
                fk = tableForeignKeys[foreignKeyId];
            }
            else
            {
                fk = dbTable.AddNewForeignKey();
                fk.Name = string.Format(foreignKeyNameFormat, dbTable.Name, referencedTable.Name, foreignKeyId);
                fk.ReferencedTable = referencedTable;
                fk.DeleteAction = GetChangeAction(delAction);
                fk.UpdateAction = GetChangeAction(updAction);

                tableForeignKeys.Add(foreignKeyId, fk);
            }
            // Lowercased names make this id match the one stored by FillColumns regardless of
            // letter case.
            int columnId = GetColumnId(table.Name, thisColumn);
            fk.Columns.Add(columns[columnId]);
            // An empty referenced column name, which is also what a NULL is read as, means the key
            // points at the referenced table's first primary-key column instead.
            if (!string.IsNullOrEmpty(refColumn))
            {
                int referencedColumnId = GetColumnId(refTable, refColumn);
                // If the referenced column was not loaded, the whole key is dropped from the table
                // and from the grouping. A later row with the same id then starts a new key.
                if (!columns.ContainsKey(referencedColumnId))
                {
                    dbTable.ForeignKeys.Remove(fk);
                    tableForeignKeys.Remove(foreignKeyId);
                    return;
                }
                fk.ReferencedColumns.Add(columns[referencedColumnId]);
            }
            else
            {
                // missing references columns, we should reference it to primary key
                fk.ReferencedColumns.Add(referencedTable.Columns.First(c => c.IsPrimaryKey));
            }
        }


        /// <summary>
        /// Read current foreign key from reader.
        /// This method is needed to generate resulting table object model.
        /// </summary>
        /// <param name="reader">Current fetched row</param>
        /// <param name="tables">Schema tables, that are contain current foreign keys records.</param>
        /// <param name="constraints">All constraints from system view.</param>
        protected override void FillForeignKey(IDataReader reader,
                                               Dictionary<string, DbTableBase> tables,
                                               Dictionary<int, ConstraintInfo> constraints)
        {
            // Foreign keys here are read per table by FillTableForeignKeys, so this
            // constraint-based hook throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets constraint data from current reader.
        /// </summary>
        /// <param name="reader">Current reader.</param>
        /// <returns>Constraint debug data.</returns>
        protected override ConstraintRecordData GetConstraintData(IDataReader reader)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets constraint type.
        /// </summary>
        /// <param name="type">Constraint type.</param>
        /// <returns>Hardcoded constraint type.</returns>
        protected override ConstraintType GetConstraintType(string type)
        {
            // Every constraint type maps to Unknown.
            return ConstraintType.Unknown;
        }

        /// <summary>
        /// Read column information in reader
        /// </summary>
        /// <param name="reader">Current reader</param>
        /// <param name="tables">Schema tables into which it will be add</param>
        /// <returns>Column object that fill by information in current record reader</returns>
        protected override DbColumn FillColumnInfo(IDataReader reader, Dictionary<string, DbTableBase> tables)
        {
            // Columns are read per table through the table overload above, so this reader-to-table
            // lookup hook throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Create DbPacke object and fill it data
        /// on current position of data reader.
        /// </summary>
        /// <param name="reader">Current data reader.</param>
        /// <param name="schema">Schema into which packages should be added.</param>
        /// <returns>Filled procedure data.</returns>
        protected override DbPackage CreateAndFillPackage(IDataReader reader, DbSchema schema)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Read procedures and function information from provider, into schema
        /// </summary>
        /// <param name="schema">Schema entity</param>
        /// <param name="packages">Schema packages, that are contain procedures and function records</param>
        protected override void FillProceduresAndFunctions(DbSchema schema, Dictionary<string, DbPackage> packages)
        {
            // No procedures or functions are read; a lazy schema is only flagged as loaded,
            // without any being added.
            LazyDbSchema lazySchema = schema as LazyDbSchema;
            if (lazySchema != null)
            {
                lazySchema.LoadedProceduresAndFunctions = true;
            }
        }

        /// <summary>
        /// Get column object's unique identifier
        /// </summary>
        protected override int GetColumnId(string tableName, string columnName)
        {
            // Lowercasing both names makes "Orders"/"Id" and "orders"/"id" produce the same id.
            return base.GetColumnId(tableName.ToLower(), columnName.ToLower());
        }

        /// <summary>
        /// Gets unique table id.
        /// </summary>
        /// <param name="tableName">Table name.</param>
        /// <returns>Unique table id.</returns>
        protected override string GetTableId(string tableName)
        {
            return tableName.ToLower();
        }

        /// <summary>
        /// Case-insensitive: "yes", "1" and "true" give true; everything else, such as "0" or "no",
        /// gives false.
        /// </summary>
        private bool ConvertToBool(string val)
        {
            switch (val.ToLower())
            {
                case "yes":
                case "1":
                case "true":
                    return true;
                default:
                    return false;
            }
        }

        private void getDataMaxLength(string dataTypeName, out string pureDataType, out int dataMaxLength)
        {
            dataMaxLength = -1;
            pureDataType = dataTypeName;
            // Looks for a word ending in "char", optionally followed by a parenthesized length.
            // For example, "NVARCHAR (50)" gives type "NVARCHAR" and length 50, and "char" gives
            // "char" with length -1.
            var m = Regex.Match(dataTypeName, @"(?<type>\w*char)\s*(\((?<length>\d+)\))*",
                RegexOptions.IgnoreCase);
            // When the pattern matches, only the matched type word is kept and surrounding text is
            // dropped.
            if (m.Groups["type"].Success)
            {
                pureDataType = m.Groups["type"].Value;
                if (m.Groups["length"].Success)
                {
                    dataMaxLength = int.Parse(m.Groups["length"].Value);
                }
            }
            // Removes any parenthesized part still left, e.g. "decimal(10,2)" becomes "decimal"
            // while the length stays -1.
            pureDataType = Regex.Replace(pureDataType, @"\s*\(.*\)\s*", "");
        }
    }

    public class SQLiteMetaDataProviderFactory : IMetaDataProviderFactory
    {
        /// <summary>
        /// The version and connection string builder are ignored; every provider gets the shared
        /// SQLiteServerInfo instance.
        /// </summary>
        public MetaDataProvider Create(Version version, DbConnection connection, DbConnectionStringBuilder connectionStringBuilder)
        {
            return new SQLiteMetaDataProvider(SQLiteServerInfo.Instance, connection);
        }
    }
}
