/*
 * Builds a database object tree from the storage part of an entity model, adding tables, views,
 * columns, primary keys, foreign keys and procedures to schemas obtained from the base converter.
 * InternalConvert runs the base conversion, empties the map from storage objects to created
 * database objects, and then visits entities, relations and functions in that order. Relations
 * depend on that order, because they look up the tables and columns recorded while visiting
 * entities. Entities with a defining query and functions with command text produce no database
 * object. Column and parameter types come from the manifest provider, which also adjusts each
 * object after its fields are copied.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.UpdatingServices;

namespace EntityDeveloper.EntityFramework.UpdatingServices
{
	class EntityModelToDbObjectConverter : ModelToDbObjectConverterBase
	{
		private EntityStorageModel storageModel = null;
		/// <summary>
		/// Maps each converted StorageEntity and StorageColumn to the DbObject made for it;
		/// relations read this map to find their foreign key tables and columns.
		/// </summary>
		private Dictionary<object, DbObject> storageObjectsMap = new Dictionary<object, DbObject>();

		public EntityModelToDbObjectConverter(ContextModel model)
			: base(model)
		{
			// The model is cast to EntityContextModel here, so a model of another type throws in
			// the constructor.
			storageModel = ((EntityContextModel)model).StorageModel;
		}

		#region ModelToDbObjectConverterBase Members

		public override void InternalConvert()
		{
			base.InternalConvert();

			// Clearing the map keeps a repeated conversion from adding the same entity or column
			// twice, which Dictionary.Add would reject.
			storageObjectsMap.Clear();

			VisitStorageModel(storageModel);
		}

		private void VisitStorageModel(EntityStorageModel model)
		{
			foreach (StorageEntity entity in model.Entities)
				VisitStorageEntity(entity);

			foreach (StorageRelation relation in model.Relations)
				VisitStorageRelation(relation);

			foreach (StorageFunction function in model.Functions)
				VisitStorageFunction(function);
		}

		private void VisitStorageEntity(StorageEntity storageEntity)
		{
			// Defining-query entities get no table and are never added to the map.
			if (!String.IsNullOrEmpty(storageEntity.DefiningQuery))
				return;

			// The entity's own schema wins; an empty one falls back to the current schema.
			DbSchema schema = GetSchema(!String.IsNullOrEmpty(storageEntity.Schema) ? storageEntity.Schema : CurrentSchemaName);
			DbTableBase table;
			if (storageEntity.Type == StorageEntityType.View)
				table = schema.AddNewView();
			else
				table = schema.AddNewTable();

			// Source, when set, becomes the table name; otherwise the entity name is used.
			if (!string.IsNullOrEmpty(storageEntity.Source))
				table.Name = storageEntity.Source;
			else
				table.Name = storageEntity.Name;

			if (Model.Settings.UseDatabaseComments)
				table.Comment = storageEntity.Documentation.Summary;

			storageObjectsMap.Add(storageEntity, table);

			// The key is built alongside the columns and attached only if at least one column is
			// marked as primary. For example, a view with no key columns ends up with no
			// PrimaryKey.
			DbPrimaryKey dbPrimaryKey = new DbPrimaryKey(table);

			foreach (StorageColumn storageColumn in storageEntity.Columns)
			{
				DbColumn column = table.AddNewColumn();
				column.Name = storageColumn.Name;
				column.Nullable = storageColumn.Nullable;
				column.MaxLength = storageColumn.MaxLength;
				column.Unicode = storageColumn.Unicode;
				if (!String.IsNullOrEmpty(storageColumn.Collation))
					column.Collation = storageColumn.Collation;
				column.Precision = storageColumn.Precision;
				column.Scale = storageColumn.Scale;
				if (Model.Settings.UseDatabaseComments)
					column.Comment = storageColumn.Documentation.Summary;
				// Identity and computed columns are both made read-only; identity sets IsIdentity,
				// while computed sets IsExpression.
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

				// The manifest's primitive type for the server type, precision and scale decides
				// the CLR type. If none is found, the column's own EntityDataType is used.
				StoragePrimitiveType primitiveType = ManifestProvider.GetEdmPrimitiveType(storageColumn.DataType, storageColumn.Precision, storageColumn.Scale);
				column.DataType = EntityDataTypeToDataType(primitiveType != null ? primitiveType.EntityDataType : storageColumn.EntityDataType);
				column.ServerDataType = storageColumn.DataType;

				if (storageColumn.PrimaryKey)
					dbPrimaryKey.Columns.Add(column);

				ManifestProvider.DemanifestizeColumn(column, storageColumn);

				// IsLong is computed after DemanifestizeColumn, so it uses whatever ServerDataType
				// that call leaves.
				column.IsLong = TargetServer.GetIsLong(column.ServerDataType);

				storageObjectsMap.Add(storageColumn, column);
			}

			if (dbPrimaryKey.Columns.Count > 0)
				table.PrimaryKey = dbPrimaryKey;
		}

		private void VisitStorageRelation(StorageRelation storageRelation)
		{
			// These checks keep the map lookups below from failing, because defining-query
			// entities were never added to the map.
			if (!String.IsNullOrEmpty(storageRelation.Parent.RelationTable.DefiningQuery)
				|| !String.IsNullOrEmpty(storageRelation.Child.RelationTable.DefiningQuery))
				return;

			DbTableBase dstTable = (DbTableBase)storageObjectsMap[storageRelation.Child.RelationTable];
			DbTableBase srcTable = (DbTableBase)storageObjectsMap[storageRelation.Parent.RelationTable];
			// Only a DbTable can receive a foreign key, so a relation with either end on a view is
			// dropped.
			if (dstTable is DbView || srcTable is DbView)
				return;

			DbForeignKey foreignKey = (dstTable as DbTable).AddNewForeignKey();
			foreignKey.Name = storageRelation.Name;
			// Only Cascade and Restrict are mapped; any other action leaves the foreign key's
			// delete action as it was created.
			switch (storageRelation.DeleteAction)
			{
				case ChangeAction.Cascade: foreignKey.DeleteAction = DbChangeAction.Cascade; break;
				case ChangeAction.Restrict: foreignKey.DeleteAction = DbChangeAction.Restrict; break;
			}
			foreignKey.ReferencedTable = srcTable as DbTable;
			// Child columns form the key and parent columns the referenced columns, each matched
			// through the map in the relation's column order.
			foreach (StorageColumn storageColumn in storageRelation.Child.Columns)
				foreignKey.Columns.Add((DbColumn)storageObjectsMap[storageColumn]);
			foreach (StorageColumn storageColumn in storageRelation.Parent.Columns)
				foreignKey.ReferencedColumns.Add((DbColumn)storageObjectsMap[storageColumn]);
		}

		private void VisitStorageFunction(StorageFunction storageFunction)
		{
			// Functions defined by command text are skipped and create no procedure.
			if (!String.IsNullOrEmpty(storageFunction.CommandText))
				return;

			string schemaName, packageName, procOrFuncName;
			storageFunction.ParseName(TargetServer, out schemaName, out packageName, out procOrFuncName);

			// A schema parsed from the name comes first, then the function's Schema, then the
			// current schema.
			if (String.IsNullOrEmpty(schemaName))
				schemaName = !String.IsNullOrEmpty(storageFunction.Schema) ? storageFunction.Schema : CurrentSchemaName;

			DbProcedureBase procedure;

			DbSchema schema = GetSchema(schemaName);
			// A name with a package part places the procedure inside that package of the schema.
			if (String.IsNullOrEmpty(packageName))
				procedure = schema.AddNewProcedure();
			else
			{
				DbPackage package = GetPackage(schema, packageName);
				procedure = package.AddNewProcedure();
			}

			procedure.Name = procOrFuncName;

            if (Model.Settings.UseDatabaseComments)
                procedure.Comment = storageFunction.Documentation.Summary;

			// Positions are 1-based and follow parameter order; for example, three parameters get
			// 1, 2 and 3.
			int position = 1;
			foreach (StorageParameter storageParameter in storageFunction.Parameters)
			{
				DbProcedureParameter parameter = procedure.AddNewParameter();
				parameter.Name = storageParameter.OriginalName;
				parameter.ParameterDirection = storageParameter.Direction;
				StoragePrimitiveType primitiveType = ManifestProvider.GetEdmPrimitiveType(storageParameter.Type, storageParameter.Precision, storageParameter.Scale);
				// Unlike columns, a parameter with no matching primitive type is given no DataType
				// here.
				if (primitiveType != null)
					parameter.DataType = EntityDataTypeToDataType(primitiveType.EntityDataType);
				parameter.ServerDataType = storageParameter.Type;
				parameter.Length = storageParameter.MaxLength;
				parameter.Precision = storageParameter.Precision;
				parameter.Scale = storageParameter.Scale;
				parameter.Position = position++;

				ManifestProvider.DemanifestizeParameter(parameter, storageParameter);
			}

			ManifestProvider.DemanifestizeProcedure(procedure, storageFunction);
		}

		#endregion ModelToDbObjectConverterBase Members

		/// <summary>
		/// The model's own provider is preferred; without one, the configuration supplies a
		/// provider for the model-first settings and framework version. The lookup runs again on
		/// each access.
		/// </summary>
		public EfManifestProvider ManifestProvider
		{
			get
			{
				return Model.ManifestProvider ?? EfConfiguration.Instance.GetManifestProvider(Model.Settings.ModelFirstSettings, Model.Settings.EntityFrameworkVersion);
			}
		}

		/// <summary>
		/// Maps an entity data type to a CLR type. Spatial kinds resolve their type at run time,
		/// and any value not listed throws.
		/// </summary>
		public static Type EntityDataTypeToDataType(EntityDataType edt)
		{
			switch (edt)
			{
				case EntityDataType.String: return typeof(string);
				case EntityDataType.SByte: return typeof(sbyte);
				case EntityDataType.Byte: return typeof(byte);
				case EntityDataType.Int16: return typeof(short);
				case EntityDataType.Int32: return typeof(int);
				case EntityDataType.Int64: return typeof(long);
				case EntityDataType.Single: return typeof(float);
				case EntityDataType.Double: return typeof(double);
				case EntityDataType.Decimal: return typeof(decimal);
				case EntityDataType.Boolean: return typeof(bool);
				case EntityDataType.DateTime: return typeof(DateTime);
				case EntityDataType.DateTimeOffset: return typeof(DateTimeOffset);
				case EntityDataType.Time: return typeof(TimeSpan);
				case EntityDataType.Binary: return typeof(byte[]);
				case EntityDataType.Guid: return typeof(Guid);

				case EntityDataType.Geography:
				case EntityDataType.GeographyCollection:
				case EntityDataType.GeographyLineString:
				case EntityDataType.GeographyMultiLineString:
				case EntityDataType.GeographyMultiPoint:
				case EntityDataType.GeographyMultiPolygon:
				case EntityDataType.GeographyPoint:
				case EntityDataType.GeographyPolygon:
					{
						// Spatial types are loaded by assembly-qualified name. Type.GetType
						// returns null when the type cannot be loaded, and the break then leads to
						// the string fallback.
						Type geoType = Type.GetType("System.Data.Spatial.DbGeography, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
						if (geoType != null)
							return geoType;
					}
					break;

				case EntityDataType.Geometry:
				case EntityDataType.GeometryCollection:
				case EntityDataType.GeometryLineString:
				case EntityDataType.GeometryMultiLineString:
				case EntityDataType.GeometryMultiPoint:
				case EntityDataType.GeometryMultiPolygon:
				case EntityDataType.GeometryPoint:
				case EntityDataType.GeometryPolygon:
					{
						Type geoType = Type.GetType("System.Data.Spatial.DbGeometry, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
						if (geoType != null)
							return geoType;
					}
					break;

				default:
					throw new InvalidOperationException(String.Format("Unexpected EntityDataType '{0}'.", edt.ToString()));
			}
			// Reached only by the spatial cases, when their type could not be loaded.
			return typeof(string);
		}

		/// <summary>
		/// Hides the base Model with the same object cast to EntityContextModel, giving access to
		/// settings and the manifest provider.
		/// </summary>
		public new EntityContextModel Model { get { return (EntityContextModel)base.Model; } }
	}
}
