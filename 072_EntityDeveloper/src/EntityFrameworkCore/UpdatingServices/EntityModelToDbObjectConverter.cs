/*
 * Turns an entity model into database objects: tables, columns, primary keys, unique keys, foreign
 * keys, triggers, procedures and their result sets. The base converter calls the overridden hooks
 * for plain classes, inheritance hierarchies, associations, many-to-many links and methods.
 * InternalConvert then runs two passes that need all of that output. The hooks share several maps:
 * model object to table, table-plus-entity-column to created column, created column to its source
 * mapping info, pending unique keys, and foreign-key columns grouped by hierarchy root. Foreign
 * keys are resolved through these maps, so a referenced table and its columns must already be
 * registered before a key pointing at them is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper;
using System.Data;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.Mapping;
using Microsoft.Win32;
using EntityDeveloper.Common;
using Devart.Common;
using System.Windows.Forms;

namespace EntityDeveloper.EntityFrameworkCore.UpdatingServices {
  public class EntityModelToDbObjectConverter : ModelToDbObjectConverter {

    /// <summary>
    /// Keyed by the model object a table came from: an entity class or an entity join table. In
    /// table-per-hierarchy, every class of the hierarchy maps to the same DbTable.
    /// </summary>
    private Dictionary<Object, DbTable> dbTables;
    /// <summary>
    /// Filled only by AddColumn(DbCursor, DbColumn, ...), and only when the column is actually
    /// added. Foreign-key and many-to-many code finds referenced and referencing columns solely
    /// through this map.
    /// </summary>
    private Dictionary<EntityModelToDbObjectConverter.CompositeKey<DbCursor, EntityColumn>, DbColumn> dbColumns;
    /// <summary>
    /// Pending unique keys, despite the name. The second half of the key is either a UniqueKey name
    /// string or the EntityColumn itself. CreateUniqueKeys attaches them to tables after
    /// conversion.
    /// </summary>
    private Dictionary<CompositeKey<DbTable, Object>, DbUniqueKey> primaryKeys;
    /// <summary>
    /// Every DbColumn built by CreateColumn is registered here. AddColumn rejects columns missing
    /// from it, and the merge and sort helpers index it directly.
    /// </summary>
    private Dictionary<DbColumn, ColumnInfo> columnInfos;
    /// <summary>
    /// Foreign-key columns collected per root entity class of the table they land in. Same-named
    /// entries are merged by AddColumnsToDiscriminatorColumns.
    /// </summary>
    private Dictionary<EntityClass, List<DbColumn>> discriminatorColumns;

    public EntityModelToDbObjectConverter(ContextModel model) : base(model) {
      this.dbTables = new Dictionary<object, DbTable>();
      this.dbColumns = new Dictionary<CompositeKey<DbCursor, EntityColumn>, DbColumn>();
      this.primaryKeys = new Dictionary<CompositeKey<DbTable, Object>, DbUniqueKey>();
      this.columnInfos = new Dictionary<DbColumn, ColumnInfo>();
      this.discriminatorColumns = new Dictionary<EntityClass, List<DbColumn>>();
    }

    /// <summary>
    /// Returns the live dictionary rather than a copy, so callers see every column added during
    /// conversion.
    /// </summary>
    public Dictionary<DbColumn, ColumnInfo> ColumnsInfo {
      get { return this.columnInfos; }
    }

    /// <summary>
    /// The base pass must finish first: the duplicate-column merge and unique-key creation only
    /// work once every table, column and pending key has been collected.
    /// </summary>
    public override void InternalConvert() {
      base.InternalConvert();
      this.AddColumnsToDiscriminatorColumns();
      this.CreateUniqueKeys();
    }

    /// <summary>
    /// AddTable yields null for classes backed by a raw SQL query; such classes get no table and no
    /// columns.
    /// </summary>
    protected override void AddTableWithColumns(Class cls) {
      DbTable table = this.AddTable(cls);
      if (table == null) {
        return;
      }
      this.AddTableWithColumns((EntityClass)cls, table);      
    }

    /// <summary>
    /// Properties mapped to a join table are skipped here. AddForeignKeysFromJoinTables adds them
    /// to the join table's own DbTable instead.
    /// </summary>
    private void AddTableWithColumns(EntityClass entityClass, DbTable table) {
      foreach (EntityProperty property in entityClass.Properties) {
        if (property.JoinTable != null) {
          continue; 
        }
        this.AddColumn(table, property);
      }
      if (entityClass.AllowsJoin()) {
        this.AddForeignKeysFromJoinTables(entityClass, table);
      }
      this.AddTriggersFromEntity(entityClass, table);
    }

    /// <summary>
    /// A Table value of exactly "" falls back to the class's default table name. Whitespace or
    /// other values are used as given.
    /// </summary>
    protected override DbTable AddTable(Class cls) {
      EntityClass entityClass = (EntityClass)cls;
      if (!string.IsNullOrEmpty(entityClass.RawSQLQuery)) {
        return null;
      }

      // The class object itself becomes the key in dbTables, so later foreign-key code can find
      // this table from the class.
      return this.AddTable(entityClass.Schema, entityClass.Table != "" ? entityClass.Table : entityClass.GetDefaultTableName(),
        cls.Documentation.Summary, cls);
    }

    /// <summary>
    /// Returns an existing table when one with the same schema object and normalized name (exact,
    /// case-sensitive string match) is already registered. In that case keyObject is not added to
    /// dbTables, so only the first requester is registered under that table.
    /// </summary>
    private DbTable AddTable(string schemaName, string tableName, string comment, object keyObject) {
      if (string.IsNullOrEmpty(schemaName)) {
        schemaName = this.Model.DefaultSchema;
      }
      schemaName = this.NormalizeName(schemaName);
      DbSchema schema = this.GetSchema(schemaName);

      tableName = this.NormalizeName(tableName);
      Func<KeyValuePair<object, DbTable>, bool> predicate = delegate (KeyValuePair<object, DbTable> pair) {
        return pair.Value.Schema == schema && pair.Value.Name == tableName;
      };
      // With no match, FirstOrDefault returns a default KeyValuePair whose Value is null, which
      // triggers creation below.
      DbTable newTable = this.dbTables.FirstOrDefault(predicate).Value;

      if (newTable == null) {
        newTable = schema.AddNewTable();
        newTable.Name = tableName;
        if (this.Model.Settings.UseDatabaseComments) {
          newTable.Comment = comment;
        }
        this.dbTables.Add(keyObject, newTable);
      }
      return newTable;
    }

    /// <summary>
    /// Top-level entry point: an empty mapping path, with the primary-key flag taken from the
    /// property.
    /// </summary>
    protected override void AddColumn(DbCursor table, Property property) {
      PropertyMappingKey key = new PropertyMappingKey(null);
      this.AddColumn(table, (EntityProperty)property, key, property.PrimaryKey);
    }

    /// <summary>
    /// A complex-typed property expands to one column per scalar member, recursively. Every
    /// resulting column is added with the owning property's PrimaryKeyIndex.
    /// </summary>
    private void AddColumn(DbCursor table, EntityProperty property, PropertyMappingKey key, bool processPrimaryKey) {
      IList<DbColumn> columns = this.GetDbColumns(table, property, key, processPrimaryKey);
      foreach (DbColumn column in columns) {
        this.AddColumn(table, column, key, processPrimaryKey, property.PrimaryKeyIndex);
      }
    }

    /// <summary>
    /// Returns false without adding anything when the cursor already has a column of that name
    /// (case rule from the target server), or when the column was not built by CreateColumn.
    /// Otherwise the column is registered in dbColumns, joined to the primary key and any unique
    /// key, and then appended to the table.
    /// </summary>
    private bool AddColumn(DbCursor table, DbColumn column, PropertyMappingKey key, bool processPrimaryKey, int primaryKeyIndex) {
      StringComparison comparison = base.TargetServer.CaseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
      bool containsColumn = table.Columns.Any(cl => String.Compare(cl.Name, column.Name, comparison) == 0);
      if (containsColumn) {
        return false;
      }

      if (!this.columnInfos.ContainsKey(column)) {
        return false;
      }

      EntityColumn entityColumn = this.columnInfos[column].Column;
      CompositeKey<DbCursor, EntityColumn> vp = new CompositeKey<DbCursor, EntityColumn>(table, entityColumn);
      if (!this.dbColumns.ContainsKey(vp)) {
        this.dbColumns.Add(vp, column);
      }

      // Only real tables (DbTableBase) carry a primary key. Result-set cursors skip this block.
      if (processPrimaryKey) {
        DbTableBase t = table as DbTableBase;
        if (t != null) {
          if (t.PrimaryKey == null) {
            t.PrimaryKey = new DbPrimaryKey(t);
            t.PrimaryKey.Name = "PK_" + t.Name;
          }
          // An out-of-range index appends, and an in-range one inserts at that position. Example:
          // with one key column, index 0 inserts at the front, while index 5 or -1 appends.
          if (primaryKeyIndex < 0 || primaryKeyIndex >= t.PrimaryKey.Columns.Count) {
            t.PrimaryKey.Columns.Add(column);
          } else {
            t.PrimaryKey.Columns.Insert(primaryKeyIndex, column);
          }

          // When any key column has an explicit index, the whole key is re-sorted by
          // PrimaryKeyIndex through CompareColumns, so the final order does not depend on
          // insertion order.
          if (t.PrimaryKey.Columns.Count > 1 && t.PrimaryKey.Columns.Any(cl => this.HasPrimaryKeyIndex(cl))) {
            t.PrimaryKey.Columns.Sort(new Comparison<DbColumn>(this.CompareColumns));
          }
        }
      }

      // Columns that share a UniqueKey name on the same table are collected into one unique key
      // named after that value. A lone Unique column gets its own key, keyed by its EntityColumn
      // and named KEY_<table>_<column>.
      if (entityColumn.UniqueKey != "") {
        this.AddColumnToPrimaryKey((DbTable)table, column, entityColumn.UniqueKey, entityColumn.UniqueKey);
      }
      else if (entityColumn.Unique) {
        this.AddColumnToPrimaryKey((DbTable)table, column, entityColumn, String.Format("KEY_{0}_{1}", table.Name, column.Name));
      }

      // Added last, so the early returns above leave the cursor unchanged.
      table.Columns.Add(column);

      return true;
    }

    /// <summary>
    /// Scalar properties give zero or one column (zero when nothing is mapped for the key). Complex
    /// types recurse into their members with a mapping path extended by this property.
    /// </summary>
    private IList<DbColumn> GetDbColumns(DbCursor table, EntityProperty property, PropertyMappingKey key, bool processPrimaryKey) {
      ComplexType type = property.Type as ComplexType;
      if (type == null) {
        DbColumn dbColumn = this.GetDbColumn(table, property, key, processPrimaryKey);
        if (dbColumn != null) {
          return new List<DbColumn>() { dbColumn };
        }
        return new List<DbColumn>();
      }
      // The extended key makes nested members resolve their column mapping relative to the complex
      // property, for example Address.City rather than City.
      key = new PropertyMappingKey(key.PropertyPath, property);
      List<DbColumn> columns = new List<DbColumn>();
      foreach (EntityProperty memberProperty in type.Properties) {
        columns.AddRange(this.GetDbColumns(table, memberProperty, key, processPrimaryKey));
      }
      return columns;
    }

    /// <summary>
    /// Returns null when the property has no column mapped under the given key. Callers treat that
    /// as "no column".
    /// </summary>
    private DbColumn GetDbColumn(DbCursor table, EntityProperty property, PropertyMappingKey key, bool processPrimaryKey) {
      EntityColumn entityColumn = property.GetColumn(key);
      if (entityColumn == null) {
        return null;
      }

      // Identity applies only to top-level properties generated on add and of an integer type. A
      // Guid generated on add, or any member inside a complex type, is not an identity.
      bool isIdentity = key.PropertyPath.Count == 0 && property.ValueGenerated == EntityValueGenerated.OnAdd
        && EntityModelToDbObjectConverter.IsAutoIncrementSupported(property.Type);

      DbColumn dbColumn;
      this.CreateColumn(table, entityColumn, key, property.Type, property.Nullable, processPrimaryKey,
          property.PrimaryKeyIndex, isIdentity, out dbColumn);

      EntityClass parentEntityClass = property.ParentClass as EntityClass;
      if (parentEntityClass != null) {
        // A column is flagged as row version only when it is the class's concurrency property and
        // is generated on add or update.
        dbColumn.IsRowVersion = property.ValueGenerated == EntityValueGenerated.OnAddOrUpdate && property == parentEntityClass.ConcurrencyProperty;
      }

      if (key.PropertyPath.Count == 0 && this.Model.Settings.UseDatabaseComments) {
        dbColumn.Comment = property.Documentation.Summary;
      }

      // Set after CreateColumn because CreateColumn only uses the flag to pick the server type
      // name; it does not set it on the column.
      dbColumn.IsIdentity = isIdentity;

      return dbColumn;
    }

    /// <summary>
    /// True only for the five integer EntityDataType values listed. Enum types and any
    /// non-EntityDataType object give false.
    /// </summary>
    static bool IsAutoIncrementSupported(object propertyType) {
      if (!(propertyType is EntityDataType)) {
        return false;
      }
      switch((EntityDataType)propertyType) {
        case EntityDataType.Byte:
        case EntityDataType.SByte:
        case EntityDataType.Int16:
        case EntityDataType.Int32:
        case EntityDataType.Int64:
          return true;
      }
      return false;
    }

    /// <summary>
    /// Builds a column from an entity column mapping, falling back to model defaults, and registers
    /// it in columnInfos. It does not add the column to the cursor; callers do that, usually
    /// through AddColumn.
    /// </summary>
    private void CreateColumn(DbCursor table, EntityColumn entityColumn, PropertyMappingKey key,
      object propertyType, bool nullable, bool processPrimaryKey, int primaryKeyIndex, bool autoIncrement, out DbColumn column) {

      // Create column name
      string columnName = entityColumn.GetUsedName(key);
      columnName = this.NormalizeName(columnName);
      column = new DbColumn(table);
      column.Name = columnName;

      // Create column type
      if (propertyType is EntityDataType) {
        column.DataType = EntityDataTypeUtils.ToNetType((EntityDataType)propertyType);
      }
      else if (propertyType is EntityEnumType) {
        column.DataType = (propertyType as EntityEnumType).UnderlyingType;
      }

      // Create server type
      int maxLength = entityColumn.Length.HasValue ? entityColumn.Length.Value : (this.Model.DefaultLength.HasValue ? this.Model.DefaultLength.Value : -1);
      int precision = entityColumn.Precision.HasValue ? entityColumn.Precision.Value :
        (this.Model.DefaultPrecision.HasValue && propertyType is EntityDataType && ((EntityDataType)propertyType) == EntityDataType.Decimal ? this.Model.DefaultPrecision.Value : -1);
      int scale = entityColumn.Scale.HasValue ? entityColumn.Scale.Value :
        (this.Model.DefaultScale.HasValue && propertyType is EntityDataType && ((EntityDataType)propertyType) == EntityDataType.Decimal ? this.Model.DefaultScale.Value : -1);
      bool unicode = entityColumn.Unicode.HasValue ? entityColumn.Unicode.Value : this.Model.DefaultUnicode;

      string sqlDataType = entityColumn.SqlType;
      // An explicit SqlType wins. A generated type name is used only when none is given.
      if (string.IsNullOrEmpty(sqlDataType)) {
        sqlDataType = this.GetServerDataType(maxLength, entityColumn.FixedLength, unicode, precision, scale, propertyType, autoIncrement);
      }

      // Normalization may rewrite length, precision and scale through the ref parameters, so the
      // assignments below store the normalized values.
      column.ServerDataType = this.DataTypeGenerator.GetNormalizedServerDataType(sqlDataType, ref maxLength, ref precision, ref scale);
      column.MaxLength = maxLength;
      column.Precision = precision;
      column.Scale = scale;

      column.IsLong = this.TargetServer.GetIsLong(column.ServerDataType);

      // Unicode follows the final server type or an explicit column setting. The model default
      // only influences which type name is generated.
      column.Unicode = this.TargetServer.GetIsNational(column.ServerDataType) || (entityColumn.Unicode.HasValue && entityColumn.Unicode.Value);
      column.IsUnsigned = this.DataTypeGenerator.IsUnsignedServerDataType(sqlDataType);

      // An explicit NotNull overrides the property's nullability, and primary-key columns are
      // always non-nullable. Example: a nullable property with NotNull unset stays nullable unless
      // processPrimaryKey is true.
      bool notNull = entityColumn.NotNull.HasValue ? entityColumn.NotNull.Value : !nullable;
      column.Nullable = !(notNull || processPrimaryKey);

      // Create default value
      column.DefaultValue = entityColumn.Default;

      // Create unique flag
      column.IsUnique = entityColumn.Unique;

      // This registration is what lets AddColumn accept the column later and lets the merge
      // helpers find its source mapping.
      this.columnInfos.Add(column, new ColumnInfo(entityColumn, propertyType, processPrimaryKey, primaryKeyIndex));
    }

    /// <summary>
    /// Despite its name, this collects unique keys. Columns are gathered per table-and-key into one
    /// DbUniqueKey, whose name comes from the first column that creates it. The key is attached to
    /// the table only in CreateUniqueKeys.
    /// </summary>
    private void AddColumnToPrimaryKey(DbTable table, DbColumn column, Object uniqueKey, string name) {
      DbUniqueKey primaryKey;
      if (!this.primaryKeys.TryGetValue(new CompositeKey<DbTable, Object>(table, uniqueKey), out primaryKey)) {
        primaryKey = new DbUniqueKey(table);
        primaryKey.Name = name;
        this.primaryKeys.Add(new CompositeKey<DbTable, Object>(table, uniqueKey), primaryKey);
      }
      primaryKey.Columns.Add(column);
    }

    /// <summary>
    /// Skips a pending key when the table already has a unique key with the same columns in the
    /// same order.
    /// </summary>
    private void CreateUniqueKeys() {
      foreach(var pair in this.primaryKeys) {
        DbTable table = pair.Key.First;
        DbUniqueKey primaryKey = pair.Value;
        if (table.UniqueKeys.Exists(delegate(DbUniqueKey e) {
          return this.EqualUniqueKeys(primaryKey, e);
        })) {
          continue;
        }
        table.AddUniqueKey(primaryKey);
      }
    }

    /// <summary>
    /// Positional comparison: the same columns in a different order count as different keys.
    /// </summary>
    private bool EqualUniqueKeys(DbUniqueKey primaryKey1, DbUniqueKey primaryKey2) {
      if (primaryKey1.Columns.Count != primaryKey2.Columns.Count) {
        return false;
      }
      for (int i = 0; i < primaryKey1.Columns.Count; ++i) {
        if (primaryKey1.Columns[i] != primaryKey2.Columns[i]) {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Orients the association, then builds a foreign key from each table linked to the child's
    /// RelationClass to the table of the parent's RelationClass. The key is kept only if every
    /// property column on both sides is found in dbColumns and no equivalent key already exists.
    /// </summary>
    protected override void AddForeignKey(Association association) {
      EntityRelationProperty parent = (EntityRelationProperty)association.Parent;
      EntityRelationProperty child = (EntityRelationProperty)association.Child;

      // Swaps ends when the child side has multiplicity One and either the parent side is Many or
      // the child is constrained. Example: parent Many, child One causes a swap, so the former
      // child becomes the parent checked below.
      if (child.Multiplicity == Multiplicity.One && (parent.Multiplicity == Multiplicity.Many || child.Constrained)) {
        EntityRelationProperty temp = parent;
        parent = child;
        child = temp;
      }

      // Only a constrained parent end produces a foreign key. Otherwise the association adds
      // nothing.
      if (!parent.Constrained) {
        return;
      }

      List<DbTable> tablesLinkedToParent = new List<DbTable>();

      object classObject = child.RelationClass;
      DbTable tableParent;
      if (this.dbTables.TryGetValue(classObject, out tableParent)) {
        tablesLinkedToParent.Add(tableParent);
      }
      // With table-per-concrete-type, each derived class has its own table, so each of those
      // tables gets its own copy of the foreign key.
      if (parent.ParentClass != null && parent.ParentClass.InheritanceType == InheritanceType.TablePerConcreteType) {
        foreach (Class entityType in parent.ParentClass.DerivedClasses) {
          if (this.dbTables.TryGetValue(entityType, out tableParent)) {
            tablesLinkedToParent.Add(tableParent);
          }
        }
      }

      foreach (DbTable tableLinkedToParent in tablesLinkedToParent) {
        DbForeignKey foreignKey = new DbForeignKey(tableLinkedToParent);
        EntityClass entityClass = (EntityClass)parent.RelationClass;

        DbTable tableJoin;
        if (this.dbTables.TryGetValue(entityClass, out tableJoin)) {
          foreignKey.ReferencedTable = tableJoin;
        }

        // If the referenced class has no registered table, the key is dropped silently.
        if (tableJoin != null) {
          bool referencedKeyNotFound = false;
          foreach (EntityProperty property in parent.Properties) {
            CompositeKey<DbCursor, EntityColumn> vp = new CompositeKey<DbCursor, EntityColumn>(foreignKey.ReferencedTable, property.Column);
            if (this.dbColumns.ContainsKey(vp)) {
              DbColumn entityTypeColumn = this.dbColumns[vp];
              foreignKey.ReferencedColumns.Add(entityTypeColumn);
            }
            else {
              // A missing column on either side marks the key as unresolved. The loops still run
              // to completion, but the key is never added.
              referencedKeyNotFound = true;
            }
          }

          foreach (EntityProperty property in child.Properties) {
            CompositeKey<DbCursor, EntityColumn> vp = new CompositeKey<DbCursor, EntityColumn>(foreignKey.Table, property.Column);
            if (this.dbColumns.ContainsKey(vp)) {
              DbColumn relatedEntityClassColumn = this.dbColumns[vp];
              foreignKey.Columns.Add(relatedEntityClassColumn);
            }
            else {
              referencedKeyNotFound = true;
            }
          }

          if (!referencedKeyNotFound) {
            StringComparison comparison = base.TargetServer.CaseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            // Delete and update actions are set before the duplicate check, which compares only
            // tables and column names.
            this.SetForeignKeysChanges(foreignKey, parent, child);
            // An existing key counts as equal when it references the same table and both column
            // lists hold the same names in any order, compared by the target server's case rule.
            bool containsForeignKey = tableLinkedToParent.ForeignKeys.Exists(fk => {
              if (fk.ReferencedTable == foreignKey.ReferencedTable && fk.ReferencedColumns.Count == foreignKey.ReferencedColumns.Count) {
                return fk.ReferencedColumns.All(cl => {
                  return foreignKey.ReferencedColumns.Exists(cl1 => String.Compare(cl1.Name, cl.Name, comparison) == 0);
                }) && fk.Columns.Count == foreignKey.Columns.Count && fk.Columns.All(cl => {
                  return foreignKey.Columns.Exists(cl1 => String.Compare(cl1.Name, cl.Name, comparison) == 0);
                });
              }
              return false;
            });
            if (!containsForeignKey) {
              tableLinkedToParent.ForeignKeys.Add(foreignKey);
            }
          }
        }
      }
    }

    /// <summary>
    /// Update action is always NoAction. Delete action stays NoAction for many-to-many ends and for
    /// OnDelete values other than Cascade, Restrict and SetNull.
    /// </summary>
    private void SetForeignKeysChanges(DbForeignKey foreignKey, EntityRelationProperty parent, EntityRelationProperty child) {
      foreignKey.DeleteAction = DbChangeAction.NoAction;
      foreignKey.UpdateAction = DbChangeAction.NoAction;

      if (parent.Multiplicity == Multiplicity.Many && child.Multiplicity == Multiplicity.Many) {
        return;
      }
      
      // The OnDelete setting is read from the association of whichever end is Many; when the child
      // is not Many, the parent's association is used.
      EntityAssociation entityAssociation = (EntityAssociation)(child.Multiplicity == Multiplicity.Many ? child.Association : parent.Association);
      switch (entityAssociation.OnDelete) {
        case EntityDeleteBehavior.Cascade:
          foreignKey.DeleteAction = DbChangeAction.Cascade;
          break;
        case EntityDeleteBehavior.Restrict:
          foreignKey.DeleteAction = DbChangeAction.Restrict;
          break;
        case EntityDeleteBehavior.SetNull:
          foreignKey.DeleteAction = DbChangeAction.SetNULL;
          break;
      }
    }  

    /// <summary>
    /// Builds a join table holding one foreign key to each end's table. The primary key is made
    /// from both keys' columns, and the table is dropped when either foreign key could not be
    /// built.
    /// </summary>
    protected override void AddManyToManyTable(Association association) {
      EntityAssociation ea = (EntityAssociation)association;
      EntityRelationProperty entityRelationPropertyLeft = ea.Parent;
      EntityRelationProperty entityRelationPropertyRight = ea.Child;

      // Skipped unless each end lists exactly as many properties as its RelationClass has
      // primary-key properties. Example: a class with a two-part key but an end listing one
      // property causes a return.
      if (entityRelationPropertyLeft.Properties.Count == 0|| entityRelationPropertyRight.Properties.Count == 0 ||
          (entityRelationPropertyLeft.RelationClass.Properties.Where(property => property.PrimaryKey).Count() != entityRelationPropertyLeft.Properties.Count) ||
          (entityRelationPropertyRight.RelationClass.Properties.Where(property => property.PrimaryKey).Count() != entityRelationPropertyRight.Properties.Count)) {
        return;
      }

      string schemaName = ea.JoinTableSchema;
      if (string.IsNullOrEmpty(schemaName)) {
        schemaName = this.Model.DefaultSchema;
      }
      schemaName = this.NormalizeName(schemaName);
      DbSchema schema = this.GetSchema(schemaName);

      string tableName = ea.JoinTable;
      if (string.IsNullOrEmpty(tableName)) {
        tableName = ea.GetDefaultJoinTableName();
      }
      tableName = this.NormalizeName(tableName);

      Func<KeyValuePair<object, DbTable>, bool> predicate = delegate(KeyValuePair<object, DbTable> pair) {
        return pair.Value.Schema == schema && pair.Value.Name == tableName;
      };

      // A join table with the same schema and name already registered in dbTables is reused. A new
      // one is not added to dbTables.
      DbTable tableManyToMany = this.dbTables.FirstOrDefault(predicate).Value;
      if (tableManyToMany == null) {
        tableManyToMany = schema.AddNewTable();
        tableManyToMany.Name = tableName;
      }

      this.AddForeignKeyForManyToMany(entityRelationPropertyLeft, entityRelationPropertyRight, tableManyToMany);
      this.AddForeignKeyForManyToMany(entityRelationPropertyRight, entityRelationPropertyLeft, tableManyToMany);

      // A count other than 2 means one side failed to resolve, so the half-built table is removed
      // from the schema.
      if (tableManyToMany.ForeignKeys.Count == 2) {
        tableManyToMany.PrimaryKey = new DbPrimaryKey(tableManyToMany);
        tableManyToMany.PrimaryKey.Name = "PK_" + tableManyToMany.Name;
        // Key order is all columns of the first foreign key, then all of the second, matching the
        // order the two keys were added above.
        foreach (DbColumn column in tableManyToMany.ForeignKeys[0].Columns) {
          tableManyToMany.PrimaryKey.Columns.Add(column);
        }
        foreach (DbColumn column in tableManyToMany.ForeignKeys[1].Columns) {
          tableManyToMany.PrimaryKey.Columns.Add(column);
        }
      }
      else {
        schema.RemoveTable(tableManyToMany);
      }
    }

    /// <summary>
    /// Builds the join table's foreign key to the left end's class table. Columns are named through
    /// the left relation property's mapping, while their types come from the referenced class's own
    /// key columns.
    /// </summary>
    private void AddForeignKeyForManyToMany(EntityRelationProperty entityRelationPropertyLeft, EntityRelationProperty entityRelationPropertyRight, DbTable tableManyToMany) {
      DbForeignKey foreignKey = new DbForeignKey(tableManyToMany);
      EntityClass entityClass = (EntityClass)entityRelationPropertyLeft.RelationClass;
      DbTable tableJoin;
      if (this.dbTables.TryGetValue(entityClass, out tableJoin)) {
        foreignKey.ReferencedTable = tableJoin;
      }
      if (tableJoin != null) {
        StringComparison comparison = base.TargetServer.CaseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
        // The left relation property becomes the mapping context, so join-table column names come
        // from the association's mapping rather than the entity's.
        PropertyMappingKey propertyMappingKey = new PropertyMappingKey(null, entityRelationPropertyLeft);
        PropertyMappingKey propertyMappingKey2 = null;
        Inheritance inheritance = entityClass.BaseInheritance;
        // For a class mapped table-per-type, the referenced columns are looked up through its
        // inheritance mapping. Otherwise the plain top-level mapping is used.
        if (inheritance == null || inheritance.Type != InheritanceType.TablePerType) {
          propertyMappingKey2 = new PropertyMappingKey(null);
        } else {
          propertyMappingKey2 = new PropertyMappingKey(null, inheritance);
        }
        // Key properties always come from the root class, because derived classes share the root's
        // key.
        foreach (EntityProperty entityProperty in entityClass.RootClass.Properties) {
          if (entityProperty.PrimaryKey) {
            this.AddForeignKeyColumn(foreignKey, entityProperty, propertyMappingKey, propertyMappingKey2);
          }
        }

        // Same duplicate rule as in AddForeignKey: same referenced table and the same column names
        // in any order.
        bool containsForeignKey = tableManyToMany.ForeignKeys.Exists(fk => {
          if (fk.ReferencedTable == foreignKey.ReferencedTable && fk.ReferencedColumns.Count == foreignKey.ReferencedColumns.Count) {
            return fk.ReferencedColumns.All(cl => {
              return foreignKey.ReferencedColumns.Exists(cl1 => String.Compare(cl1.Name, cl.Name, comparison) == 0);
            }) && fk.Columns.Count == foreignKey.Columns.Count && fk.Columns.All(cl => {
              return foreignKey.Columns.Exists(cl1 => String.Compare(cl1.Name, cl.Name, comparison) == 0);
            });
          }
          return false;
        });
        if (!containsForeignKey) {
          tableManyToMany.ForeignKeys.Add(foreignKey);
        }
      }
    }

    /// <summary>
    /// Builds a join-table column that copies size and type from the referenced column, but takes
    /// its name from the mapping under key. The copied attributes are then reset: no comment,
    /// default, identity, row version or uniqueness, and never nullable.
    /// </summary>
    private void AddForeignKeyColumn(DbForeignKey foreignKey, EntityProperty property, PropertyMappingKey key, PropertyMappingKey referencedKey) {
      ComplexType complexType = property.Type as ComplexType;
      if (complexType == null) {
        EntityColumn referencedEntityColumn = property.GetColumn(referencedKey);
        if (referencedEntityColumn == null) {
          return;
        }
        EntityColumn entityColumn = property.GetColumn(key);
        if (entityColumn == null) {
          return;
        }

        DbColumn column;
        // The type, length and precision come from the referenced entity column, so the join
        // column matches what it points at.
        this.CreateColumn(foreignKey.Table, referencedEntityColumn, key, property.Type, property.Nullable, false, -1, false, out column);
        string columnName = entityColumn.GetUsedName(key);
        columnName = this.NormalizeName(columnName);
        column.Name = columnName;
        column.Comment = null;
        column.DefaultValue = null;
        column.IsIdentity = false;
        column.IsReadOnly = false;
        column.IsRowVersion = false;
        column.Nullable = false;
        column.IsUnique = false;
        column.Sequence = null;

        // If the join table is registered in dbTables, the column is recorded under that table's
        // hierarchy root, so same-named columns can later be merged by
        // AddColumnsToDiscriminatorColumns.
        if (this.dbTables.Any(pair => pair.Value == foreignKey.Table)) {
          object tableKey = this.dbTables.First(pair => pair.Value == foreignKey.Table).Key;
          // An entity join table contributes its BaseClass. The loop below then climbs BaseClass
          // links up to the topmost class.
          EntityClass rootClass = tableKey is EntityJoinTable ? ((EntityJoinTable)tableKey).BaseClass : (EntityClass)tableKey;
          if (rootClass != null) {
            while (rootClass.BaseClass != null) {
              rootClass = (EntityClass)rootClass.BaseClass;
            }
            if (!this.discriminatorColumns.ContainsKey(rootClass)) {
              this.discriminatorColumns.Add(rootClass, new List<DbColumn>());
            }
            this.discriminatorColumns[rootClass].Add(column);
          }
        }

        // Added as a non-key column with index 0. The referenced column is then looked up through
        // dbColumns, so the referenced table's columns must already be registered.
        this.AddColumn(foreignKey.Table, column, key, false, 0);
        if (foreignKey.ReferencedTable != null) {
          DbColumn referencedColumn = this.dbColumns[new CompositeKey<DbCursor, EntityColumn>(foreignKey.ReferencedTable, referencedEntityColumn)];
          if (referencedColumn != null) {
            foreignKey.ReferencedColumns.Add(referencedColumn);
            foreignKey.Columns.Add(column);
          }
        }
      }
      else {
        // For complex key members, both mapping paths are extended by the same property, keeping
        // the referencing and referenced sides aligned member by member.
        key = new PropertyMappingKey(key.PropertyPath, property);
        referencedKey = new PropertyMappingKey(referencedKey.PropertyPath, property);
        foreach (EntityProperty complexProperty in complexType.Properties) {
          this.AddForeignKeyColumn(foreignKey, complexProperty, key, referencedKey);
        }
      }
    }

    /// <summary>
    /// For each join table of the class: create or reuse its table, add a foreign key to the
    /// entity's table, copy the entity's key columns in as the join table's own primary key, then
    /// add the properties mapped to that join table. Example key name: join table OrderDetails on
    /// table Order gives FK_OrderDetails_Order.
    /// </summary>
    private void AddForeignKeysFromJoinTables(EntityClass entityClass, DbTable table) {
      foreach (EntityJoinTable joinTable in entityClass.JoinTables) {
        DbTable joinDbTable = this.AddTable(joinTable.Schema, joinTable.Table, "", joinTable);
        DbForeignKey foreignKey = joinDbTable.AddNewForeignKey();
        foreignKey.Name = "FK_" + joinDbTable.Name + "_" + table.Name;
        foreignKey.ReferencedTable = table;
        PropertyMappingKey key = new PropertyMappingKey(null, joinTable);
        this.AddPrimaryKeyForeignKeyColumns(foreignKey, entityClass, key);
        foreach (EntityProperty property in entityClass.Properties) {
          if (property.JoinTable == joinTable) {
            this.AddColumn(joinDbTable, property);
          }
        }
      }
    }

    /// <summary>
    /// Handles one inheritance branch per call, depending on the mapping strategy.
    /// </summary>
    protected override void AddHierarchyTable(List<Class> hierarchy, InheritanceType inheritanceType) {
      switch (inheritanceType) {
        case InheritanceType.TablePerType: {
          // Table-per-type: the last class in the list gets its own table with a foreign key to
          // the base class's table. dbTables must already hold the base class, because the indexer
          // throws KeyNotFoundException otherwise.
          EntityClass entityClass = (EntityClass)hierarchy.Last();
          EntityInheritance inheritance = (EntityInheritance)entityClass.BaseInheritance;
          EntityClass baseClass = (EntityClass)inheritance.BaseClass;
          DbTable table = this.AddTable(entityClass);
          if (table != null) {
            DbForeignKey foreignKey = table.AddNewForeignKey();
            foreignKey.Name = "FK_" + table.Name + "_" + this.dbTables[baseClass].Name;
            foreignKey.ReferencedTable = this.dbTables[baseClass];
            PropertyMappingKey key = new PropertyMappingKey(null, inheritance);
            // The key columns are copied in through the inheritance mapping and become this
            // table's primary key. After that, the class's own columns are added.
            this.AddPrimaryKeyForeignKeyColumns(foreignKey, baseClass, key);
            this.AddTableWithColumns(entityClass, table);
          }
          break;
        }
        case InheritanceType.TablePerHierarchy: {
          // Table-per-hierarchy: every class in the list shares the root's table. Registering each
          // non-root class in dbTables lets foreign keys to derived classes resolve to it; Add
          // throws if a class is already registered.
          EntityClass rootClass = (EntityClass)hierarchy[0];
          DbTable table = this.AddTable(rootClass);
          if (table != null) {
            List<DbColumn> columns = new List<DbColumn>();
            foreach (EntityClass entityClass in hierarchy) {
              if (entityClass != rootClass) {
                this.dbTables.Add(entityClass, table);
              }
              foreach (EntityProperty property in entityClass.Properties) {
                if (property.JoinTable == null) {
                  columns.AddRange(this.GetDbColumns(table, property, new PropertyMappingKey(null), property.PrimaryKey));
                }
              }
            }

            // A column stays non-nullable only if its name belongs to the root or appears in every
            // derived branch. Columns specific to one class must accept nulls, because rows of
            // other classes leave them empty.
            List<string> commonColumnNames = this.GetCommonString(rootClass);
            commonColumnNames.AddRange(from column in rootClass.GetAllColumns(true) select column.Value into entityColumn select entityColumn.GetUsedName());

            // ToList materializes the groups before columns is modified, since grouping is
            // deferred and would otherwise enumerate a changing list. Same-named columns from
            // different classes are merged into the first and the rest are dropped.
            foreach (IGrouping<string, DbColumn> group in (from col in columns group col by col.Name).ToList()) {
              if (group.Count() > 1) {
                DbColumn firstColumn = group.First();
                this.SetColumnToCommon(group);
                foreach (DbColumn duplicate in group.Where(col => col != firstColumn)) {
                  columns.Remove(duplicate);
                }
              }
            }

            foreach (DbColumn column in columns) {
              if (this.columnInfos.ContainsKey(column)) {
                ColumnInfo info = this.columnInfos[column];
                if (!commonColumnNames.Contains(info.Column.GetUsedName())) {
                  column.Nullable = true;
                }
                // Goes through AddColumn so key, unique-key and dbColumns registration match
                // regular tables. Names already present on the table are skipped there.
                this.AddColumn(table, column, new PropertyMappingKey(null), info.IsPrimaryKey, info.PrimaryKeyIndex);
              }
            }

            // The discriminator column is built with no mapping key and is never nullable. It is
            // appended directly, so it has no dbColumns entry and joins no key.
            EntityColumn discriminatorColumn = rootClass.Discriminator.Column;
            DbColumn dbDiscriminatorColumn;
            this.CreateColumn(table, discriminatorColumn, null, rootClass.Discriminator.Type, false, false, -1, false, out dbDiscriminatorColumn);
            table.Columns.Add(dbDiscriminatorColumn);

            foreach (EntityClass entityClass in hierarchy) {
              if (entityClass.AllowsJoin()) {
                this.AddForeignKeysFromJoinTables(entityClass, table);
              }
            }
          }
          break;
        }
        case InheritanceType.TablePerConcreteType: {
          // Table-per-concrete-type: the last class's table receives the columns of every class in
          // the list, so inherited properties repeat in it. Names already added are skipped by
          // AddColumn.
          EntityClass entityClass = (EntityClass)hierarchy.Last();
          DbTable table = this.AddTable(entityClass);
          if (table != null) {
            foreach (EntityClass hierarchyClass in hierarchy) {
              this.AddTableWithColumns(hierarchyClass, table);
            }
            EntityClass rootClass = (EntityClass)hierarchy[0];
            // A non-abstract root also gets its own table, through the regular class path.
            if (!rootClass.IsAbstract) {
              this.AddTableWithColumns(rootClass);
            }
          }
          break;
        }
      }
    }

    /// <summary>
    /// Copies the root class's primary-key columns into the foreign key's table as primary-key
    /// columns, using key for naming and referencedKey to find the matching referenced columns.
    /// </summary>
    private void AddPrimaryKeyForeignKeyColumns(DbForeignKey foreignKey, EntityClass entityClass, PropertyMappingKey key) {
      PropertyMappingKey referencedKey = null;
      Inheritance inheritance = entityClass.BaseInheritance;
      if (inheritance == null || inheritance.Type != InheritanceType.TablePerType) {
        referencedKey = new PropertyMappingKey(null);
      } else {
        referencedKey = new PropertyMappingKey(null, inheritance);
      }
      foreach (EntityProperty property in entityClass.RootClass.Properties) {
        if (property.PrimaryKey) {
          this.AddForeignKeyColumn(foreignKey, property, key, referencedKey, true);
        }
      }
    }

    /// <summary>
    /// Unlike the overload above, the new column comes from the property's own mapping under key
    /// through GetDbColumn. It keeps comments, identity and similar settings, and may become part
    /// of the primary key.
    /// </summary>
    private void AddForeignKeyColumn(DbForeignKey foreignKey, EntityProperty property, PropertyMappingKey key, PropertyMappingKey referencedKey, bool processPrimaryKey) {
      ComplexType complexType = property.Type as ComplexType;
      if (complexType == null) {
        EntityColumn referencedEntityColumn = property.GetColumn(referencedKey);
        if (referencedEntityColumn == null) {
          return;
        }
        DbColumn column = this.GetDbColumn(foreignKey.Table, property, key, processPrimaryKey);
        if (column == null) {
          return;
        }

        // Same root-class tracking as in the other overload, so inherited key columns with the
        // same name are later merged.
        if (this.dbTables.Any(pair => pair.Value == foreignKey.Table)) {
          object tableKey = this.dbTables.First(pair => pair.Value == foreignKey.Table).Key;
          EntityClass rootClass = tableKey is EntityJoinTable ? ((EntityJoinTable)tableKey).BaseClass : (EntityClass)tableKey;
          if (rootClass != null) {
            while (rootClass.BaseClass != null) {
              rootClass = (EntityClass)rootClass.BaseClass;
            }
            if (!this.discriminatorColumns.ContainsKey(rootClass)) {
              this.discriminatorColumns.Add(rootClass, new List<DbColumn>());
            }
            this.discriminatorColumns[rootClass].Add(column);
          }
        }

        // The column's PrimaryKeyIndex carries over, keeping composite keys in their declared
        // order in the new table.
        this.AddColumn(foreignKey.Table, column, key, processPrimaryKey, property.PrimaryKeyIndex);
        if (foreignKey.ReferencedTable != null) {
          DbColumn referencedColumn = this.dbColumns[new CompositeKey<DbCursor, EntityColumn>(foreignKey.ReferencedTable, referencedEntityColumn)];
          if (referencedColumn != null) {
            foreignKey.ReferencedColumns.Add(referencedColumn);
            foreignKey.Columns.Add(column);
          }
        }
      }
      else {
        key = new PropertyMappingKey(key.PropertyPath, property);
        referencedKey = new PropertyMappingKey(referencedKey.PropertyPath, property);
        foreach (EntityProperty complexProperty in complexType.Properties) {
          this.AddForeignKeyColumn(foreignKey, complexProperty, key, referencedKey, processPrimaryKey);
        }
      }
    }

    /// <summary>
    /// Adds a trigger, with only its name set, for each entity trigger whose name is not already on
    /// the table. Names are compared exactly.
    /// </summary>
    private void AddTriggersFromEntity(EntityClass entityClass, DbTable table) {
      if (entityClass.Triggers.Count > 0) {
        foreach (var entityTrigger in entityClass.Triggers) {
          if (!table.Triggers.Any(e => e.Name == entityTrigger.Name)) {
            DbTrigger trigger = new DbTrigger(table);
            trigger.Name = entityTrigger.Name;
            table.Triggers.Add(trigger);
          }
        }
      }
    }

    /// <summary>
    /// Produces a server type name for a model type. Enums use their underlying data type, and any
    /// other non-EntityDataType object is treated as String.
    /// </summary>
    public string GetServerDataType(int maxLength, bool fixedLengt, bool unicode, int precision, int scale, object propertyType, bool isIdentity) {
      EntityDataType dataType;
      if(propertyType is EntityDataType) {
        dataType = (EntityDataType)propertyType;
      } else if(propertyType is EntityEnumType) {
        dataType = (propertyType as EntityEnumType).EntityUnderlyingDataType;
      } else {
        dataType = EntityDataType.String;
      }

      DataTypeInfo dataTypeInfo = EntityDataTypeUtils.ToDatabaseType(dataType);
      int fixedMaxLength = maxLength;
      // The type's own length replaces the requested one only when positive and larger. Example:
      // maxLength -1 with type length 36 gives 36, and maxLength 100 with type length 36 stays
      // 100.
      if (dataTypeInfo.Length > 0 && dataTypeInfo.Length > fixedMaxLength) {
        fixedMaxLength = dataTypeInfo.Length;
      }

      ServerDataTypeInfo info = new ServerDataTypeInfo(fixedMaxLength, precision, scale);

      // Fixed length and unicode are enabled if either the type or the caller requests them.
      info.IsFixedLength = dataTypeInfo.IsFixedLength || fixedLengt;
      info.IsUnicode = dataTypeInfo.IsUnicode || unicode;
      info.IsIdentity = isIdentity;
      info.Srid = dataTypeInfo.Srid;

      return this.DataTypeGenerator.GetServerTypeName(dataTypeInfo.DataType.ToString(), info, ServerDataTypeGenerationBehaviour.ConvertMaxLengthPropertyType | ServerDataTypeGenerationBehaviour.SkipZeroLength);
    }

    /// <summary>
    /// Creates a procedure or function, at schema level or inside a package, from a method with a
    /// procedure name. It then adds its parameters and result sets.
    /// </summary>
    protected override void AddProcedure(Method method) {
      EntityMethod methodConfiguration = (EntityMethod)method;

      if(string.IsNullOrEmpty(methodConfiguration.Procedure)) {
        return;
      }

      string schemaName, packageName, procName;
      // Any exception while parsing the name causes the method to be skipped without a database
      // object.
      try {
        this.TargetServer.ParseProcedureName(methodConfiguration.Procedure, this.Model.Settings.PreserveSchemaName, out schemaName, out packageName, out procName);
      }
      catch {
        return;
      }

      DbSchema schema = this.GetSchema(schemaName);
      DbProcedureBase procedure;
      if (string.IsNullOrEmpty(packageName)) {
        // Scalar methods and table-valued functions become functions. Everything else becomes a
        // procedure.
        if (method.MethodType == EntityDeveloper.MethodType.ExecuteScalar || methodConfiguration.TableValuedFunction) {
          procedure = schema.AddNewFunction();
        }
        else {
          procedure = schema.AddNewProcedure();
        }
      }
      else {
        DbPackage package = this.GetPackage(schema, packageName);
        if (method.MethodType == EntityDeveloper.MethodType.ExecuteScalar || methodConfiguration.TableValuedFunction) {
          procedure = package.AddNewFunction();
        }
        else {
          procedure = package.AddNewProcedure();
        }
      }

      procedure.Name = procName;
      if (this.Model.Settings.UseDatabaseComments) {
        procedure.Comment = method.Documentation.Summary;
      }

      // Parameter positions are 1-based and follow declaration order.
      int position = 1;
      foreach (EntityParameter parameter in methodConfiguration.Parameters) {
        DbProcedureParameter dbParameter = procedure.AddNewParameter();
        dbParameter.Name = parameter.Name;

        if (parameter.Type is EntityDataType) {
          dbParameter.DataType = EntityDataTypeUtils.ToNetType((EntityDataType)parameter.Type);
        }
        else if (parameter.Type is EntityEnumType) {
          dbParameter.DataType = (parameter.Type as EntityEnumType).UnderlyingType;
        }

        int length = parameter.MaxLength;
        int precision = parameter.Precision;
        int scale = parameter.Scale;

        string sqlDataType;
        if (string.IsNullOrEmpty(parameter.ServerType)) {
          sqlDataType = this.GetServerDataType(length, false, this.Model.Settings.DefaultUnicode, precision, scale, parameter.Type, false);
        }
        else {
          sqlDataType = parameter.ServerType;
        }

        // For national types on servers other than SQLite, a positive length is halved before
        // normalization. Example: 100 becomes 50, while 0 or -1 is left as is.
        if (length > 0 && this.TargetServer.GetIsNational(sqlDataType) && this.TargetServer.ServerType != ServerType.SQLite) {
          length /= 2;
        }

        dbParameter.ServerDataType = this.DataTypeGenerator.GetNormalizedServerDataType(sqlDataType, ref length, ref precision, ref scale);
        dbParameter.ParameterDirection = parameter.Direction;
        dbParameter.Length = length;
        dbParameter.Precision = precision;
        dbParameter.Scale = scale;
        dbParameter.Position = position;
        position++;
      }

      AddResultSet(procedure, method);
    }

    /// <summary>
    /// Result sets come from the method's return type: none for Execute and ExecuteScalar, one
    /// class for reader and store queries, and each BaseClass item of the list for multi-result
    /// queries.
    /// </summary>
    private void AddResultSet(DbProcedureBase procedure, Method method) {
      List<BaseClass> resultSetClasses = new List<BaseClass>();
      switch (method.MethodType) {
        case MethodType.Execute:
        case MethodType.ExecuteScalar:
          break;
        case MethodType.ExecuteReader:
        case MethodType.ExecuteStoreQuery:
          resultSetClasses.Add(method.ReturnType as BaseClass);
          break;
        case MethodType.ExecuteMultiStoreQuery:
          resultSetClasses.AddRange((method.ReturnType as System.Collections.IList).AsQueryable().OfType<BaseClass>());
          break;
      }

      foreach (BaseClass resultSetClass in resultSetClasses) {
        DbCursor cursor;
        ComplexType complexType = resultSetClass as ComplexType;
        // A complex type gets a new result-set cursor whose columns are added through AddColumn,
        // so they are registered in dbColumns under that cursor.
        if (complexType != null) {
          cursor = procedure.AddNewResultSet();
          foreach (Property property in complexType.Properties) {
            this.AddColumn(cursor, property);
          }
        }
        else {
          DbTable table;
          // An entity class without a registered table ends the loop. Result sets already added
          // stay, and later ones are not processed.
          if (!dbTables.TryGetValue(resultSetClass, out table)) {
            return;
          }
          cursor = table;
        }
        procedure.ResultSets.Add(cursor);
      }

    }

    /// <summary>
    /// Null or empty gives "". Otherwise the name is unquoted by the target server, so comparisons
    /// and lookups use bare names.
    /// </summary>
    private string NormalizeName(string name) {
      if (string.IsNullOrEmpty(name)) {
        return "";
      }
      return this.TargetServer.UnQuoteName(name);
    }

    /// <summary>
    /// Typed view of the base model. The cast throws InvalidCastException for any other model type.
    /// </summary>
    public EntityContextModel Model {
      get {
        return (EntityContextModel)base.Model;
      }
    }

    /// <summary>
    /// Expects the column to be registered in columnInfos; the indexer throws otherwise.
    /// </summary>
    private bool HasPrimaryKeyIndex(DbColumn column) {
      return columnInfos[column].PrimaryKeyIndex >= 0;
    }

    /// <summary>
    /// Orders by PrimaryKeyIndex ascending. Example: indexes 2 and 0 give 2, so the first column
    /// sorts after the second, and unset indexes (-1) sort first.
    /// </summary>
    private int CompareColumns(DbColumn column1, DbColumn column2) {
      return columnInfos[column1].PrimaryKeyIndex - columnInfos[column2].PrimaryKeyIndex;
    }

    /// <summary>
    /// Used as a method group in SetColumnToCommon to test whether any merged column has a
    /// fixed-length server type.
    /// </summary>
    private bool IsFixedLength(DbColumn column) {
      return TargetServer.GetIsFixedLength(column.ServerDataType);
    }

    /// <summary>
    /// Dictionary key built from two values. Equality needs both parts equal by Equals, and the
    /// hash XORs both parts' hashes.
    /// </summary>
    private class CompositeKey<T0, T1> {

      public T0 First;
      public T1 Second;

      public CompositeKey(T0 first, T1 second) {
        this.First = first;
        this.Second = second;
      }

      public override bool Equals(object obj) {
        CompositeKey<T0, T1> pair = obj as CompositeKey<T0, T1>;
        if (pair == null) {
          return false;
        }
        return this.First.Equals(pair.First) && this.Second.Equals(pair.Second);
      }

      public override int GetHashCode() {
        return this.First.GetHashCode() ^ this.Second.GetHashCode();
      }
    }

    /// <summary>
    /// For each hierarchy root, same-named foreign-key columns are merged into the first of each
    /// group. Unlike table-per-hierarchy, the other columns are not removed from their tables.
    /// </summary>
    private void AddColumnsToDiscriminatorColumns() {
      foreach (EntityClass entityClass in this.discriminatorColumns.Keys) {
        IEnumerable<IGrouping<string, DbColumn>> groups = from col in this.discriminatorColumns[entityClass] group col by col.Name;

        foreach (IGrouping<string, DbColumn> columns in groups.ToList()) {
          if (columns.Count() > 1) {
            this.SetColumnToCommon(columns);
          }
        }
      }
    }

    /// <summary>
    /// Merges attributes of same-named columns into the first one: nullable if any is, unique only
    /// if all are, default and comment from the first non-empty value, and the largest length,
    /// precision and scale. The server type is then rebuilt.
    /// </summary>
    private void SetColumnToCommon(IGrouping<string, DbColumn> columns) {
      if (columns.Count() > 1) {
        DbColumn mainColumn = columns.First();
        mainColumn.Nullable = columns.Any(col => col.Nullable);
        mainColumn.IsUnique = columns.All(col => col.IsUnique);

        if (String.IsNullOrEmpty(mainColumn.DefaultValue)) {
          if (columns.Any(col => !String.IsNullOrEmpty(col.DefaultValue))) {
            mainColumn.DefaultValue = columns.First(col => !String.IsNullOrEmpty(col.DefaultValue)).DefaultValue;
          }
        }

        if (String.IsNullOrEmpty(mainColumn.Comment) && this.Model.Settings.UseDatabaseComments) {
          if (columns.Any(col => !String.IsNullOrEmpty(col.Comment))) {
            mainColumn.Comment = columns.First(col => !String.IsNullOrEmpty(col.Comment)).Comment;
          }
        }

        // Ordering ascending and taking the last picks the maximum. Example: lengths -1, 50 and
        // 200 give 200.
        int maxLength = (from col in columns orderby col.MaxLength select col).Last().MaxLength;
        int precision = (from col in columns orderby col.Precision select col).Last().Precision;
        int scale = (from col in columns orderby col.Scale select col).Last().Scale;
        bool unicode = columns.Any(col => col.Unicode);
        bool fixedLength = columns.Any(IsFixedLength);

        string sqlDataType = "";
        // The first registered column with an explicit SqlType fixes the type. Its own national
        // and fixed-length traits replace the flags merged above.
        foreach (DbColumn column in columns) {
          if (this.columnInfos.ContainsKey(column) && !string.IsNullOrEmpty(columnInfos[column].Column.SqlType)) {
            sqlDataType = columnInfos[column].Column.SqlType;
            unicode = this.TargetServer.GetIsNational(sqlDataType);
            fixedLength = this.TargetServer.GetIsFixedLength(sqlDataType);
            break;
          }
        }
        if (string.IsNullOrEmpty(sqlDataType)) {
          // The generated type uses the main column's recorded property type, so the main column
          // must be registered in columnInfos.
          sqlDataType = this.GetServerDataType(maxLength, fixedLength, unicode, precision, scale, this.columnInfos[mainColumn].PropertyType, mainColumn.IsIdentity);
        }
        mainColumn.ServerDataType = this.DataTypeGenerator.GetNormalizedServerDataType(sqlDataType, ref maxLength, ref precision, ref scale);
        mainColumn.MaxLength = maxLength;
        mainColumn.Precision = precision;
        mainColumn.Scale = scale;

        mainColumn.IsLong = this.TargetServer.GetIsLong(mainColumn.ServerDataType);
        mainColumn.Unicode = this.TargetServer.GetIsNational(mainColumn.ServerDataType);
        
        mainColumn.IsUnsigned = this.DataTypeGenerator.IsUnsignedServerDataType(sqlDataType);
      }
    }

    /// <summary>
    /// Returns the column names present in every direct derived branch. A branch's names are its
    /// own columns plus, recursively, the common names of its subclasses. Example: branches {X, Y}
    /// and {X, Z} give {X}, and a class with no derived classes gives an empty list.
    /// </summary>
    private List<string> GetCommonString(EntityClass entityClass) {
      List<string>[] derivedstrings = new List<string>[entityClass.DerivedInheritances.Count];
      int i = 0;
      foreach (var derInheritance in entityClass.DerivedInheritances) {
        EntityClass derClass = (EntityClass)derInheritance.DerivedClass;
        derivedstrings[i] = new List<string>();
        derivedstrings[i].AddRange(from column in derClass.GetAllColumns(true) select column.Value into entityColumn select entityColumn.GetUsedName());
        derivedstrings[i].AddRange(GetCommonString(derClass));
        ++i;
      }
      List<string> strs = new List<string>();
      if (derivedstrings.Length > 0) {
        foreach (string s in derivedstrings[0]) {
          if (derivedstrings.All(e => e.Contains(s))) {
            strs.Add(s);
          }
        }
      }
      return strs;
    }

  }
}
