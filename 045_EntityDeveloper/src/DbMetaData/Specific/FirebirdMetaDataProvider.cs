/*
 * Reads Firebird catalog query results row by row and turns them into schema objects: tables and
 * views, columns, key constraints, foreign keys, and stored routines with their parameters. The
 * base MetaDataProvider calls the protected overrides with an open reader, and every column
 * position comes from a constant on FirebirdMetaDataSyntax. Names and comments are trimmed of
 * trailing spaces before use, so that they match the keys built from them with GetTableId and
 * GetConstraintId. GetServerDataType turns a numeric type code and sub-type into an SQL type name,
 * and both columns and routine parameters use it. Routines load in two passes:
 * FillAndGetRoutinesList first creates procedures and functions keyed by name, then
 * ProcessArguments attaches each parameter row to its routine.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using EntityDeveloper.DbMetaData.Data;
using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;
using Syntax = EntityDeveloper.DbMetaData.MetadataSyntaxProvider.FirebirdMetaDataSyntax;

namespace EntityDeveloper.DbMetaData.Specific
{
    internal class FirebirdMetaDataProvider: MetaDataProvider
    {
        private Version serverVersion;

        public FirebirdMetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, Version serverVersion) :
            base(serverInfo, connection, new FirebirdMetaDataSyntax())
        {
            this.serverVersion = serverVersion;
        }

        public override string GetCurrentCatalog()
        {
            // Connection.Database is treated as a file path, so a database at
            // "C:\data\employee.fdb" gives the catalog name "employee".
            return Path.GetFileNameWithoutExtension(Connection.Database);
        }

        public override string GetCurrentSchema()
        {
            // An empty schema name is returned for every connection, so all objects fall under a
            // single unnamed schema.
            return "";
        }

        protected override string GetSchemaName(IDataReader reader)
        {
            // This provider never reads schema names from reader rows, and a call here fails at
            // once.
            throw new NotSupportedException();
        }

        protected override DbTableBase FillTableInfo(IDataReader reader, DbSchema schema)
        {
            // The table-type column is read as a boolean: true creates a view and false creates a
            // table.
            var is_view = reader.GetBoolean(Syntax.TABLE_TYPE_TABLEINFO_INDEX);

            // The cast gives both branches of the conditional a common type, so views and tables
            // share the naming code below.
            var table = is_view ? schema.AddNewView() : (DbTableBase) schema.AddNewTable();

            table.Name = reader.GetString(Syntax.TABLE_NAME_TABLEINFO_INDEX).TrimEnd(' ');
            // A missing comment stays null rather than becoming an empty string.
            table.Comment = reader.IsDBNull(Syntax.TABLE_COMMENT_TABLEINFO_INDEX) ? null : reader.GetString(Syntax.TABLE_COMMENT_TABLEINFO_INDEX).TrimEnd(' ');

            return table;
        }

        protected override DbColumn FillColumnInfo(IDataReader reader, Dictionary<string, DbTableBase> tables)
        {
            var tableName = reader.GetString(Syntax.TABLE_NAME_COLUMNSINFO_INDEX).TrimEnd(' ');

            // The trimmed name must give the same id as the one used when the table was added; if
            // no table matches, the dictionary indexer throws instead of returning null.
            var table = tables[GetTableId(tableName)];
            return FillColumnInfo(reader, table);
        }

        protected override DbColumn FillColumnInfo(IDataReader reader, DbTableBase table)
        {
            var column = table.AddNewColumn();

            column.Name = reader.GetString(Syntax.COLUMN_NAME_COLUMNINFO_INDEX).TrimEnd(' ');

            var typeCode = reader.GetInt32(Syntax.COLUMN_DATA_TYPE_INDEX);

            // A missing sub-type becomes -1, which GetServerDataType treats like any sub-type
            // other than 1 or 2, so the plain integer name such as "INTEGER" is produced.
            var subType = !reader.IsDBNull(Syntax.COLUMN_SUBTYPE_TYPE_INDEX) ?
                          reader.GetInt32(Syntax.COLUMN_SUBTYPE_TYPE_INDEX) : -1;

            // The character set is kept for two uses: choosing between the CHAR and NCHAR names,
            // and setting the Unicode flag at the end.
            var charset = !reader.IsDBNull(Syntax.COLUMN_CHARACTER_SET_INDEX) ? 
                          reader.GetString(Syntax.COLUMN_CHARACTER_SET_INDEX).TrimEnd(' ') : null;

            var serverType = GetServerDataType(typeCode, subType, charset);
            var length = -1;
            var precision = -1;
            var scale = -1;

            // Only exact numerics read precision and scale; every other type reads a length
            // instead, so at most one of the two size groups is ever set and the other stays at
            // -1.
            if (serverType.ToUpperInvariant() == "NUMERIC" || serverType.ToUpperInvariant() == "DECIMAL")
            {
                precision = reader.IsDBNull(Syntax.COLUMN_PRECISION_INDEX) ? -1 : reader.GetInt32(Syntax.COLUMN_PRECISION_INDEX);
                // Math.Abs turns a negative stored scale into a positive one, so -2 becomes 2.
                scale = reader.IsDBNull(Syntax.COLUMN_SCALE_INDEX) ? -1 : Math.Abs(reader.GetInt32(Syntax.COLUMN_SCALE_INDEX));
            }
            else
            {
                length = reader.IsDBNull(Syntax.COLUMN_LENGTH_INDEX) ? -1 : reader.GetInt32(Syntax.COLUMN_LENGTH_INDEX);
            }

            // Array columns fold their size into the type string and leave Precision, Scale and
            // MaxLength unassigned. For example, a VARCHAR of length 10 with bounds 1 and 5
            // becomes "VARCHAR(10)[1:5]", and a NUMERIC with precision 9, scale 2 and only an
            // upper bound of 3 becomes "NUMERIC(9, 2)[3]".
            if (!reader.IsDBNull(Syntax.COLUMN_ARRAY_UPPER_BOUND))
            {
                if (length > 0)
                {
                    serverType += string.Format("({0})", length.ToString(CultureInfo.InvariantCulture));
                }
                else if (precision > 0)
                {
                    // A zero or missing scale leaves out the scale part, so precision 9 with scale
                    // 0 gives "(9)".
                    if (scale > 0)
                    {
                        serverType += string.Format("({0}, {1})", precision.ToString(CultureInfo.InvariantCulture), scale.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        serverType += string.Format("({0})", precision.ToString(CultureInfo.InvariantCulture));
                    }
                }

                serverType += "[";
                // Without a lower bound only the upper bound appears inside the brackets, as in
                // "[3]".
                if (!reader.IsDBNull(Syntax.COLUMN_ARRAY_LOWER_BOUND))
                {
                    serverType += reader.GetString(Syntax.COLUMN_ARRAY_LOWER_BOUND) + ":";
                }

                serverType += reader.GetString(Syntax.COLUMN_ARRAY_UPPER_BOUND) + "]";
            }
            else
            {
                // Non-array columns keep the sizes separately, and unread sizes stay at -1.
                column.Precision = precision;
                column.Scale = scale;
                column.MaxLength = length;
            }

            column.ServerDataType = serverType;
            // The final type string, including any array suffix, is what GetTypeFromServerType
            // maps to a CLR type.
            column.DataType = GetTypeFromServerType(
                column.ServerDataType, column.MaxLength, column.Precision, column.Scale, false);


            column.DefaultValue = reader.IsDBNull(Syntax.COLUMN_DEFAULT_INDEX) ? null : reader.GetString(Syntax.COLUMN_DEFAULT_INDEX);

            // Firebird stores default values as DDL, e.g. DEFAULT 'Kursk'.
            // The DEFAULT keyword and the enclosing quotes are removed to get the raw value: Kursk
            if (!string.IsNullOrEmpty(column.DefaultValue) && column.DefaultValue.StartsWith("DEFAULT", StringComparison.InvariantCultureIgnoreCase))
            {
                // The check above ignores case, so "default 5" is stripped too; after Trim it
                // becomes "5".
                column.DefaultValue = column.DefaultValue.Substring("DEFAULT".Length);
                column.DefaultValue = column.DefaultValue.Trim();
                // Only a value quoted at both ends is unquoted. The length check keeps a lone "'"
                // from being cut to a negative length, and an unquoted default such as "DEFAULT 0"
                // ends as "0".
                if (column.DefaultValue.Length >= 2 && column.DefaultValue.StartsWith("'", StringComparison.Ordinal) && column.DefaultValue.EndsWith("'", StringComparison.Ordinal))
                {
                    column.DefaultValue = column.DefaultValue.Substring(1, column.DefaultValue.Length - 2);
                    column.DefaultValue = column.DefaultValue.Replace("``", "`");
                }
            }
        
            // A column counts as nullable unless the not-null flag is present and true, so a null
            // flag means nullable.
            column.Nullable = reader.IsDBNull(Syntax.COLUMN_IS_NOT_NULL_INDEX) || !reader.GetBoolean(Syntax.COLUMN_IS_NOT_NULL_INDEX);
            column.Comment = reader.IsDBNull(Syntax.COLUMN_COMMENT_INDEX) ? null : reader.GetString(Syntax.COLUMN_COMMENT_INDEX).TrimEnd(' ');

            //Firebird doesn't support Unsigned data types
            column.IsUnsigned = false;
            // Whether the column is a long type is decided by the server info from the final type
            // string, array suffix included.
            column.IsLong = ServerInfo.GetIsLong(column.ServerDataType);
            // Computed columns are flagged both as expressions and as read-only, and a null
            // computed flag means an ordinary column.
            column.IsExpression = !reader.IsDBNull(Syntax.COLUMN_COMPUTED_INDEX) && reader.GetBoolean(Syntax.COLUMN_COMPUTED_INDEX);
            column.IsReadOnly = column.IsExpression;
            column.Collation = reader.IsDBNull(Syntax.COLUMN_COLLATION_NAME_INDEX) ? null : reader.GetString(Syntax.COLUMN_COLLATION_NAME_INDEX).TrimEnd(' ');

            // Unicode is set only for string-typed columns that have a character set; UNICODE_FSS
            // or UTF8 gives true, and every other case gives false.
            if (column.DataType == typeof(string) && !string.IsNullOrEmpty(charset))
            {
                column.Unicode = IsUnicode(charset);
            }
            else
            {
                column.Unicode = false;
            }

            return column;
        }

        /// <summary>
        /// Maps a Firebird type code to a type name. For the three integer codes, sub-type 1 or 2
        /// means an exact numeric kept in that integer, so code 8 with sub-type 1 gives "NUMERIC"
        /// and with sub-type -1 gives "INTEGER". Any code not listed gives "UNKNOWN".
        /// </summary>
        private string GetServerDataType(int typeCode, int subType, string charset)
        {
            switch (typeCode)
            {
                case 7: //smallint
                    if (subType == 1)
                    {
                        return "NUMERIC";
                    }
                    else if (subType == 2)
                    {
                        return "DECIMAL";
                    }
                    else
                    {
                        return "SMALLINT";
                    }

                case 8: //int
                    if (subType == 1)
                    {
                        return "NUMERIC";
                    }
                    else if (subType == 2)
                    {
                        return "DECIMAL";
                    }
                    else
                    {
                        return "INTEGER";
                    }

                case 10://float    
                    return "FLOAT";

                case 16: //bigint                   
                    if (subType == 1)
                    {
                        return "NUMERIC";
                    }
                    else if (subType == 2)
                    {
                        return "DECIMAL";
                    }
                    else
                    {
                        return "BIGINT";
                    }

                case 12: //date
                    return "DATE";

                case 13://time
                    return "TIME";

                case 35: //datetime
                    return "TIMESTAMP";

                case 14://char
                    // The comparison ignores case, and a null charset never equals the name, so a
                    // null charset gives the plain "CHAR".
                    if (string.Equals(charset, "ISO8859_1", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return "NCHAR";
                    }
                    else
                    {
                        return "CHAR";
                    }

                case 37: //varchar                   
                    if (string.Equals(charset, "ISO8859_1", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return "NCHAR VARYING";
                    }
                    else
                    {
                        return "VARCHAR";
                    }

                case 27: //double
                    return "DOUBLE PRECISION";

                // Blob sub-type 1 is reported as text; all other sub-types, including a missing
                // one (-1), give plain "BLOB".
                case 261: //blob
                    if (subType == 1)
                    {
                        return "BLOB SUB_TYPE TEXT";
                    }
                    else
                    {
                        return "BLOB";
                    }

                case 11:
                    return "DFLOAT";

                case 9:
                    return "QUAD";

                case 45:
                    return "BLOB_ID";

                case 40:
                    return "CSTRING";

                default:
                    return "UNKNOWN";
            }
        }

        private bool IsUnicode(string charcterSetName)
        {
            // Null or empty names give false before any comparison is made.
            if (string.IsNullOrEmpty(charcterSetName))
            {
                return false;
            }

            // Only these two set names count as Unicode, compared without regard to case, so
            // "utf8" also gives true.
            if (string.Equals(charcterSetName, "UNICODE_FSS", StringComparison.InvariantCultureIgnoreCase) ||
                string.Equals(charcterSetName, "UTF8", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        protected override ConstraintRecordData GetConstraintData(IDataReader reader)
        {
            // Each value is trimmed of trailing spaces, so Type can match the exact literals in
            // GetConstraintType and the names can match the ids built from other rows.
            return new ConstraintRecordData
            {
                 TableName = reader.GetString(Syntax.TABLE_NAME_KEYINFO_INDEX).TrimEnd(' '),
                 ColumnName = reader.GetString(Syntax.COLUMN_NAME_KEYINFO_INDEX).TrimEnd(' '),
                 Type = reader.GetString(Syntax.CONSTRAINT_TYPE_INDEX).TrimEnd(' '),
                 Name = reader.GetString(Syntax.CONSTRAINT_NAME_INDEX).TrimEnd(' ') 
            };
        }

        /// <summary>
        /// Builds a foreign key from one row by looking up both the key's own constraint and the
        /// unique or primary constraint it points to, both taken from the constraints dictionary.
        /// That dictionary must already hold both of them by the time this row is read.
        /// </summary>
        protected override void FillForeignKey(
            IDataReader reader, 
            Dictionary<string, DbTableBase> tables, 
            Dictionary<int, ConstraintInfo> constraints)
        {
            var constraintName = reader.GetString(Syntax.CONSTRAINT_NAME_FK_INDEX).TrimEnd(' ');
            var uniqueConstraintName = reader.GetString(Syntax.RELATION_CONSTRAIN_NAME_FK_INDEX).TrimEnd(' ');
            // A missing rule becomes an empty string before it is passed to GetChangeAction.
            var deleteRule = reader.IsDBNull(Syntax.DELETE_RULE_FK_INDEX) ? string.Empty : reader.GetString(Syntax.DELETE_RULE_FK_INDEX).TrimEnd(' ');
            var updateRule = reader.IsDBNull(Syntax.UPDATE_RULE_FK_INDEX) ? string.Empty : reader.GetString(Syntax.UPDATE_RULE_FK_INDEX).TrimEnd(' ');
            ConstraintInfo constraint, uniqueConstraint;
            int constraintId, uniqueConstraintId;

            // Any failure while resolving either constraint, such as a name missing from the
            // dictionary, makes the row be skipped without adding a foreign key.
            try
            {
                constraintId = GetConstraintId(constraintName);
                uniqueConstraintId = GetConstraintId(uniqueConstraintName);
                constraint = constraints[constraintId];
                uniqueConstraint = constraints[uniqueConstraintId];
            }
            catch
            {
                return;
            }

            // The "as DbTable" cast gives null when the owning entry is a view, and the foreign
            // key is then dropped.
            var table = tables[GetTableId(constraint.TableName)] as DbTable;

            if (table == null)
            {
                return;
            }

            var foreignKey = table.AddNewForeignKey();

            foreignKey.Name = constraintName;
            // The referenced table is null when its entry is not a DbTable.
            foreignKey.ReferencedTable = tables[GetTableId(uniqueConstraint.TableName)] as DbTable;
            foreignKey.DeleteAction = GetChangeAction(deleteRule);
            foreignKey.UpdateAction = GetChangeAction(updateRule);

            // Columns pair up by position: the i-th key column references the i-th column of the
            // referenced constraint. The referenced constraint therefore needs at least as many
            // columns as the key has.
            for (int i = 0; i < constraint.Columns.Count; i++)
            {
                foreignKey.Columns.Add(constraint.Columns[i]);
                foreignKey.ReferencedColumns.Add(uniqueConstraint.Columns[i]);
            }
        }

        protected override ConstraintType GetConstraintType(string type)
        {
            // The match is exact and case-sensitive, so any other text, such as "CHECK", gives
            // Unknown.
            switch (type)
            {
                case "PRIMARY KEY":
                    return ConstraintType.PrimaryKey;
                case "UNIQUE":
                    return ConstraintType.Unique;
                case "FOREIGN KEY":
                    return ConstraintType.ForeignKey;
                default:
                    return ConstraintType.Unknown;
            }
        }

        protected override DbPackage CreateAndFillPackage(IDataReader reader, DbSchema schema)
        {
            // Packages are not read for this provider, and a call here fails at once.
            throw new NotSupportedException();
        }

        /// <summary>
        /// If a lazy schema has already loaded its routines, the name map is rebuilt from its
        /// existing procedures and functions without a new query. Otherwise both lists are cleared
        /// and filled again from the server. A procedure and a function with the same name make
        /// Dictionary.Add throw.
        /// </summary>
        protected override void FillProceduresAndFunctions(DbSchema schema, Dictionary<string, DbPackage> packages)
        {
            Dictionary<string, DbProcedureBase> routinesList;
            
            var lazySchema = schema as LazyDbSchema;
            if (lazySchema != null && lazySchema.LoadedProceduresAndFunctions)
            {
                routinesList = new Dictionary<string, DbProcedureBase>();
                foreach (var procedure in lazySchema.Procedures)
                {
                    routinesList.Add(procedure.Name, procedure);
                }
                foreach (var function in lazySchema.Functions)
                {
                    routinesList.Add(function.Name, function);
                }
            }
            else
            {
                schema.ClearFunctions();
                schema.ClearProcedures();

                routinesList = FillAndGetRoutinesList(schema);
            }

            // The flag is set on both paths, so later calls reuse the loaded routines instead of
            // querying again.
            if (lazySchema != null)
            {
                lazySchema.LoadedProceduresAndFunctions = true;
            }

            // Parameters are read again on both paths, and rows are matched to routines through
            // the name map.
            ProcessArguments(schema, routinesList);
        }

        /// <summary>
        /// The number of outputs on each row decides the kind of routine: 0 makes a stored
        /// procedure, 1 a scalar function, and more a table-valued function, so 3 outputs give a
        /// table-valued function. A null count counts as 0, and a repeated name makes
        /// Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, DbProcedureBase> FillAndGetRoutinesList(DbSchema schema)
        {
            var routinesList = new Dictionary<string, DbProcedureBase>();
            var command = this.Connection.CreateCommand();

            command.CommandText = QueryTextProvider.GetRoutinesDescribeSql(Database, schema.Name);
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    string procedureName = reader.GetString(Syntax.PROCEDURE_NAME_ROUTINES_INDEX).TrimEnd(' ');
                    int outputParameters = reader.IsDBNull(Syntax.PROCEDURE_OUTPUTS_ROUTINES_INDEX) ? 0 : reader.GetInt32(Syntax.PROCEDURE_OUTPUTS_ROUTINES_INDEX);
                    bool isFunction = outputParameters > 0;

                    DbProcedureBase routine;
                    if (isFunction)
                    {
                        var function = schema.AddNewFunction();
                        if (outputParameters == 1)
                        {
                            function.FunctionType = FunctionType.ScalarValuedFunction;
                        }
                        else
                        {
                            function.FunctionType = FunctionType.TableValuedFunction;
                        }
                        routine = function;
                    }
                    else
                    {
                        routine = schema.AddNewProcedure();
                        routine.FunctionType = FunctionType.StoredProcedure;
                    }
                    routine.Name = procedureName;
                    routine.Comment = reader.IsDBNull(Syntax.PROCEDURE_DESCRIPTION_ROUTINES_INDEX) ? null : reader.GetString(Syntax.PROCEDURE_DESCRIPTION_ROUTINES_INDEX).TrimEnd(' ');
                    routinesList.Add(procedureName, routine);
                }
            }
            return routinesList;
        }

        private void ProcessArguments(DbSchema schema, Dictionary<string, DbProcedureBase> routinesList)
        {
            var command = this.Connection.CreateCommand();
            command.CommandText = QueryTextProvider.GetParametersDescribeSql(Database, schema.Name);
            using (var reader = command.ExecuteReader())
            {
                // Parameter rows whose routine is not in the map are skipped.
                while (reader.Read())
                {
                    string procedureName = reader.GetString(Syntax.PROCEDURE_NAME_PARAMETERS_INDEX).TrimEnd(' ');
                    if (routinesList.ContainsKey(procedureName))
                    {
                        DbProcedureBase procedure = routinesList[procedureName];
                        ProcessArgument(reader, procedure);
                    }
                }
            }
        }

        private void ProcessArgument(IDataReader reader, DbProcedureBase routine)
        {
            string paramName = reader.IsDBNull(Syntax.PARAMETER_NAME_PARAMETERS_INDEX) ? string.Empty : reader.GetString(Syntax.PARAMETER_NAME_PARAMETERS_INDEX).TrimEnd(' ');
            // Direction 1 marks an output, and a null direction is taken as input.
            bool isOutput = !reader.IsDBNull(Syntax.DIRECTION_PARAMETERS_INDEX) && reader.GetInt32(Syntax.DIRECTION_PARAMETERS_INDEX) == 1;
            int typeCode = reader.GetInt32(Syntax.PARAMETER_DATA_TYPE_PARAMETERS_INDEX);
            int subType = !reader.IsDBNull(Syntax.PARAMETER_SUBTYPE_TYPE_PARAMETERS_INDEX) ? reader.GetInt32(Syntax.PARAMETER_SUBTYPE_TYPE_PARAMETERS_INDEX) : -1;
            // An empty charset is passed, so character parameters always get the CHAR or VARCHAR
            // names and never the NCHAR forms.
            var serverType = GetServerDataType(typeCode, subType, "");

            if (!reader.IsDBNull(Syntax.PARAMETER_ARRAY_UPPER_BOUND_PARAMETERS_INDEX))
            {
                serverType += "[";
                if (!reader.IsDBNull(Syntax.PARAMETER_ARRAY_LOWER_BOUND_PARAMETERS_INDEX))
                {
                    serverType += reader.GetString(Syntax.PARAMETER_ARRAY_LOWER_BOUND_PARAMETERS_INDEX) + ":";
                }
                serverType += reader.GetString(Syntax.PARAMETER_ARRAY_UPPER_BOUND_PARAMETERS_INDEX) + "]";
            }

            int length = -1;
            int precision = -1;
            int scale = -1;

            if (serverType.ToUpperInvariant() == "NUMERIC" || serverType.ToUpperInvariant() == "DECIMAL")
            {
                precision = reader.IsDBNull(Syntax.PARAMETER_PRECISION_PARAMETERS_INDEX) ? -1 : reader.GetInt32(Syntax.PARAMETER_PRECISION_PARAMETERS_INDEX);
                scale = reader.IsDBNull(Syntax.PARAMETER_SCALE_PARAMETERS_INDEX) ? -1 : Math.Abs(reader.GetInt32(Syntax.PARAMETER_SCALE_PARAMETERS_INDEX));
            }
            else
            {
                length = reader.IsDBNull(Syntax.PARAMETER_LENGTH_PARAMETERS_INDEX) ? -1 : reader.GetInt32(Syntax.PARAMETER_LENGTH_PARAMETERS_INDEX);
            }

            string desc = reader.IsDBNull(Syntax.PARAMETER_COMMENT_PARAMETERS_INDEX) ? null : reader.GetString(Syntax.PARAMETER_COMMENT_PARAMETERS_INDEX).TrimEnd(' ');            

            if (isOutput)
            {
                // Output rows can only belong to routines made as functions (output count above
                // 0); an output on anything else throws ArgumentException.
                var function = routine as DbFunction;
                if (function == null)
                {
                    throw new ArgumentException("routine");
                }
                // A scalar function takes its single output as the return type, while each output
                // of a table-valued function becomes one result column.
                if (function.FunctionType == FunctionType.ScalarValuedFunction)
                {
                    function.ReturnType = serverType;
                    function.ReturnDataType = GetTypeFromServerType(serverType, length, precision, scale, false);
                    function.ReturnTypeLength = length;
                    function.ReturnTypePrecision = precision;
                    function.ReturnTypeScale = scale;
                }
                else
                {
                    // Result columns follow the column rule for nullability: a null not-null flag
                    // means nullable.
                    var dbColumn = new DbColumn(function)
                    {
                        Name = paramName,
                        IsUnsigned = false,
                        ServerDataType = serverType,
                        DataType = GetTypeFromServerType(serverType, length, precision, scale, false),
                        MaxLength = length,
                        Precision = precision,
                        Scale = scale,
                        Nullable = reader.IsDBNull(Syntax.PARAMETER_IS_NOT_NULL_PARAMETERS_INDEX) || !reader.GetBoolean(Syntax.PARAMETER_IS_NOT_NULL_PARAMETERS_INDEX),
                        Comment = desc,
                    };

                    function.ResultColumns.Add(dbColumn);
                }
            }
            else
            {
                var parameter = routine.AddNewParameter();

                parameter.Name = paramName;
                // Every parameter added here is an input, because outputs were handled above as
                // return types or result columns.
                parameter.ParameterDirection = ParameterDirection.Input;
                parameter.IsUnsigned = false;
                // The stored position is shifted up by one, so 0 becomes 1, and a missing position
                // becomes -1.
                parameter.Position = reader.IsDBNull(Syntax.POSITION_PARAMETERS_INDEX) ? -1 : Convert.ToInt32(reader.GetValue(Syntax.POSITION_PARAMETERS_INDEX)) + 1;
                parameter.Comment = desc;
                parameter.ServerDataType = serverType;
                parameter.DataType = GetTypeFromServerType(serverType, length, precision, scale, false);
                parameter.Length = length;
                parameter.Precision = precision;
                parameter.Scale = scale;
            }
        }
    }
}
