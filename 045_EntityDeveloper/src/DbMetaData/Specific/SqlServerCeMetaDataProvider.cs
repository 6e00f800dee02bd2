namespace EntityDeveloper.DbMetaData.Specific
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using DbColumn = EntityDeveloper.DbColumn;
    using System.IO;
    using EntityDeveloper.DbMetaData.Data;
    using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;
    using Syntax = EntityDeveloper.DbMetaData.MetadataSyntaxProvider.SqlServerCeMetaDataSyntax;

    /// <summary>
    /// Specific part of the base class MetaDataProvider for SQL Server Compact
    /// </summary>
    internal class SqlServerCeMetaDataProvider : MetaDataProvider
    {
        /// <summary>
        /// Ctr
        /// </summary>
        public SqlServerCeMetaDataProvider(ServerInfoBase serverInfo, DbConnection connection)
            : base(serverInfo, connection, new SqlServerCeMetaDataSyntax())
        {
        }

        /// <summary>
        /// Gets target database name from server connection.
        /// </summary>
        /// <returns>Current Datebase/Catalog Name</returns>
        public override string GetCurrentCatalog()
        {
            // SQL Server Compact reports the database as a file path, so the catalog name is the
            // file name without its extension, for example "Northwind" from
            // "C:\data\Northwind.sdf".
            return Path.GetFileNameWithoutExtension(Connection.Database);
        }

        public override string GetCurrentSchema()
        {
            // SQL Server Compact has no schemas, so the schema name is always empty.
            return "";
        }

        /// <summary>
        /// Gets Schema Name in Reader
        /// </summary>
        /// <param name="reader">Current reader</param>
        /// <returns>Current Schema Name</returns>
        protected override string GetSchemaName(IDataReader reader)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Read information about current table
        /// </summary>
        /// <param name="reader">Current reader</param>
        /// <param name="schema">Current schema</param>
        /// <returns>Table or view object</returns>
        protected override DbTableBase FillTableInfo(IDataReader reader, DbSchema schema)
        {
            // This is an exact, case-sensitive match against uppercase "VIEW".
            bool isView = string.Compare(reader.GetString(Syntax.TABLE_TYPE_INDEX), "VIEW") == 0;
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

        /// <summary>
        /// Read column information in reader
        /// </summary>
        /// <param name="reader">Current reader</param>
        /// <param name="tables">Schema tables into which it will be add</param>
        /// <returns>Column object that fill by information in current record reader</returns>
        protected override DbColumn FillColumnInfo(IDataReader reader, Dictionary<string, DbTableBase> tables)
        {
            var tableName = reader.GetString(Syntax.TABLE_NAME_COLUMNSINFO_INDEX);
            // The presence check uses the raw table name, while the lookup below goes through
            // GetTableId, so both must produce the same key.
            if (!tables.ContainsKey(tableName))
            {
                return null;
            }
            DbTableBase table = tables[GetTableId(tableName)];

            return FillColumnInfo(reader, table);
        }

        protected override DbColumn FillColumnInfo(IDataReader reader,DbTableBase table)
        {
            DbColumn column = table.AddNewColumn();
            column.Name = reader.GetString(Syntax.COLUMN_NAME_COLUMNINFO_INDEX);

            column.ServerDataType = reader.GetString(Syntax.COLUMN_DATA_TYPE_INDEX);
            // A null character length, which applies to non-character types, is stored as -1.
            column.MaxLength = reader.IsDBNull(Syntax.COLUMN_LENGTH_INDEX) ? -1 : reader.GetInt32(Syntax.COLUMN_LENGTH_INDEX);
            column.DefaultValue = reader.IsDBNull(Syntax.COLUMN_DEFAULT_INDEX) ? null : reader.GetString(Syntax.COLUMN_DEFAULT_INDEX);
            column.IsIdentity = ConvertToBool(reader[Syntax.COLUMN_IDENTITY_INDEX].ToString());
            column.Nullable = ConvertToBool(reader[Syntax.COLUMN_IS_NULLABLE_INDEX].ToString());
            column.IsExpression = false;
            column.IsUnsigned = false;
            column.IsLong = ServerInfo.GetIsLong(column.ServerDataType);

            column.Precision = reader.IsDBNull(Syntax.COLUMN_PRECISION_INDEX) ? -1 : reader.GetInt16(Syntax.COLUMN_PRECISION_INDEX);
            column.Scale = reader.IsDBNull(Syntax.COLUMN_SCALE_INDEX) ? -1 : reader.GetInt16(Syntax.COLUMN_SCALE_INDEX);
            column.DataType = GetTypeFromServerType(column.ServerDataType, column.MaxLength, column.Precision, column.Scale, false);

            if (column.DataType == typeof(string))
            {
                // All strings in SQLCE are Unicode
                column.Unicode = true;
            }
            else
            {
                column.Unicode = false;
            }
            column.IsRowVersion = string.Compare(column.ServerDataType, "timestamp", true) == 0 || string.Compare(column.ServerDataType, "rowversion",true) == 0;
            // Rowversion and timestamp columns are filled in by the server, so they are marked
            // read-only.
            column.IsReadOnly = column.IsRowVersion;

            return column;
        }

        /// <summary>
        /// Gets constraint data from current reader.
        /// </summary>
        /// <param name="reader">Current reader.</param>
        /// <returns>Constraint debug data.</returns>
        protected override ConstraintRecordData GetConstraintData(IDataReader reader)
        {
            return new ConstraintRecordData
                       {
                           TableName = reader.GetString(Syntax.TABLE_NAME_KEYINFO_INDEX),
                           ColumnName = reader.GetString(Syntax.COLUMN_NAME_KEYINFO_INDEX),
                           Type = reader.GetString(Syntax.CONSTRAINT_TYPE_INDEX),
                           Name = reader.GetString(Syntax.CONSTRAINT_NAME_INDEX)
                       };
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
            var fkName = reader.GetString(Syntax.CONSTRAINT_NAME_FK_INDEX);
            var refName = reader.GetString(Syntax.RELATION_CONSTRAIN_NAME_FK_INDEX);
            var delAction = reader.IsDBNull(Syntax.DELETE_RULE_FK_INDEX) ? string.Empty : reader.GetString(Syntax.DELETE_RULE_FK_INDEX);
            var updAction = reader.IsDBNull(Syntax.UPDATE_RULE_FK_INDEX) ? string.Empty : reader.GetString(Syntax.UPDATE_RULE_FK_INDEX);

            ConstraintInfo constraint;
            ConstraintInfo constraintReferenced;
            try
            {
                // Either lookup failing, for example because a constraint was never collected,
                // causes the whole foreign key to be skipped silently.
                var fkId = GetConstraintId(fkName);
                var fkRefId = GetConstraintId(refName);

                constraint = constraints[fkId];
                constraintReferenced = constraints[fkRefId];
            }
            catch
            {
                return;
            }
            // The indexer throws if the owning table is not among the loaded tables. The null
            // check only filters out views.
            var dbTable = tables[GetTableId(constraint.TableName)] as DbTable;
            if (dbTable == null)
            {
                return;
            }
            DbForeignKey fk = dbTable.AddNewForeignKey();
            fk.Name = fkName;
            // This indexer likewise throws if the referenced table was not loaded.
            fk.ReferencedTable = tables[GetTableId(constraintReferenced.TableName)] as DbTable;
            fk.DeleteAction = GetChangeAction(delAction);
            fk.UpdateAction = GetChangeAction(updAction);

            // Columns are paired by position, so both constraints must list their columns in
            // matching order. Index i throws if the referenced constraint has fewer columns.
            for (int i = 0; i < constraint.Columns.Count; i++)
            {
                fk.Columns.Add(constraint.Columns[i]);
                fk.ReferencedColumns.Add(constraintReferenced.Columns[i]);
            }
        }

        /// <summary>
        /// Gets constraint type.
        /// </summary>
        /// <param name="type">Constraint type.</param>
        /// <returns>Hardcoded constraint type.</returns>
        protected override ConstraintType GetConstraintType(string type)
        {

            // Matching is exact and case-sensitive. Foreign keys are mapped to Unknown here
            // because they are read separately by FillForeignKey.
            switch (type)
            {
                case "PRIMARY KEY":
                    return ConstraintType.PrimaryKey;
                case "UNIQUE":
                    return ConstraintType.Unique;
                default:
                    return ConstraintType.Unknown;
            }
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
        {}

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

        protected override List<CrossSchemaRelationRecord> GetCrossSchemaRelations(List<DbSchema> schemas)
        {
            // A single SQL Server Compact file has no schemas, so no cross-schema relations can
            // exist.
            return null;
        }
    }

    public class SqlServerCeMetaDataProviderFactory : IMetaDataProviderFactory
    {
        public MetaDataProvider Create(Version version, DbConnection connection, DbConnectionStringBuilder connectionStringBuilder)
        {
            return new SqlServerCeMetaDataProvider(SqlCeServerInfo.Instance, connection);
        }
    }
}
