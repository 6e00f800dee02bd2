/*
 * Builds a database object model (schemas, tables, views, columns, keys, foreign keys, procedures
 * and functions) from the entity model's storage part. InternalConvert runs the base conversion,
 * clears a shared map from storage objects to created database objects, then converts all
 * entities, then all relations, then all functions. Relations depend on that order, because they
 * look up tables and columns in the map filled by the entity pass. The manifest provider resolves
 * server type names to primitive types and adjusts each column, parameter and procedure after its
 * generic fields are set.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.Common;
using EntityDeveloper.Common.Conversion;
using EntityDeveloper.Common.Modeling;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Edm;
using EntityDeveloper.Storage;

namespace EntityDeveloper.EntityFramework.UpdatingServices
{
    internal class ModelToDbConverter : ModelToDbObjectConverterBase
    {
        private EntityStorageModel storageModel;
        /// <summary>
        /// Maps each StorageEntity to its table or view and each StorageColumn to its column.
        /// Entries are added with Add, so converting the same storage object twice throws
        /// ArgumentException.
        /// </summary>
        private Dictionary<object, DbObject> objects = new Dictionary<object, DbObject>();

        public ModelToDbConverter(ContextModel model) : base(model) 
        {
            storageModel = ((EntityContextModel)model).StorageModel;
        }

        public override void InternalConvert()
        {
            base.InternalConvert();

            // The map is cleared so that a repeated conversion does not hit keys left from an
            // earlier run.
            objects.Clear();
            
            ConvertStorageModel(storageModel);
        }

        private void ConvertStorageModel(EntityStorageModel storageModel)
        {
            foreach (EntityDeveloper.EntityFramework.Storage.StorageEntity storageEntity in storageModel.Entities)
            {
                ConvertEntityStorage(storageEntity);
            }

            foreach (EntityDeveloper.EntityFramework.Storage.StorageRelation relation in storageModel.Relations)
            {
                ConvertStorageRelation(relation);
            }

            foreach (EntityDeveloper.EntityFramework.Storage.StorageFunction function in storageModel.Functions)
            {
                ConvertStorageFunction(function);
            }
        }

        private void ConvertEntityStorage(EntityDeveloper.EntityFramework.Storage.StorageEntity storageEntity)
        {
            // Entities backed by a defining query produce no table, and they are not put in the
            // map. Relations touching them are skipped for that reason.
            if (!string.IsNullOrEmpty(storageEntity.DefiningQuery))
                return;

            // The entity's own schema is used, or the current schema name when that is empty.
            DbSchema schema = GetSchema(!string.IsNullOrEmpty(storageEntity.Schema) ? storageEntity.Schema : CurrentSchemaName);
            DbTableBase table;
            if (storageEntity.Type == EntityDeveloper.EntityFramework.Storage.StorageEntityType.View)
                table = schema.AddNewView();
            else
                table = schema.AddNewTable();

            // The source name wins over the entity name when it is set.
            if (!string.IsNullOrEmpty(storageEntity.Source))
                table.Name = storageEntity.Source;
            else
                table.Name = storageEntity.Name;

            if (GetContextModel().Settings.UseDatabaseComments)
                table.Comment = storageEntity.Documentation.Summary;

            objects.Add(storageEntity, table);

            DbPrimaryKey pkSource = new DbPrimaryKey(table);

            foreach (EntityDeveloper.EntityFramework.Storage.StorageColumn storageColumn in storageEntity.Columns)
            {
                DbColumn column = table.AddNewColumn();
                column.Name = storageColumn.Name;
                column.Nullable = storageColumn.Nullable;
                column.MaxLength = storageColumn.MaxLength;
                column.Unicode = storageColumn.Unicode;
                if (!string.IsNullOrEmpty(storageColumn.Collation))
                    column.Collation = storageColumn.Collation;
                column.Precision = storageColumn.Precision;
                column.Scale = storageColumn.Scale;
                if (GetContextModel().Settings.UseDatabaseComments)
                    column.Comment = storageColumn.Documentation.Summary;

                // Identity columns become identity and read-only, and computed columns become
                // expressions and read-only. Other patterns set neither flag.
                if (storageColumn.StoreGeneratedPattern == StoreGeneratedPattern.Identity)
                {
                    column.IsIdentity = true;
                    column.IsReadOnly = true;
                }
                else if (storageColumn.StoreGeneratedPattern == StoreGeneratedPattern.Computed)
                {
                    column.IsExpression = true;
                    column.IsReadOnly = true;
                }
                
                column.DefaultValue = storageColumn.DefaultValue;

                // The primitive type is resolved from the server type text plus precision and
                // scale. If the manifest cannot resolve it, the column's own EntityDataType is
                // used instead. For example, a type that resolves to Int32 gives typeof(Int32).
                var primType = GetManifestProvider().GetEdmPrimitiveType(storageColumn.DataType, storageColumn.Precision, storageColumn.Scale);

                column.DataType = ToClrType(primType != null ? primType.EntityDataType : storageColumn.EntityDataType);
                column.ServerDataType = storageColumn.DataType;
                
                if (storageColumn.PrimaryKey)
                    pkSource.Columns.Add(column);

                // The provider adjusts the column after the generic fields are set, and IsLong is
                // then computed from ServerDataType as it stands afterwards.
                GetManifestProvider().DemanifestizeColumn(column, storageColumn);

                column.IsLong = TargetServer.GetIsLong(column.ServerDataType);
                objects.Add(storageColumn, column);
            }

            // A primary key is attached only if at least one column is flagged. A table with no
            // key columns keeps no primary key.
            if (pkSource.Columns.Count > 0)
                table.PrimaryKey = pkSource;
        }

        private void ConvertStorageRelation(EntityDeveloper.EntityFramework.Storage.StorageRelation storageRelation)
        {
            // This check must come before the map lookups, because tables with defining queries
            // were never added and the lookups would throw KeyNotFoundException.
            if (!string.IsNullOrEmpty(storageRelation.Parent.RelationTable.DefiningQuery) || !string.IsNullOrEmpty(storageRelation.Child.RelationTable.DefiningQuery))
                return;

            DbTableBase childTable = (DbTableBase)objects[storageRelation.Child.RelationTable];
            DbTableBase parentTable = (DbTableBase)objects[storageRelation.Parent.RelationTable];

            // Views carry no foreign keys, so a relation with a view on either side is dropped.
            if (childTable is DbView || parentTable is DbView)
                return;

            DbForeignKey dbRelation = (childTable as DbTable).AddNewForeignKey();
            dbRelation.Name = storageRelation.Name;

            // Cascade and Restrict map directly. None and any unlisted action become NoAction.
            switch (storageRelation.DeleteAction)
            {
                case EntityDeveloper.EntityFramework.Storage.ChangeAction.Cascade:
                    dbRelation.DeleteAction = DbChangeAction.Cascade;
                    break;
                case EntityDeveloper.EntityFramework.Storage.ChangeAction.Restrict:
                    dbRelation.DeleteAction = DbChangeAction.Restrict;
                    break;
                case EntityDeveloper.EntityFramework.Storage.ChangeAction.None:
                default:
                    dbRelation.DeleteAction = DbChangeAction.NoAction;
                    break;
            }

            dbRelation.ReferencedTable = parentTable as DbTable;

            // Child columns and parent columns are added in their storage order, so the nth child
            // column pairs with the nth referenced column.
            foreach (EntityDeveloper.EntityFramework.Storage.StorageColumn storageColumn in storageRelation.Child.Columns)
                dbRelation.Columns.Add((DbColumn)objects[storageColumn]);

            foreach (EntityDeveloper.EntityFramework.Storage.StorageColumn storageColumn in storageRelation.Parent.Columns)
                dbRelation.ReferencedColumns.Add((DbColumn)objects[storageColumn]);
        }

        private void ConvertStorageFunction(StorageFunction storageFunction)
        {
            // Functions with command text produce no database object.
            if (!string.IsNullOrEmpty(storageFunction.CommandText))
            {
                return;
            }

            DbProcedureBase procedure;
            string schemaName, packageName, name;
            // The schema, package and name are split out of the function name in the target
            // server's form. A schema that is empty falls back to the function's Schema and then
            // to the current schema.
            storageFunction.ParseName(TargetServer, out schemaName, out packageName, out name);

            if (string.IsNullOrEmpty(schemaName))
                schemaName = !string.IsNullOrEmpty(storageFunction.Schema) ? storageFunction.Schema : CurrentSchemaName;

            DbSchema schema = GetSchema(schemaName);
            // Any non-empty return type other than "void" (in any letter case) makes a
            // scalar-valued function. For example, "int" gives a function, while "" or "VOID"
            // gives a procedure.
            bool isFunction = !string.IsNullOrEmpty(storageFunction.ReturnType) && (storageFunction.ReturnType.ToLower() != "void");
            if (string.IsNullOrEmpty(packageName))
            {
                if (isFunction)
                {
                    procedure = schema.AddNewFunction();
                    procedure.FunctionType = FunctionType.ScalarValuedFunction;
                }
                else
                {
                    procedure = schema.AddNewProcedure();
                }
            }
            else
            {
                // A package name places the object inside that package instead of directly in the
                // schema.
                DbPackage package = GetPackage(schema, packageName);
                if (isFunction)
                {
                    procedure = package.AddNewFunction();
                    procedure.FunctionType = FunctionType.ScalarValuedFunction;
                }
                else
                {
                    procedure = package.AddNewProcedure();
                }
            }

            procedure.Name = name;

            if (GetContextModel().Settings.UseDatabaseComments)
                procedure.Comment = storageFunction.Documentation.Summary;

            // Parameter positions are 1-based and follow the storage parameter order. For example,
            // three parameters get positions 1, 2 and 3.
            int position = 1;
            foreach (EntityDeveloper.EntityFramework.Storage.StorageParameter parameter in storageFunction.Parameters)
            {
                var dbParameter = procedure.AddNewParameter();
                dbParameter.Name = parameter.OriginalName;
                dbParameter.ParameterDirection = parameter.Direction;

                var primType = GetManifestProvider().GetEdmPrimitiveType(parameter.Type, parameter.Precision, parameter.Scale);
                // DataType is left unset when the manifest cannot resolve the server type. Unlike
                // columns, parameters have no fallback.
                if (primType != null)
                    dbParameter.DataType = ToClrType(primType.EntityDataType);
                
                dbParameter.ServerDataType = parameter.Type;
                dbParameter.Length = parameter.MaxLength;
                dbParameter.Precision = parameter.Precision;
                dbParameter.Scale = parameter.Scale;
                dbParameter.Position = position;
                position++;

                GetManifestProvider().DemanifestizeParameter(dbParameter, parameter);
            }

            GetManifestProvider().DemanifestizeProcedure(procedure, storageFunction);
        }

        public EfManifestProvider GetManifestProvider()
        {
            EfManifestProvider pr = GetContextModel().ManifestProvider;
            // The model's own manifest provider is preferred. Otherwise one is looked up from the
            // model-first settings and the Entity Framework version, on every call.
            return pr != null ? pr : EfConfiguration.Instance.GetManifestProvider(GetContextModel().Settings.ModelFirstSettings, GetContextModel().Settings.EntityFrameworkVersion);
        }

        public static Type ToClrType(EntityDataType edmPrimitiveType)
        {
            switch (edmPrimitiveType)
            {
                case EntityDataType.String:
                    return typeof(String);
                case EntityDataType.SByte:
                    return typeof(SByte);
                case EntityDataType.Byte:
                    return typeof(Byte);
                case EntityDataType.Int16:
                    return typeof(Int16);
                case EntityDataType.Int32:
                    return typeof(Int32);
                case EntityDataType.Int64:
                    return typeof(Int64);
                case EntityDataType.Single:
                    return typeof(Single);
                case EntityDataType.Double:
                    return typeof(Double);
                case EntityDataType.Decimal:
                    return typeof(Decimal);
                case EntityDataType.Boolean:
                    return typeof(Boolean);
                case EntityDataType.DateTime:
                    return typeof(DateTime);
                case EntityDataType.DateTimeOffset:
                    return typeof(DateTimeOffset);
                case EntityDataType.Time:
                    return typeof(TimeSpan);
                case EntityDataType.Binary:
                    return typeof(byte[]);
                case EntityDataType.Guid:
                    return typeof(Guid);
                case EntityDataType.Geography:
                case EntityDataType.GeographyCollection:
                case EntityDataType.GeographyLineString:
                case EntityDataType.GeographyMultiLineString:
                case EntityDataType.GeographyMultiPoint:
                case EntityDataType.GeographyMultiPolygon:
                case EntityDataType.GeographyPoint:
                case EntityDataType.GeographyPolygon:
                    // The spatial CLR type is loaded by its assembly-qualified name. If it cannot
                    // be loaded, Type.GetType gives null and string is used instead.
                    Type geographyType = Type.GetType("System.Data.Spatial.DbGeography, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
                    if (geographyType != null)
                        return geographyType;
                    else
                        return typeof(string);
                case EntityDataType.Geometry:
                case EntityDataType.GeometryCollection:
                case EntityDataType.GeometryLineString:
                case EntityDataType.GeometryMultiLineString:
                case EntityDataType.GeometryMultiPoint:
                case EntityDataType.GeometryMultiPolygon:
                case EntityDataType.GeometryPoint:
                case EntityDataType.GeometryPolygon:
                    Type geometryType = Type.GetType("System.Data.Spatial.DbGeometry, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
                    if (geometryType != null)
                        return geometryType;
                    else
                        return typeof(string);

                default:
                    // Any EntityDataType not listed above throws InvalidOperationException.
                    throw new InvalidOperationException(string.Format("Unexpected EntityDataType '{0}'.", edmPrimitiveType.ToString()));
            }
        }

        public EntityContextModel GetContextModel()
        {
            return (EntityContextModel)base.Model;
        }
    }
}
