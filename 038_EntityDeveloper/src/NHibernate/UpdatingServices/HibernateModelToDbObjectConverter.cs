/*
 * Builds a database schema model from a Hibernate context model: tables for classes, join tables,
 * inheritance hierarchies and many-to-many associations, with their columns, primary keys, foreign
 * keys, unique keys and collection index columns, plus stored routines with parameters and result
 * sets. The overridden table, column, key, hierarchy and procedure hooks fill shared dictionaries.
 * _tables maps model objects to their DbTable, _createdColumns and _columnsInfo tie each generated
 * column back to its Hibernate column, and _createdUniqueKeys gathers unique-key groups.
 * InternalConvert runs the base conversion first and then three passes that depend on those
 * dictionaries already being filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper;
using EntityDeveloper.Mapping;
using EntityDeveloper.UpdatingServices;

namespace EntityDeveloper.NHibernate.UpdatingServices
{
  public class HibernateModelToDbObjectConverter : ModelToDbObjectConverter
  {
    public HibernateModelToDbObjectConverter(ContextModel model) : base(model)
    {
    }

    /// <summary>
    /// Maps a model object (a HibernateClass or a HibernateJoinTable) to its generated table. All
    /// classes of a table-per-hierarchy share one table, so several keys can point to the same
    /// DbTable. Lookups by schema and name scan the values, so two objects naming the same table
    /// reuse one DbTable.
    /// </summary>
    private Dictionary<object, DbTable> _tables = new Dictionary<object, DbTable>();
    /// <summary>
    /// Keyed by target cursor and Hibernate column, holding the first DbColumn created for each
    /// pair. AddMappingForDbForeignKey searches it by referenced table and Hibernate column name to
    /// find the column a foreign key points at.
    /// </summary>
    private Dictionary<Tuple<DbCursor, HibernateColumn>, DbColumn> _createdColumns = new Dictionary<Tuple<DbCursor, HibernateColumn>, DbColumn>();
    /// <summary>
    /// Unique-key groups keyed by table and a grouping object: a unique-key name string, a
    /// Hibernate column flagged Unique, or a relation property. Columns with the same table and
    /// grouping share one DbUniqueKey, and ProcessUniqueKeys attaches them to their tables at the
    /// end.
    /// </summary>
    private Dictionary<Tuple<DbTable, object>, DbUniqueKey> _createdUniqueKeys = new Dictionary<Tuple<DbTable, object>, DbUniqueKey>();

    /// <summary>
    /// Every DbColumn built by AddDbColumn is registered here with its Hibernate column, property
    /// type and primary-key flag. Column insertion refuses columns missing from this map, and
    /// MarkPkColumns reads SQL types and property types from it.
    /// </summary>
    private Dictionary<DbColumn, ColumnInfo> _columnsInfo = new Dictionary<DbColumn, ColumnInfo>();

    /// <summary>
    /// Returns the live dictionary itself, so callers see and share later changes.
    /// </summary>
    public Dictionary<DbColumn, ColumnInfo> ColumnsInfo
    {
      get { return _columnsInfo; }
    }

    /// <summary>
    /// Foreign-key columns grouped by the root class of the table they were added to.
    /// ProcessPkColumns later merges same-named entries within each group.
    /// </summary>
    Dictionary<HibernateClass, List<DbColumn>> _pkColumns = new Dictionary<HibernateClass, List<DbColumn>>();

    /// <summary>
    /// Order matters. ProcessFKs needs every class table already in _tables. ProcessPkColumns reads
    /// columns that foreign-key mapping added to _pkColumns, including those added by ProcessFKs.
    /// ProcessUniqueKeys runs last so that groups collected by all earlier steps get attached.
    /// </summary>
    public override void InternalConvert()
    {
      base.InternalConvert();

      ProcessFKs();
      ProcessPkColumns();
      ProcessUniqueKeys();
    }

    /// <summary>
    /// Creates foreign keys for relation properties found inside component properties of every
    /// class. When both association ends are One, the keys go into a separate link table; otherwise
    /// one key goes on the table of the class holding the key. Keys that are kept are mapped to
    /// their source values, and the map is stored in Tag when it is non-empty.
    /// </summary>
    private void ProcessFKs()
    {
      List<HibernateRelationPropertyMappingValue> relationPropertyMappingValues = new List<HibernateRelationPropertyMappingValue>();
      // Starts each walk with an empty mapping key, and cls as the owner of every relation found
      // under it.
      foreach (HibernateClass cls in Model.Classes)
      {
        // Processing nested classes
        AddNestedRelationPropertyMappingValues(cls, new PropertyMappingKey(), cls, relationPropertyMappingValues);
      }

      // Maps each foreign key kept in this pass to the mapping value that produced it.
      Dictionary<DbForeignKey, HibernateRelationPropertyMappingValue> innerAssociationsFK = new Dictionary<DbForeignKey, HibernateRelationPropertyMappingValue>();
      foreach (HibernateRelationPropertyMappingValue relationPropertyMappingValue in relationPropertyMappingValues)
      {
        HibernateAssociation cb = (HibernateAssociation)relationPropertyMappingValue.RelationProperty.Association;
        HibernateRelationProperty fkBeside = relationPropertyMappingValue.RelationProperty;
        HibernateRelationProperty fkOpposite = (HibernateRelationProperty)relationPropertyMappingValue.RelationProperty.OppositeRelationProperty;
        // The mapping object for this relation at this component path. Without one there is
        // nothing to map, so the value is skipped.
        HibernateRelationPropertyMappingObject relationPropertyMappingObject = fkBeside.RelationPropertyMapping.GetSource(relationPropertyMappingValue.MappingKey);

        if (relationPropertyMappingObject == null)
          continue;

        // Both ends One: the relation gets its own table, found by schema and name among
        // registered tables or newly created. That table holds one key to the owner's table and
        // one to the related class's table.
        if (cb.Parent.Multiplicity == Multiplicity.One && cb.Child.Multiplicity == Multiplicity.One)
        {
          string schemaName = relationPropertyMappingObject.Schema;
          if(String.IsNullOrEmpty(schemaName))
            schemaName = ((HibernateContextModel) Model).DefaultSchema;
          schemaName = TransformName(schemaName);
          DbSchema schema = GetSchema(schemaName);     
      
          string tableName = relationPropertyMappingObject.Table;
          if (String.IsNullOrEmpty(tableName))
            tableName = cb.GetDefaultTableName();
          tableName = TransformName(tableName);

          // A table created here is added to the schema but not registered in _tables.
          var tablePair = _tables.FirstOrDefault(
            (p) => p.Value.Schema == schema && p.Value.Name == tableName);
          DbTable fkTable = tablePair.Value;

          if(fkTable == null)
          {
            fkTable = schema.AddNewTable();
            fkTable.Name = tableName;
          }

          // Owner is the top-level class whose component holds the relation, and RelationClass is
          // the class at the other end. If either has no table, for example a class with a
          // subselect, the value is skipped.
          var limethodClass = relationPropertyMappingValue.Owner;
          var limethodType = fkBeside.RelationClass;
          DbTable objTableFrom = null;
          if (!_tables.TryGetValue(limethodClass, out objTableFrom))
            continue;

          DbTable objTableTo = null;
          if (!_tables.TryGetValue(limethodType, out objTableTo))
            continue;

          var fk = new DbForeignKey(fkTable)
            {
              ReferencedTable = objTableFrom
            };
          // The first key's columns are mapped under the component path plus this relation
          // property, and take the owner's identifier or the mapping's PropertyRef.
          PropertyMappingKey mappingKey = new PropertyMappingKey(relationPropertyMappingValue.MappingKey.PropertyPath, fkBeside);
          AddMappingForDbForeignKey(fk, limethodClass, relationPropertyMappingObject.PropertyRef,
            mappingKey, false, null);
          AddRelationAction(fk, fkBeside, fkOpposite);
          fkTable.ForeignKeys.Add(fk);

          fk = new DbForeignKey(fkTable)
            {
              ReferencedTable = objTableTo
            };
          // The second key references the related class through the relation's own PropertyRef, or
          // its identifier when there is none, under a key built from this relation property
          // alone.
          AddMappingForDbForeignKey(fk, limethodType, fkBeside.PropertyRef,
            new PropertyMappingKey(null, fkBeside), false, null);
          AddRelationAction(fk, fkOpposite, fkBeside);
          fkTable.ForeignKeys.Add(fk);

          // A freshly created table ends with exactly the two keys added above. Its primary key is
          // then the first key's columns followed by the second's, and any index columns are added
          // beforehand but stay outside the key. In any other case the table is removed from the
          // schema.
          if (fkTable.ForeignKeys.Count == 2)
          {
            if (fkOpposite.Generate)
              AddIndexColumns(fkOpposite, fkTable);

            fkTable.PrimaryKey = new DbPrimaryKey(fkTable);
            fkTable.PrimaryKey.Name = "PK_" + fkTable.Name;
            foreach (var c in fkTable.ForeignKeys[0].Columns)
              fkTable.PrimaryKey.Columns.Add(c);
            foreach (var c in fkTable.ForeignKeys[1].Columns)
              fkTable.PrimaryKey.Columns.Add(c);

            // Only the second key is recorded for this value.
            innerAssociationsFK.Add(fk, relationPropertyMappingValue);
          }
          else
            schema.RemoveTable(fkTable);
        }
        else if (fkBeside.Multiplicity != Multiplicity.Many || fkOpposite.Multiplicity != Multiplicity.Many ||
                 relationPropertyMappingObject.Constrained)
        {
          // Reached unless both ends are Many and the mapping is not constrained. When this end is
          // One, the key sits on the related class's table and references the owner's table;
          // otherwise it sits on the owner's table and references the related class.
          Class fkClass;
          Class objClass;
          if (fkBeside.Multiplicity == Multiplicity.One)
          {
            fkClass = (Class) fkBeside.RelationClass;
            objClass = relationPropertyMappingValue.Owner;
          } else
          {
            objClass = (Class) fkBeside.RelationClass;
            fkClass = relationPropertyMappingValue.Owner;
          }
          List<DbTable> fkTableCollection = new List<DbTable>();
          DbTable fkTable;
          if (_tables.TryGetValue(fkClass, out fkTable))
            fkTableCollection.Add(fkTable);
          // Each table-per-class derived class has its own table, so the same key is repeated on
          // every direct derived class table found in _tables.
          if (fkClass.InheritanceType == InheritanceType.TablePerClass)
          {
            foreach (Class derivedClass in fkClass.DerivedClasses)
            {
              if (_tables.TryGetValue(derivedClass, out fkTable))
                fkTableCollection.Add(fkTable);
            }
          }

          DbTable objTable;
          if (!_tables.TryGetValue(objClass, out objTable))
            continue;

          // The association's ends are swapped when the child is Many and either the parent is One
          // or the child is constrained. For example, parent One and child Many leaves objProp as
          // the One parent end and fkProp as the Many child end.
          var fkProp = cb.Parent as HibernateRelationProperty;
          var objProp = cb.Child as HibernateRelationProperty;
          if (objProp.Multiplicity == Multiplicity.Many)
          {
            if (fkProp.Multiplicity == Multiplicity.One || objProp.Constrained)
            {
              HibernateRelationProperty tmp = fkProp;
              fkProp = objProp;
              objProp = tmp;
            }
          }

          foreach (DbTable fkTbl in fkTableCollection)
          {
            DbForeignKey fk = new DbForeignKey(fkTbl)
            {
              ReferencedTable = objTable
            };
            // If objProp is One or the mapping requests a separate key, columns are generated from
            // the object class's identifier or PropertyRef. Otherwise the key pairs the
            // primary-key columns of both tables, and it stays without columns when either table
            // has no primary key.
            if (objProp.Multiplicity == Multiplicity.One || relationPropertyMappingObject.SeparateFK)
            {
              PropertyMappingKey mappingKey =
                new PropertyMappingKey(relationPropertyMappingValue.MappingKey.PropertyPath, fkBeside);

              // When non-null, the generated columns also join a unique key grouped under fkProp.
              // This happens when fkProp is not One and either objProp is One with fkProp unique,
              // or objProp is Many with a separate key.
              object refPropFromFkTableToObjTable = null;
              if (fkProp.Multiplicity != Multiplicity.One)
              {
                if (objProp.Multiplicity == Multiplicity.One && fkProp.Unique ||
                    objProp.Multiplicity == Multiplicity.Many && relationPropertyMappingObject.SeparateFK)
                {
                  refPropFromFkTableToObjTable = fkProp;
                }
              }

              AddMappingForDbForeignKey(fk, objClass, relationPropertyMappingObject.PropertyRef,
                mappingKey, false, refPropFromFkTableToObjTable);
            }
            else if (fkTbl.PrimaryKey != null && objTable.PrimaryKey != null)
            {
              foreach (var c in fkTbl.PrimaryKey.Columns)
                fk.Columns.Add(c);
              foreach (var c in objTable.PrimaryKey.Columns)
                fk.ReferencedColumns.Add(c);
            }

            AddRelationAction(fk, fkBeside, objProp);

            // add only one FK with the same references
            Predicate<DbForeignKey> sameReferences = delegate (DbForeignKey fkItem)
              {
                // Keys match when they reference the same table and their referenced and local
                // columns agree in count and by name. Names are compared case-insensitively unless
                // the target server is case sensitive, and column order is ignored.
                return (fkItem.ReferencedTable == fk.ReferencedTable)
                    && (fkItem.ReferencedColumns.Count == fk.ReferencedColumns.Count)
                    && fkItem.ReferencedColumns.All(delegate(DbColumn colReferenced)
                      {
                        return fk.ReferencedColumns.Exists(delegate(DbColumn colExisting)
                          {
                            return (0 ==
                                    string.Compare(colReferenced.Name, colExisting.Name,
                                      !TargetServer.CaseSensitive));
                          });
                      })
                    && (fkItem.Columns.Count == fk.Columns.Count)
                    && fkItem.Columns.All(delegate(DbColumn colImplementing)
                      {
                        return fk.Columns.Exists(delegate(DbColumn colExisting)
                          {
                            return (0 ==
                                    string.Compare(colImplementing.Name, colExisting.Name,
                                      !TargetServer.CaseSensitive));
                          });
                      })
                    ;
              };

            // A duplicate key is neither added nor recorded in innerAssociationsFK.
            if (!fkTbl.ForeignKeys.Exists(sameReferences))
            {
              fkTbl.ForeignKeys.Add(fk);
              innerAssociationsFK.Add(fk, relationPropertyMappingValue);
            }

            // Map, list and array collections on a One objProp with Generate set get their index
            // columns on each key table.
            if (objProp.Multiplicity == Multiplicity.One && objProp.Generate)
              AddIndexColumns(objProp, fkTbl);
          }
        }
      }

      // save foreign key collection to tag
      if (innerAssociationsFK.Count > 0)
        Tag = innerAssociationsFK;
    }

    
    /// <summary>
    /// Walks component properties recursively. Each component property gets a new mapping key built
    /// from the current path and that property. Every relation inside the component, except one
    /// parenting a components collection, becomes a mapping value owned by currentClass. Nested
    /// components are then visited with the extended key, and non-component properties are ignored.
    /// </summary>
    private void AddNestedRelationPropertyMappingValues(BaseClass cls, PropertyMappingKey path, HibernateClass currentClass, List<HibernateRelationPropertyMappingValue> relationPropertyMappingValues)
    {
      foreach (Property prop in cls.Properties)
      {                
        if (prop.IsComplexType)
        {
          PropertyMappingKey newConvertedPath = new PropertyMappingKey(path.PropertyPath, prop);
          foreach (HibernateRelationProperty property in ((HibernateComplexType) prop.Type).RelationProperties)
          {
            if (!property.IsParentOfComponentsCollection)
              relationPropertyMappingValues.Add(new HibernateRelationPropertyMappingValue(newConvertedPath, currentClass, property));
          }

          AddNestedRelationPropertyMappingValues(((HibernateComplexType) prop.Type), newConvertedPath, currentClass, relationPropertyMappingValues);
        }
      }
    }

    /// <summary>
    /// A null table means a subselect-mapped class, which gets no columns.
    /// </summary>
    protected override void AddTableWithColumns(Class cls)
    {
      DbTable table = AddTable(cls);
      if (table != null)
      {
        AddPropertyColumns((HibernateClass)cls, table);
      }
    }

    /// <summary>
    /// Properties assigned to a join table are skipped here and placed in that join table's own
    /// table by AddJoinTables.
    /// </summary>
    private void AddPropertyColumns(HibernateClass cls, DbTable table)
    {
      foreach (HibernateProperty prop in cls.Properties)
      {
        if (prop.JoinTable == null)
          AddColumn(table, prop);
      }

      if (cls.AllowsJoin())
        AddJoinTables(cls, table);
    }

    /// <summary>
    /// Subselect-mapped classes produce no table and return null, which every caller checks. An
    /// empty Table name falls back to the class's default table name.
    /// </summary>
    protected override DbTable AddTable(Class cls)
    {
      HibernateClass hCls = (HibernateClass)cls;
      if (!String.IsNullOrEmpty(hCls.Subselect))
        return null;

      return AddTable(hCls.Schema, hCls.Table != "" ? hCls.Table : hCls.GetDefaultTableName(), cls.Documentation.Summary, cls);
    }

    /// <summary>
    /// Names pass through the target server's naming, and an empty schema falls back to the model
    /// default. A registered table with the same schema and name is returned as is, and objKey then
    /// stays unregistered. Only a newly created table is registered under objKey and receives the
    /// description as a comment, if the model enables database comments.
    /// </summary>
    private DbTable AddTable(string schemaName, string tableName, string nodeDescription, object objKey)
    {
      string tblLimethodNameDatabase = tableName;

      if (string.IsNullOrEmpty(schemaName))
        schemaName = ((HibernateContextModel)Model).DefaultSchema;

      schemaName = TransformName(schemaName);

      DbSchema dbSchema = GetSchema(schemaName);
      tblLimethodNameDatabase = TransformName(tblLimethodNameDatabase);
      var pair = _tables.FirstOrDefault((p) => p.Value.Schema == dbSchema && p.Value.Name == tblLimethodNameDatabase);

      DbTable tbl = pair.Value;
      if (tbl == null)
      {
        tbl = dbSchema.AddNewTable();
        tbl.Name = tblLimethodNameDatabase;

        if (Model.Settings.UseDatabaseComments)
          tbl.Comment = nodeDescription;

        _tables.Add(objKey, tbl);
      }
      return tbl;
    }

    /// <summary>
    /// Each join table gets its own table, a key back to the class table, and the properties
    /// assigned to it. The key's columns come from the class's root identifier under a key through
    /// the join table. Passing true as includeSuperKeys also makes them the join table's primary
    /// key.
    /// </summary>
    private void AddJoinTables(HibernateClass cls, DbTable clsTbl)
    {      
      foreach (HibernateJoinTable jtbl in cls.JoinTables)
      {
        DbTable tbl = AddTable(jtbl.Schema, jtbl.Table, "", jtbl);

        DbForeignKey fk = tbl.AddNewForeignKey();
        fk.Name = "FK_" + tbl.Name + "_" + clsTbl.Name;
        fk.ReferencedTable = clsTbl;

        PropertyMappingKey mappingKey = new PropertyMappingKey(null, jtbl);
        AddMappingForDbForeignKey(fk, cls, null, mappingKey, true, null);

        foreach (HibernateProperty prop in cls.Properties)
        {
          if (prop.JoinTable == jtbl)
            AddColumn(tbl, prop);
        }
      }
    }

    /// <summary>
    /// Plain properties start from an empty mapping key and their own primary-key flag.
    /// </summary>
    protected override void AddColumn(DbCursor table, Property property)
    {
      PropertyMappingKey path = new PropertyMappingKey();
      AddColumn(table, (HibernateProperty) property, path, property.PrimaryKey);
    }

    /// <summary>
    /// Builds the property's columns (several for a component) and then inserts each into the
    /// table.
    /// </summary>
    private void AddColumn(DbCursor table, HibernateProperty prop, PropertyMappingKey path, bool primaryKey)
    {      
      foreach (DbColumn c in AddColumns(table, prop, path, primaryKey))
      {
        AddColumn(table, c, path, primaryKey, null);
      }
    }

    /// <summary>
    /// Inserts a built column and records its links. It returns false and adds nothing when a
    /// same-named column is already present, or when the column was not built by AddDbColumn.
    /// Otherwise the pair is recorded in _createdColumns, the column joins a primary key created on
    /// demand as PK_ plus the table name when requested, and it joins unique keys.
    /// </summary>
    private bool AddColumn(DbCursor table, DbColumn column, PropertyMappingKey path, bool primaryKey, object uniqueProperty)
    {
      // columns names must be unique for table
      if(table.Columns.Any(
        (c) => String.Compare(c.Name, column.Name, !TargetServer.CaseSensitive) == 0))
        return false;

      if (!_columnsInfo.ContainsKey(column))
        return false;

      HibernateColumn hibernateColumn = _columnsInfo[column].Column;
      var columnPair =
        new Tuple<DbCursor, HibernateColumn>(table, hibernateColumn);

      // Only the first column per cursor and Hibernate column pair is kept, so foreign keys
      // resolve to the earliest one.
      if (!_createdColumns.ContainsKey(columnPair))
        _createdColumns.Add(columnPair, column);

      if (primaryKey)
      {
        var dbTable = table as DbTableBase;
        if (dbTable != null)
        {
          if (dbTable.PrimaryKey == null)
          {
            dbTable.PrimaryKey = new DbPrimaryKey(dbTable)
            {
              Name = "PK_" + dbTable.Name
            };
          }
          dbTable.PrimaryKey.Columns.Add(column);
        }
      }

      // A named UniqueKey groups columns by that name, while a bare Unique flag groups by the
      // Hibernate column itself. A uniqueProperty adds a further group, and non-table cursors get
      // no unique keys.
      if (hibernateColumn.UniqueKey != "")
        AddTableUniqueColumn(table as DbTable, column, hibernateColumn.UniqueKey, hibernateColumn.UniqueKey);
      else if (hibernateColumn.Unique)
        AddTableUniqueColumn(table as DbTable, column, hibernateColumn, null);

      if(uniqueProperty != null)
        AddTableUniqueColumn(table as DbTable, column, uniqueProperty, null);

      table.Columns.Add(column);

      return true;
    }

    /// <summary>
    /// Recurses through component types, extending the mapping key with each component property,
    /// and returns the flat list of leaf columns. Columns are built but not yet inserted into the
    /// table. Leaves that have a formula or no column produce nothing.
    /// </summary>
    private List<DbColumn> AddColumns(DbCursor table, HibernateProperty prop, PropertyMappingKey path, bool primaryKey)
    {
      ComplexType c = prop.Type as ComplexType;
      if (c == null)
      {
        DbColumn column = AddColumn(table, prop, path, primaryKey, null);
        if(column != null)
          return new List<DbColumn> {column};

        return new List<DbColumn>();
      }

      path = new PropertyMappingKey(path.PropertyPath, prop);
      List<DbColumn> columns = new List<DbColumn>();

      foreach (HibernateProperty p in c.Properties)
        columns.AddRange(AddColumns(table, p, path, primaryKey));

      return columns;
    }

    /// <summary>
    /// Builds one column for a scalar property, or returns null when the property has no column at
    /// this key or the column is a formula. A property without its own generator that can use one
    /// takes the model's default generator.
    /// </summary>
    private DbColumn AddColumn(DbCursor table, HibernateProperty prop, PropertyMappingKey mappingKey, bool primaryKey, object uniqueProperty)
    {
      HibernateColumn column = prop.GetColumn(mappingKey);

      if (column == null)
        return null;

      IdGenerator idGenerator = prop.IdGenerator;
      if (idGenerator == null && prop.CanUseGenerator())
        idGenerator = Model.Settings.DefaultIdentityGenerator;
      // Identity applies only with an empty path. An identifier with no generator of its own whose
      // model default is an IdentityGenerator becomes identity, but the same property reached
      // through a component path does not.
      bool identity = (mappingKey.PropertyPath.Count == 0) && (idGenerator is IdentityGenerator);

      DbColumn dbColumn;
      HibernateEnumStorageMode? enumStorageMode = prop.EnumStorageMode ?? ((HibernateContextModel) Model).DefaultEnumStorageMode;

      if(!AddDbColumn(table, column, mappingKey, prop.Type, prop.Nullable, primaryKey, identity, enumStorageMode.Value, out dbColumn))
        return dbColumn;

      // Sequences, like identity, apply only at the top level of the mapping path.
      if (mappingKey.PropertyPath.Count == 0 && idGenerator is SequenceGenerator)
      {
        dbColumn.Sequence = ((SequenceGenerator) idGenerator).Sequence;
      }

      HibernateClass cls = prop.ParentClass as HibernateClass;
      // Marks the class's version property as the row-version column.
      if (cls != null)
        dbColumn.IsRowVersion = (prop == cls.VersionProperty);

      // Comments are taken only for top-level properties, so component members get none here.
      if (mappingKey.PropertyPath.Count == 0 && Model.Settings.UseDatabaseComments)
        dbColumn.Comment = prop.Documentation.Summary;
      dbColumn.IsIdentity = identity;

      return dbColumn;
    }

    /// <summary>
    /// Creates a DbColumn for a Hibernate column without inserting it, and registers it in
    /// _columnsInfo. A formula column is computed by Hibernate, so none is created and false is
    /// returned with a null column.
    /// </summary>
    private bool AddDbColumn(DbCursor table, HibernateColumn column, PropertyMappingKey path, object propertyType, bool propertyNullable, bool primaryKey, bool identity, HibernateEnumStorageMode enumStorageMode, out DbColumn newColumn)
    {
      if (!String.IsNullOrEmpty(column.Formula))
      {
        newColumn = null;
        return false;
      }

      HibernateColumn hibernateColumn = column;

      string colLimethodNameDatabase = column.GetUsedName(path);
      colLimethodNameDatabase = TransformName(colLimethodNameDatabase);

      newColumn = new DbColumn(table)
        {
          Name = colLimethodNameDatabase
        };

      // Hibernate types map to their .NET type, and enums map to string or the enum's underlying
      // type by storage mode. Any other type leaves DataType unset.
      if (propertyType is HibernateType)
      {
        newColumn.DataType = HibernateTypes.ToNetType((HibernateType) propertyType);
      }
      else if (propertyType is HibernateEnumType)
      {               
        newColumn.DataType = (enumStorageMode == HibernateEnumStorageMode.String) ? typeof(string) : ((HibernateEnumType)propertyType).UnderlyingType;
      }

      // Unset length, precision and scale fall back to model defaults and then to -1. Unicode
      // falls back to the model default.
      int length = hibernateColumn.Length ?? (((HibernateContextModel)Model).DefaultLength ?? -1);
      int precision = hibernateColumn.Precision ?? (((HibernateContextModel)Model).DefaultPrecision ?? -1);
      int scale = hibernateColumn.Scale ?? (((HibernateContextModel)Model).DefaultScale ?? -1);
      bool unicode = hibernateColumn.Unicode ?? (((HibernateContextModel)Model).DefaultUnicode);

      // An explicit SqlType wins over a type derived from size, unicode and property type.
      // Normalization may rewrite length, precision and scale, which are stored afterwards.
      string sqlDataType = hibernateColumn.SqlType;
      if (string.IsNullOrEmpty(sqlDataType))
        sqlDataType = GetServerDataType(length, hibernateColumn.FixedLength, unicode, precision, scale, propertyType, identity, enumStorageMode);

      newColumn.ServerDataType = DataTypeGenerator.GetNormalizedServerDataType(sqlDataType, ref length, ref precision, ref scale);
      newColumn.MaxLength = length;
      newColumn.Precision = precision;
      newColumn.Scale = scale;

      newColumn.IsLong = TargetServer.GetIsLong(newColumn.ServerDataType);
      // Unicode comes from a national server type or an explicit Unicode setting on the column.
      newColumn.Unicode = TargetServer.GetIsNational(newColumn.ServerDataType) || (hibernateColumn.Unicode.HasValue && hibernateColumn.Unicode.Value);
      newColumn.IsUnsigned = DataTypeGenerator.IsUnsignedServerDataType(sqlDataType);

      // required setting by default
      bool required = hibernateColumn.NotNull.HasValue ? hibernateColumn.NotNull.Value : !propertyNullable;
      // An explicit NotNull overrides the property's nullability, and primary-key columns are
      // never nullable. For example, NotNull unset with a nullable property gives required false,
      // so the column is nullable unless primaryKey is true.
      newColumn.Nullable = !(required || primaryKey);
      newColumn.DefaultValue = hibernateColumn.Default;

      newColumn.IsUnique = hibernateColumn.Unique;

      // Each call registers a new DbColumn object, so Add does not meet an existing key.
      _columnsInfo.Add(newColumn, new ColumnInfo(hibernateColumn, propertyType, primaryKey));
      return true;
    }

    /// <summary>
    /// Tuple keys compare by value, so every column with the same table and grouping object lands
    /// in one DbUniqueKey. Its name is uniqueName, which is null for unnamed groups.
    /// </summary>
    private void AddTableUniqueColumn(DbTable table, DbColumn column, object uniqueProperty, string uniqueName)
    {
      if (table == null)
        return;
      DbUniqueKey uniqueKey;

      if (!_createdUniqueKeys.TryGetValue(new Tuple<DbTable, object>(table, uniqueProperty), out uniqueKey))
      {
        uniqueKey = new DbUniqueKey(table) {Name = uniqueName};
        _createdUniqueKeys.Add(new Tuple<DbTable, object>(table, uniqueProperty), uniqueKey);
      }
      uniqueKey.Columns.Add(column);
    }

    /// <summary>
    /// Attaches each collected unique key unless its table already holds a key with the same
    /// columns in the same order.
    /// </summary>
    private void ProcessUniqueKeys()
    {
      foreach (var uniqueFields in _createdUniqueKeys)
      {
        DbTable table = uniqueFields.Key.Item1;

        DbUniqueKey uniqueKey = uniqueFields.Value;
        if (!table.UniqueKeys.Exists((otherUniqueKey) => this.CompareUniqueKeys(uniqueKey, otherUniqueKey)))
          table.AddUniqueKey(uniqueKey);
      }
    }

    /// <summary>
    /// Compares column count and then column references position by position. The same columns in a
    /// different order therefore count as different keys.
    /// </summary>
    private bool CompareUniqueKeys(DbUniqueKey uniqueKey, DbUniqueKey otherUniqueKey)
    {
      if (uniqueKey.Columns.Count != otherUniqueKey.Columns.Count)
        return false;
      for (int i = 0; i < uniqueKey.Columns.Count; i++)
      {
        if (uniqueKey.Columns[i] != otherUniqueKey.Columns[i])
          return false;
      }
      return true;
    }

    protected override void AddForeignKey(Association association)
    {
      HibernateRelationProperty parentR = (HibernateRelationProperty) association.Parent;
      HibernateRelationProperty childR = (HibernateRelationProperty) association.Child;

      // The foreign key goes on the table of the Many end's class and its columns are mapped under the
      // end opposite it (the many-to-one, whose Multiplicity is One), as the builder and the reader make them.
      // When the parent is Many and the child is One or constrained, the sides are swapped so that parentR is that end.
      if (parentR.Multiplicity == Multiplicity.Many)
      {
        if (childR.Multiplicity == Multiplicity.One || childR.Constrained)
        {
          // swap sides
          HibernateRelationProperty tmp = parentR;
          parentR = childR;
          childR = tmp;
        }
      }


      // If parentR is still Many, a key is made only when it is constrained and childR's related
      // class is not a component type.
      if (parentR.Multiplicity == Multiplicity.Many)
      {
        if (!parentR.Constrained || (childR.RelationClass is ComplexType))
          return;
      }

      List<DbTable> childTables = new List<DbTable>();
      DbTable childTable;
      object childObj;
      // The key table is parentR's join table if it has one, otherwise childR's related class
      // table.
      if (parentR.JoinTable != null)
        childObj = parentR.JoinTable;
      else
        childObj = childR.RelationClass;


      if (_tables.TryGetValue(childObj, out childTable))
        childTables.Add(childTable);

      // With table-per-class inheritance on the class declaring parentR, every direct derived
      // class table gets the key too.
      if(parentR.ParentClass is Class)
      {
        if (((Class)parentR.ParentClass).InheritanceType == InheritanceType.TablePerClass)
        {
          foreach (var derivedClass in ((Class)parentR.ParentClass).DerivedClasses)
          {
            if (_tables.TryGetValue(derivedClass, out childTable))
              childTables.Add(childTable);
          }
        }
      }

      foreach (DbTable ctbl in childTables)
      {
        AddRelationProperty(parentR, childR, ctbl);
        
        if (parentR.Multiplicity == Multiplicity.One && (childR.Generate))
          AddIndexColumns(childR, ctbl);
      }
    }

    /// <summary>
    /// Adds index columns for map, list and array collections to the table holding the rows, and
    /// adds nothing for other collection types. A component index adds its members' columns, and an
    /// entity index adds a foreign key to that entity's table. A plain index adds one IndexColumn
    /// column unless a same-named column exists.
    /// </summary>
    private void AddIndexColumns(HibernateRelationProperty childR, DbTable ctbl)
    {
      switch (childR.CollectionType)
      {
        case HibernateCollectionType.Map:
        case HibernateCollectionType.List:
        case HibernateCollectionType.Array:
          object indexType = childR.IndexType;
          HibernateComplexType complexIndex = indexType as HibernateComplexType;
          if (complexIndex != null)
          {
            PropertyMappingKey path = new PropertyMappingKey(childR.IndexMappingKey);
            foreach (HibernateProperty prop in complexIndex.Properties)
              AddColumn(ctbl, prop, path, false);
          }
          else
          {
            HibernateClass complexValue = indexType as HibernateClass;
            if (complexValue != null)
            {
              // The index columns are added to ctbl even when the index class has no table, but
              // the key itself is kept only when the table exists.
              DbForeignKey fk = new DbForeignKey(ctbl);
              DbTable table;
              if (_tables.TryGetValue(complexValue, out table))
              {
                fk.ReferencedTable = table;
              }
              PropertyMappingKey path = new PropertyMappingKey(childR.IndexMappingKey);
              AddMappingForDbForeignKey(fk, complexValue, null, path, false, null);
              if(table != null)
                ctbl.ForeignKeys.Add(fk);
            } else
            {
              DbColumn column;

              // With propertyNullable false, the index column is required unless its NotNull is
              // explicitly false.
              if(AddDbColumn(ctbl, childR.IndexColumn, null, indexType, false, false, false, ((HibernateContextModel) Model).DefaultEnumStorageMode, out column))
              {
                if(!ctbl.Columns.Any(
                  (c) => String.Compare(c.Name, column.Name, !TargetServer.CaseSensitive) == 0))
                  ctbl.Columns.Add(column);
              }
            }
          }
          break;
      }
    }

    /// <summary>
    /// Builds one key on ctbl referencing childR's join table, if it has one, or else parentR's
    /// related class. For a One or separate-key parentR, columns come from the referenced
    /// identifier, or from PropertyRef when parentR is One, under a key built from parentR.
    /// Otherwise the key pairs both tables' primary-key columns. The key is added only when the
    /// referenced table exists and no equal key is already present.
    /// </summary>
    private void AddRelationProperty(HibernateRelationProperty parentR, HibernateRelationProperty childR, DbTable ctbl)
    {
      DbForeignKey fk = new DbForeignKey(ctbl);
      object refObj;
      if (childR.JoinTable != null)
        refObj = childR.JoinTable;
      else
        refObj = parentR.RelationClass;

      DbTable refTable;
      if (_tables.TryGetValue(refObj, out refTable))
        fk.ReferencedTable = refTable;

      if (parentR.Multiplicity == Multiplicity.One || parentR.SeparateFK)
      {
        HibernateProperty propRef = null;
        if (parentR.Multiplicity == Multiplicity.One)
          propRef = parentR.PropertyRef;

        PropertyMappingKey mappingKey = new PropertyMappingKey(null, parentR);

        // The generated columns also form a unique key grouped by parentR when childR is not One
        // and either parentR is One and unique, or parentR is Many with a separate key.
        object uniqueProperty = null;
        if (childR.Multiplicity != Multiplicity.One)
        {
          if (parentR.Multiplicity == Multiplicity.One && parentR.Unique ||
              parentR.Multiplicity == Multiplicity.Many && parentR.SeparateFK)
          {
            uniqueProperty = parentR;
          }
        }

        AddMappingForDbForeignKey(fk, refObj, propRef, mappingKey, false, uniqueProperty);
      }
      else if (refTable != null)
      {
        // Without primary keys on both tables there is nothing to pair, so no key is made.
        if (ctbl.PrimaryKey == null || refTable.PrimaryKey == null)
          return;

        foreach (var c in ctbl.PrimaryKey.Columns)
          fk.Columns.Add(c);
        foreach (var c in refTable.PrimaryKey.Columns)
          fk.ReferencedColumns.Add(c);
      }

      AddRelationAction(fk, parentR, childR);

      if (refTable != null)
      {
        if (!ctbl.ForeignKeys.Exists((fkItem) => SameReferences(fk, fkItem)))
          ctbl.ForeignKeys.Add(fk);
      }
    }

    /// <summary>
    /// Same matching as in ProcessFKs: same referenced table, and the same column names on both
    /// sides in any order, with the server's case rule.
    /// </summary>
    private bool SameReferences(DbForeignKey fk, DbForeignKey fkItem)
    {
      return (fkItem.ReferencedTable == fk.ReferencedTable)
          && (fkItem.ReferencedColumns.Count == fk.ReferencedColumns.Count)
          && fkItem.ReferencedColumns.All((colReferenced) => fk.ReferencedColumns.Exists(
               (colExisting) => String.Compare(colReferenced.Name, colExisting.Name, !TargetServer.CaseSensitive) == 0))
          && (fkItem.Columns.Count == fk.Columns.Count)
          && fkItem.Columns.All((colImplementing) => fk.Columns.Exists(
               (colExisting) => String.Compare(colImplementing.Name, colExisting.Name, !TargetServer.CaseSensitive) == 0));
    }

    /// <summary>
    /// Both actions start as NoAction and stay so when both ends are One. Otherwise the cascade is
    /// read from parentproperty if it is One, else from childproperty. All cascades both actions,
    /// Delete, AllDeleteOrphan and DeleteOrphan cascade delete only, SaveUpdate cascades update
    /// only, and anything else leaves NoAction.
    /// </summary>
    private void AddRelationAction(DbForeignKey fk, HibernateRelationProperty childproperty, HibernateRelationProperty parentproperty)
    {
      fk.DeleteAction = DbChangeAction.NoAction;
      fk.UpdateAction = DbChangeAction.NoAction;

      if (childproperty.Multiplicity == Multiplicity.One && parentproperty.Multiplicity == Multiplicity.One)
        return;

      HibernateRelationProperty hrp = (parentproperty.Multiplicity == Multiplicity.One) ? parentproperty : childproperty;
      if (hrp.Cascade == HibernateRelationCascade.All)
      {
        fk.DeleteAction = DbChangeAction.Cascade;
        fk.UpdateAction = DbChangeAction.Cascade;
      }
      else if (hrp.Cascade == HibernateRelationCascade.Delete || hrp.Cascade == HibernateRelationCascade.AllDeleteOrphan || hrp.Cascade == HibernateRelationCascade.DeleteOrphan)
        fk.DeleteAction = DbChangeAction.Cascade;
      else if (hrp.Cascade == HibernateRelationCascade.SaveUpdate)
      {
        fk.UpdateAction = DbChangeAction.Cascade;
      }
    }

    /// <summary>
    /// Associations touching a component type get no link table. Schema and name come from the
    /// association, falling back to the model's default schema and the association's default table
    /// name. A registered table of that name is reused, but a new link table is never added to
    /// _tables.
    /// </summary>
    protected override void AddManyToManyTable(Association association)
    {
      if ((association.Parent.RelationClass is ComplexType) || (association.Child.RelationClass is ComplexType))
        return;

      HibernateAssociation hibernateAssociation = (HibernateAssociation)association;

      string tblSchemaName = hibernateAssociation.Schema;
      if (string.IsNullOrEmpty(tblSchemaName))
        tblSchemaName = ((HibernateContextModel)Model).DefaultSchema;

      tblSchemaName = TransformName(tblSchemaName);

      DbSchema tblSchema = GetSchema(tblSchemaName);

      string tblLimethodNameDatabase = hibernateAssociation.Table;
      if (String.IsNullOrEmpty(tblLimethodNameDatabase))
        tblLimethodNameDatabase = hibernateAssociation.GetDefaultTableName();

      tblLimethodNameDatabase = TransformName(tblLimethodNameDatabase);

      var tablePair = _tables.FirstOrDefault(
            (p) => p.Value.Schema == tblSchema && p.Value.Name == tblLimethodNameDatabase);

      DbTable tbl = tablePair.Value;
      if (tbl == null)
      {
        tbl = tblSchema.AddNewTable();
        tbl.Name = tblLimethodNameDatabase;
      }

      HibernateRelationProperty parentProperty = (HibernateRelationProperty)hibernateAssociation.Parent;
      HibernateRelationProperty childProperty = (HibernateRelationProperty)hibernateAssociation.Child;

      // One key per end, each referencing the class named by that end's RelationClass or the other
      // end's join table.
      AddRelationProperty(parentProperty, childProperty, tbl);
      AddRelationProperty(childProperty, parentProperty, tbl);

      // Exactly two keys make a link table. Index columns are added for ends with Generate set,
      // and the primary key is the first key's columns followed by the second's. A component on
      // the association adds its member columns under a key made of the association. Otherwise,
      // for example when a referenced table is missing, the table is dropped from the schema.
      if (tbl.ForeignKeys.Count == 2)
      {
        if (parentProperty.Generate)
          AddIndexColumns(parentProperty, tbl);
        if (childProperty.Generate)
          AddIndexColumns(childProperty, tbl);

        tbl.PrimaryKey = new DbPrimaryKey(tbl);
        tbl.PrimaryKey.Name = "PK_" + tbl.Name;
        foreach (var c in tbl.ForeignKeys[0].Columns)
          tbl.PrimaryKey.Columns.Add(c);
        foreach (var c in tbl.ForeignKeys[1].Columns)
          tbl.PrimaryKey.Columns.Add(c);
        if (hibernateAssociation.ManyToManyComponent != null)
        {
          PropertyMappingKey path = new PropertyMappingKey(new List<object> { hibernateAssociation });
          foreach (HibernateProperty prop in hibernateAssociation.ManyToManyComponent.Properties)
            AddColumn(tbl, prop, path, false);
        }
      }
      else
        tblSchema.RemoveTable(tbl);
    }

    /// <summary>
    /// Chooses which identifier properties form the key, and the key used to find their columns on
    /// the referenced side (pathToID). A class in a joined-subclass inheritance looks up through
    /// that inheritance and other classes use an empty key. A join table looks up through itself
    /// and takes its base class's identifier. Without a PropertyRef, every primary-key property of
    /// the root class is mapped.
    /// </summary>
    private void AddMappingForDbForeignKey(DbForeignKey fk, object objKey, HibernateProperty propRef, PropertyMappingKey path,
                                             bool includeSuperKeys, object uniqueProperty)
    {
      PropertyMappingKey pathToID = null;
      HibernateClass cls = objKey as HibernateClass;
      if (cls != null)
      {
        Inheritance inh = cls.BaseInheritance;
        if ((inh == null) || (inh.Type != InheritanceType.JoinedSubclass))
          pathToID = new PropertyMappingKey();
        else
          pathToID = new PropertyMappingKey(null, inh);
      }
      else
      {
        HibernateJoinTable hjt = objKey as HibernateJoinTable;
        if (hjt != null)
        {
          pathToID = new PropertyMappingKey(null, hjt);
          cls = hjt.BaseClass;
        }
      }

      if (propRef == null)
      {
        foreach (HibernateProperty prop in cls.RootClass.Properties) 
        {
          if (prop.PrimaryKey)
            AddMappingForDbForeignKey(fk, prop, path, pathToID, includeSuperKeys, uniqueProperty);
        }
      }
      else
        AddMappingForDbForeignKey(fk, propRef, path, pathToID, includeSuperKeys, uniqueProperty);
    }

    /// <summary>
    /// For a scalar property, reads the referenced column through pathToID and builds the local
    /// column through path, stopping if either is missing. The local column is then recorded in
    /// _pkColumns, inserted into the key's table, and paired with the matching created column on
    /// the referenced table. Component properties recurse with both keys extended by the property.
    /// </summary>
    private void AddMappingForDbForeignKey(DbForeignKey fk, HibernateProperty propRef, PropertyMappingKey path, PropertyMappingKey pathToID, bool includeSuperKeys, object uniqueProperty)
    {
      ComplexType cPath = propRef.Type as ComplexType;
      if (cPath == null)
      {
        HibernateColumn backColumn = propRef.GetColumn(pathToID);
        if (backColumn == null)
          return;

        DbColumn column = AddColumn(fk.Table, propRef, path, includeSuperKeys, uniqueProperty);
        if (column == null)
          return;

        // A table registered for several classes yields the first matching entry. Climbing
        // BaseClass to the root gives the same group for any class of one hierarchy.
        if (_tables.Any((pair) => pair.Value == fk.Table))
        {
          var pair = _tables.First((c) => c.Value == fk.Table);
          HibernateClass tableClass = pair.Key is HibernateJoinTable ? ((HibernateJoinTable) pair.Key).BaseClass : (HibernateClass) pair.Key;

          if (tableClass != null)
          {
            while (tableClass.BaseClass != null)
              tableClass = (HibernateClass) tableClass.BaseClass;

            if (!_pkColumns.ContainsKey(tableClass))
              _pkColumns.Add(tableClass, new List<DbColumn>());
            _pkColumns[tableClass].Add(column);
          }
          
        }

        AddColumn(fk.Table, column, path, includeSuperKeys, uniqueProperty);

        if (fk.ReferencedTable != null)
        {
          DbColumn refColumn = null;
          // Matching is by referenced table and Hibernate column name under the server's case
          // rule, not by mapping key. Without a match the key gets no pair for this column.
          if (_createdColumns.Any((pair) => pair.Key.Item1 == fk.ReferencedTable && String.Compare(pair.Key.Item2.Name, backColumn.Name, !TargetServer.CaseSensitive) == 0))
            refColumn = _createdColumns.FirstOrDefault((pair) => pair.Key.Item1 == fk.ReferencedTable && String.Compare(pair.Key.Item2.Name, backColumn.Name, !TargetServer.CaseSensitive) == 0).Value;
          if (refColumn != null)
          {
            fk.ReferencedColumns.Add(refColumn);
            fk.Columns.Add(column);
          }
        }
      }
      else
      {
        path = new PropertyMappingKey(path.PropertyPath, propRef);
        pathToID = new PropertyMappingKey(pathToID.PropertyPath, propRef);
        foreach (HibernateProperty p in cPath.Properties)
          AddMappingForDbForeignKey(fk, p, path, pathToID, includeSuperKeys, uniqueProperty);
      }
    }

    protected override void AddHierarchyTable(List<Class> hierarchy, InheritanceType inheritanceType)
    {
      switch (inheritanceType)
      {
        // Joined subclass: the last class in the list gets its own table and a key to its base
        // class's table. The key columns come from the base identifier and, through
        // includeSuperKeys, also form this table's primary key. The base class must already be in
        // _tables, or the indexer throws.
        case InheritanceType.JoinedSubclass:
          HibernateClass jCls = (HibernateClass)hierarchy.Last();
          HibernateInheritance jInh = (HibernateInheritance)jCls.BaseInheritance;
          HibernateClass baseCity = (HibernateClass)jInh.BaseClass;
          DbTable jTbl = AddTable(jCls);

          if (jTbl != null)
          {
            DbForeignKey fk = jTbl.AddNewForeignKey();
            fk.Name = "FK_" + jTbl.Name + "_" + _tables[baseCity].Name;
            fk.ReferencedTable = _tables[baseCity];

            PropertyMappingKey mappingKey = new PropertyMappingKey(null, jInh);
            AddMappingForDbForeignKey(fk, baseCity, null, mappingKey, true, null);

            AddPropertyColumns(jCls, jTbl);
          }
          break;
        // Table per hierarchy: the first class's table holds every class. The other classes are
        // registered to it, and columns from every non-join-table property are gathered before any
        // is inserted.
        case InheritanceType.TablePerClassHierarchy:
          HibernateClass cCls = (HibernateClass)hierarchy[0];
          DbTable cTbl = AddTable(cCls);

          if (cTbl != null)
          {
            List<DbColumn> columns = new List<DbColumn>();
            foreach (HibernateClass cls in hierarchy)
            {
              if (cls != cCls)
                _tables.Add(cls, cTbl);
              foreach (HibernateProperty prop in cls.Properties)
              {
                if (prop.JoinTable == null)
                  columns.AddRange(AddColumns(cTbl, prop, new PropertyMappingKey(), prop.PrimaryKey));
              }
            }

            // Names that stay non-nullable are those common to all derived branches plus the root
            // class's own columns.
            List<string> presenceColumns = GetPresenceInAllInheritances(cCls);
            presenceColumns.AddRange(cCls.GetAllColumns(true).Select(pair => pair.Value).Select(c => c.GetUsedName()));
            var groups = columns.GroupBy((c) => c.Name).ToList();

            // Same-named columns from different classes are merged into the first one and the
            // others dropped. For example, Name(50, not null) and Name(200, null) leave one Name
            // of length 200 that is nullable.
            foreach (var group in groups)
            {
              if (group.Count() > 1)
              {
                DbColumn column = group.First();
                MarkPkColumns(group);
                DbColumn[] duplicateColumn = group.Where((c) => c != column).ToArray();
                foreach (var c in duplicateColumn)
                {
                  columns.Remove(c);
                }
              }
            }
            foreach (DbColumn column in columns)
            {
              if (_columnsInfo.ContainsKey(column))
              {
                ColumnInfo info = _columnsInfo[column];
                // Columns missing from some branch must accept null for rows of classes lacking
                // them. For example, if B has Code but sibling C does not, Code becomes nullable.
                if(!presenceColumns.Contains(info.Column.GetUsedName()))
                  column.Nullable = true;
                AddColumn(cTbl, column, new PropertyMappingKey(), info.IsPrimaryKey, null);
              }
            }

            // A formula discriminator produces no column. Otherwise the discriminator column goes
            // straight into the table's column list without the name check.
            HibernateColumn discriminatorColumn = cCls.Discriminator.Column;
            DbColumn dbColumn;
            if (String.IsNullOrEmpty(discriminatorColumn.Formula) &&
                AddDbColumn(cTbl, discriminatorColumn, null, cCls.Discriminator.Type, false, false, false,
                            ((HibernateContextModel) Model).DefaultEnumStorageMode,
                            out dbColumn))
              cTbl.Columns.Add(dbColumn);

            foreach (HibernateClass cls in hierarchy)
            {
              if (cls.AllowsJoin())
                AddJoinTables(cls, cTbl);
              
            }
          }
          break;
        case InheritanceType.TablePerClass:
          // Table per class: the last class's table receives the properties of every class in the
          // list.
          HibernateClass crCls = (HibernateClass)hierarchy.Last();
          DbTable crTbl = AddTable(crCls);

          if (crTbl != null)
          {
            foreach (HibernateClass cls in hierarchy)
            {
              AddPropertyColumns(cls, crTbl);
            }

            // add content with concrete implementation
            HibernateClass concreteImplementation = (HibernateClass) hierarchy[0];
            // we can not have abstract table definitions in database
            if (concreteImplementation.IsAbstract == false)
              AddTableWithColumns(concreteImplementation);
          }
          break;
      }
    }

    /// <summary>
    /// Returns the used column names common to every direct derived class, where each derived class
    /// contributes its own columns plus the names common to its own derived classes. With no
    /// derived classes the result is empty. For example, B with {Id, Name} and C with {Id, Code}
    /// gives {Id}.
    /// </summary>
    private List<string> GetPresenceInAllInheritances(HibernateClass cls)
    {
      List<string>[] columnLists = new List<string>[cls.DerivedInheritances.Count];
      int i = 0;
      foreach (Inheritance inheritance in cls.DerivedInheritances)
      {
        HibernateClass c = (HibernateClass)inheritance.DerivedClass;
        columnLists[i] = new List<string>();
        columnLists[i].AddRange(c.GetAllColumns(true).Select(pair=>pair.Value).Select(c1 => c1.GetUsedName()));
        columnLists[i].AddRange(GetPresenceInAllInheritances(c));
        i++;
      }

      List<string> resultColumnList = new List<string>();
      if (columnLists.Length > 0)
      {
        foreach (var s in columnLists[0])
        {
          if (columnLists.All(list => list.Contains(s)))
            resultColumnList.Add(s);
        }
      }
      return resultColumnList;
    }

    /// <summary>
    /// For each root class, key columns sharing a name are merged so that the first of each group
    /// carries the widest definition. The duplicates are left in place.
    /// </summary>
    private void ProcessPkColumns()
    {
      foreach (HibernateClass cls in _pkColumns.Keys)
      {
        foreach (var group in _pkColumns[cls].GroupBy((c) => c.Name).ToList().Where((g) => g.Count() > 1))
          MarkPkColumns(group);
      }
    }

    /// <summary>
    /// Merges same-named columns into the first one. It becomes nullable if any is and unique only
    /// if all are, and takes the first non-empty default and comment when it lacks them. It also
    /// takes the largest length, precision and scale, and unicode or fixed length if any has it.
    /// Groups of one are left untouched.
    /// </summary>
    private void MarkPkColumns(IGrouping<string, DbColumn> group)
    {
      if (group.Count() > 1)
      {
        DbColumn mainColumn = group.First();
        mainColumn.Nullable = group.Any((c) => c.Nullable);
        mainColumn.IsUnique = group.All((c) => c.IsUnique);
        if (String.IsNullOrEmpty(mainColumn.DefaultValue))
        {
          if (group.Any((c) => !String.IsNullOrEmpty(c.DefaultValue)))
            mainColumn.DefaultValue = group.First((c) => !String.IsNullOrEmpty(c.DefaultValue)).DefaultValue;
        }
        if (String.IsNullOrEmpty(mainColumn.Comment) && Model.Settings.UseDatabaseComments)
        {
          if (group.Any((c) => !String.IsNullOrEmpty(c.Comment)))
            mainColumn.Comment = group.First((c) => !String.IsNullOrEmpty(c.Comment)).Comment;
        }
        int maxLength = group.OrderBy((c) => c.MaxLength).Last().MaxLength;
        int precision = group.OrderBy((c) => c.Precision).Last().Precision;
        int scale = group.OrderBy((c) => c.Scale).Last().Scale;
        bool unicode = group.Any((c) => c.Unicode);
        bool fixedLength = group.Any(FixedLength);

        string serverDataType = "";
        // The first member with an explicit SqlType supplies the type, and its unicode and
        // fixed-length traits replace the merged ones.
        foreach(var c in group)
        {
          if(_columnsInfo.ContainsKey(c))
          {
            if (!String.IsNullOrEmpty(_columnsInfo[c].Column.SqlType))
            {
              serverDataType = _columnsInfo[c].Column.SqlType;
              unicode = TargetServer.GetIsNational(serverDataType);
              fixedLength = TargetServer.GetIsFixedLength(serverDataType);
              break;
            }
          }
        }
        if (String.IsNullOrEmpty(serverDataType))
        {
          // The type is derived from the first column's property type. Every column reaching here
          // was built by AddDbColumn, so the lookup finds it.
          serverDataType = GetServerDataType(maxLength, fixedLength, unicode, precision, scale, _columnsInfo[mainColumn].PropertyType, mainColumn.IsIdentity);
        }

        mainColumn.ServerDataType = DataTypeGenerator.GetNormalizedServerDataType(serverDataType, ref maxLength, ref precision, ref scale);
        mainColumn.MaxLength = maxLength;
        mainColumn.Precision = precision;
        mainColumn.Scale = scale;

        mainColumn.IsLong = TargetServer.GetIsLong(mainColumn.ServerDataType);
        mainColumn.Unicode = TargetServer.GetIsNational(mainColumn.ServerDataType);
        mainColumn.IsUnsigned = DataTypeGenerator.IsUnsignedServerDataType(serverDataType);
      }
    }

    /// <summary>
    /// Picks a Hibernate type: the property's own, for enums string or the enum's underlying type
    /// by storage mode, defaulting to the model's mode, and string for anything else. A larger
    /// built-in length of that type replaces maxLength. For example, maxLength -1 with a type
    /// length of 16 gives 16.
    /// </summary>
    public string GetServerDataType(int maxLength, bool fixedLengt, bool unicode, int precision, int scale, object propertyType, bool isIdentity, HibernateEnumStorageMode? enumStorageMode = null)
    {
      HibernateType cType;
      if (propertyType is HibernateType)
      {
        cType = (HibernateType)propertyType;
      } else if (propertyType is HibernateEnumType)
      {
        enumStorageMode = enumStorageMode ?? ((HibernateContextModel) Model).DefaultEnumStorageMode;
        cType = enumStorageMode == HibernateEnumStorageMode.String
                  ? HibernateType.String
                  : ((HibernateEnumType) propertyType).HibernateUnderlyingDataType;
      } else
      {
        cType = HibernateType.String;
      }

      DataTypeInfo type = HibernateTypes.ToDatabaseType(cType);
      var nLength = maxLength;
      if (type.Length > 0 && type.Length > nLength)
        nLength = type.Length;
      
      var info = new ServerDataTypeInfo(nLength, precision, scale)
      {
        IsFixedLength = type.IsFixedLength || fixedLengt,
        IsUnicode = unicode,
        IsIdentity = isIdentity
      };

      return DataTypeGenerator.GetServerTypeName(type.DataType.ToString(), info, ServerDataTypeGenerationBehaviour.CreateNew);
    }

    /// <summary>
    /// Only methods whose procedure name the target server can parse get a routine, and a parse
    /// failure skips the method. Functions and table-valued functions become functions and others
    /// become procedures, placed in a package when the name includes one.
    /// </summary>
    protected override void AddProcedure(Method method)
    {
      HibernateMethod drSP = (HibernateMethod)method;

      DbProcedureBase procedure;
      string schemaName, packageName, procName;
      if (!String.IsNullOrEmpty(drSP.Procedure))
      {
        try
        {
          TargetServer.ParseProcedureName(drSP.Procedure, Model.Settings.PreserveSchemaName, out schemaName, out packageName, out procName);
        }
        catch
        {
          return;
        }
      }
      else
        return;

      DbSchema schema = GetSchema(schemaName);
      if (String.IsNullOrEmpty(packageName) )
      {
        if (method.MethodType == MethodType.Function || drSP.TableValuedFunction)
          procedure = schema.AddNewFunction();
        else
          procedure = schema.AddNewProcedure();
      }
      else
      {
        DbPackage package = GetPackage(schema, packageName);
        if (method.MethodType == MethodType.Function || drSP.TableValuedFunction)
          procedure = package.AddNewFunction();
        else
          procedure = package.AddNewProcedure();
      }

      procedure.Name = procName;
      if (Model.Settings.UseDatabaseComments)
        procedure.Comment = method.Documentation.Summary;

      int ordinal = 1;
      // Only parameters with a Source name become database parameters, numbered from 1 in list
      // order. An explicit DbType wins over a derived type.
      foreach (HibernateParameter param in drSP.Parameters )
      {
        DbProcedureParameter pr = procedure.AddNewParameter();
        if (!string.IsNullOrEmpty(param.Source))
        {
          pr.Name = param.Source;
          if (param.Type is HibernateType)
          {
            pr.DataType = HibernateTypes.ToNetType((HibernateType) param.Type);
          } else if (param.Type is HibernateEnumType)
          {
            pr.DataType = ((HibernateContextModel) Model).DefaultEnumStorageMode == HibernateEnumStorageMode.String ? typeof (string) : ((HibernateEnumType) param.Type).UnderlyingType;
          }
          if (!string.IsNullOrEmpty(param.DbType))
          {
            pr.ServerDataType = param.DbType;
          }
          else
          {
            // -1 means unset, leaving the size to the type's built-in length and to normalization.
            var nLength = -1;
            var precision = -1;
            var scale = -1;

            var unicode = false;
            var sqlDataType = GetServerDataType(nLength, false, unicode, precision, scale, param.Type, false,
                                                ((HibernateContextModel) Model).DefaultEnumStorageMode);
            pr.ServerDataType = DataTypeGenerator.GetNormalizedServerDataType(sqlDataType, ref nLength, ref precision,
                                                                              ref scale);
          }
          pr.ParameterDirection = param.Direction;
          pr.Position = ordinal;
          ++ordinal;
        }
      }

      AddResultSet(procedure, method);
    }
    /// <summary>
    /// A component return type gets a new result set with a column per property. A class return
    /// type reuses the class's table when one exists, and other return types add nothing.
    /// </summary>
    private void AddResultSet(DbProcedureBase procedure, Method method)
    {
      if (method.ReturnType is BaseClass)
      {
        DbCursor dbCursor;
        if (method.ReturnType is ComplexType)
        {
          dbCursor = procedure.AddNewResultSet();
          foreach (Property prop in ((BaseClass) method.ReturnType).Properties)
            AddColumn(dbCursor, prop);
        }
        else
        {
          DbTable dbTable;
          if (!_tables.TryGetValue((BaseClass) method.ReturnType, out dbTable))
            return;
          dbCursor = dbTable;
        }
        procedure.ResultSets.Add(dbCursor);
      }
    }

    /// <summary>
    /// Null or empty names become an empty string, and all others go through the target server's
    /// naming rules.
    /// </summary>
    private string TransformName(string name)
    {
      if (String.IsNullOrEmpty(name))
        return "";
      return TargetServer.NameToDb(name);
    }

    /// <summary>
    /// Predicate used by MarkPkColumns to test a column's server type for fixed length.
    /// </summary>
    private bool FixedLength(DbColumn c)
    {
      return TargetServer.GetIsFixedLength(c.ServerDataType);
    }
  }
}
