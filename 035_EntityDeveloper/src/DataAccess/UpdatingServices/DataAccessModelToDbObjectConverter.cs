/*
 * Builds the database-schema objects (tables, columns, keys, foreign keys, procedures) for a
 * data-access model during the base converter's run, through overrides the base class calls. Each
 * column is made in two steps: a DbColumn is built and recorded in columnToColumnInfo, then the
 * overload AddColumn(cursor, column, prefix, isPrimaryKey) attaches it to a table and registers it
 * by table and mapped column. Foreign keys depend on that registration to find the columns they
 * reference, so a referenced table must be filled before anything points at it. Unique keys are
 * collected during conversion and attached at the end. Foreign-key columns are collected per root
 * class and merged after conversion. Inheritance hierarchies are turned into one table per type,
 * one per hierarchy or one per concrete type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using EntityDeveloper.UpdatingServices;
using EntityDeveloper.Mapping;
using EntityDeveloper.DataAccess;

namespace EntityDeveloper.DataAccess.UpdatingServices
{
	public partial class DataAccessModelToDbObjectConverter : ModelToDbObjectConverter
	{

		/// <summary>
		/// Dictionary key made of two values, equal when both parts are equal by Equals; the hash
		/// XORs the two part hashes, so (a, b) and (b, a) share a hash but are still told apart by
		/// Equals.
		/// </summary>
		private class KeyPair<T0, T1>
		{
			public T0 First;
			public T1 Second;

			public KeyPair(T0 first, T1 second)
			{
				First = first;
				Second = second;
			}

			public override bool Equals(object obj)
			{
				KeyPair<T0, T1> other = obj as KeyPair<T0, T1>;
				if (other == null)
					return false;
				return First.Equals(other.First) && Second.Equals(other.Second);
			}

			public override int GetHashCode()
			{
				return First.GetHashCode() ^ Second.GetHashCode();
			}
		}

		/// <summary>
		/// Maps each class, join table, or other owner object to its table; under
		/// table-per-hierarchy several classes map to one table. Only the first owner of a given
		/// schema and name is recorded, because AddTable reuses an existing table instead of adding
		/// a second entry.
		/// </summary>
		private Dictionary<object, DbTable> classToTable = new Dictionary<object, DbTable>();

		/// <summary>
		/// Finds the DbColumn created for a mapped column inside a given table or result set;
		/// foreign keys use it to find referenced columns. The first registration for a pair wins.
		/// </summary>
		private Dictionary<KeyPair<DbCursor, DataAccessColumn>, DbColumn> cursorAndColumnToColumn =
			new Dictionary<KeyPair<DbCursor, DataAccessColumn>, DbColumn>();

		/// <summary>
		/// Collects unique keys per table. The key object is either a UniqueKey name string, so
		/// every column with that name on the same table joins one composite key, or the column
		/// mapping itself for a single-column unique.
		/// </summary>
		private Dictionary<KeyPair<DbTable, object>, DbUniqueKey> tableAndObjectToUniqueKey =
			new Dictionary<KeyPair<DbTable, object>, DbUniqueKey>();

		/// <summary>
		/// Every DbColumn built by the out-parameter AddColumn gets an entry here; the attaching
		/// AddColumn refuses any column that has none.
		/// </summary>
		private Dictionary<DbColumn, ColumnInfo> columnToColumnInfo = new Dictionary<DbColumn, ColumnInfo>();

		/// <summary>
		/// Foreign-key columns grouped by the root class of the table they were added to;
		/// FixDefaultColumns merges same-named ones after conversion.
		/// </summary>
		private Dictionary<DataAccessClass, List<DbColumn>> classToDefaultColumns = new Dictionary<DataAccessClass, List<DbColumn>>();

		public Dictionary<DbColumn, ColumnInfo> ColumnsInfo
		{
			get { return columnToColumnInfo; }
		}


		public DataAccessModelToDbObjectConverter(ContextModel model)
			: base(model)
		{
		}

		/// <summary>
		/// FixDefaultColumns and FillUniqueKeys read the maps that the column-adding overrides
		/// fill, so they run after base.InternalConvert has finished.
		/// </summary>
		public override void InternalConvert()
		{
			base.InternalConvert();

			// fix default, comment, nullable, length properties on default columns
			FixDefaultColumns();
			FillUniqueKeys();

			if (addExtraObjects)
			{
				// The key-generator table is created only when extra objects are requested and the
				// setting is explicitly true; an unset value means no table.
				DataAccessConfigurationSettings settings = ((DataAccessModelSettings)Model.Settings).ConfigurationSettings;
				if (settings.HighLowGeneratorCreateTable.HasValue)
				{
					if (settings.HighLowGeneratorCreateTable.Value)
					{
						string schemaName = null;
						string tableName = null;
						// An empty configured name, or one the server cannot parse, falls back to
						// the table name voa_keygen with no schema, which AddTable then replaces
						// with the model's default schema.
						try
						{
							if (!String.IsNullOrEmpty(settings.HighLowGeneratorTableName))
								TargetServer.ParseTableName(settings.HighLowGeneratorTableName, out schemaName, out tableName);
							else
								tableName = "voa_keygen";
						}
						catch
						{
							schemaName = null;
							tableName = "voa_keygen";
						}
						// A fresh object is the owner key so this table never matches a class
						// entry, yet AddTable still returns an existing table with the same schema
						// and name.
						DbTable table = AddTable(schemaName, tableName, null, new object());

						DbColumn c;
						c = table.AddNewColumn();
						c.Name = NameToDb(!String.IsNullOrEmpty(settings.HighLowGeneratorKeyColumnName) ? settings.HighLowGeneratorKeyColumnName : "table_name");
						// With no settings the key column is StringFixedLength named table_name,
						// and this type is not in the no-length list below, so it gets length 64,
						// fixed length and no unicode.
						DataAccessType dataType = settings.HighLowGeneratorKeyColumnOpenAccessType.HasValue ? settings.HighLowGeneratorKeyColumnOpenAccessType.Value : DataAccessType.StringFixedLength;
						c.DataType = DataAccessTypeUtils.ToNetType(dataType);
						// -1 means "no length"; it stays -1 only for the character and unbounded
						// types listed below when no explicit length is configured.
						int len = -1;
						if (settings.HighLowGeneratorKeyColumnLength.HasValue)
							len = settings.HighLowGeneratorKeyColumnLength.Value;
						else
							// handle "character-based" data types which have no length
							if (dataType != DataAccessType.Clob && dataType != DataAccessType.LongVarchar &&
								dataType != DataAccessType.UnicodeStringInfiniteLength && dataType != DataAccessType.StringInfiniteLength &&
								dataType != DataAccessType.UnicodeCharacter && dataType != DataAccessType.Character)
								len = 64;
						int prec = -1;
						int scale = -1;
						bool unicode = (dataType == DataAccessType.UnicodeCharacter || dataType == DataAccessType.UnicodeStringFixedLength ||
							dataType == DataAccessType.UnicodeStringInfiniteLength || dataType == DataAccessType.UnicodeStringVariableLength);
						bool isFixedLen = (dataType == DataAccessType.Character || dataType == DataAccessType.UnicodeCharacter ||
							dataType == DataAccessType.StringFixedLength || dataType == DataAccessType.UnicodeStringFixedLength);
						int maxLength = len;
						string type = GetServerDataType(maxLength, isFixedLen, unicode, prec, scale, dataType, false);
						// Normalization can rewrite the length, precision and scale through the
						// ref arguments, so the column takes those values rather than the ones
						// passed in.
						c.ServerDataType = DataTypeGenerator.GetNormalizedServerDataType(type, ref len, ref prec, ref scale);
						c.MaxLength = len;
						c.Precision = prec;
						c.Scale = scale;
						c.Unicode = unicode;
						c.Nullable = false;
						// The key column alone is the primary key; the name uses a lower-case pk_
						// prefix, unlike the PK_ prefix used for class tables.
						table.PrimaryKey = new DbPrimaryKey(table);
						table.PrimaryKey.Name = "pk_" + table.Name;
						table.PrimaryKey.Columns.Add(c);

						// Second column holds the last used value as a non-nullable Int32, named
						// last_used_id unless configured; all dimensions start at -1 so the server
						// type decides them.
						c = table.AddNewColumn();
						c.Name = NameToDb(!String.IsNullOrEmpty(settings.HighLowGeneratorValueColumnName) ? settings.HighLowGeneratorValueColumnName : "last_used_id");
						c.DataType = DataAccessTypeUtils.ToNetType(DataAccessType.Int32);
						len = -1;
						prec = -1;
						scale = -1;
						maxLength = len;
						type = GetServerDataType(maxLength, false, false, prec, scale, DataAccessType.Int32, false);
						c.ServerDataType = DataTypeGenerator.GetNormalizedServerDataType(type, ref len, ref prec, ref scale);
						c.MaxLength = len;
						c.Precision = prec;
						c.Scale = scale;
						c.Unicode = false;
						c.Nullable = false;
					}
				}
			}
		}

		/// <summary>
		/// Creates the class's own table and fills it with the class's directly mapped properties
		/// and its join tables.
		/// </summary>
		protected override void AddTableWithColumns(Class cls1)
		{
			DataAccessClass cls = (DataAccessClass)cls1;
			DbTable table = AddTable(cls);
			if (table == null)
				return;

			AddDefaultColumns(cls, table);
		}

		/// <summary>
		/// Properties that carry a join table are left out here; AddJoinTablesProperties places
		/// them in their join table's own table.
		/// </summary>
		private void AddDefaultColumns(DataAccessClass cls, DbTable table)
		{
			foreach (DataAccessProperty prop in cls.Properties)
			{
				if (prop.JoinTable == null)
					AddColumn(table, prop);
			}
			if (cls.AllowsJoin())
				AddJoinTablesProperties(cls, table);
		}
		
		protected override DbTable AddTable(Class cls1)
		{
			DataAccessClass cls = (DataAccessClass)cls1;
			// An empty Table string falls back to the class's default table name; the class
			// documentation summary becomes the table comment when comments are enabled.
			return AddTable(cls.Schema, cls.Table != "" ? cls.Table : cls.GetDefaultTableName(), cls.Documentation.Summary, cls);
		}

		/// <summary>
		/// Schema and table names go through the server's name conversion before lookup, so two
		/// owners whose names convert to the same text share one table. The table match compares
		/// names exactly, with no case folding.
		/// </summary>
		private DbTable AddTable(string schemaName, string tableName, string comment, object classOrJoinTable)
		{
			if (String.IsNullOrEmpty(schemaName))
				schemaName = ((DataAccessContextModel)Model).DefaultSchema;
			// appling similar name conversions for table, schema and columns like by targeted server convertor
			schemaName = NameToDb(schemaName);
			DbSchema schema = GetSchema(schemaName);
			tableName = NameToDb(tableName);

			DbTable table = classToTable.FirstOrDefault(t => t.Value.Schema == schema && t.Value.Name == tableName).Value;

			if (table == null)
			{
				table = schema.AddNewTable();
				table.Name = tableName;
				if (Model.Settings.UseDatabaseComments)
					table.Comment = comment;
				// Only a newly created table records its owner; a later owner of the same table
				// gets the table back but no classToTable entry.
				classToTable.Add(classOrJoinTable, table);
			}
			return table;
		}

		/// <summary>
		/// Entry point for a top-level property: an empty property path, and the property's own
		/// primary-key flag decides whether its columns join the primary key.
		/// </summary>
		protected override void AddColumn(DbCursor table, Property property)
		{
			PropertyMappingKey key = new PropertyMappingKey(null);
			AddPropertyColumns(table, (DataAccessProperty)property, key, property.PrimaryKey);
		}

		/// <summary>
		/// Builds all columns for the property, expanding complex types, then attaches them one by
		/// one; columns whose names already exist are dropped by the attach step.
		/// </summary>
		private void AddPropertyColumns(DbCursor cursor, DataAccessProperty property, PropertyMappingKey prefix, bool isPropertyPrimaryKey)
		{
			List<DbColumn> columns = AddColumns(cursor, property, prefix, isPropertyPrimaryKey);
			foreach (DbColumn c in columns)
			{
				AddColumn(cursor, c, prefix, isPropertyPrimaryKey);
			}
		}

		/// <summary>
		/// Attaches a built column to a table or result set and registers it for foreign-key
		/// lookups, primary key and unique keys. Returns false, changing nothing, when the name is
		/// taken or the column has no ColumnInfo.
		/// </summary>
		private bool AddColumn(DbCursor cursor, DbColumn column, PropertyMappingKey prefix, bool isPropertyPrimaryKey)
		{
			// test to avoid doubling
			if (cursor.Columns.Any(c => String.Compare(c.Name, column.Name, !TargetServer.CaseSensitive) == 0))
				return false;

			if (!columnToColumnInfo.ContainsKey(column))
				return false;
			DataAccessColumn dataAccessColumn = columnToColumnInfo[column].Column;
			KeyPair<DbCursor, DataAccessColumn> cursorAndColumn = new KeyPair<DbCursor, DataAccessColumn>(cursor, dataAccessColumn);
			// When two columns share a mapping on the same cursor, the first stays registered, so
			// foreign keys always point at the first column.
			if (!this.cursorAndColumnToColumn.ContainsKey(cursorAndColumn))
				cursorAndColumnToColumn.Add(cursorAndColumn, column);

			if (isPropertyPrimaryKey)
			{
				DbTableBase table = cursor as DbTableBase;
				if (table != null)
				{
					// The primary key is created on the first key column and extended by later
					// ones, so a composite key keeps the order in which columns were attached.
					if (table.PrimaryKey == null)
					{
						table.PrimaryKey = new DbPrimaryKey(table);
						table.PrimaryKey.Name = "PK_" + table.Name;
					}
					table.PrimaryKey.Columns.Add(column);
				}
			}
			// A named unique key groups columns by that name; otherwise a single unique column
			// gets its own key named KEY_table_column, keyed by its mapping object.
			if (dataAccessColumn.UniqueKey != "")
				AddUniqueKeyColumn((DbTable)cursor, column, dataAccessColumn.UniqueKey, dataAccessColumn.UniqueKey);
			else if (dataAccessColumn.Unique)
				AddUniqueKeyColumn((DbTable)cursor, column, dataAccessColumn, String.Format("KEY_{0}_{1}", cursor.Name, column.Name));

			cursor.Columns.Add(column);

			return true;
		}

		/// <summary>
		/// Scalar properties give at most one column. A complex-type property extends the prefix
		/// path with itself and recurses, so a property Address of a complex type with Street and
		/// City yields two columns under the path [Address].
		/// </summary>
		private List<DbColumn> AddColumns(DbCursor cursor, DataAccessProperty prop, PropertyMappingKey prefix, bool isPropertyPrimaryKey)
		{
			ComplexType ct = prop.Type as ComplexType;
			if (ct == null)
			{
				DbColumn column = AddColumn(cursor, prop, prefix, isPropertyPrimaryKey);
				if (column != null)
					return new List<DbColumn> { column };
				else
					return new List<DbColumn>();
			}
			else
			{
				prefix = new PropertyMappingKey(prefix.PropertyPath, prop);
				List<DbColumn> columns = new List<DbColumn>();
				foreach (DataAccessProperty p in ct.Properties)
					columns.AddRange(AddColumns(cursor, p, prefix, isPropertyPrimaryKey));
				return columns;
			}
		}

		/// <summary>
		/// Builds, but does not attach, the column for a scalar property under the given prefix;
		/// returns null when the property has no column mapping for that prefix.
		/// </summary>
		private DbColumn AddColumn(DbCursor cursor, DataAccessProperty prop, PropertyMappingKey prefix, bool isPropertyPrimaryKey)
		{
			DataAccessColumn dataAccessColumn = prop.GetColumn(prefix);
			if (dataAccessColumn == null)
				return null;

			// With no generator on the property, the model's default identity generator is used
			// only if the property can use a generator at all.
			IdGenerator gen = prop.IdGenerator;
			if (gen == null && prop.CanUseGenerator())
				gen = Model.Settings.DefaultIdentityGenerator;
			// Only top-level properties (empty path) can be identity columns; a field inside a
			// complex type never is, even with an auto-increment generator.
			bool isIdentity = (prefix.PropertyPath.Count == 0 && gen is AutoIncrementGenerator);

			DbColumn column = null;
			AddColumn(cursor, dataAccessColumn, prefix, prop.Type, prop.Nullable, isPropertyPrimaryKey, isIdentity, out column);

			// The column is the row version exactly when the property is its class's concurrency
			// property.
			DataAccessClass cls = prop.ParentClass as DataAccessClass;
			if (cls != null)
				column.IsRowVersion = (prop == cls.ConcurrencyProperty);

			// comment
			if (prefix.PropertyPath.Count == 0 && Model.Settings.UseDatabaseComments)
				column.Comment = prop.Documentation.Summary;

			column.IsIdentity = isIdentity;

			return column;
		}

		/// <summary>
		/// Builds a column from a mapping: each of length, precision, scale and unicode comes from
		/// the mapping first, then from the model default, and otherwise is -1 or the model's
		/// default unicode. The column is recorded in columnToColumnInfo but not added to the
		/// cursor.
		/// </summary>
		private void AddColumn(DbCursor cursor, DataAccessColumn dataAccessColumn, PropertyMappingKey prefix, object type,
			bool isNullable, bool isPropertyPrimaryKey, bool isIdentity, out DbColumn column)
		{
			string name = dataAccessColumn.GetUsedName(prefix);
			name = NameToDb(name);

			column = new DbColumn(cursor);
			column.Name = name;
			if (type is DataAccessType)
				column.DataType = DataAccessTypeUtils.ToNetType((DataAccessType)type);
			else if (type is DataAccessEnumType)
				column.DataType = ((DataAccessEnumType)type).UnderlyingType;
			int maxLength = (dataAccessColumn.Length.HasValue) ? dataAccessColumn.Length.Value :
				((((DataAccessContextModel)Model).DefaultLength.HasValue) ? ((DataAccessContextModel)Model).DefaultLength.Value : -1);
			int precision = (dataAccessColumn.Precision.HasValue) ? dataAccessColumn.Precision.Value :
				((((DataAccessContextModel)Model).DefaultPrecision.HasValue) ? ((DataAccessContextModel)Model).DefaultPrecision.Value : -1);
			int scale = (dataAccessColumn.Scale.HasValue) ? dataAccessColumn.Scale.Value :
				((((DataAccessContextModel)Model).DefaultScale.HasValue) ? ((DataAccessContextModel)Model).DefaultScale.Value : -1);
			bool unicode = (dataAccessColumn.Unicode.HasValue) ? dataAccessColumn.Unicode.Value :
				((DataAccessContextModel)Model).DefaultUnicode;
			string sqlType = dataAccessColumn.SqlType;
			// An explicit SqlType on the mapping is used as given; only without it is a type
			// generated from the property type and the dimensions found above.
			if (String.IsNullOrEmpty(sqlType))
				sqlType = GetServerDataType(maxLength, dataAccessColumn.FixedLength, unicode, precision, scale, type, isIdentity);
			column.ServerDataType = DataTypeGenerator.GetNormalizedServerDataType(sqlType, ref maxLength, ref precision, ref scale);
			column.MaxLength = maxLength;
			column.Precision = precision;
			column.Scale = scale;
			column.IsLong = TargetServer.GetIsLong(column.ServerDataType);
			// The unicode flag follows the final server type, or an explicit unicode setting on
			// the mapping; the model default only influences which type was generated.
			column.Unicode = TargetServer.GetIsNational(column.ServerDataType) || (dataAccessColumn.Unicode.HasValue && dataAccessColumn.Unicode.Value);
			column.IsUnsigned = DataTypeGenerator.IsUnsignedServerDataType(sqlType);
			// An explicit NotNull wins; otherwise nullability follows the property. For example
			// NotNull unset, a nullable property and no primary key give Nullable true, while the
			// same property as a key gives false.
			bool notNull = dataAccessColumn.NotNull.HasValue ? dataAccessColumn.NotNull.Value : !isNullable;
			column.Nullable = !(notNull || isPropertyPrimaryKey);
			column.DefaultValue = dataAccessColumn.Default;
			column.IsUnique = dataAccessColumn.Unique;

			// fill columnToColumnInfo
			columnToColumnInfo.Add(column, new ColumnInfo(dataAccessColumn, type, isPropertyPrimaryKey));
		}

		/// <summary>
		/// Returns the existing key for this table and key object or creates one with the given
		/// name; the name is used only when the key is created.
		/// </summary>
		private void AddUniqueKeyColumn(DbTable table, DbColumn column, object uniqueKey, string name)
		{
			DbUniqueKey uk;
			if (!tableAndObjectToUniqueKey.TryGetValue(new KeyPair<DbTable, object>(table, uniqueKey), out uk))
			{
				uk = new DbUniqueKey(table);
				uk.Name = name;
				tableAndObjectToUniqueKey.Add(new KeyPair<DbTable, object>(table, uniqueKey), uk);
			}
			uk.Columns.Add(column);
		}

		/// <summary>
		/// Adds each collected unique key to its table unless the table already has a key with the
		/// same columns in the same order.
		/// </summary>
		private void FillUniqueKeys()
		{
			foreach (KeyValuePair<KeyPair<DbTable, object>, DbUniqueKey> p in tableAndObjectToUniqueKey)
			{
				DbTable table = p.Key.First;
				DbUniqueKey key = p.Value;
				if (!table.UniqueKeys.Exists(k => KeysEqual(key, k)))
					table.AddUniqueKey(key);
			}
		}

		/// <summary>
		/// Keys match only when their columns are the same objects at the same positions; the same
		/// columns in another order count as different.
		/// </summary>
		private bool KeysEqual(DbUniqueKey k0, DbUniqueKey k1)
		{
			if (k0.Columns.Count != k1.Columns.Count)
				return false;
			for (int i = 0; i < k0.Columns.Count; ++i)
				if (k0.Columns[i] != k1.Columns[i])
					return false;
			return true;
		}

		/// <summary>
		/// Adds a foreign key on the child side's table, pointing at the parent side's table, for a
		/// constrained parent end. The columns are found through cursorAndColumnToColumn, so both
		/// tables must already hold their mapped columns.
		/// </summary>
		protected override void AddForeignKey(Association association)
		{
			DataAccessRelationProperty parentAssoc = (DataAccessRelationProperty)association.Parent;
			DataAccessRelationProperty childAssoc = (DataAccessRelationProperty)association.Child;

			// revert for cases "one" and "zero or one"
			if (childAssoc.Multiplicity == Multiplicity.One)
			{
				// For a child end of One, the ends are swapped when the parent end is ZeroOrOne or
				// the child is constrained, so the constrained one-end becomes the parent and is
				// checked next.
				if (parentAssoc.Multiplicity == Multiplicity.ZeroOrOne || childAssoc.Constrained)
				{
					DataAccessRelationProperty t = parentAssoc;
					parentAssoc = childAssoc;
					childAssoc = t;
				}
			}

			// An unconstrained parent end produces no foreign key at all.
			if (!parentAssoc.Constrained)
				return;

			// The key may go on several tables: the related class's table, plus the tables of
			// derived classes when the parent class maps table per concrete type.
			List<DbTable> tables = new List<DbTable>();
			object targetClass = childAssoc.RelationClass;
			DbTable table;
			if (classToTable.TryGetValue(targetClass, out table))
				tables.Add(table);

			// derived classes of a concrete table per type hierarchy have own tables which need the relation too
			if (parentAssoc.ParentClass != null && parentAssoc.ParentClass.InheritanceType == InheritanceType.TablePerConcreteType)
			{
				foreach (DataAccessClass cc in parentAssoc.ParentClass.DerivedClasses)
				{
					if (classToTable.TryGetValue(cc, out table))
						tables.Add(table);
				}
			}

			foreach (DbTable t in tables)
			{
				// Each target table gets its own constraint object, with actions set before
				// columns are matched.
				DbForeignKey fkConstr = new DbForeignKey(t);
				FillFKConstraintDeleteUpdateActions(fkConstr, parentAssoc, childAssoc);

				DataAccessClass firstClass = (DataAccessClass)parentAssoc.RelationClass;
				DbTable refTable;
				if (classToTable.TryGetValue(firstClass, out refTable))
					fkConstr.ReferencedTable = refTable;

				// fill columns
				if (refTable != null)
				{
					// One parent or child column with no registered DbColumn in the respective
					// table marks the constraint unusable, and it is not added; the loops still
					// run to the end.
					bool bad = false;
					foreach (DataAccessProperty firstProperty in parentAssoc.Properties)
					{
						KeyPair<DbCursor, DataAccessColumn> key = new KeyPair<DbCursor, DataAccessColumn>(fkConstr.ReferencedTable, firstProperty.Column);
						if (cursorAndColumnToColumn.ContainsKey(key))
						{
							DbColumn column = cursorAndColumnToColumn[key];
							fkConstr.ReferencedColumns.Add(column);
						}
						else
						{
							bad = true;
							continue;
						}
					}
					foreach (DataAccessProperty secondProperty in childAssoc.Properties)
					{
						KeyPair<DbCursor, DataAccessColumn> key = new KeyPair<DbCursor, DataAccessColumn>(fkConstr.Table, secondProperty.Column);
						if (cursorAndColumnToColumn.ContainsKey(key))
						{
							DbColumn column = cursorAndColumnToColumn[key];
							fkConstr.Columns.Add(column);
						}
						else
						{
							bad = true;
							continue;
						}
					}
					if (!bad)
					{
						// Skips the constraint when the table already has one to the same table
						// over the same column names, compared as sets and with the server's case
						// rule.
						if (!t.ForeignKeys.Exists(fk => 
							(fk.ReferencedTable == fkConstr.ReferencedTable) && (fk.ReferencedColumns.Count == fkConstr.ReferencedColumns.Count) && 
							fk.ReferencedColumns.All(c => fkConstr.ReferencedColumns.Exists(k => String.Compare(c.Name, k.Name, !TargetServer.CaseSensitive) == 0)) &&
							(fk.Columns.Count == fkConstr.Columns.Count) &&
							fk.Columns.All(c => fkConstr.Columns.Exists(k => String.Compare(c.Name, k.Name, !TargetServer.CaseSensitive) == 0))))
							t.ForeignKeys.Add(fkConstr);
					}
				}
			}
		}

		/// <summary>
		/// Both actions start as Restrict; a ZeroOrOne-to-ZeroOrOne relation keeps Restrict for
		/// delete too.
		/// </summary>
		private void FillFKConstraintDeleteUpdateActions(DbForeignKey fkConstraint, DataAccessRelationProperty parentAssociation, DataAccessRelationProperty childAssociation)
		{
			fkConstraint.DeleteAction = DbChangeAction.Restrict;
			fkConstraint.UpdateAction = DbChangeAction.Restrict;

			if (parentAssociation.Multiplicity == Multiplicity.ZeroOrOne && childAssociation.Multiplicity == Multiplicity.ZeroOrOne)
				return;

			// Unless the child end is One, its dependent flag decides cascade delete (the model
			// builder marks it from a cascading key). Otherwise the parent's flag decides.
			DataAccessRelationProperty referencedAssoc = (childAssociation.Multiplicity != Multiplicity.One) ? childAssociation : parentAssociation;
			if (referencedAssoc.IsDependent)
				fkConstraint.DeleteAction = DbChangeAction.Cascade;
		}

		/// <summary>
		/// Creates the join table of a many-to-many association with one foreign key to each end,
		/// and makes their columns its primary key. The join table is dropped unless both foreign
		/// keys could be added.
		/// </summary>
		protected override void AddManyToManyTable(Association association)
		{
			DataAccessAssociation dataAccessAssociation = (DataAccessAssociation)association;
			DataAccessRelationProperty first = dataAccessAssociation.Parent;
			DataAccessRelationProperty second = dataAccessAssociation.Child;

			// relations by nonempty primary keys are necessary
			if (first.Properties.Count == 0 || second.Properties.Count == 0 ||
				first.RelationClass.Properties.Where(p => p.PrimaryKey).Count() != first.Properties.Count ||
				second.RelationClass.Properties.Where(p => p.PrimaryKey).Count() != second.Properties.Count)
				return;

			string schemaName = dataAccessAssociation.JoinTableSchema;
			if (String.IsNullOrEmpty(schemaName))
				schemaName = ((DataAccessContextModel)Model).DefaultSchema;
			// appling similar name conversions for table, schema and columns like by targeted server convertor
			schemaName = NameToDb(schemaName);
			DbSchema schema = GetSchema(schemaName);
			string tableName = dataAccessAssociation.JoinTable;
			if (String.IsNullOrEmpty(tableName))
				tableName = dataAccessAssociation.GetDefaultJoinTableName();
			tableName = NameToDb(tableName);

			// A class table with the same schema and converted name is reused; a newly made join
			// table is not recorded in classToTable.
			DbTable table = classToTable.FirstOrDefault(t => t.Value.Schema == schema && t.Value.Name == tableName).Value;

			if (table == null)
			{
				table = schema.AddNewTable();
				table.Name = tableName;
			}

			AddManyToManyTableForeignKey(first, second, table);
			AddManyToManyTableForeignKey(second, first, table);
			// The primary key is the first end's foreign-key columns followed by the second end's.
			// Any other count, for example when one end's table is missing, removes the table from
			// the schema.
			if (table.ForeignKeys.Count == 2)
			{
				table.PrimaryKey = new DbPrimaryKey(table);
				table.PrimaryKey.Name = "PK_" + table.Name;
				foreach (DbColumn c in table.ForeignKeys[0].Columns)
					table.PrimaryKey.Columns.Add(c);
				foreach (DbColumn c in table.ForeignKeys[1].Columns)
					table.PrimaryKey.Columns.Add(c);
			}
			else
			{
				schema.RemoveTable(table);
			}
		}

		/// <summary>
		/// Adds to the join table a foreign key to the table of first's related class, with one
		/// column per primary-key property of that class's root class.
		/// </summary>
		private void AddManyToManyTableForeignKey(DataAccessRelationProperty first, DataAccessRelationProperty second, DbTable table)
		{
			DbForeignKey fkConstr = new DbForeignKey(table);

			DataAccessClass firstClass = (DataAccessClass)first.RelationClass;
			DbTable refTable;
			if (classToTable.TryGetValue(firstClass, out refTable))
				fkConstr.ReferencedTable = refTable;

			// fill columns
			if (refTable != null)
			{
				// firstPrefix reads the column names mapped for this relation end; secondPrefix
				// reads the column as mapped in the referenced table, which is the inheritance
				// mapping when the class is a table-per-type derived class.
				PropertyMappingKey firstPrefix = new PropertyMappingKey(null, first);
				PropertyMappingKey secondPrefix = null;

				Inheritance inheritance = firstClass.BaseInheritance;
				if (inheritance == null || inheritance.Type != InheritanceType.TablePerType)
				{
					secondPrefix = new PropertyMappingKey(null);
				}
				else
				{
					secondPrefix = new PropertyMappingKey(null, inheritance);
				}

				foreach (DataAccessProperty prop in firstClass.RootClass.Properties)
				{
					if (prop.PrimaryKey)
					{
						AddManyToManyTableForeignKeyProperty(fkConstr, prop, firstPrefix, secondPrefix);
					}
				}
				// Duplicate test as in AddForeignKey: same referenced table and same column-name
				// sets, using the server's case rule.
				if (!table.ForeignKeys.Exists(fk => 
					(fk.ReferencedTable == fkConstr.ReferencedTable) && (fk.ReferencedColumns.Count == fkConstr.ReferencedColumns.Count) && 
					fk.ReferencedColumns.All(c => fkConstr.ReferencedColumns.Exists(k => String.Compare(c.Name, k.Name, !TargetServer.CaseSensitive) == 0)) &&
					(fk.Columns.Count == fkConstr.Columns.Count) &&
					fk.Columns.All(c => fkConstr.Columns.Exists(k => String.Compare(c.Name, k.Name, !TargetServer.CaseSensitive) == 0))))
				    table.ForeignKeys.Add(fkConstr);
			}
		}

		/// <summary>
		/// Builds one join-table column per scalar key field. Its type and dimensions come from the
		/// referenced table's mapping, its name from the relation's mapping. Complex key properties
		/// extend both prefixes and recurse.
		/// </summary>
		private void AddManyToManyTableForeignKeyProperty(DbForeignKey fkConstr, DataAccessProperty property,
			PropertyMappingKey firstPrefix, PropertyMappingKey secondPrefix)
		{
			ComplexType ct = property.Type as ComplexType;
			if (ct == null)
			{
				// Missing either mapping skips the field, leaving the foreign key with fewer
				// columns than the key.
				DataAccessColumn firstPropertyColumn = property.GetColumn(secondPrefix);
				if (firstPropertyColumn == null)
					return;
				DataAccessColumn secondPropertyColumn = property.GetColumn(firstPrefix);
				if (secondPropertyColumn == null)
					return;

				DbColumn column = null;
				// Built as if for the referenced table, so type, length and unicode match the
				// referenced column; the name is replaced next.
				AddColumn(fkConstr.Table, firstPropertyColumn, firstPrefix, property.Type, property.Nullable, false, false, out column);
				{
					string name = secondPropertyColumn.GetUsedName(firstPrefix);
					name = NameToDb(name);
					column.Name = name;
				}
				// A join-table column keeps only the type: no comment, default, identity, row
				// version, uniqueness or sequence, and it is never nullable.
				column.Comment = null;
				column.DefaultValue = null;
				column.IsIdentity = false;
				column.IsReadOnly = false;
				column.IsRowVersion = false;
				column.Nullable = false;
				column.IsUnique = false;
				column.Sequence = null;

				// add cluster classe's default properties
				if (classToTable.Any(t => t.Value == fkConstr.Table))
				{
					// When the join table belongs to a class or join table, the column is recorded
					// under the root class, found by walking BaseClass up to the top, so
					// FixDefaultColumns can merge same-named key columns later.
					object targetObject = classToTable.First(t => t.Value == fkConstr.Table).Key;
					DataAccessClass targetClass = targetObject is DataAccessJoinTable ? ((DataAccessJoinTable)targetObject).BaseClass : (DataAccessClass)targetObject;
					if (targetClass != null)
					{
						for (; targetClass.BaseClass != null; targetClass = (DataAccessClass)targetClass.BaseClass) ;
						if (!classToDefaultColumns.ContainsKey(targetClass))
							classToDefaultColumns.Add(targetClass, new List<DbColumn>());
						classToDefaultColumns[targetClass].Add(column);
					}
				}

				// Attaching may be refused when the name is already taken in the join table.
				AddColumn(fkConstr.Table, column, firstPrefix, false);
				if (fkConstr.ReferencedTable != null)
				{
					// The referenced column is the one registered for the referenced table and the
					// mapping read through secondPrefix.
					DbColumn refColumn = cursorAndColumnToColumn[new KeyPair<DbCursor, DataAccessColumn>(fkConstr.ReferencedTable, firstPropertyColumn)];
					if (refColumn != null)
					{
						fkConstr.ReferencedColumns.Add(refColumn);
						fkConstr.Columns.Add(column);
					}
				}
			}
			else
			{
				// Both prefixes grow by the complex property, so nested fields resolve under the
				// same path on both sides.
				firstPrefix = new PropertyMappingKey(firstPrefix.PropertyPath, property);
				secondPrefix = new PropertyMappingKey(secondPrefix.PropertyPath, property);
				foreach (DataAccessProperty prop in ct.Properties)
				{
					AddManyToManyTableForeignKeyProperty(fkConstr, prop, firstPrefix, secondPrefix);
				}
			}
		}

		/// <summary>
		/// For each join table of the class, makes or reuses its table and links it back to the
		/// class table with a foreign key over the class's root key columns. The properties mapped
		/// to that join table then become its columns.
		/// </summary>
		private void AddJoinTablesProperties(DataAccessClass cls, DbTable table)
		{
			foreach (DataAccessJoinTable joinTable in cls.JoinTables)
			{
				DbTable joinTable0 = AddTable(joinTable.Schema, joinTable.Table, "", joinTable);
				DbForeignKey fkc = joinTable0.AddNewForeignKey();
				// The constraint is named FK_ followed by the join table name and the class table
				// name.
				fkc.Name = "FK_" + joinTable0.Name + "_" + table.Name;
				fkc.ReferencedTable = table;

				// The join-table prefix picks the key column names as mapped in the join table;
				// the referenced columns come from the class table.
				PropertyMappingKey key = new PropertyMappingKey(null, joinTable);
				AddForeignKey(fkc, cls, key);

				foreach (DataAccessProperty prop in cls.Properties)
				{
					if (prop.JoinTable == joinTable)
					{
						AddColumn(joinTable0, prop);
					}
				}
			}
		}

		/// <summary>
		/// Builds tables for an inheritance hierarchy; any inheritance type other than the three
		/// handled here adds nothing.
		/// </summary>
		protected override void AddHierarchyTable(List<Class> hierarchy, InheritanceType inheritanceType)
		{
			switch (inheritanceType)
			{
				default:
					return;
				case InheritanceType.TablePerType:
					// Table per type: the last class in the list is the derived class and gets its
					// own table. That table holds the root key columns, as both primary key and
					// foreign key to the base table, plus its own properties.
					DataAccessClass derivedClass = (DataAccessClass)hierarchy.Last();
					DataAccessInheritance inheritance = (DataAccessInheritance)derivedClass.BaseInheritance;
					DataAccessClass baseClass = (DataAccessClass)inheritance.BaseClass;
					DbTable table0 = AddTable(derivedClass);
					if (table0 == null)
						return;

					DbForeignKey fkc = table0.AddNewForeignKey();
					// The base class table must already be in classToTable; the indexer fails
					// otherwise.
					fkc.Name = "FK_" + table0.Name + "_" + classToTable[baseClass].Name;
					fkc.ReferencedTable = classToTable[baseClass];

					PropertyMappingKey key = new PropertyMappingKey(null, inheritance);
					AddForeignKey(fkc, baseClass, key);

					AddDefaultColumns(derivedClass, table0);
					break;
				case InheritanceType.TablePerHierarchy:
					// Table per hierarchy: the first class in the list owns one shared table, and
					// every other class in the list is mapped to that same table.
					derivedClass = (DataAccessClass)hierarchy[0];
					table0 = AddTable(derivedClass);
					if (table0 == null)
						return;

					// Columns from every class are built first but not attached, so same-named
					// columns can be merged before any enters the table.
					List<DbColumn> derivedOriginalColumns = new List<DbColumn>();

					// add all the properties from all derived classes
					foreach (DataAccessClass cls in hierarchy)
					{
						if (cls != derivedClass)
							classToTable.Add(cls, table0);

						foreach (DataAccessProperty prop in cls.Properties)
						{
							if (prop.JoinTable == null)
							{
								derivedOriginalColumns.AddRange(AddColumns(table0, prop, new PropertyMappingKey(null), prop.PrimaryKey));
							}
						}
					}

					// make columns which are not originally in all the derived classes nullable and merge columns
					// which have the same name in different classes
					List<string> derivedOriginalColumnNames = ColumnNames(derivedClass);
					// Names that every derived branch has, plus the root's own column names. If
					// the branch lists are [x] and [x, y], only x is common, so a y column from
					// one branch becomes nullable below.
					derivedOriginalColumnNames.AddRange(derivedClass.GetAllColumns(true).Select(k => k.Value).Select(c => c.GetUsedName()));
					// Same-named columns are merged into the first of their group, which takes the
					// widened type and flags; the others are dropped from the list.
					foreach (var g in derivedOriginalColumns.GroupBy(c => c.Name).ToList())
					{
						if (g.Count() > 1)
						{
							DbColumn firstColumn = g.First();
							MarkDifferentTypePropertyPath(g);
							foreach (DbColumn c in g.Where(c => c != firstColumn).ToList())
								derivedOriginalColumns.Remove(c);
						}
					}
					foreach (DbColumn c in derivedOriginalColumns)
					{
						if (columnToColumnInfo.ContainsKey(c))
						{
							ColumnInfo info = columnToColumnInfo[c];
							// A column not shared by all branches and not on the root must allow
							// null, since rows of other classes have no value for it.
							if (!derivedOriginalColumnNames.Contains(info.Column.GetUsedName()))
								c.Nullable = true;
							AddColumn(table0, c, new PropertyMappingKey(null), info.IsPrimaryKey);
						}
					}

					// Add column for discriminator
					DataAccessColumn dc = derivedClass.Discriminator.Column;
					DbColumn dirscriminatorColumn;
					// The null prefix is passed as the path, so the mapping's used name is taken
					// as is.
					AddColumn(table0, dc, null, derivedClass.Discriminator.Type, false, false, false, out dirscriminatorColumn);
					table0.Columns.Add(dirscriminatorColumn);

					// join tables
					foreach (DataAccessClass subclass in hierarchy)
						if (subclass.AllowsJoin())
							AddJoinTablesProperties(subclass, table0);
					break;
				case InheritanceType.TablePerConcreteType:
					// Table per concrete type: the last class's table receives the mapped
					// properties of every class in the list; same-named columns after the first
					// are dropped by the attach check.
					derivedClass = (DataAccessClass)hierarchy.Last();
					table0 = AddTable(derivedClass);
					if (table0 == null)
						return;

					// add all the properties from all derived classes
					foreach (DataAccessClass cls in hierarchy)
					{
						AddDefaultColumns(cls, table0);
					}

					// add columns for the base class:
					DataAccessClass baseClass0 = (DataAccessClass)hierarchy[0];
					// An abstract root gets no table; a concrete root gets its own table through
					// AddTableWithColumns.
					if (baseClass0.IsAbstract)
						break;
					AddTableWithColumns(baseClass0);
					break;
			}
		}

		/// <summary>
		/// Adds to the foreign key one column per primary-key property of the base class's root
		/// class, each added as a primary-key column of the new table.
		/// </summary>
		private void AddForeignKey(DbForeignKey fkc, DataAccessClass baseClass, PropertyMappingKey key)
		{
			// baseKey reads how the key is mapped in the referenced table, through the inheritance
			// mapping when the base class is itself a table-per-type derived class.
			PropertyMappingKey baseKey = null;

			Inheritance inheritance = baseClass.BaseInheritance;
			if (inheritance == null || inheritance.Type != InheritanceType.TablePerType)
			{
				baseKey = new PropertyMappingKey(null);
			}
			else
			{
				baseKey = new PropertyMappingKey(null, inheritance);
			}

			foreach (DataAccessProperty prop in baseClass.RootClass.Properties)
			{
				if (prop.PrimaryKey)
					AddForeignKey(fkc, prop, key, baseKey, true);
			}
		}

		/// <summary>
		/// For a scalar field, builds the column in the new table under key and links it to the
		/// referenced column found under baseKey. For a complex field, extends both paths and
		/// recurses.
		/// </summary>
		private void AddForeignKey(DbForeignKey fkc, DataAccessProperty prop, PropertyMappingKey key, PropertyMappingKey baseKey, bool isKeyProperty)
		{
			ComplexType ct = prop.Type as ComplexType;
			if (ct == null)
			{
				// A field with no mapping in the referenced table is skipped, leaving the foreign
				// key without that column.
				DataAccessColumn dataAccessColumn = prop.GetColumn(baseKey);
				if (dataAccessColumn == null)
					return;

				DbColumn column = AddColumn(fkc.Table, prop, key, isKeyProperty);
				if (column == null)
					return;

				// add cluster classe's all properties
				if (classToTable.Any(t => t.Value == fkc.Table))
				{
					// The new column is recorded under the root class of the table's owner, as in
					// the join-table case, for merging in FixDefaultColumns.
					object targetObject = classToTable.First(t => t.Value == fkc.Table).Key;
					DataAccessClass targetClass = targetObject is DataAccessJoinTable ? ((DataAccessJoinTable)targetObject).BaseClass : (DataAccessClass)targetObject;
					if (targetClass != null)
					{
						for (; targetClass.BaseClass != null; targetClass = (DataAccessClass)targetClass.BaseClass) ;
						if (!classToDefaultColumns.ContainsKey(targetClass))
							classToDefaultColumns.Add(targetClass, new List<DbColumn>());
						classToDefaultColumns[targetClass].Add(column);
					}
				}

				AddColumn(fkc.Table, column, key, isKeyProperty);
				if (fkc.ReferencedTable != null)
				{
					// The referenced column is looked up by the referenced table and the mapping
					// read through baseKey.
					DbColumn refColumn = cursorAndColumnToColumn[new KeyPair<DbCursor, DataAccessColumn>(fkc.ReferencedTable, dataAccessColumn)];
					if (refColumn != null)
					{
						fkc.ReferencedColumns.Add(refColumn);
						fkc.Columns.Add(column);
					}
				}
			}
			else
			{
				key = new PropertyMappingKey(key.PropertyPath, prop);
				baseKey = new PropertyMappingKey(baseKey.PropertyPath, prop);
				foreach (DataAccessProperty p in ct.Properties)
				{
					AddForeignKey(fkc, p, key, baseKey, isKeyProperty);
				}
			}
		}

		/// <summary>
		/// Returns the column names found in every derived branch of the class, recursively. Each
		/// branch list holds a derived class's columns plus the names common to its own subclasses;
		/// a class with no derived classes gives an empty list.
		/// </summary>
		private List<string> ColumnNames(DataAccessClass cls)
		{
			List<string>[] columnNames = new List<string>[cls.DerivedInheritances.Count];
			int i = 0;
			foreach (Inheritance sub in cls.DerivedInheritances)
			{
				var derivedClass = (DataAccessClass)sub.DerivedClass;
				columnNames[i] = new List<string>();
				columnNames[i].AddRange(derivedClass.GetAllColumns(true).Select(k => k.Value).Select(c => c.GetUsedName()));
				columnNames[i].AddRange(ColumnNames(derivedClass));
				++i;
			}
			List<string> common = new List<string>();
			if (columnNames.Length != 0)
			{
				// Only names in the first branch are tested, each against all branches, so the
				// result is their intersection in first-branch order.
				foreach (string name in columnNames[0])
					if (columnNames.All(list => list.Contains(name)))
						common.Add(name);
			}
			return common;
		}

		/// <summary>
		/// Widens the first column of a same-named group so it can hold every member. It is
		/// nullable if any member is, takes the first non-empty default and comment, and takes the
		/// largest length, precision and scale. It is unicode or fixed length if any member is.
		/// </summary>
		private void MarkDifferentTypePropertyPath(IGrouping<string, DbColumn> group)
		{
			// Mark different property types
			if (group.Count() > 1)
			{
				DbColumn mostParentColumn = group.First();
				mostParentColumn.Nullable = group.Any(c => c.Nullable);
				// common unique
				mostParentColumn.IsUnique = group.All(c => c.IsUnique);
				if (String.IsNullOrEmpty(mostParentColumn.DefaultValue))
				{
					if (group.Any(c => !String.IsNullOrEmpty(c.DefaultValue)))
						mostParentColumn.DefaultValue = group.First(c => !String.IsNullOrEmpty(c.DefaultValue)).DefaultValue;
				}
				if (String.IsNullOrEmpty(mostParentColumn.Comment) && Model.Settings.UseDatabaseComments)
				{
					if (group.Any(c => !String.IsNullOrEmpty(c.Comment)))
						mostParentColumn.Comment = group.First(c => !String.IsNullOrEmpty(c.Comment)).Comment;
				}
				// Taking the largest values: lengths -1 and 50 give 50, and 50 and 100 give 100.
				int maxLength = group.OrderBy(c => c.MaxLength).Last().MaxLength;
				int precision = group.OrderBy(c => c.Precision).Last().Precision;
				int scale = group.OrderBy(c => c.Scale).Last().Scale;
				bool unicode = group.Any(c => c.Unicode);

				bool isFixedLength = group.Any(IsFixedLength);
				string sqlType = "";
				// The first member with an explicit SqlType fixes the type, and its unicode and
				// fixed-length flags replace those gathered from the group.
				foreach (DbColumn c in group)
					if (columnToColumnInfo.ContainsKey(c) && !String.IsNullOrEmpty(columnToColumnInfo[c].Column.SqlType))
					{
						sqlType = columnToColumnInfo[c].Column.SqlType;
						unicode = TargetServer.GetIsNational(sqlType);
						isFixedLength = TargetServer.GetIsFixedLength(sqlType);
						break;
					}
				// Otherwise a type is generated from the widened values and the first column's
				// property type, which requires a ColumnInfo entry for that first column.
				if (String.IsNullOrEmpty(sqlType))
					sqlType = GetServerDataType(maxLength, isFixedLength, unicode, precision, scale, columnToColumnInfo[mostParentColumn].PropertyType, mostParentColumn.IsIdentity);
				mostParentColumn.ServerDataType = DataTypeGenerator.GetNormalizedServerDataType(sqlType, ref maxLength, ref precision, ref scale);
				mostParentColumn.MaxLength = maxLength;
				mostParentColumn.Precision = precision;
				mostParentColumn.Scale = scale;
				mostParentColumn.IsLong = TargetServer.GetIsLong(mostParentColumn.ServerDataType);
				mostParentColumn.Unicode = TargetServer.GetIsNational(mostParentColumn.ServerDataType);
				mostParentColumn.IsUnsigned = DataTypeGenerator.IsUnsignedServerDataType(sqlType);
			}
		}

		/// <summary>
		/// Merges the same-named foreign-key columns gathered for each root class, so the first
		/// column of each group gets a type that fits all of them.
		/// </summary>
		private void FixDefaultColumns()
		{
			foreach (DataAccessClass cls in classToDefaultColumns.Keys)
			{
				foreach (IGrouping<string, DbColumn> group in classToDefaultColumns[cls].GroupBy(c => c.Name).ToList())
				{
					if (group.Count() > 1)
					{
						MarkDifferentTypePropertyPath(group);
					}
				}
			}
		}

		/// <summary>
		/// Generates a server type name from a model type. Enum types use their underlying type,
		/// and any other object is treated as Varchar. The length is raised to the type's own
		/// length when that is larger, so -1 with a type length of 10 gives 10.
		/// </summary>
		public string GetServerDataType(int maxLength, bool fixedLengt, bool unicode, int precision, int scale, object propertyType, bool isIdentity)
		{
			DataAccessType dataAccessType;
			if (propertyType is DataAccessType)
				dataAccessType = (DataAccessType)propertyType;
			else if (propertyType is DataAccessEnumType)
				dataAccessType = ((DataAccessEnumType)propertyType).DataAccessUnderlyingDataType;
			else
				dataAccessType = DataAccessType.Varchar;
			DataTypeInfo dti = DataAccessTypeUtils.ToDatabaseType(dataAccessType);
			int length = maxLength;
			if (dti.Length > 0 && dti.Length > length)
				length = dti.Length;
			ServerDataTypeInfo sti = new ServerDataTypeInfo(length, precision, scale);
			// Fixed length and unicode are on when either the type itself or the caller asks for
			// them.
			sti.IsFixedLength = (dti.IsFixedLength || fixedLengt);
			sti.IsUnicode = (dti.IsUnicode || unicode);
			sti.IsIdentity = isIdentity;
			return DataTypeGenerator.GetServerTypeName(dti.DataType.ToString(), sti, ServerDataTypeGenerationBehaviour.GenerateDimensions);
		}

		/// <summary>
		/// Adds a procedure or function for a method mapped to a database procedure; methods with
		/// no procedure name, or whose name the server cannot parse, add nothing.
		/// </summary>
		protected override void AddProcedure(Method method)
		{
			DataAccessMethod optm = (DataAccessMethod)method;
			if (String.IsNullOrEmpty(optm.Procedure))
				return;
			string schemaName;
			string packageName;
			string name;
			try
			{
				TargetServer.ParseProcedureName(optm.Procedure, false, out schemaName, out packageName, out name);
			}
			catch
			{
				return;
			}
			// The schema parsed from the procedure name is replaced by the method's own schema, or
			// the model default; only the package and name parts of the parse are kept.
			schemaName = ((DataAccessMethod)method).Schema;
			if (String.IsNullOrEmpty(schemaName))
				schemaName = ((DataAccessContextModel)Model).DefaultSchema;
			// appling similar name conversions for table, schema and columns like by targeted server convertor
			schemaName = NameToDb(schemaName);
			DbSchema schema = GetSchema(schemaName);
			DbProcedureBase procedure;
			if (String.IsNullOrEmpty(packageName))
			{
				// Scalar-result methods and table-valued functions become functions, all others
				// procedures, either in the schema or inside the parsed package.
				if (method.MethodType == MethodType.ScalarResult || optm.TableValuedFunction)
					procedure = schema.AddNewFunction();
				else
					procedure = schema.AddNewProcedure();
			}
			else
			{
				DbPackage package = GetPackage(schema, packageName);
				if (method.MethodType == MethodType.ScalarResult || optm.TableValuedFunction)
					procedure = package.AddNewFunction();
				else
					procedure = package.AddNewProcedure();
			}
			procedure.Name = name;
			if (Model.Settings.UseDatabaseComments)
				procedure.Comment = method.Documentation.Summary;

			// Parameter positions start at 1 in declaration order. Dimensions are left at -1, so
			// sizes come only from the type defaults.
			int position = 1;
			foreach (DataAccessParameter parameter in optm.Parameters)
			{
				DbProcedureParameter parameter0 = procedure.AddNewParameter();
				parameter0.Name = parameter.Name;
				if (parameter.Type is DataAccessType)
					parameter0.DataType = DataAccessTypeUtils.ToNetType((DataAccessType)parameter.Type);
				else if (parameter.Type is DataAccessEnumType)
					parameter0.DataType = ((DataAccessEnumType)parameter.Type).UnderlyingType;
				int maxLength = -1;
				int precission = -1;
				int scale = -1;
				bool unicode = false;
				string sqlType = GetServerDataType(maxLength, false, unicode, precission, scale, parameter.Type, false);
				parameter0.ServerDataType = DataTypeGenerator.GetNormalizedServerDataType(sqlType, ref maxLength, ref precission, ref scale);
				parameter0.ParameterDirection = parameter.Direction;
				parameter0.Position = position;
				++position;
			}

			FillFunctionResultSets(procedure, method);
		}

		/// <summary>
		/// Result sets depend on the method type: none for procedures and scalar results, one for a
		/// complex type or entity, and one per class in the list for multiple results.
		/// </summary>
		private void FillFunctionResultSets(DbProcedureBase target, Method method)
		{
			List<BaseClass> columns = new List<BaseClass>();
			switch (method.MethodType)
			{
				case MethodType.Procedure:
				case MethodType.ScalarResult:
					return;
				case MethodType.ComplexType:
				case MethodType.EntityResult:
					columns.Add(method.ReturnType as BaseClass);
					break;
				case MethodType.MultipleResult:
					// Only list items that are BaseClass instances are kept; others are ignored.
					columns.AddRange((method.ReturnType as IList).AsQueryable().OfType<BaseClass>());
					break;
			}

			foreach (BaseClass cls in columns)
			{
				DbCursor rs;
				if (cls is ComplexType)
				{
					rs = target.AddNewResultSet();
					foreach (Property prop in ((ComplexType)cls).Properties)
						AddColumn(rs, prop);
				}
				else
				{
					DbTable table;
					// An entity with no table stops the loop, so later result sets in the list are
					// not added.
					if (!classToTable.TryGetValue(cls, out table))
						return;
					rs = table;
				}
				target.ResultSets.Add(rs);
			}
		}

		/// <summary>
		/// Empty or null names map to an empty string without asking the target server.
		/// </summary>
		private string NameToDb(string name)
		{
			if (String.IsNullOrEmpty(name))
				return "";
			return TargetServer.NameToDb(name);
		}


		/// <summary>
		/// Used as the predicate that finds whether any column in a merge group has a fixed-length
		/// server type.
		/// </summary>
		private bool IsFixedLength(DbColumn c)
		{
			return TargetServer.GetIsFixedLength(c.ServerDataType);
		}
	}
}
