/*
 * Reads Oracle schema metadata through the open connection and builds the DbSchema model from it:
 * tables and views, columns, key and foreign-key constraints, cross-schema relations, packages,
 * procedures and functions. The overrides read each reader row by fixed column position, so each
 * one must match the column order of the query that produced it. Routines are loaded with two
 * queries: the first lists routines by package and name, and the second streams parameter rows
 * that are grouped per overload version. FillProceduresAndFunctions then turns those groups into
 * schema-level or package-level routines. Lazy schemas and data sources carry flags that decide
 * whether cross-schema relations and routines are reloaded or cleared.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using EntityDeveloper.DbMetaData.Data;
using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;
using EntityDeveloper.DbMetaData.Specific;
using System.Text.RegularExpressions;

namespace EntityDeveloper.DbMetaData.Specific
{
    internal class OracleMetaDataProvider : MetaDataProvider
    {
        #region Initialization

        /// <summary>
        /// The metadata syntax is built from the server version, so version-dependent SQL comes
        /// from that OracleMetaDataSyntax instance.
        /// </summary>
        public OracleMetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, Version serverVersion)
            : base(serverInfo, connection, new OracleMetaDataSyntax(serverVersion))
        {
        }

        #endregion

        #region Public overrided

        public override string GetCurrentCatalog()
        {
            // No catalog level is used by this provider, so callers always get an empty name.
            return "";
        }

        public override string GetCurrentSchema()
        {
            var command = Connection.CreateCommand();
            // CURRENT_SCHEMA is the schema that unqualified names resolve to in the session, which
            // can differ from the login user after ALTER SESSION SET CURRENT_SCHEMA.
            command.CommandText = "select SYS_CONTEXT ('USERENV', 'CURRENT_SCHEMA') from dual";
            return Convert.ToString(command.ExecuteScalar());
        }

        public override void FillDbTablesAndViews(DbSchema schema)
        {
            // The base call runs first so the tables exist before relations that point at them are
            // attached.
            base.FillDbTablesAndViews(schema);
            var lazySchema = schema as LazyDbSchema;
            // For a lazy schema, cross-schema relations are filled only while its
            // IsCrossSchemaRelationLoaded flag is false. A non-lazy schema gets them from
            // FillSchemasList instead.
            if (lazySchema != null && !lazySchema.IsCrossSchemaRelationLoaded)
                FillCrossSchemaRelations(new List<DbSchema> { schema });
        }

        #endregion

        #region Protected overided

        protected override void FillSchemasList(DbDataSource dataSource, List<DbSchema> schemas)
        {
            // Non-lazy data sources load cross-schema relations for the whole source right after
            // the schema list. Lazy ones defer this to FillDbTablesAndViews.
            base.FillSchemasList(dataSource, schemas);
            var lazyDataSource = dataSource as LazyDbDataSource;
            if(lazyDataSource == null)
            {
                try
                {
                    // Any exception from this load is swallowed, so the schema list already filled
                    // by the base call is still kept.
                    FillCrossSchemaRelations(dataSource);
                }
                catch 
                {
                }
            }
        }

        protected override List<CrossSchemaRelationRecord> GetCrossSchemaRelations(List<DbSchema> schemas)
        {
            // Returns null, not an empty list, when there are no schemas to query.
            if (schemas == null || schemas.Count == 0)
                return null;

            // SchemaRelations
            var dataSource = schemas[0].DataSource;
            // Each name becomes a single-quoted SQL literal with embedded quotes doubled. For HR
            // and O'NEIL the condition is ('HR','O''NEIL'), and a null name becomes ''.
            var schemaNames = schemas
                .Select(schema => "'" + (schema.Name ?? string.Empty).Replace("'", "''") + "'");
            var schemaCondition = "(" + string.Join(",", schemaNames.ToArray()) + ")";
            var list = new List<CrossSchemaRelationRecord>();
            // Seeds the previous-row key with a value that a real schema$table$constraint key is
            // unlikely to hash to, so the first row starts a record.
            var currentConstraintId = string.Empty.GetHashCode();
            CrossSchemaRelationRecord relationRecord = null;
            var command = Connection.CreateCommand();
            // The result columns are read by position: 0 schema, 1 constraint, 2 referenced
            // schema, 4 table, 5 column, 6 referenced table, 7 referenced column, 8 delete rule.
            command.CommandText = QueryTextProvider.GetCrossSchemaRelationDescribeSql(dataSource.Name, schemaCondition);
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var schemaName = reader.GetString(0);
                    var tableName = reader.GetString(4);
                    var constraintName = reader.GetString(1);
                    // A new record starts whenever this composite hash differs from the previous
                    // row's. The rows of one multi-column constraint must therefore arrive one
                    // after another, and each following row only appends its column pair.
                    var id = (schemaName + "$" + tableName + "$" + constraintName).GetHashCode();
                    if (id != currentConstraintId)
                    {
                        currentConstraintId = id;
                        relationRecord = new CrossSchemaRelationRecord();
                        relationRecord.ConstraintName = constraintName;
                        relationRecord.RelationConstraintName = reader.GetString(1);
                        relationRecord.SchemaName = schemaName;
                        relationRecord.RelationSchemaName = reader.GetString(2);
                        relationRecord.TableName = tableName;
                        relationRecord.RelationTableName = reader.GetString(6);
                        relationRecord.Delete_Rule = GetChangeAction(reader.GetString(8));
                        list.Add(relationRecord);
                    }
                    // End if

                    if (relationRecord != null)
                    {
                        // Column pairs are appended in row order, so ColumnNames[i] corresponds to
                        // RelationColumnNames[i].
                        relationRecord.ColumnNames.Add(reader.GetString(5));
                        relationRecord.RelationColumnNames.Add(reader.GetString(7));
                    }
                    // End if
                }
                // End while
            }
            // End using
            return list;
        }

        protected override void FillProceduresAndFunctions(DbSchema schema, Dictionary<string, DbPackage> packages)
        {
            var lazySchema = schema as LazyDbSchema;
            // Existing routines are cleared unless a lazy schema already has
            // LoadedProceduresAndFunctions set.
            if (lazySchema == null || !lazySchema.LoadedProceduresAndFunctions)
            {
                schema.ClearProcedures();
                schema.ClearFunctions();
            }
            // End if

            var list = GetRoutinesMetaData(Database, schema.Name);
            foreach (var procedureMetaData in list)
            {
                // A routine with no parameter rows has no overload entries, so it is added as a
                // plain schema procedure with overload version "0". It gets no arguments and no
                // return type.
                if (procedureMetaData.OverloadedRoutines.Count == 0)
                {
                    var procedure = schema.AddNewProcedure();
                    procedure.Comment = procedureMetaData.Comment;
                    procedure.Name = procedureMetaData.Name;
                    procedure.OverloadVersion = "0";
                    procedure.FunctionType = FunctionType.StoredProcedure;
                }
                else
                {
                    foreach (var overloadedData in procedureMetaData.OverloadedRoutines.Values)
                    {
                        DbProcedureBase dbFunction;
                        // A routine goes under its package only when that package was passed in.
                        // Otherwise it is added directly to the schema, split into function or
                        // procedure by IsFunction.
                        if (packages != null && packages.ContainsKey(procedureMetaData.PackageName))
                        {
                            var dbPackage = packages[procedureMetaData.PackageName];
                            if (overloadedData.IsFunction)
                            {
                                dbFunction = packages[procedureMetaData.PackageName].AddNewFunction();
                            }
                            else
                            {
                                dbFunction = packages[procedureMetaData.PackageName].AddNewProcedure();
                            }
                        }
                        else if(overloadedData.IsFunction)
                        {
                            dbFunction = schema.AddNewFunction();
                        }
                        else
                        {
                            dbFunction = schema.AddNewProcedure();
                        }

                        dbFunction.Comment = procedureMetaData.Comment;
                        // Overloads with a version get it appended to the name, for example
                        // GET_RATE with version 2 becomes GET_RATE:2. The empty version used for
                        // non-overloaded routines keeps the bare name.
                        if(!string.IsNullOrEmpty(overloadedData.OverloadVersion))
                        {
                            dbFunction.Name = procedureMetaData.Name + ":" + overloadedData.OverloadVersion.ToString();
                            
                        }
                        else
                        {
                            dbFunction.Name = procedureMetaData.Name;
                        }
                        dbFunction.OverloadVersion = overloadedData.OverloadVersion;
                        dbFunction.FunctionType = overloadedData.RoutineType;

                        // Fill arguments
                        if (overloadedData.Arguments != null)
                        {
                            foreach (var argument in overloadedData.Arguments)
                            {
                                // Arguments without both a name and a data type are not added as
                                // parameters.
                                if (!string.IsNullOrEmpty(argument.Name) && !string.IsNullOrEmpty(argument.DataType))
                                {
                                    AddArgument(dbFunction, argument);
                                }
                            }
                        }

                        // Return type
                        if (overloadedData.IsFunction)
                        {
                            if (overloadedData.ReturnValue != null)
                            {
                                // Only functions get a return type, and only when ProcessArgument
                                // captured a return-value row.
                                AssignReturnValue(dbFunction as DbFunction, overloadedData.ReturnValue);
                            }
                        }
                    }
                }
            }

            // Marks the lazy schema so the next call does not clear what was just loaded.
            if (lazySchema != null)
                lazySchema.LoadedProceduresAndFunctions = true;
        }

        protected override string GetSchemaName(IDataReader reader)
        {
            return reader.GetString(0);
        }

        protected override DbTableBase FillTableInfo(IDataReader reader, DbSchema schema)
        {
            var name = reader.GetString(0);
            // Any object type other than TABLE, compared case-insensitively, is added as a view.
            var isView = string.Compare(reader.GetString(2), "TABLE", true) != 0;
            DbTableBase table;
            if(isView)
            {
                table = schema.AddNewView();
            }
            else
            {
                table = schema.AddNewTable();
            }
            table.Name = name;
            table.Comment = reader.GetValue(1) as string;
            return table;
        }

        protected override DbColumn FillColumnInfo(IDataReader reader, Dictionary<string, DbTableBase> tables)
        {
            var tableName = reader.GetString(0);
            // Rows for tables not in the dictionary yield null instead of a column.
            if (tables.ContainsKey(GetTableId(tableName)))
            {
                var table = tables[GetTableId(tableName)];
                return FillColumnInfo(reader, table);
            }
            return null;
        }

        /// <summary>
        /// Reader columns by position: 1 name, 3 nullable flag, 4 data type, 5 length, 6 precision,
        /// 7 scale, 8 default, 9 character-set name, 10 comment, 11 identity flag.
        /// </summary>
        protected override DbColumn FillColumnInfo(IDataReader reader, DbTableBase table)
        {
            var column = table.AddNewColumn();
            column.Name = reader.GetString(1);
            column.ServerDataType = reader.IsDBNull(4) ? string.Empty : reader.GetString(4);
            // Parenthesised parts are removed before any type checks, so TIMESTAMP(6) WITH TIME
            // ZONE becomes TIMESTAMP WITH TIME ZONE.
            column.ServerDataType = ClearServerType(column.ServerDataType);
            // Character and RAW types take their size from the length column. All other types take
            // precision and scale, with NULL mapped to -1.
            if (IsLengthUsed(column.ServerDataType))
            {
                column.MaxLength = Convert.ToInt32(reader.GetValue(5));
            }
            else
            {
                column.Precision = reader.IsDBNull(6) ? -1 : Convert.ToInt32(reader.GetValue(6));
                column.Scale = reader.IsDBNull(7) ? -1 : Convert.ToInt32(reader.GetValue(7));
            }
            column.IsIdentity = ConvertToBool(reader.GetString(11));
            // Identity columns never carry a default value.
            column.DefaultValue = column.IsIdentity || reader.IsDBNull(8) ? null : reader.GetString(8);
            if(!string.IsNullOrEmpty(column.DefaultValue))
                column.DefaultValue = column.DefaultValue.Trim(new[]{' '}).Trim(new[]{'\n'});
            if (column.ServerDataType.ToUpperInvariant().Contains("TIMESTAMP"))
            {
                // For TIMESTAMP types the digit count read as scale is carried as Precision, and
                // Scale is cleared to -1. This happens before the CLR type is resolved, so the
                // mapping sees the moved values.
                column.Precision = column.Scale;
                column.Scale = -1; // setting to null
            }
            column.DataType = GetTypeFromServerType(column.ServerDataType, column.MaxLength, column.Precision, column.Scale, false);
            column.Nullable = ConvertToBool(reader.GetString(3));
            var support = reader.GetValue(9) as string;
            // Unicode is decided by the character-set column alone; see IsUnicode.
            column.Unicode = IsUnicode(support);
            if (!reader.IsDBNull(10))
            {
                column.Comment = reader.GetString(10);
            }
            column.Collation = string.Empty;
            column.IsExpression = false;
            // Only a column that is both named ROWID and of type ROWID counts as a row version,
            // and such a column is also made read-only.
            column.IsRowVersion = string.Compare(column.ServerDataType, "ROWID", true) == 0 &&
                string.Compare(column.Name, "ROWID", true) == 0;
            column.IsReadOnly = column.IsRowVersion;
            column.IsLong = ServerInfo.GetIsLong(column.ServerDataType);
            return column;
        }


        protected override void FillColumnsAndForeignKeys(DbSchema schema, Dictionary<string, DbTableBase> tables)
        {
            // With no tables there is nothing to attach columns or keys to, so no queries are run.
            if(tables.Count == 0)
                return;

            // The order matters: key constraints are built from the filled columns, and foreign
            // keys are built from those constraints.
            var columns = FillColumns(schema, tables);
            var constraints = ProcessColumnKeys(schema, columns);
            if(constraints != null)
                FillForeignKeys(schema, tables, constraints);
            columns.Clear();
            columns = null;
            if (constraints != null)
            {
                var serverOptions = (OracleServerOptions)ServerInfo.GetServerOptions();
                // With the NumericPrimaryKeyAsIdentity server option, every single-column primary
                // key of a numeric type is marked as identity. Composite keys are left unchanged.
                if (serverOptions.NumericPrimaryKeyAsIdentity)
                {
                    foreach (var constraint in constraints.Values.Where(
                        c => c.Type == ConstraintType.PrimaryKey && c.Columns.Count == 1 && IsNumeric(c.Columns[0].ServerDataType)))
                    {
                        constraint.Columns[0].IsIdentity = true;
                    }
                }
                constraints.Clear();
                constraints = null;
            }
        }

        private bool IsNumeric(string serverType)
        {
            // The type names here arrive after ClearServerType, so NUMBER(10,0) is already just
            // NUMBER.
            switch (serverType.ToUpperInvariant())
            {
                case "NUMBER":
                case "INTEGER":
                case "DECIMAL":
                case "DEC":
                case "DOUBLE PRECISION":
                case "BINARY_DOUBLE":
                case "FLOAT":
                case "PL/SQL BOOLEAN":
                case "BINARY_FLOAT":
                    return true;
                default:
                    return false;
            }
        }

        protected override Dictionary<int, DbColumn> FillColumns(DbSchema schema, Dictionary<string, DbTableBase> tables)
        {
            return base.FillColumns(schema, tables);
        }

        protected override ConstraintRecordData GetConstraintData(IDataReader reader)
        {
            // Constraint rows are read as 0 constraint name, 1 table, 2 column, 3 one-letter
            // constraint type.
            var constraintRecordData = new ConstraintRecordData
                                      {
                                          TableName = reader.GetString(1),
                                          ColumnName = reader.GetString(2),
                                          Type = reader.GetString(3),
                                          Name = reader.GetString(0)
                                      };
            return constraintRecordData;
        }

        protected override void FillForeignKey(IDataReader reader, Dictionary<string, DbTableBase> tables, Dictionary<int, ConstraintInfo> constraints)
        {
            var fkName = reader.GetString(0);
            var pkName = reader.GetString(1);
            var changeAction = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);

            ConstraintInfo fkConstraint, pkConstraint;
            // A constraint name missing from the dictionary throws at the lookup. The catch then
            // skips this foreign key without adding anything.
            try
            {
                var fkConstraintId = GetConstraintId(fkName);
                var pkConstraintId = GetConstraintId(pkName);
                fkConstraint = constraints[fkConstraintId];
                pkConstraint = constraints[pkConstraintId];
            }
            catch
            {
                return;
            }
            var fkTable = tables[GetTableId(fkConstraint.TableName)] as DbTable;
            // Foreign keys are attached only when the owning entry is a DbTable, so views are
            // skipped.
            if (fkTable == null)
                return;
            var foreignKey = fkTable.AddNewForeignKey();
            foreignKey.Name = fkName;
            foreignKey.ReferencedTable = tables[pkConstraint.TableName] as DbTable;
            foreignKey.DeleteAction = GetChangeAction(changeAction);
            // Columns are paired by list position: the i-th foreign-key column references the i-th
            // column of the referenced key.
            for (var i = 0; i < fkConstraint.Columns.Count; i++)
            {
                foreignKey.Columns.Add(fkConstraint.Columns[i]);
                foreignKey.ReferencedColumns.Add(pkConstraint.Columns[i]);
            }
        }

        protected override ConstraintType GetConstraintType(string type)
        {
            // These are the one-letter codes of Oracle's constraint_type. Any other code maps to
            // Unknown.
            switch (type)
            {
                case "P":
                    return ConstraintType.PrimaryKey;
                case "U":
                    return ConstraintType.Unique;
                case "C":
                    return ConstraintType.Check;
                case "R":
                    return ConstraintType.ForeignKey;
                default:
                    return ConstraintType.Unknown;
            }
        }

        protected override DbPackage CreateAndFillPackage(IDataReader reader, DbSchema schema)
        {
            // Only the package name is read from the row. Its routines are added later by
            // FillProceduresAndFunctions.
            var package = schema.AddNewPackage();
            package.Name = reader.GetString(0);
            return package;
        }
        #endregion

        #region Private methods

        private string ClearServerType(string serverDataType)
        {
            // Removes every parenthesised group, for example NUMBER(10,2) becomes NUMBER.
            return Regex.Replace(serverDataType, @"\([^\)]*\)", "");
        }

        private bool IsLengthUsed(string serverType)
        {
            // The comparison is case-insensitive through lowercasing. Every type not listed uses
            // precision and scale instead of length.
            switch (serverType.ToLower())
            {
                case "varchar2":
                case "nvarchar2":
                case "char":
                case "nchar":
                case "raw":
                    return true;
            }
            return false;
        }

        private bool ConvertToBool(string val)
        {
            // Y, yes and true in any case give true. Every other value, including N, gives false.
            switch (val.ToLower())
            {
                case "y":
                case "yes":
                case "true":
                    return true;
                default:
                    return false;
            }
        }

        private List<OracleRoutineMetaData> GetRoutinesMetaData(string catalogName, string schemaName)
        {
            // The routine list must be built first, because parameter rows are only attached to
            // routines already in the dictionary.
            var routinesList = GetRoutinesList(schemaName);
            ProcessRoutinesInfo(routinesList, schemaName);
            return routinesList.Values.ToList();
        }

        private Dictionary<int, OracleRoutineMetaData> GetRoutinesList(string schemaName)
        {
            var result = new Dictionary<int, OracleRoutineMetaData>();
            var command = Connection.CreateCommand();
            command.CommandText = QueryTextProvider.GetRoutinesDescribeSql(string.Empty, schemaName);
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var packageName = reader.GetString(0);
                    var name = reader.GetValue(1) as string;
                    var isPipelined = ConvertToBool(reader.GetString(2));
                    var routineData = new OracleRoutineMetaData();
                    routineData.IsPipelined = isPipelined;
                    // When the second column is empty, the row describes a standalone routine. Its
                    // name then sits in the first column and the package name is empty.
                    if(string.IsNullOrEmpty(name))
                    {
                        routineData.PackageName = string.Empty;
                        routineData.Name = packageName;
                    }
                    else
                    {
                        routineData.PackageName = packageName;
                        routineData.Name = name;
                    }
                    var id = OracleRoutineMetaData.CalculateId(routineData.PackageName, routineData.Name);
                    // Duplicate package and name pairs keep the first row read.
                    if (!result.ContainsKey(id))
                    {
                        result.Add(id, routineData);
                    }
                }
            }
            return result;
        }

        private void ProcessRoutinesInfo(Dictionary<int, OracleRoutineMetaData> routinesList, string schemaName)
        {
            var command = Connection.CreateCommand();
            command.CommandText = QueryTextProvider.GetParametersDescribeSql(string.Empty, schemaName);
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var id = GetRoutineId(reader);
                    // Parameter rows for routines that are not in the list are ignored.
                    if(routinesList.ContainsKey(id))
                    {
                        var routine = routinesList[id];
                        ProcessArgument(reader, routine);
                    }
                }
            }
        }

        private  void ProcessArgument(IDataReader reader, OracleRoutineMetaData routine)
        {
            // A NULL overload becomes the empty string, which groups all parameters of a
            // non-overloaded routine under one entry.
            var overloadVersion = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);
            var overloadedRoutine = GetOrCreateOverloadedData(routine, overloadVersion);
            

            // Parameter rows by position: 2 overload, 3 name, 4 position, 5 data type, 6
            // direction, 7 length, 8 precision, 9 scale, 10 PL/SQL type.
            var argument = new OracleArgumentMetaData();
            argument.DataType = reader.GetValue(5) as string;
            argument.Direction = GetDirection(reader.GetString(6));
            argument.IsUnsigned = false;
            argument.Length = reader.IsDBNull(7) ? -1 : Convert.ToInt32(reader.GetValue(7));
            argument.Name = reader.IsDBNull(3) ? string.Empty : reader.GetString(3);
            argument.Position = reader.IsDBNull(4) ? -1 : Convert.ToInt32(reader.GetValue(4));
            argument.Precision = reader.IsDBNull(8) ? -1 : Convert.ToInt32(reader.GetValue(8));
            argument.Scale = reader.IsDBNull(9) ? -1 : Convert.ToInt32(reader.GetValue(9));
            // A row at position 0 with no name describes the function result, not a parameter.
            argument.IsReturnValue = argument.Position == 0 && string.IsNullOrEmpty(argument.Name);
            var plsqlDataType = reader.IsDBNull(10) ? string.Empty : reader.GetString(10);
            // The PL/SQL type column is consulted only when it says XMLTYPE. Otherwise the plain
            // data type is used for the RECORD and CURSOR test.
            if (String.Compare(plsqlDataType, "XMLTYPE", true) != 0)
            {
                plsqlDataType = argument.DataType;
            }

            if (argument.IsReturnValue)
            {
                overloadedRoutine.ReturnValue = argument;
                // A pipelined routine keeps its type. Otherwise a RECORD or CURSOR result makes
                // the routine a stored procedure, and any other result makes it a scalar-valued
                // function.
                if (overloadedRoutine.RoutineType != FunctionType.PipelinedFunction)
                {
                    if (plsqlDataType.Contains("RECORD") || plsqlDataType.Contains("CURSOR"))
                    {
                        overloadedRoutine.RoutineType = FunctionType.StoredProcedure;
                    }
                    else
                    {
                        overloadedRoutine.RoutineType = FunctionType.ScalarValuedFunction;
                    }
                }
                return;
            }
            if(string.IsNullOrEmpty(argument.Name) && !string.IsNullOrEmpty(argument.DataType))
                argument.Name = "$" + (argument.Position + 1);
            overloadedRoutine.Arguments.Add(argument);
        }

        private int GetRoutineId(IDataReader reader)
        {
            // The package sits in column 1 and the routine name in column 0 here, the reverse of
            // the routine list query. The id is still computed as package then name.
            var packageName = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
            var routineName = reader.GetString(0);
            return OracleRoutineMetaData.CalculateId(packageName, routineName);
        }

        private OracleOverloadedRoutineMetaData GetOrCreateOverloadedData(OracleRoutineMetaData routine, string overloadVersion)
        {
            OracleOverloadedRoutineMetaData overloadedData;
            if (!routine.OverloadedRoutines.ContainsKey(overloadVersion))
            {
                overloadedData = new OracleOverloadedRoutineMetaData();
                overloadedData.OverloadVersion = overloadVersion;
                // New overloads start as pipelined or scalar-valued according to the routine.
                // ProcessArgument may later change this from the return-value row.
                overloadedData.RoutineType = routine.IsPipelined ? FunctionType.PipelinedFunction : FunctionType.ScalarValuedFunction;
                routine.OverloadedRoutines.Add(overloadVersion, overloadedData);
            }
            else
            {
                overloadedData = routine.OverloadedRoutines[overloadVersion];
            }
            return overloadedData;
        }

        protected ParameterDirection GetDirection(string direction)
        {
            // The comparison is case-sensitive, and any value other than IN or OUT is treated as
            // InputOutput.
            switch (direction)
            {
                case "IN/OUT":
                    return ParameterDirection.InputOutput;
                case "IN":
                    return ParameterDirection.Input;
                case "OUT":
                    return ParameterDirection.Output;
                default:
                    return ParameterDirection.InputOutput;
            }
        }

        private void AssignReturnValue(DbFunction dbFunction, OracleArgumentMetaData argumentMetaData)
        {
            dbFunction.ReturnType = argumentMetaData.DataType;
            dbFunction.ReturnTypeLength = argumentMetaData.Length;
            dbFunction.ReturnTypePrecision = argumentMetaData.Precision;
            dbFunction.ReturnTypeScale = argumentMetaData.Scale;
            // The CLR type is resolved from the copied return type name, length, precision and
            // scale.
            dbFunction.ReturnDataType = GetTypeFromServerType(dbFunction.ReturnType, dbFunction.ReturnTypeLength,
                                                              dbFunction.ReturnTypePrecision, dbFunction.ReturnTypeScale,
                                                              false);
        }

        private void AddArgument(DbProcedureBase procedure, OracleArgumentMetaData argument)
        {
            var parameter = procedure.AddNewParameter();
            
            parameter.IsUnsigned = argument.IsUnsigned;
            parameter.Length = argument.Length;
            parameter.Name = argument.Name;
            parameter.ParameterDirection = argument.Direction;
            parameter.Position = argument.Position;
            parameter.Precision = argument.Precision;
            parameter.Scale = argument.Scale;
            var dataType = argument.DataType;
            // The server type drops a leading PL/SQL prefix, for example PL/SQL BOOLEAN becomes
            // BOOLEAN. GetTypeFromServerType still receives the unprefixed-stripped original name.
            if (!string.IsNullOrEmpty(dataType) && dataType.StartsWith("PL/SQL "))
            {
                dataType = dataType.Substring("PL/SQL ".Length);
            }
            parameter.ServerDataType = dataType;
            parameter.DataType = GetTypeFromServerType(argument.DataType, parameter.Length, parameter.Precision, parameter.Scale, false);
        }

        private bool IsUnicode(string charcterSetName)
        {
            if (string.IsNullOrEmpty(charcterSetName))
                return false;

            // Only the NCHAR_CS character set, matched case-insensitively, counts as Unicode.
            // CHAR_CS and empty values do not.
            if (string.Equals(charcterSetName, "NCHAR_CS", StringComparison.InvariantCultureIgnoreCase))
                return true;

            return false;
        }
        #endregion
    }
}
