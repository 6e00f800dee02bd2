/*
 * Builds database schema objects from a LinqConnect model, adding table-per-type inheritance and
 * many-to-many join tables to what the base converter does. For TPT, foreign key columns come from
 * each class's inheritance join-column mappings rather than from the property's own mapped column.
 * Each derived class gets its own table, linked to its base table by a foreign key. A many-to-many
 * association that names a join table gets a new table: its primary key columns copy the types of
 * both end tables' key columns and reference them through two foreign keys. Most failed checks
 * return early without adding the table or key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper.Linq.UpdatingServices
{
  /// <summary>
  /// This class is responsible for convertation ContextModel to the DbSchema.
  /// </summary>
  public class LinqConnectModelToDbObjectConverter : LinqModelToDbObjectConverter
  {
    #region C-tor

    /// <summary>
    /// Creates instance of the LinqConnectModelToDbObjectConverter class.
    /// </summary>
    /// <param name="model">Reference to the ContextModel</param>
    public LinqConnectModelToDbObjectConverter(ContextModel model)
      : base(model)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Fills the foreign (Child end) and referenced (Parent end) column lists in property order, so
    /// position i of one list pairs with position i of the other. When the end's class uses TPT
    /// inheritance and the property has a join mapping whose column exists in the table, that join
    /// column is used; otherwise the column mapped from the property.
    /// </summary>
    protected override void InitDbForeignKeyColumns(DbForeignKey foreignKey, LinqAssociation linqAssociation)
    {
      LinqClass parentClass = linqAssociation.Child.RelationClass as LinqClass;
      foreach (var property in linqAssociation.Child.Properties)
      {
        var parentInheritance = parentClass.BaseInheritance as LinqConnectInheritance;
        if (parentInheritance != null && parentInheritance.Type == InheritanceType.TPT)
        {
          // A TPT-derived table stores the inherited key under its own join column name, so the
          // property's mapped column belongs to the base table instead.
          var joinColumn = parentInheritance.TPTColumnMappings.FirstOrDefault(m => m.BaseJoinProperty == property);
          if (joinColumn != null)
          {
            var keyColumn =
              foreignKey.Table.Columns.FirstOrDefault(dc => dc.Name == joinColumn.ThisJoinColumn);
            if (keyColumn != null)
            {
              foreignKey.Columns.Add(keyColumn);
              // Skips the fallback so each property contributes exactly one column.
              continue;
            }
          }
        }
        foreignKey.Columns.Add(modelObjectsMap.Get<DbColumn>(property));
      }

      // The Parent end is resolved the same way, against ReferencedTable.
      LinqClass childClass = linqAssociation.Parent.RelationClass as LinqClass;
      foreach (var property in linqAssociation.Parent.Properties)
      {
        var childInheritance = childClass.BaseInheritance as LinqConnectInheritance;
        if (childInheritance != null && childInheritance.Type == InheritanceType.TPT)
        {
          var joinColumn = childInheritance.TPTColumnMappings.FirstOrDefault(m => m.BaseJoinProperty == property);
          if (joinColumn != null)
          {
            var keyColumn =
              foreignKey.ReferencedTable.Columns.FirstOrDefault(dc => dc.Name == joinColumn.ThisJoinColumn);
            if (keyColumn != null)
            {
              foreignKey.ReferencedColumns.Add(keyColumn);
              continue;
            }
          }
        }
        foreignKey.ReferencedColumns.Add(modelObjectsMap.Get<DbColumn>(property));
      }

    }
    /// <summary>
    /// Adds the table of a TPT derived class with a foreign key to its base table
    /// </summary>
    protected override void AddHierarchyTable(List<Class> hierarchy, InheritanceType inheritanceType)
    {
      // Non-TPT hierarchies are handled entirely by the base converter.
      if (inheritanceType != InheritanceType.TPT)
      {
        base.AddHierarchyTable(hierarchy, inheritanceType);
        return;
      }

      // Only the last class of the hierarchy is added here. The base class table lookup at the end
      // relies on that table having been added earlier.
      Class derived = hierarchy.Last();
      Class baseClass = derived.BaseClass;
      // parentInheritance is null when the base class is a hierarchy root. Either cast throws if
      // the inheritance is not a LinqConnectInheritance.
      LinqConnectInheritance parentInheritance = (LinqConnectInheritance)baseClass.BaseInheritance;
      LinqConnectInheritance derivedInheritance = (LinqConnectInheritance)derived.BaseInheritance;

      DbTable derivedTable = AddTable(derived);
      if (derivedTable == null)
        return;

      List<string> derivedTableColumns = new List<string>();
      List<string> baseTableColumns = new List<string>();
      // Each mapping adds one key column to the derived table and one matching base-table column
      // name, keeping both lists in the same order for the foreign key. An empty join column or a
      // failed column add returns early, leaving the derived table without its other columns and
      // foreign key.
      foreach (InheritanceColumnMapping tptColumn in derivedInheritance.TPTColumnMappings)
      {
        if (string.IsNullOrEmpty(tptColumn.ThisJoinColumn))
          return;

        // The column is created from the base key property, so its type follows that property, and
        // is then renamed to the unquoted join column name.
        DbColumn dbColumn = AddSimpleColumn(derivedTable, tptColumn.BaseJoinProperty, null, false, false);
        if (dbColumn == null)
          return;
        dbColumn.Name = TargetServer.UnQuoteName(tptColumn.ThisJoinColumn);
        derivedTableColumns.Add(dbColumn.Name);

        // When the base is a root, its table holds the property's own mapped column; when the base
        // is itself TPT-derived, its key column is named by its own join mapping. Example: chain
        // A, B, C with key Id, where B maps Id to B_Id and C maps Id to C_Id; C's foreign key then
        // pairs C_Id with B_Id in B's table.
        if (parentInheritance == null)
        {
          baseTableColumns.Add(modelObjectsMap.Get<DbColumn>(tptColumn.BaseJoinProperty).Name);
        }
        else
        {
          InheritanceColumnMapping baseClassColumnMapping = parentInheritance.TPTColumnMappings.FirstOrDefault(m => m.BaseJoinProperty == tptColumn.BaseJoinProperty);
          // An intermediate base that does not map the key property cannot be joined, so
          // conversion stops with an exception.
          if (baseClassColumnMapping == null)
            throw new EDApplicationException(string.Format("Key property {0} is not mapped in the base inheritance",
              tptColumn.BaseJoinProperty.Name));
          baseTableColumns.Add(TargetServer.UnQuoteName(baseClassColumnMapping.ThisJoinColumn));          
        }        
      }

      // The class's properties become the columns that follow the join columns.
      foreach (Property property in derived.Properties)
        AddColumn(derivedTable, property);

      derivedTable.AddNewForeignKey(derivedTableColumns, modelObjectsMap.Get<DbTable>(derived.BaseClass), baseTableColumns);
    }


    /// <summary>
    /// Creates a real table for many to many relation
    /// </summary>
    protected override void AddManyToManyTable(Association association)
    {
      LinqConnectAssociation linqAssociation = (LinqConnectAssociation)association;

      // Each end resolves to the table that holds its class's columns, climbing past TPH bases.
      DbTable leftTable = GetColumnsDbTableForClass((LinqClass)linqAssociation.Parent.RelationClass);
      DbTable rightTable = GetColumnsDbTableForClass((LinqClass)linqAssociation.Child.RelationClass);

      string schemaName;
      string tableName;

      // Without a JoinTable name, or with one that fails to parse, no table is created.
      if (!string.IsNullOrEmpty(linqAssociation.JoinTable))
      {
        try
        {
          TargetServer.ParseTableName(linqAssociation.JoinTable, out schemaName, out tableName);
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

      // Each end needs one link column name per key property, and its table needs one primary key
      // column per link name, because AddColumnsForManyToMany reads a link name at each primary
      // key position.
      if (!CheckLinkColumns(linqAssociation.Parent) || !CheckLinkColumns(linqAssociation.Child))
        return;

      if (!CheckCollidingColumns(leftTable, linqAssociation.Parent) || !CheckCollidingColumns(rightTable, linqAssociation.Child))
        return;

      // Determining schema
      DbSchema schema = GetSchema(schemaName);

      // Both ends add columns to the same join table, so its primary key becomes composite over
      // the columns of both ends.
      DbTable joinTable = schema.AddNewTable();
      joinTable.Name = tableName;
      AddForeignKeyForTableWithManyToMany(leftTable, joinTable, AddColumnsForManyToMany(leftTable, joinTable, linqAssociation.Parent.LinkColumns));
      AddForeignKeyForTableWithManyToMany(rightTable, joinTable, AddColumnsForManyToMany(rightTable, joinTable, linqAssociation.Child.LinkColumns));
    }

    /// <summary>
    /// Adds one non-nullable column for each primary key column of sourceTable. Each column takes
    /// the link name at the same position and copies the key column's type facets, and it joins the
    /// target's primary key; a key named PK_ plus the table name is created on the first column if
    /// none exists.
    /// </summary>
    private List<DbColumn> AddColumnsForManyToMany(DbTable sourceTable, DbTable targetTable, List<string> columns)
    {
      List<DbColumn> addedColumns = new List<DbColumn>();

      int index = 0;
      foreach (DbColumn column in sourceTable.Columns.Where(c => c.IsPrimaryKey))
      {
        DbColumn newColumn = targetTable.AddNewColumn();

        if (!targetTable.IsContainPrimaryKey)
        {
          targetTable.PrimaryKey = new DbPrimaryKey(targetTable);
          targetTable.PrimaryKey.Name = "PK_" + targetTable.Name;
        }

        targetTable.PrimaryKey.Columns.Add(newColumn);

        newColumn.Nullable = false;

        newColumn.Name = TargetServer.UnQuoteName(columns[index]);
        newColumn.ServerDataType = column.ServerDataType;
        newColumn.DataType = column.DataType;
        newColumn.Scale = column.Scale;
        newColumn.Precision = column.Precision;
        newColumn.MaxLength = column.MaxLength;
        newColumn.Unicode = column.Unicode;
        newColumn.IsUnsigned = column.IsUnsigned;

        addedColumns.Add(newColumn);

        index++;
      }

      return addedColumns;
    }

    /// <summary>
    /// The key is named FK_ plus the join table name and the end table name, for example
    /// FK_OrderProduct_Order. The new columns pair with the end table's primary key columns in the
    /// same enumeration order that created them.
    /// </summary>
    private DbForeignKey AddForeignKeyForTableWithManyToMany(DbTable foreignTable, DbTable targetTable, List<DbColumn> columns)
    {
      DbForeignKey foreignKey = targetTable.AddNewForeignKey();
      foreignKey.Name = "FK_" + targetTable.Name + "_" + foreignTable.Name;

      foreignKey.Columns.AddRange(columns);
      foreignKey.ReferencedTable = foreignTable;
      foreignKey.ReferencedColumns.AddRange(foreignTable.Columns.Where(c => c.IsPrimaryKey));

      return foreignKey;
    }

    /// <summary>
    /// Walks up the TPH hierarchy of the class and finds the DbTable holding its columns, using source or class name.
    /// </summary>
    private DbTable GetColumnsDbTableForClass(LinqClass linqClass)
    {
      // Determining the class whose table holds the columns
      while (linqClass.BaseInheritance != null)
        if (linqClass.BaseInheritance.Type != InheritanceType.TPT)
          linqClass = (LinqClass)linqClass.BaseClass;
        else
          break;

      string schemaName;
      string tableName;

      // A missing schema falls back to CurrentSchemaName. Without a Source, the class name is the
      // table name, and a Source that fails to parse yields null.
      if (!string.IsNullOrEmpty(linqClass.Source))
      {
        try
        {
          TargetServer.ParseTableName(linqClass.Source, out schemaName, out tableName);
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
        tableName = linqClass.Name;
      }

      DbSchema schema = GetSchema(schemaName);
      bool caseSensitive = TargetServer.CaseSensitive;
      // Names compare case-insensitively unless the server is case sensitive, and the schema is
      // ignored when the server has no schemas; First throws when no table matches.
      return schema.Tables.First(t => ((!TargetServer.IsSchemasSupported || string.Compare(schemaName, t.Schema.Name, !caseSensitive) == 0) && string.Compare(tableName, t.Name, !caseSensitive) == 0));
    }

    /// <summary>
    /// Ensures every key property of the end has exactly one join column name.
    /// </summary>
    private static bool CheckLinkColumns(LinqConnectRelationProperty relationProperty)
    {
      if (!relationProperty.Properties.Any() || relationProperty.Properties.Count() != relationProperty.LinkColumns.Count)
        return false;

      return true;
    }

    /// <summary>
    /// Ensures the table's primary key column count equals the number of link names, since one name
    /// is read per primary key column.
    /// </summary>
    private static bool CheckCollidingColumns(DbTable table, LinqConnectRelationProperty relationProperty)
    {
      int columns = table.Columns.Where(c => c.IsPrimaryKey).
        Count();
      if (columns != relationProperty.LinkColumns.Count)
        return false;

      return true;
    }

    #endregion
  }
}
