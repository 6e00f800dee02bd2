/*
 * Turns a LINQ model into database objects (tables, columns, primary and foreign keys, procedures
 * and their result sets) using the Source names and server data types stored on the model.
 * modelObjectsMap records which table or column was made for each class and property. It is
 * cleared at the start of each InternalConvert run, so lookups in AddForeignKey and AddProcedure
 * find only objects added earlier in the same run. Classes and methods whose names are empty or
 * fail to parse are skipped, and failures while building a foreign key are swallowed.
 * Complex-typed properties are flattened into the owning table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper;
using EntityDeveloper.Common;
using EntityDeveloper.UpdatingServices;

namespace EntityDeveloper.Linq.UpdatingServices
{
	public class LinqModelToDbObjectConverter : ModelToDbObjectConverter
	{
		/// <summary>
		/// Maps model classes to tables and top-level scalar properties to columns for the current
		/// conversion run.
		/// </summary>
		protected ModelToDbObjectsMap modelObjectsMap = new ModelToDbObjectsMap();

		public LinqModelToDbObjectConverter(ContextModel model)
			: base(model)
		{
		}

		#region Convert methods

		public override void InternalConvert()
		{
			modelObjectsMap.Clear();
			base.InternalConvert();
		}

		#region Classes

		/// <summary>
		/// Returns null without adding anything when the class has no Source or ParseTableName
		/// throws; only tables it creates go into the map.
		/// </summary>
		protected override DbTable AddTable(Class @class)
		{
			LinqClass linqClass = (LinqClass)@class;
			string schemaName;
			string tableName;
		  if (!string.IsNullOrEmpty(linqClass.Source))
		  {
		    try
		    {
		      TargetServer.ParseTableName(linqClass.Source, out schemaName, out tableName);
		    }
		    catch
		    {
		      return null;
		    }
		  }
		  else
		  {
		    return null;
		  }

		    DbTable table = GetSchema(schemaName).AddNewTable();
			table.Name = tableName;
			if (Model.Settings.UseDatabaseComments)
				table.Comment = @class.Documentation.Summary;
			modelObjectsMap.Add(@class, table);
			return table;
		}

		#endregion

		#region Columns

		/// <summary>
		/// Top-level columns start with an empty property path.
		/// </summary>
		protected override void AddColumn(DbCursor table, Property property)
		{
			Mapping.PropertyMappingKey propertyMappingKey = new Mapping.PropertyMappingKey(null);
			AddColumn(table, (LinqProperty)property, propertyMappingKey);
		}

		/// <summary>
		/// Complex types are flattened: the path key is extended with this property and each
		/// member's column is added to the same table under that path.
		/// </summary>
		private void AddColumn(DbCursor table, LinqProperty property, Mapping.PropertyMappingKey key)
		{
			ComplexType complexType = property.Type as ComplexType;
			if (complexType != null)
			{
				key = new Mapping.PropertyMappingKey(key.PropertyPath, property);
				foreach (LinqProperty internalProperty in complexType.Properties)
				{
					AddColumn(table, internalProperty, key);
				}
				return;
			}
      // Complex type members are not registered in the map, so foreign key lookups find only
      // columns of plain top-level properties.
      AddSimpleColumn(table, property, key, true, !property.IsComplexParent);
		}


		protected DbColumn AddSimpleColumn(DbCursor table, LinqProperty property, Mapping.PropertyMappingKey key, bool isOwnProperty, bool registerInMap)
		{
			string name = property.PropertyMapping.GetSource(key).Name;
			name = TargetServer.UnQuoteName(name);

			// A column needs both a name and a server type; otherwise nothing is added and null is
			// returned.
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(property.ServerDataType))
				return null;

			// When two paths produce the same column name, the first column added wins and later
			// ones are dropped.
			if (table.Columns.Exists(item => item.Name == name))
				return null;

			DbColumn column = table.AddNewColumn();
			column.Name = name;

			if (property.Type is string)
			{
				string type = property.Type as string;
				// Both Binary types become byte[]; other names go to Type.GetType, which yields
				// null for a name it cannot resolve.
				if (type.Contains("Devart.Data.Linq.Binary") || type.Contains("System.Data.Linq.Binary"))
				{
					column.DataType = typeof(byte[]);
				}
				else
				{
					column.DataType = Type.GetType((property.Type as string));
				}
			}
			else if (property.Type is LinqEnumType)
				column.DataType = ((LinqEnumType)property.Type).UnderlyingType;

			int maxLength = property.MaxLength,
				precision = property.Precision,
				scale = property.Scale;

			// The normalizer can rewrite length, precision and scale through ref, and those
			// values, not the property's own, go onto the column.
			column.ServerDataType = DataTypeGenerator.GetNormalizedServerDataType(property.ServerDataType, ref maxLength, ref precision, ref scale);

			column.MaxLength = maxLength;
			column.Precision = precision;
			column.Scale = scale;
			column.Nullable = property.Nullable;
			column.IsReadOnly = property.ReadOnly;
			column.IsRowVersion = property.IsVersion;

			if (Model.Settings.UseDatabaseComments)
				column.Comment = property.Documentation.Summary;

			column.IsLong = TargetServer.GetIsLong(column.ServerDataType);
			column.IsUnsigned = DataTypeGenerator.IsUnsignedServerDataType(property.ServerDataType);

			// The storage default value is coerced to the column's CLR type.
			column.DefaultValue = base.DataTypeGenerator.CoerceDefaultValue(column.DataType, ModelUtils.GetStorageDefaultValue(property, base.TargetServer));

			if (Model.Settings.UseDatabaseComments)
				column.Comment = property.Documentation.Summary;

			// AutoSync Always on a non-version column makes it a computed expression. Otherwise an
			// owned non-version column gets a sequence if it is a key with a SequenceGenerator. If
			// not, it becomes an identity when numeric, keyed or allowed by the server, not a
			// second identity unless the server allows it, and with no generator or an
			// IdentityGenerator.
			if (property.AutoGeneratedValue)
			{
				if (property.AutoSync == LinqPropertyAutoSync.Always && !property.IsVersion)
				{
					column.IsExpression = true;
				}
				else if (isOwnProperty && !property.IsVersion)
				{
					if (property.PrimaryKey && property.IdGenerator is SequenceGenerator)
						column.Sequence = ((SequenceGenerator)property.IdGenerator).Sequence;
					else if (IsNumberType(column.DataType))
					{
						if (property.PrimaryKey || DataTypeGenerator.NonPrimaryColumnCanBeIdentity)
						{
							if (!table.Columns.Exists(item => item.IsIdentity) || DataTypeGenerator.NonPrimaryColumnCanBeIdentity)
							{
								if (property.IdGenerator == null || (property.IdGenerator is IdentityGenerator))
									column.IsIdentity = true;
							}
						}
					}
				}
			}

			// The primary key is created on the first key column, named PK_ plus the table name,
			// and later key columns are appended in the order they are added.
			if (property.PrimaryKey)
			{
				DbTableBase tableBase = table as DbTableBase;
				if (tableBase != null)
				{
					if (tableBase.PrimaryKey == null)
					{
						tableBase.PrimaryKey = new DbPrimaryKey(tableBase);
						tableBase.PrimaryKey.Name = "PK_" + tableBase.Name;
					}
					tableBase.PrimaryKey.Columns.Add(column);
				}
			}

			if (registerInMap)
				modelObjectsMap.Add(property, column);

			return column;
		}

		/// <summary>
		/// True for integral, floating point and decimal type codes; a null type gives
		/// TypeCode.Empty and so false.
		/// </summary>
		private static bool IsNumberType(Type type)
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
			}
			return false;
		}

		#endregion

		#region Keys

		protected override void AddForeignKey(Association association)
		{
      
      try
      {
        // All lookups run before the key is created, so any exception they raise lands in the
        // empty catch and no foreign key is added.
        DbTable child = modelObjectsMap.Get<DbTable>(association.Child.RelationClass);
        DbTable parent = modelObjectsMap.Get<DbTable>(association.Parent.RelationClass);
        foreach (LinqProperty dep in ((LinqAssociation)association).Child.Properties)
          modelObjectsMap.Get<DbColumn>(dep);
        foreach (LinqProperty prin in ((LinqAssociation)association).Parent.Properties)
          modelObjectsMap.Get<DbColumn>(prin);

        DbForeignKey foreignKey = child.AddNewForeignKey();
        // For a child table Orders and a parent end named Customer this gives FK_Orders_Customer.
        foreignKey.Name = "FK_" + child.Name + "_" + association.Parent.Name;
        foreignKey.ReferencedTable = parent;

        foreignKey.DeleteAction = DbChangeAction.None;
        // The delete rule is matched case-insensitively; an empty or unrecognised rule leaves
        // DeleteAction as None.
        if (!string.IsNullOrEmpty(((LinqAssociation)association).DeleteRule))
        {
          switch (((LinqAssociation)association).DeleteRule.ToUpperInvariant())
          {
            case "CASCADE":
              foreignKey.DeleteAction = DbChangeAction.Cascade;
              break;
            case "RESTRICT":
              foreignKey.DeleteAction = DbChangeAction.Restrict;
              break;
            case "NO ACTION":
              foreignKey.DeleteAction = DbChangeAction.NoAction;
              break;
            case "SET DEFAULT":
              foreignKey.DeleteAction = DbChangeAction.SetDefault;
              break;
            case "SET NULL":
              foreignKey.DeleteAction = DbChangeAction.SetNull;
              break;
            default:
              foreignKey.DeleteAction = DbChangeAction.None;
              break;
          }
        }
        InitDbForeignKeyColumns(foreignKey, (LinqAssociation)association);
      }
      catch
      { }
		}

		/// <summary>
		/// Child columns and referenced parent columns are added in association order, so the nth
		/// column refers to the nth referenced column.
		/// </summary>
		protected virtual void InitDbForeignKeyColumns(DbForeignKey foreignKey, LinqAssociation linqAssociation)
		{
			foreach (LinqProperty dep in linqAssociation.Child.Properties)
				foreignKey.Columns.Add(modelObjectsMap.Get<DbColumn>(dep));

			foreach (LinqProperty prin in linqAssociation.Parent.Properties)
				foreignKey.ReferencedColumns.Add(modelObjectsMap.Get<DbColumn>(prin));
		}

		#endregion

		#region Procedures

		/// <summary>
		/// Returns without adding anything when the method has no Source or its name fails to
		/// parse; a package name places the routine inside that package.
		/// </summary>
		protected override void AddProcedure(Method method)
		{
			LinqMethod linqMethod = (LinqMethod)method;
			DbProcedureBase procedure;

			string schemaName, packageName, procedureName;
		  if (!string.IsNullOrEmpty(linqMethod.Source))
		  {
		    try
		    {
		      TargetServer.ParseProcedureName(linqMethod.Source, Model.Settings.PreserveSchemaName, out schemaName, out packageName, out procedureName);
		    }
		    catch
		    {
		      return;
		    }
		  }
		  else
		  {
		    return;
		  }

		    DbSchema dbSchema = GetSchema(schemaName);

			if (string.IsNullOrEmpty(packageName))
			{
				if (method.MethodType == MethodType.Function)
				{
					procedure = dbSchema.AddNewFunction();
				}
				else
				{
					procedure = dbSchema.AddNewProcedure();
				}
			}
			else
			{
				DbPackage package = GetPackage(dbSchema, packageName);
				if (method.MethodType == MethodType.Function)
				{
					procedure = package.AddNewFunction();
				}
				else
				{
					procedure = package.AddNewProcedure();
				}
			}

			procedure.Name = procedureName;

			if (this.Model.Settings.UseDatabaseComments)
				procedure.Comment = method.Documentation.Summary;

			// A parameter object is added for every method parameter, but only those with both
			// Source and DbType get a name, types and position; for parameters A, B without DbType
			// and C, the positions are 1 and 2.
			int numParameter = 1;
			foreach (LinqMethodParameter parameter in linqMethod.Parameters)
			{
			  DbProcedureParameter procPar = procedure.AddNewParameter();
        if ((!string.IsNullOrEmpty(parameter.Source)) && (!string.IsNullOrEmpty(parameter.DbType)))
			  {
			    procPar.Name = parameter.Source;

			    if (parameter.Type is string)
			      procPar.DataType = Type.GetType(parameter.Type as string);
			    else if (parameter.Type is LinqEnumType)
			      procPar.DataType = ((LinqEnumType) parameter.Type).UnderlyingType;

			    int maxLength = parameter.MaxLength,
			        precision = parameter.Precision,
			        scale = parameter.Scale;

			    procPar.ServerDataType = DataTypeGenerator.GetNormalizedServerDataType(parameter.DbType, ref maxLength, ref precision, ref scale);

			    procPar.Length = maxLength;
			    procPar.Precision = precision;
			    procPar.Scale = scale;

			    procPar.ParameterDirection = parameter.Direction;
			    procPar.Position = numParameter;
			    numParameter++;
			  }
			}

			// Functions and procedures get no result set; Values and ArraySwitch use the single
			// return type, and List uses every BaseClass in the returned list. A complex type gets
			// a new result set holding its columns, and any other class reuses the table mapped
			// for it.
			switch (method.MethodType)
			{
				case MethodType.Function:
				case MethodType.Procedure:
					break;

				case MethodType.Values:
				case MethodType.ArraySwitch:
					{
            List<BaseClass> classes = new List<BaseClass>();
						classes.Add(method.ReturnType as BaseClass);
										
						foreach (BaseClass returnType in classes)
						{
							DbCursor procedureCursor;
							ComplexType complexType = returnType as ComplexType;
							if (complexType != null)
							{
								procedureCursor = procedure.AddNewResultSet();
								foreach (Property property in complexType.Properties)
								{
									this.AddColumn(procedureCursor, property);
								}
							}
							else
							{
								procedureCursor = modelObjectsMap.Get<DbTableBase>(returnType);
							}
							procedure.ResultSets.Add(procedureCursor);
						}
						break;
					}
				case MethodType.List:
					{
						List<BaseClass> classes = new List<BaseClass>();
            // The return type is treated as a list and filtered down to its BaseClass entries.
            classes.AddRange((method.ReturnType as System.Collections.IList).AsQueryable().OfType<BaseClass>());
						
						foreach (BaseClass returnType in classes)
						{
							DbCursor procedureCursor;
							ComplexType complexType = returnType as ComplexType;
							if (complexType != null)
							{
								procedureCursor = procedure.AddNewResultSet();
								foreach (Property property in complexType.Properties)
								{
									this.AddColumn(procedureCursor, property);
								}
							}
							else
							{
								procedureCursor = modelObjectsMap.Get<DbTableBase>(returnType);
							}
							procedure.ResultSets.Add(procedureCursor);
						}
						break;
					}
			}
		}

		#endregion

		#endregion
	}
}
