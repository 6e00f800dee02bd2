/*
 * Builds database objects (schemas, tables, columns, primary, unique and foreign keys, functions,
 * procedures and result sets) from an EntityDAC model by overriding the base converter's steps for
 * classes, properties, associations, methods and inheritance. AddTable and AddSimpleColumn record
 * each table and column they create in a map keyed by the model object. AddForeignKey,
 * FillResultSets and the TPT path later read that map, so the tables and columns they need must
 * already have been added. InternalConvert empties the map before each run. A class, method or
 * join table whose source name is empty or cannot be parsed produces no database object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper.Core.Mapping;
using EntityDeveloper.Core.Metadata;
using EntityDeveloper.Core.Metadata.Diff;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.Mapping;

using EntityDeveloper.EntityDAC;

namespace EntityDeveloper.EntityDAC.UpdatingServices
{
    internal class EntityDacModelToDbObjectConverter : ModelToDbObjectConverter
    {
        /// <summary>
        /// Links model classes and properties to the DbTable or DbColumn made for them; filled and
        /// read by the Add methods during one conversion run.
        /// </summary>
        private ModelToDbObjectsMap modelObjectsMap = new ModelToDbObjectsMap();

		public EntityDacModelToDbObjectConverter(ContextModel model)
			: base(model)
		{
		}

		/// <summary>
		/// The map is emptied before the base run because its Add uses Dictionary.Add, which throws
		/// on a key already present; a second run over the same classes would otherwise fail on the
		/// first table.
		/// </summary>
		public override void InternalConvert()
		{
			modelObjectsMap.Clear();
			base.InternalConvert();
		}

		/// <summary>
		/// Returns null when the class has no source or TargetServer cannot parse it; the TPT path
		/// checks for that null and stops.
		/// </summary>
		protected override DbTable AddTable(Class cls)
		{
			EntityClass entityClass = (EntityClass)cls;
			if (string.IsNullOrEmpty(entityClass.Source))
				return null;

			string schemaName, tableName;
			try
			{
				TargetServer.ParseTableName(entityClass.Source, out schemaName, out tableName);
			}
			catch
			{
				// Any parse error is swallowed, so an unparsable source name simply yields no
				// table.
				return null;
			}

			DbSchema schema = GetSchema(schemaName);
			DbTable table = schema.AddNewTable();
			table.Name = tableName;

			if (Model.Settings.UseDatabaseСomments)
				table.Comment = cls.Documentation.Summary;

			// The class is registered so that foreign keys, result sets and TPT derived tables can
			// later find this table.
			modelObjectsMap.Add(cls, table);

			return table;
		}

		protected override void AddColumn(DbCursor table, Property property)
		{
			// The key built from null is the root key; the complex-type recursion below extends it
			// one property at a time.
			PropertyMappingKey key = new PropertyMappingKey(null);
			AddColumn(table, (EntityProperty)property, key);
		}

		/// <summary>
		/// A plain property becomes one column. A complex property adds no column of its own;
		/// instead each of its properties is added with a key extended by this property, so for
		/// Customer.Address.City the City column is looked up with a key whose path holds Address.
		/// Nested complex types recurse the same way.
		/// </summary>
		private void AddColumn(DbCursor table, EntityProperty property, PropertyMappingKey key)
		{
			if (!(property.Type is ComplexType))
				AddSimpleColumn(table, property, key, true, !property.IsComplexParent);
			else
			{
				key = new PropertyMappingKey(key.PropertyPath, property);
				ComplexType ct = (ComplexType)property.Type;
				foreach (EntityProperty p in ct.Properties)
					AddColumn(table, p, key);
			}
		}

        /// <summary>
        /// Returns null when the property has no column name or server type (and none follows from
        /// its name and type), or when a column of that name already exists; callers must handle
        /// null.
        /// </summary>
        protected DbColumn AddSimpleColumn(DbCursor table, EntityProperty property, PropertyMappingKey key, bool isOwnProperty, bool registerInMap)
        {
            // The key selects which mapping source gives the column name for this property path;
            // the name is unquoted so it compares equal to the names of columns already in the
            // table.
            string columnName = property.PropertyMapping.GetSource(key).Name;
            columnName = TargetServer.UnQuoteName(columnName);
            string serverDataType = property.ServerDataType;
            // A property added while the storage is not kept in step with the model has no server
            // type yet: it gets the one its type gives and, without a column name, the name its
            // name gives, as the model-first mapper makes them.
            if (string.IsNullOrEmpty(serverDataType) && !property.IsComplexParent && (property.IsEnumType || property.Type is EntityDataType))
            {
                if (string.IsNullOrEmpty(columnName))
                    columnName = NamesValidator.GetValidName(property.Name, Model.Settings.ModelFirstSettings.DbObjectMemberRules);
                ServerDataTypeInfo info = new ServerDataTypeInfo(property.MaxLength, property.Precision, property.Scale);
                info.IsFixedLength = property.FixedLength;
                info.IsUnicode = property.Unicode;
                info.IsNullable = property.Nullable;
                Type type = property.IsEnumType ? ((EntityEnumType)property.Type).UnderlyingType : EntityDacTypeHelper.ToNativeNetType((EntityDataType)property.Type);
                serverDataType = DataTypeGenerator.GetServerTypeName(type.ToString(), info, ServerDataTypeGenerationBehaviour.IdentityIsTable | ServerDataTypeGenerationBehaviour.GenerateDefaultSize);
            }

            // Any property still missing a name or server type is left out.
            if (string.IsNullOrEmpty(columnName) || string.IsNullOrEmpty(serverDataType))
                return null; // not a simple property

            // skip mapping if already added
            if (table.Columns.Exists(c => c.Name == columnName))
                return null;

            DbColumn column = table.AddNewColumn();
            column.Name = columnName;
            if (property.IsEnumType)
                column.DataType = ((EntityEnumType)property.Type).UnderlyingType;
            else if (property.Type is EntityDataType)
                column.DataType = EntityDacTypeHelper.ToNativeNetType((EntityDataType)property.Type);
            // Length, precision and scale are passed by reference; whatever values
            // GetNormalizedServerDataType leaves in them are stored on the column.
            int maxLength = property.MaxLength;
            int precision = property.Precision;
            int scale = property.Scale;
            column.ServerDataType = DataTypeGenerator.GetNormalizedServerDataType(serverDataType, ref maxLength, ref precision, ref scale);
            column.MaxLength = maxLength;
            column.Precision = precision;
            column.Scale = scale;
            column.Nullable = property.Nullable;
            column.IsReadOnly = property.ReadOnly;
            column.IsRowVersion = property.IsVersion;
            if (Model.Settings.UseDatabaseСomments)
                column.Comment = property.Documentation.Summary;

            // IsLong is derived from the normalized server type, while IsUnsigned is read from the
            // unnormalized type string.
            column.IsLong = TargetServer.GetIsLong(column.ServerDataType);
            column.IsUnsigned = DataTypeGenerator.IsUnsignedServerDataType(serverDataType);
            // The storage default for the property is converted to the column's .NET type before
            // it is stored.
            column.DefaultValue = DataTypeGenerator.CoerceDefaultValue(column.DataType, EntityDacModelMapper.GetStorageDefaultValue(property, TargetServer));
            column.IsUnique = property.Unique;
            if (Model.Settings.UseDatabaseСomments)
                column.Comment = property.Documentation.Summary;

            // A property synced on every save becomes a computed column and gets no sequence or
            // identity. Otherwise an id generator is honoured only for the class's own non-version
            // properties; TPT join keys copied from a base class pass isOwnProperty as false.
            if (property.AutoSync == EntityPropertyAutoSync.Always && !property.IsVersion)
                column.IsExpression = true;
            else
            {
                if (property.IdGenerator != null)
                {
                    if (isOwnProperty && !property.IsVersion)
                    {
                        // A sequence is attached only to a primary key. Identity needs a numeric
                        // .NET type and, for a non-key column, server support; only the first such
                        // column in the table gets the identity flag.
                        if (property.PrimaryKey && property.IdGenerator is SequenceGenerator)
                            column.Sequence = ((SequenceGenerator)property.IdGenerator).Sequence;
                        else if (property.IdGenerator is IdentityGenerator && IsNumericType(column.DataType))
                        {
                            if (property.PrimaryKey || DataTypeGenerator.NonPrimaryColumnCanBeIdentity)
                            {
                                // only one identity column is allowed in a table
                                if (!table.Columns.Exists(c => c.IsIdentity))
                                    column.IsIdentity = true;
                            }
                        }
                    }
                }
            }

			// The first key column creates the primary key, named for example PK_Orders for table
			// Orders. Later key columns are appended in the order they are added, which gives a
			// composite key.
			if (property.PrimaryKey)
			{
				DbTableBase tablebase = table as DbTableBase;
				if (tablebase != null)
				{
					if (tablebase.PrimaryKey == null)
					{
						tablebase.PrimaryKey = new DbPrimaryKey(tablebase);
						tablebase.PrimaryKey.Name = "PK_" + tablebase.Name;
					}
					tablebase.PrimaryKey.Columns.Add(column);
				}
			}

			// Each unique property gets its own one-column unique key, so two unique properties
			// give two keys, not one composite key.
			if (property.Unique)
			{
				DbTable tablebase = table as DbTable;
				if (tablebase != null)
				{
					DbUniqueKey uniqueKey = new DbUniqueKey(tablebase);
					uniqueKey.Columns.Add(column);
					tablebase.AddUniqueKey(uniqueKey);
				}
			}

			// TPT join keys and complex parent properties pass false here, so their columns are
			// not entered in the map.
			if (registerInMap)
				modelObjectsMap.Add(property, column);

			return column;
		}

		/// <summary>
		/// Classifies by TypeCode: the integer, floating-point and decimal codes count as numeric
		/// and every other code counts as not numeric. A null type gives TypeCode.Empty and
		/// therefore false.
		/// </summary>
		private static bool IsNumericType(Type type)
		{
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.SByte:  
				case TypeCode.Byte:  
				case TypeCode.Int16:  
				case TypeCode.UInt16:  
				case TypeCode.Int32:  
				case TypeCode.UInt32:  
				case TypeCode.Int64:  
				case TypeCode.UInt64:  
				case TypeCode.Single:  
				case TypeCode.Double:  
				case TypeCode.Decimal: 
					return true;  
				default:  
					return false;  
			}
		}

		/// <summary>
		/// The key sits on the child class's table and references the parent's table, with columns
		/// paired by position in the two ends' property lists. ToList forces every lookup before
		/// the key is created, so a class or property missing from the map throws before any key
		/// exists. The empty catch then swallows the exception and the association adds nothing.
		/// </summary>
		protected override void AddForeignKey(Association association)
		{
			try
			{
				DbTable table1 = modelObjectsMap.Get<DbTable>(association.Child.RelationClass);
				DbTable table2 = modelObjectsMap.Get<DbTable>(association.Parent.RelationClass);

				EntityAssociation entityAssociation = (EntityAssociation)association;
				List<DbColumn> childColumns = entityAssociation.Child.Properties.Cast<EntityProperty>().Select(p => modelObjectsMap.Get<DbColumn>(p)).ToList();
				List<DbColumn> parentColumns = entityAssociation.Parent.Properties.Cast<EntityProperty>().Select(p => modelObjectsMap.Get<DbColumn>(p)).ToList();

				DbForeignKey dbForeignKey = table1.AddNewForeignKey();
				// For table Orders and parent end Customer the name is FK_Orders_Customer.
				dbForeignKey.Name = "FK_" + table1.Name + "_" + association.Parent.Name;
				dbForeignKey.ReferencedTable = table2;
				switch (((EntityAssociation) association).DeleteRule)
				{
					case AssociationDeleteAction.Cascade:
						dbForeignKey.DeleteAction = DbChangeAction.Cascade;
						break;
					case AssociationDeleteAction.Restrict:
						dbForeignKey.DeleteAction = DbChangeAction.Restrict;
						break;
					case AssociationDeleteAction.NoAction:
						dbForeignKey.DeleteAction = DbChangeAction.NoAction;
						break;
					case AssociationDeleteAction.SetDefault:
						dbForeignKey.DeleteAction = DbChangeAction.SetDefault;
						break;
					case AssociationDeleteAction.SetNULL:
						dbForeignKey.DeleteAction = DbChangeAction.SetNull;
						break;
					// Any delete rule not listed maps to DbChangeAction.None.
					default:
						dbForeignKey.DeleteAction = DbChangeAction.None;
						break;
				}


                dbForeignKey.Columns.AddRange(childColumns);
                dbForeignKey.ReferencedColumns.AddRange(parentColumns);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Scalar methods become functions and all other method types become procedures. When the
        /// parsed source names a package, the routine is placed in that package inside the schema;
        /// otherwise it goes directly in the schema.
        /// </summary>
        protected override void AddProcedure(Method method)
        {
            EntityMethod entityMethod = (EntityMethod)method;

			if (string.IsNullOrEmpty(entityMethod.Source))
				return;

			string schemaName, packageName, routineName;
            try
            {
                // Whether the schema part of the source is kept depends on the PreserveSchemaName
                // setting; a name that fails to parse makes the method produce no routine.
                TargetServer.ParseProcedureName(entityMethod.Source, Model.Settings.PreserveSchemaName, out schemaName, out packageName, out routineName);
            }
            catch
            {
                return;
            }

            DbSchema schema = GetSchema(schemaName);

            DbProcedureBase procedure;
			if (string.IsNullOrEmpty(packageName))
			{
				if (method.MethodType == MethodType.Scalar)
					procedure = schema.AddNewFunction();
				else
					procedure = schema.AddNewProcedure();
			}
			else
			{
				DbPackage package = GetPackage(schema, packageName);

				if (method.MethodType == MethodType.Scalar)
					procedure = package.AddNewFunction();
				else
					procedure = package.AddNewProcedure();
			}

            procedure.Name = routineName;
            if (Model.Settings.UseDatabaseСomments)
                procedure.Comment = method.Documentation.Summary;

            // Add parameters
            int position = 1;
            foreach (EntityMethodParameter par in entityMethod.Parameters)
            {
                // A parameter with no source or type is skipped and does not use up a position
                // number.
				if (string.IsNullOrEmpty(par.Source) || string.IsNullOrEmpty(par.DbType))
                    continue;
                DbProcedureParameter param = procedure.AddNewParameter();

                param.Name = par.Source;
                if (par.Type is EntityEnumType)
                    param.DataType = ((EntityEnumType)par.Type).UnderlyingType;
                else if (par.Type is EntityDataType)
                    param.DataType = EntityDacTypeHelper.ToNetType((EntityDataType)par.Type);
                int length = par.MaxLength;
                int precision = par.Precision;
                int scale = par.Scale;
                // As with columns, the normalized server type may rewrite length, precision and
                // scale, and the resulting values are stored on the parameter.
                param.ServerDataType = DataTypeGenerator.GetNormalizedServerDataType(par.DbType, ref length, ref precision, ref scale);
                param.Length = length;
                param.Precision = precision;
                param.Scale = scale;
                param.ParameterDirection = par.Direction;
                param.Position = position++;
            }

            // Result sets are added after all parameters.
            FillResultSets(procedure, method);
        }

        /// <summary>
        /// None and Scalar methods have no result set. SingleResult and ComplexResult have one; for
        /// Collection the return type is read as an IList and each BaseClass item in it becomes one
        /// result set. A complex type gets a new result set whose columns are built through
        /// AddColumn, the same path as table columns. An entity class reuses its mapped table, so
        /// that table must already exist, or the map lookup throws.
        /// </summary>
        private void FillResultSets(DbProcedureBase procedure, Method method)
        {
            List<BaseClass> retClasses = new List<BaseClass>();
            switch (method.MethodType)
            {
                case MethodType.None:
                case MethodType.Scalar:
                    return;
                case MethodType.SingleResult:
                case MethodType.ComplexResult:
                    retClasses.Add(method.ReturnType as BaseClass);
                    break;
                case MethodType.Collection:
                    retClasses.AddRange(((method.ReturnType as System.Collections.IList).AsQueryable()).OfType<BaseClass>().ToList());
                    break;
            }

            foreach (BaseClass retClass in retClasses)
            {
                DbCursor resultSet;
                ComplexType resultSchema;
                if ((resultSchema = retClass as ComplexType) != null)
                {
                    resultSet = procedure.AddNewResultSet();
                    foreach (Property prop in resultSchema.Properties)
                        AddColumn(resultSet, prop);
                }
                else
                    resultSet = modelObjectsMap.Get<DbTableBase>(retClass);
                procedure.ResultSets.Add(resultSet);
            }
		}

		/// <summary>
		/// Only TPT is handled here; every other inheritance type goes to the base converter. The
		/// last class in the hierarchy gets a table of its own. Its key columns are copied from the
		/// base class's join properties and renamed to this class's join columns. Its own
		/// properties are added next, and finally a foreign key from the key columns to the base
		/// class's table.
		/// </summary>
		protected override void AddHierarchyTable(List<Class> hierarchy, InheritanceType inheritanceType)
		{
			if (inheritanceType != InheritanceType.Tpt)
			{
				base.AddHierarchyTable(hierarchy, inheritanceType);
				return;
			}

			Class thisClass = hierarchy.Last(); // TPT class
			Class baseClass = thisClass.BaseClass;

			EntityInheritance baseClassInheritance = (EntityInheritance)baseClass.BaseInheritance;
			EntityInheritance thisClassInheritance = (EntityInheritance)thisClass.BaseInheritance;

			// Add table
			DbTable table = AddTable(thisClass);
			if (table == null)
				return;
			List<string> keyColumns = new List<string>();
			List<string> foreignKeyColumns = new List<string>();

			// Add keys
			foreach (EntityInheritanceColumnMapping mapping in thisClassInheritance.TPTColumnMappings)
			{
				// A mapping without a join column or without a usable column ends the whole step.
				// The table keeps whatever columns it already has and gets neither its own
				// properties nor a foreign key.
				if (string.IsNullOrEmpty(mapping.ThisJoinColumn))
					return;
				// Passing null as the key, false as isOwnProperty and false as registerInMap means
				// this copy gets no identity or sequence and no map entry; the base property stays
				// mapped to the base table's column.
				DbColumn column = AddSimpleColumn(table, mapping.BaseJoinProperty, null, false, false);
				if (column == null)
					return;
				column.Name = TargetServer.UnQuoteName(mapping.ThisJoinColumn);
				keyColumns.Add(column.Name);
				// When the base class has no inheritance of its own, the referenced column is the
				// base property's mapped column. When the base class is itself TPT-derived, the
				// referenced column is that class's own join column for the same property. A
				// property missing from the base class's mappings throws.
				if (baseClassInheritance == null)
					foreignKeyColumns.Add(modelObjectsMap.Get<DbColumn>(mapping.BaseJoinProperty).Name);
				else
				{
					EntityInheritanceColumnMapping basemapping = baseClassInheritance.TPTColumnMappings.FirstOrDefault(m => m.BaseJoinProperty == mapping.BaseJoinProperty);
					if (basemapping == null)
						throw new EDApplicationException(string.Format("Key property {0} is not mapped in the base inheritance", mapping.BaseJoinProperty.Name));
					foreignKeyColumns.Add(TargetServer.UnQuoteName(basemapping.ThisJoinColumn));
				}
			}

			// Add 'this' class properties
            foreach (Property prop in thisClass.Properties)
                AddColumn(table, prop);

            // The base class's table is read from the map, so the base class must have been
            // converted before this derived class.
            table.AddNewForeignKey(keyColumns, modelObjectsMap.Get<DbTable>(thisClass.BaseClass), foreignKeyColumns);
		}

        /// <summary>
        /// Both end tables are found by name and need a parsable join table name. The table is
        /// built only if each end has at least one property and as many link columns as properties,
        /// and each end table has as many primary key columns as link columns. For example, a
        /// parent with key (OrderId, LineNo) needs two link columns. The link table then gets
        /// columns copied from each end's primary key and one foreign key to each end.
        /// </summary>
        protected override void AddManyToManyTable(Association association)
        {
            EntityAssociation a = (EntityAssociation)association;

            DbTable end1Table = FindDbTable((EntityClass)a.Parent.RelationClass);
            DbTable end2Table = FindDbTable((EntityClass)a.Child.RelationClass);

			string schemaName, tableName;
			if (!string.IsNullOrEmpty(a.JoinTable))
			{
				try
				{
					TargetServer.ParseTableName(a.JoinTable, out schemaName, out tableName);
				}
				catch
				{
					return;
				}
			}
			else
				return;
            
			if (a.Parent.Properties.Count == 0 || a.Parent.Properties.Count != a.Parent.LinkColumns.Count ||
				a.Child.Properties.Count == 0 || a.Child.Properties.Count != a.Child.LinkColumns.Count ||
                end1Table.Columns.Where(col => col.IsPrimaryKey).Count() != a.Parent.LinkColumns.Count ||
                end2Table.Columns.Where(col => col.IsPrimaryKey).Count() != a.Child.LinkColumns.Count)
				return;

            DbSchema schema = GetSchema(schemaName);
            DbTable linkTable = schema.AddNewTable();

            linkTable.Name = tableName;
			CreateRelationForManyToManyEnd(end1Table, linkTable, AddColumnsToLinkTable(end1Table, linkTable, a.Parent.LinkColumns));
			CreateRelationForManyToManyEnd(end2Table, linkTable, AddColumnsToLinkTable(end2Table, linkTable, a.Child.LinkColumns));
        }

        /// <summary>
        /// The i-th primary key column of the end table, in table order, is copied under the i-th
        /// link column name; the caller has already checked that the counts match. Every copied
        /// column is non-nullable and joins the link table's primary key, which is created with the
        /// first column, so the key spans both ends.
        /// </summary>
        private List<DbColumn> AddColumnsToLinkTable(DbTable endTable, DbTable linkTable, List<string> linkColumns)
        {
            List<DbColumn> linkTableColumns = new List<DbColumn>();
            
			int i = 0;
            foreach (DbColumn endPrimaryKeyColumn in endTable.Columns.Where(col => col.IsPrimaryKey))
            {
                DbColumn linkTableColumn = linkTable.AddNewColumn();
                if (!linkTable.IsContainPrimaryKey)
                {
                    linkTable.PrimaryKey = new DbPrimaryKey(linkTable);
                    linkTable.PrimaryKey.Name = "PK_" + linkTable.Name;
                }
                linkTable.PrimaryKey.Columns.Add(linkTableColumn);
                linkTableColumn.Nullable = false;
				linkTableColumn.Name = TargetServer.UnQuoteName(linkColumns[i]);
                linkTableColumn.ServerDataType = endPrimaryKeyColumn.ServerDataType;
                linkTableColumn.DataType = endPrimaryKeyColumn.DataType;
                linkTableColumn.Scale = endPrimaryKeyColumn.Scale;
                linkTableColumn.Precision = endPrimaryKeyColumn.Precision;
                linkTableColumn.MaxLength = endPrimaryKeyColumn.MaxLength;
                linkTableColumn.Unicode = endPrimaryKeyColumn.Unicode;
                linkTableColumn.IsUnsigned = endPrimaryKeyColumn.IsUnsigned;

                linkTableColumns.Add(linkTableColumn);
                i++;
            }

            return linkTableColumns;
        }

        private DbForeignKey CreateRelationForManyToManyEnd(DbTable endTable, DbTable linkTable, List<DbColumn> linkColumns)
        {
			DbForeignKey dbForeignKey = linkTable.AddNewForeignKey();
			// For link table OrderProduct and end table Orders the name is FK_OrderProduct_Orders.
			dbForeignKey.Name = "FK_" + linkTable.Name + "_" + endTable.Name;
			dbForeignKey.Columns.AddRange(linkColumns);
			dbForeignKey.ReferencedTable = endTable;
            // Referenced columns follow the same primary key order that AddColumnsToLinkTable
            // used, so each link column pairs with the column it was copied from.
            dbForeignKey.ReferencedColumns.AddRange(endTable.Columns.Where(col => col.IsPrimaryKey));
			return dbForeignKey;
        }


        /// <summary>
        /// Finds the table by name rather than through the map. A class without a source is looked
        /// up by its class name in the current schema, and so is a class whose source gives no
        /// schema.
        /// </summary>
        private DbTable FindDbTable(EntityClass cls)
        {
			// go up to the class that owns its table (no inheritance or TPT)
			while (cls.BaseInheritance != null && cls.BaseInheritance.Type != InheritanceType.Tpt)
				cls = (EntityClass)cls.BaseClass;

			string schemaName, tableName;
			if (!string.IsNullOrEmpty(cls.Source))
			{
				try
				{
					TargetServer.ParseTableName(cls.Source, out schemaName, out tableName);
					if (string.IsNullOrEmpty(schemaName))
						schemaName = CurrentSchemaName;
				}
				catch
				{
					return null;
				}
			}
			else
			{
				schemaName = CurrentSchemaName;
				tableName = cls.Name;
			}

			DbSchema schema = GetSchema(schemaName);
			// Names match case-insensitively unless the server is case-sensitive. The schema
			// comparison is skipped on servers without schemas. Enumerable.First throws when no
			// table matches.
			bool ignoreCase = !TargetServer.CaseSensitive;
			return schema.Tables.First(dbTable => (!TargetServer.IsSchemasSupported || string.Compare(schemaName, dbTable.Schema.Name, ignoreCase) == 0) && string.Compare(tableName, dbTable.Name, ignoreCase) == 0);
		}
	}
}
