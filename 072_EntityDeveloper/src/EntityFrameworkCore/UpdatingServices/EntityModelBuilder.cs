/*
 * Keeps an entity model in step with a database schema: it turns tables, columns, keys, foreign
 * keys and procedures into entity classes, properties, associations and methods, and finds the
 * model objects already mapped to a given database object. A map from each class to a
 * schema-and-table key is filled in InternalBeginUpdate, refreshed by ConvertTable and read by
 * GetMappedClasses, so every column, key and association lookup works only between
 * InternalBeginUpdate and InternalEndUpdate. Names are passed through UnquoteName and compared
 * with the target server's case sensitivity. After the update, when the setting is on, pure link
 * classes are collapsed into many-to-many associations.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Data;
using System.Data.SqlTypes;
using System.Resources;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper;
using EntityDeveloper.Mapping;
using EntityDeveloper.ObjectRelationalMapping;

namespace EntityDeveloper.EntityFrameworkCore.UpdatingServices
{
  /// <summary>
  /// Model, classes, properties and associations are cast to their Entity* types throughout, so a
  /// model built from other types fails with InvalidCastException.
  /// </summary>
  class EntityModelBuilder : ModelBuilder
  {
    /// <summary>
    /// Class-to-source map whose values come from GetClassSource; several classes can hold the same
    /// value, which is why lookups by table return lists.
    /// </summary>
    private Dictionary<EntityClass, string> classDetails;

    public EntityModelBuilder(ContextModel model)
      : base(model)
    {
      // Stays empty until InternalBeginUpdate fills it.
      classDetails = new Dictionary<EntityClass, string>();
    }

    /// <summary>
    /// Builds the class-to-table map before any changes are applied. Abstract UseType classes, with
    /// no table of their own, are skipped; a derived TablePerType class is keyed by its own table.
    /// </summary>
    protected override void InternalBeginUpdate()
    {
      base.InternalBeginUpdate();

      EntityContextModel entityModel = (EntityContextModel)Model;

      foreach (EntityClass cls in Model.Classes)
      {
        if (cls.IsAbstract && cls.InheritanceType == InheritanceType.UseType)
          continue;

        // The schema falls back to the model's default schema and is then put in database form, so
        // it can be compared with names read from the server.
        string schemaName = cls.Schema;
        if (String.IsNullOrEmpty(schemaName))
          schemaName = entityModel.DefaultSchema;
        schemaName = UnquoteName(schemaName);

        // Only a schema that is still empty, on a server with schemas, takes a further fallback:
        // the model-first target schema if set, else the vendor's current schema. For example,
        // blank class and default schemas plus a blank target schema give the current schema.
        if (String.IsNullOrEmpty(schemaName) && TargetServer.IsSchemasSupported)
          schemaName = !String.IsNullOrEmpty(Model.Settings.ModelFirstSettings.TargetSchema) ?
            Model.Settings.ModelFirstSettings.TargetSchema :
            Services.GetVendor(Model).CurrentSchema;

        // A class without an explicit table uses its generated default table name.
        string tableName = cls.Table;
        if (String.IsNullOrEmpty(tableName))
          tableName = cls.GetDefaultTableName();
        tableName = UnquoteName(tableName);

        // Add, not the indexer, is used; if the map still holds a class from an earlier begin that
        // was never ended, this throws ArgumentException.
        classDetails.Add(cls, GetClassSource(schemaName, tableName));
      }


    }

    protected override void InternalEndUpdate()
    {
      base.InternalEndUpdate();

      // The map is cleared before detection because DetectManyToManyAssociations works only from
      // Model.Associations and never looks classes up by table.
      classDetails.Clear();

      if (Model.Settings.DetectManyToManyAssociations)
        DetectManyToManyAssociations();
    }

    protected override void ConvertTable(DbTableBase table, Class cls)
    {
      base.ConvertTable(table, cls);

      EntityClass entityCls = (EntityClass)cls;

      // A table schema is copied to the class only when the server has schemas and
      // PreserveSchemaName is on, and only when it differs from the model's default schema; a
      // class in the default schema keeps whatever Schema it had.
      if (TargetServer.IsSchemasSupported &&
        Model.Settings.PreserveSchemaName)
      {
        string modelSchema = UnquoteName(((EntityContextModel)Model).DefaultSchema);
        string tableSchema = table.Schema.Name;

        if (tableSchema != modelSchema)
        {
          // Names that need quoting are stored in universal quoted form; the raw name is kept
          // otherwise.
          if (TargetServer.NeedQuote(tableSchema))
            tableSchema = ServerInfoBase.UniversalQuote(tableSchema);

          entityCls.Schema = tableSchema;
        }
      }
      else
      {
        // Without schema support or preservation the class schema is blanked.
        entityCls.Schema = "";
      }

      string tableName = table.Name;
      if (TargetServer.NeedQuote(tableName))
        tableName = ServerInfoBase.UniversalQuote(tableName);

      entityCls.Table = tableName;

      // The indexer both adds a class converted from a new table and overwrites the entry of a
      // class whose table changed. The raw schema and table names go in, and GetClassSource quotes
      // them in the same way as every other key.
      classDetails[entityCls] = GetClassSource(table.Schema.Name, table.Name);
    }

    public override void UpdateColumn(DbColumn oldColumn, DbColumn newColumn)
    {
      // Read once, so every name comparison below ignores case only when the server is not case
      // sensitive.
      bool caseSensitive = TargetServer.CaseSensitive;

      foreach (EntityClass cls in GetMappedClasses(oldColumn.Owner))
      {
        IList<KeyValuePair<PropertyMappingKey, EntityColumn>> columns = cls.GetAllColumns(false);

        foreach (KeyValuePair<PropertyMappingKey, EntityColumn> pr in columns)
        {
          // Each mapping entry is matched on its used column name in database form against the old
          // column name.
          string cn = UnquoteName(pr.Value.GetUsedName(pr.Key));

          if (String.Compare(cn, oldColumn.Name, !caseSensitive) != 0)
            continue;

          // An empty property path means a column mapped directly by a scalar property of the
          // class.
          if (pr.Key.PropertyPath.Count == 0)
          {
            EntityProperty prop = (EntityProperty)pr.Value.Owner.Property;
            PropertyUpdates propUpdates = 0;

            // When the name the old column would produce differs from the property's current name,
            // the property was renamed in the model, so Identifier is set to keep that name.
            if (GetValidPropertyName(prop.ParentClass, oldColumn.Name, prop.Name) != prop.Name)
              propUpdates |= PropertyUpdates.Identifier;

            // A property whose type is not a plain EntityDataType keeps its type: DataType is set
            // and ConvertColumn then skips the type change.
            if (!(prop.Type is EntityDataType))
              propUpdates |= PropertyUpdates.DataType;

            ConvertColumn(newColumn, prop, prop.ParentClass, propUpdates);
          }
          else
          {
            // A non-empty path means the column is reached through a complex-type property; the
            // editable source is rewritten and then set back for the same key.
            EntityProperty prop = null;
            EntityColumn editColumn;

            if (pr.Value.Owner != null)
            {
              prop = (EntityProperty)pr.Value.Owner.Property;
              editColumn = (EntityColumn)prop.PropertyMapping.GetSourceForEdit(pr.Key);
            }
            else
            {
              // With no owner property the mapped column object itself is edited, and nothing is
              // written back.
              editColumn = pr.Value;
            }

            // The key's prefix is stripped from the new database name before it is stored.
            InitColumn(editColumn, newColumn, EntityColumn.GetPrefix(pr.Key));

            if (prop != null)
              prop.PropertyMapping.SetSource(pr.Key, cls, prop, editColumn);
          }
        }
      }
    }

    public override void DropColumn(DbColumn dbColumn)
    {
      bool caseSensitive = TargetServer.CaseSensitive;
      // The classes are fetched once, before any property is removed.
      List<EntityClass> mappedClasses = GetMappedClasses(dbColumn.Owner);

      foreach (EntityClass cls in mappedClasses)
      {
        IList<KeyValuePair<PropertyMappingKey, EntityColumn>> columns = cls.GetAllColumns(true);

        foreach (KeyValuePair<PropertyMappingKey, EntityColumn> pr in columns)
        {
          string cn = UnquoteName(pr.Value.GetUsedName(pr.Key));

          if (String.Compare(cn, dbColumn.Name, !caseSensitive) != 0)
            continue;

          // Entries with no owning property have nothing to remove and are skipped.
          if (pr.Value.Owner == null)
            continue;

          EntityProperty prop = (EntityProperty)pr.Value.Owner.Property;

          // A directly mapped property is removed from the class that declares it, which may be a
          // base class.
          if (pr.Key.PropertyPath.Count == 0)
          {
            BaseClass baseCls = prop.ParentClass;
            baseCls.RemoveProperty(prop);
          }
          else if (pr.Key.PropertyPath[0] is EntityProperty)
          {
            // For a column reached through an entity property path, the property is kept, and its
            // specific source for that key is replaced by a value in Removed state; Remove
            // followed by Add stands in for any entry already held for the key.
            PropertyMappingValue value = new PropertyMappingValue(pr.Key, cls, prop);
            value.MappingState = ColumnMappingState.Removed;
            prop.PropertyMapping.SpecificSource.Remove(pr.Key);
            prop.PropertyMapping.SpecificSource.Add(value);
          }
        }
      }
    }

    public override void AddPrimaryKey(DbPrimaryKey pk)
    {
      foreach (EntityClass cls in GetMappedClasses(pk.Table))
      {
        // Only classes with no base inheritance receive key flags; derived classes are skipped.
        if (cls.BaseInheritance != null)
          continue;

        AddPrimaryKey(pk, cls);
      }
    }

    /// <summary>
    /// Public entry to the base AddColumn for a single class.
    /// </summary>
    public void AddColumnToClass(Class cls, DbColumn column)
    {
      AddColumn(cls, column);
    }

    /// <summary>
    /// Flags properties as primary key and never clears a flag. A scalar property qualifies when
    /// its used column name is one of the key's columns.
    /// </summary>
    public void AddPrimaryKey(DbPrimaryKey pk, EntityClass cls)
    {
      bool caseSensitive = TargetServer.CaseSensitive;

      foreach (EntityProperty prop in cls.Properties)
      {
        EntityComplexType complexType = prop.Type as EntityComplexType;

        if (complexType == null)
        {
          string columnName = UnquoteName(prop.Column.GetUsedName());
          bool isPk = pk.Columns.Exists(delegate(DbColumn c)
          {
            return String.Compare(c.Name, columnName, !caseSensitive) == 0;
          });

          if (isPk)
            prop.PrimaryKey = true;
        }
        else
        {
          // A complex-type property qualifies only when every column it maps is in the key. For
          // example, a key (Id, Code) flags a complex property mapped to Id and Code, but not one
          // mapped to Id and Name.
          List<KeyValuePair<PropertyMappingKey, EntityColumn>> columns =
            new List<KeyValuePair<PropertyMappingKey, EntityColumn>>();
          prop.GetColumns(new PropertyMappingKey(null), columns);

          bool isPk = true;

          foreach (KeyValuePair<PropertyMappingKey, EntityColumn> pr in columns)
          {
            string columnName = UnquoteName(pr.Value.GetUsedName(pr.Key));
            bool colIsPk = pk.Columns.Exists(delegate(DbColumn c)
            {
              return String.Compare(c.Name, columnName, !caseSensitive) == 0;
            });

            if (!colIsPk)
            {
              isPk = false;
              break;
            }
          }

          if (isPk)
            prop.PrimaryKey = true;
        }
      }
    }

    public override void AddUniqueKey(DbUniqueKey dbUniqueKey)
    {
      string uniqueKeyName;

      // A multi-column key needs a group name shared by its columns. The loop tries KEY1, KEY2 and
      // so on and takes the first name that no column of any class mapped to the table already
      // uses; if KEY1 is taken and KEY2 is free, KEY2 is chosen.
      if (dbUniqueKey.Columns.Count > 1)
      {
        int uniqueKeyNumber = 1;
        bool nameExist;

        do
        {
          uniqueKeyName = "KEY" + uniqueKeyNumber;

          nameExist = false;
          foreach (EntityClass cls in GetMappedClasses(dbUniqueKey.Table))
          {
            IList<KeyValuePair<PropertyMappingKey, EntityColumn>> columns = cls.GetAllColumns(false);

            foreach (KeyValuePair<PropertyMappingKey, EntityColumn> pr in columns)
            {
              if (pr.Value.UniqueKey == uniqueKeyName)
              {
                nameExist = true;
                break;
              }
            }

            if (nameExist)
              break;
          }

          uniqueKeyNumber++;
        } while (nameExist);
      }
      else
      {
        // A single-column key needs no group name; the Unique flag is used instead.
        uniqueKeyName = null;
      }


      bool caseSensitive = TargetServer.CaseSensitive;

      foreach (EntityClass cls in GetMappedClasses(dbUniqueKey.Table))
      {
        IList<KeyValuePair<PropertyMappingKey, EntityColumn>> columns = cls.GetAllColumns(false);

        foreach (KeyValuePair<PropertyMappingKey, EntityColumn> pr in columns)
        {
          string columnName = UnquoteName(pr.Value.GetUsedName(pr.Key));
          // Only columns whose used name is one of the key's columns are changed.
          bool existInKey = dbUniqueKey.Columns.Exists(delegate(DbColumn c)
          {
            return String.Compare(columnName, c.Name, !caseSensitive) == 0;
          });

          if (!existInKey)
            continue;

          EntityProperty prop = null;
          EntityColumn editColumn;

          // As in UpdateColumn, an owned column is edited through GetSourceForEdit and then set
          // back, and an unowned one is edited in place.
          if (pr.Value.Owner != null)
          {
            prop = (EntityProperty)pr.Value.Owner.Property;
            editColumn = (EntityColumn)prop.PropertyMapping.GetSourceForEdit(pr.Key);
          }
          else
          {
            editColumn = pr.Value;
          }

          // One column sets Unique; several columns share the chosen group name in UniqueKey.
          if (dbUniqueKey.Columns.Count == 1)
            editColumn.Unique = true;
          else
            editColumn.UniqueKey = uniqueKeyName;

          if (prop != null)
            prop.PropertyMapping.SetSource(pr.Key, cls, prop, editColumn);
        }
      }
    }

    public override void DropUniqueKey(DbUniqueKey dbUniqueKey)
    {
      bool caseSensitive = TargetServer.CaseSensitive;

      foreach (EntityClass cls in GetMappedClasses(dbUniqueKey.Table))
      {
        IList<KeyValuePair<PropertyMappingKey, EntityColumn>> columns = cls.GetAllColumns(false);

        foreach (KeyValuePair<PropertyMappingKey, EntityColumn> pr in columns)
        {
          string columnName = UnquoteName(pr.Value.GetUsedName(pr.Key));
          bool existInKey = dbUniqueKey.Columns.Exists(delegate(DbColumn c)
          {
            return String.Compare(columnName, c.Name, !caseSensitive) == 0;
          });

          if (!existInKey)
            continue;

          EntityProperty prop = null;
          EntityColumn editColumn;

          if (pr.Value.Owner != null)
          {
            prop = (EntityProperty)pr.Value.Owner.Property;
            editColumn = (EntityColumn)prop.PropertyMapping.GetSourceForEdit(pr.Key);
          }
          else
          {
            editColumn = pr.Value;
          }

          // Dropping a single-column key clears Unique. UniqueKey is cleared too only when this
          // column is the only one in the class carrying that name, so a group shared with other
          // columns survives.
          if (dbUniqueKey.Columns.Count == 1)
          {
            editColumn.Unique = false;

            if (editColumn.UniqueKey != "")
            {
              // The count runs over the class's column list captured before this loop, so
              // UniqueKey changes made earlier in the loop to columns not written back in place
              // are not counted here.
              int columnsWithSameUniqueKey = columns.Count(c => c.Value.UniqueKey == editColumn.UniqueKey);

              if (columnsWithSameUniqueKey == 1)
                editColumn.UniqueKey = "";
            }
          }
          else
          {
            // Dropping a multi-column key clears the group name of each of its columns.
            editColumn.UniqueKey = "";
          }

          if (prop != null)
            prop.PropertyMapping.SetSource(pr.Key, cls, prop, editColumn);
        }
      }
    }

    /// <summary>
    /// True when both lists have the same length and each relation column's used name, in database
    /// form, is found among the database columns.
    /// </summary>
    private bool ColumnsEquals(IList<EntityColumn> relationColumns, List<DbColumn> columns)
    {
      bool caseSensitive = TargetServer.CaseSensitive;

      if (relationColumns.Count == columns.Count)
      {
        foreach (EntityColumn fc in relationColumns)
        {
          string columnName = UnquoteName(fc.GetUsedName());
          bool str = columns.Exists(delegate(DbColumn c)
          {
            return String.Compare(columnName, c.Name, !caseSensitive) == 0;
          });

          if (!str)
            return false;
        }

        return true;
      }

      return false;
    }

    protected override void ConvertColumn(DbColumn column, Property property, BaseClass cls,
      PropertyUpdates ignoreUpdates)
    {
      base.ConvertColumn(column, property, cls, ignoreUpdates);

      EntityProperty prop = (EntityProperty)property;
      // Column details are copied with no prefix, since a directly mapped column has none.
      InitColumn(prop.Column, column, "");

      // The type changes only when the caller did not ask to keep it; a database type with no
      // entity equivalent maps to Object, and such properties become String.
      if ((ignoreUpdates & PropertyUpdates.DataType) != PropertyUpdates.DataType)
      {
        EntityDataType propType = EntityDataTypeUtils.ToEntityDataType(column.DataType, column.IsLong);

        if (propType != EntityDataType.Object)
          prop.Type = propType;
        else
          prop.Type = EntityDataType.String;
      }

      // Identity columns are generated on add, computed or read-only columns on add or update, and
      // ValueGenerated is left as it is for all other columns.
      if (column.IsIdentity)
      {
        prop.ValueGenerated = EntityValueGenerated.OnAdd;
      }
      else if (column.IsExpression || column.IsReadOnly)
      {
        prop.ValueGenerated = EntityValueGenerated.OnAddOrUpdate;
      }

      // A row-version column is generated on add or update and becomes the class's concurrency
      // property. If setting the concurrency property throws EDApplicationException, the exception
      // is swallowed and the ValueGenerated change made just before it stays.
      if (column.IsRowVersion)
      {
        try
        {
          prop.ValueGenerated = EntityValueGenerated.OnAddOrUpdate;
          ((EntityClass)prop.ParentClass).ConcurrencyProperty = prop;
        }
        catch (EDApplicationException)
        {
        }
      }
      else if (((EntityModelSettings)Model.Settings).DetectFunctionBasedColumnDefault)
      {
        // When the setting is on, a default that does not parse as a literal of the property's
        // .NET type is taken to be computed by the server, so the property is marked as generated
        // on add. For example, a DateTime default of getdate() fails TryParse, while 'abc' on a
        // string property passes and leaves it unchanged.
        if (!string.IsNullOrEmpty(column.DefaultValue))
        {
          Type netType = EntityDataTypeUtils.ToNetType((EntityDataType)prop.Type);
          if (!IsValidDefaultValue(column.DefaultValue, netType))
          {
            prop.ValueGenerated = EntityValueGenerated.OnAdd;
          }
        }
      }
    }

    /// <summary>
    /// Tells whether a default value is a literal of the given type; any exception while converting
    /// gives false rather than being passed on.
    /// </summary>
    public bool IsValidDefaultValue(string defaultValue, Type dataType)
    {
      try
      {
        if (dataType == typeof(DateTime))
        {
          DateTime value;
          // DateTime.TryParse uses the current culture, unlike the invariant-culture conversions
          // below.
          return DateTime.TryParse(defaultValue, out value);
        }

        if (dataType == typeof(string))
        {
          // A string default counts only when it is wrapped in single quotes: 'N' is valid, while
          // N'x' fails because it does not start with a quote.
          if (defaultValue.Length >= 2 && defaultValue.StartsWith("'") && defaultValue.EndsWith("'"))
          {
            return true;
          }
          else
          {
            return false;
          }
        }

        // Binary defaults are written as hexadecimal, for example 0x0A1B.
        if (dataType == typeof(byte[]))
          return System.Text.RegularExpressions.Regex.IsMatch(defaultValue, "^0[xX][0-9a-fA-F]+$");

        // Convert.ChangeType cannot make these types from a string; their type converters can.
        if (dataType == typeof(Guid) || dataType == typeof(TimeSpan) || dataType == typeof(DateTimeOffset))
        {
          System.ComponentModel.TypeDescriptor.GetConverter(dataType).ConvertFromInvariantString(defaultValue);
          return true;
        }

        // Every other type is converted with the invariant culture; for an int, 42 passes and (42)
        // throws FormatException and gives false.
        Convert.ChangeType(defaultValue, dataType, System.Globalization.CultureInfo.InvariantCulture);
        return true;
      }
      catch
      {
        return false;
      }
    }

    protected override void ConvertForeignKey(DbForeignKey foreignKey, Association association)
    {
      base.ConvertForeignKey(foreignKey, association);

      // The base builds the association; the roles, delete behaviour and shadow flags are adjusted
      // afterwards.
      SetAssociationProperties((EntityAssociation)association, foreignKey);
    }

    private void SetAssociationProperties(EntityAssociation association, DbForeignKey foreignKey)
    {
      // Many-to-many associations are left as built.
      if (association.Parent.Multiplicity == Multiplicity.Many &&
        association.Child.Multiplicity == Multiplicity.Many)
        return;

      if (association.Parent.Multiplicity == Multiplicity.Many ||
          association.Child.Multiplicity == Multiplicity.Many)
      {
        // A one-to-many whose two roles both cover a whole unique key of their classes becomes
        // one-to-one, with the parent ZeroOrOne and the child One.
        bool oneToOne = IsUniqueRole(association.Parent) && IsUniqueRole(association.Child);

        if (oneToOne)
        {
          association.Parent.Multiplicity = Multiplicity.ZeroOrOne;
          association.Child.Multiplicity = Multiplicity.One;
        }
      }


      EntityRelationProperty relation;

      // The child role is chosen when the parent is not Many, otherwise the parent; for a
      // one-to-many with the Many side on the child, that is the child role.
      if (association.Parent.Multiplicity != Multiplicity.Many)
      {
        relation = association.Child;
      }
      else
      {
        relation = association.Parent;
      }

      // Only Cascade, NoAction and SetNull are mapped; any other action leaves OnDelete unchanged.
      switch (foreignKey.DeleteAction)
      {
        case DbChangeAction.Cascade:
          association.OnDelete = EntityDeleteBehavior.Cascade;
          break;
        case DbChangeAction.NoAction:
          association.OnDelete = EntityDeleteBehavior.Restrict;
          break;
        case DbChangeAction.SetNull:
          association.OnDelete = EntityDeleteBehavior.SetNull;
          break;
      }

      // Shadow flags are set from the setting only when the chosen role is Many, so one-to-one
      // associations keep their properties' flags.
      if (relation.Multiplicity == Multiplicity.Many)
      {
        foreach (EntityProperty prop in relation.Properties)
          prop.Shadow = ((EntityModelSettings)Model.Settings).ShadowForeignKeyProperties;
      }
    }

    /// <summary>
    /// A role is unique when its properties are exactly one of three sets of its class: all
    /// primary-key properties, all single-column Unique properties, or every property sharing the
    /// UniqueKey group of its first property. For a class keyed on (A, B), a role on A alone fails
    /// the first test because 1 is not 2.
    /// </summary>
    private static bool IsUniqueRole(EntityRelationProperty role)
    {
      if (role.Properties.All(p => p.PrimaryKey) &&
        role.Properties.Count == role.RelationClass.Properties.Count(p => p.PrimaryKey))
        return true;

      if (role.Properties.All(p => ((EntityProperty)p).Column.Unique) &&
        role.Properties.Count == role.RelationClass.Properties.Count(p => ((EntityProperty)p).Column.Unique))
        return true;

      // The group test needs every role property to carry a non-empty group name.
      if (!role.Properties.All(p => !String.IsNullOrEmpty(((EntityProperty)p).Column.UniqueKey)))
        return false;

      return role.Properties.Count(
        p => ((EntityProperty)p).Column.UniqueKey ==
          ((EntityProperty)role.Properties.First()).Column.UniqueKey) ==
        role.RelationClass.Properties.Count(
        p => ((EntityProperty)p).Column.UniqueKey ==
          ((EntityProperty)role.Properties.First()).Column.UniqueKey);
    }

    private void InitColumn(EntityColumn column, DbColumn dbColumn, string prefix)
    {
      string colName = dbColumn.Name;

      // The prefix is put in database form and removed from the start of the database name,
      // ignoring case when the server does. For example, prefix Address_ turns Address_City into
      // City; an empty prefix matches at position zero and removes nothing.
      if (prefix != "")
        prefix = TargetServer.NameToDb(prefix);

      if (colName.StartsWith(prefix,
        !TargetServer.CaseSensitive, System.Globalization.CultureInfo.CurrentCulture))
        colName = colName.Remove(0, prefix.Length);

      if (TargetServer.NeedQuote(colName))
        colName = ServerInfoBase.UniversalQuote(colName);

      column.Name = colName;

      EntityModelSettings settings = (EntityModelSettings)Model.Settings;
      if (settings.PreserveColumnDetails)
      {
        // A value of -1 from the database leaves the existing precision, scale or length in place.
        if (dbColumn.Precision > -1)
          column.Precision = dbColumn.Precision;

        if (dbColumn.Scale > -1)
          column.Scale = dbColumn.Scale;

        if (dbColumn.MaxLength > -1)
          column.Length = dbColumn.MaxLength;

        column.NotNull = !dbColumn.Nullable;
        // A column is Unicode when its server type is national or the database reports it as
        // Unicode.
        column.Unicode = TargetServer.GetIsNational(dbColumn.ServerDataType) ||
          dbColumn.Unicode;
        column.FixedLength = TargetServer.GetIsFixedLength(dbColumn.ServerDataType);

        if (settings.PreserveColumnType)
        {
          column.SqlType = dbColumn.ServerDataType;

          // For these three providers, the char and binary types with no positive length get (max)
          // appended unless a size is already written. For example, nvarchar with a MaxLength of 0
          // becomes nvarchar(max), and one with -1 does so too when the previous Length was null.
          if (Vendor.InvariantName == "System.Data.SqlClient" ||
              Vendor.InvariantName == "System.Data.SqlServerCe.3.5" ||
              Vendor.InvariantName == "System.Data.SqlServerCe.4.0")
          {
            if ((String.Equals(column.SqlType, SqlDbType.NVarChar.ToString(), StringComparison.OrdinalIgnoreCase) ||
                 String.Equals(column.SqlType, SqlDbType.NChar.ToString(), StringComparison.OrdinalIgnoreCase) ||
                 String.Equals(column.SqlType, SqlDbType.VarChar.ToString(), StringComparison.OrdinalIgnoreCase) ||
                 String.Equals(column.SqlType, SqlDbType.Char.ToString(), StringComparison.OrdinalIgnoreCase) ||
                 String.Equals(column.SqlType, SqlDbType.VarBinary.ToString(), StringComparison.OrdinalIgnoreCase) ||
                 String.Equals(column.SqlType, SqlDbType.Binary.ToString(), StringComparison.OrdinalIgnoreCase)) &&
                (column.Length == null || column.Length <= 0))
            {
              if (!column.SqlType.Contains("("))
                column.SqlType += "(max)";
            }
          }

          column.Default = ModelUtils.SanitizeXmlString(dbColumn.DefaultValue, true);
        }
        else
        {
          // Without PreserveColumnType the SQL type and default are cleared.
          column.SqlType = "";
          column.Default = "";
        }
      }
      else
      {
        // Without PreserveColumnDetails every detail is reset, whatever the database reports.
        column.Precision = null;
        column.Scale = null;
        column.Length = null;
        column.NotNull = null;
        column.Unicode = false;
        column.FixedLength = false;
        column.SqlType = "";
        column.Default = "";
      }
    }

    protected override void ConvertProcedure(DbProcedureBase procedure, Method method)
    {
      base.ConvertProcedure(procedure, method);

      EntityMethod entityMethod = (EntityMethod)method;

      entityMethod.Procedure = GetMethodProcedure(procedure);

      // Table-valued and table-returning procedures set the flag to true; nothing here sets it
      // back to false.
      if (procedure.FunctionType == FunctionType.TableValuedFunction ||
        procedure.FunctionType == FunctionType.TableReturned)
        entityMethod.TableValuedFunction = true;

      DbFunction function = procedure as DbFunction;
      if (function != null && function.FunctionType == FunctionType.Scalar)
      {
        // A scalar function's return type follows the same rule as properties: an unmapped type
        // becomes String.
        EntityDataType retType = EntityDataTypeUtils.ToEntityDataType(function.ReturnDataType, false);
        if (retType != EntityDataType.Object)
          entityMethod.ReturnType = retType;
        else
          entityMethod.ReturnType = EntityDataType.String;
      }
    }

    /// <summary>
    /// Builds the stored procedure name as schema.package.name, leaving out the parts that do not
    /// apply. For example, schema dbo on a server without packages and procedure GetOrders gives
    /// dbo.GetOrders, with each part quoted if needed. FindMappedMethods parses this form back with
    /// the same PreserveSchemaName setting.
    /// </summary>
    private string GetMethodProcedure( DbProcedureBase procedure )
    {
      StringBuilder result = new StringBuilder();

      bool isPackage = TargetServer.IsPackagesSupported && procedure.Package != null &&
        !String.IsNullOrEmpty(procedure.Package.Name);

      if (TargetServer.IsSchemasSupported &&
        !String.IsNullOrEmpty(procedure.Schema.Name) &&
        Model.Settings.PreserveSchemaName)
        result.Append(TargetServer.QuoteIfNeed(procedure.Schema.Name) + ".");

      if (isPackage)
        result.Append(TargetServer.QuoteIfNeed(procedure.Package.Name) + ".");

      result.Append(
        TargetServer.QuoteIfNeed(TargetServer.NativeProcedureName(procedure.Name), true));

      return result.ToString();
    }

    protected override bool SameComplexTypeProperties(Property source, Property target)
    {
      EntityProperty sourceProperty = source as EntityProperty;
      // Both arguments must be EntityProperty; a property of another type also throws
      // ArgumentNullException, not only null.
      if (sourceProperty == null)
        throw new ArgumentNullException("sourceProperty");

      EntityProperty targetProperty = target as EntityProperty;
      if (targetProperty == null)
        throw new ArgumentNullException("targetProperty");

      // Two complex-type properties match when name, SQL type, column name and type are all equal.
      return sourceProperty.Name == targetProperty.Name &&
        sourceProperty.Column.SqlType == targetProperty.Column.SqlType &&
        sourceProperty.Column.Name == targetProperty.Column.Name &&
        Equals(sourceProperty.Type, targetProperty.Type);
    }

    protected override void AddProcedureParameter(Method method, DbProcedureParameter parameter)
    {
      // REF CURSOR parameters are dropped, so no method parameter is created for them.
      if (string.Equals(parameter.ServerDataType, "REF CURSOR", StringComparison.InvariantCultureIgnoreCase))
        return;

      base.AddProcedureParameter(method, parameter);
    }

    protected override void ConvertProcedureParameter(MethodParameter methodParam,
      DbProcedureParameter dbParameter)
    {
      base.ConvertProcedureParameter(methodParam, dbParameter);

      EntityParameter parameter = (EntityParameter)methodParam;

      // An unmapped parameter type falls back to String, as for properties.
      EntityDataType type = EntityDataTypeUtils.ToEntityDataType(dbParameter.DataType, false);
      if (type == EntityDataType.Object)
        type = EntityDataType.String;

      parameter.Type = type;
    }

    #region Find mapped objects
    protected override List<ModelObjectBase> GetMultipleMappedModelObjects(DbObject dbObject)
    {
      // Dispatches on the kind of database object. A null object fails every type test and then
      // throws NullReferenceException at GetType; an unsupported kind throws ArgumentException
      // naming its type.
      if (dbObject is DbTableBase)
        return GetMappedClasses((DbTableBase)dbObject).OfType<ModelObjectBase>().ToList();
      else if (dbObject is DbColumn)
        return GetMappedProperties((DbColumn)dbObject).OfType<ModelObjectBase>().ToList();
      else if (dbObject is DbForeignKey)
        return GetMappedAssociations((DbForeignKey)dbObject).OfType<ModelObjectBase>().ToList();
      else if (dbObject is DbProcedureBase)
        return FindMappedMethods((DbProcedureBase)dbObject).OfType<ModelObjectBase>().ToList();
      else if (dbObject is DbProcedureParameter)
        return FindMappedParameters((DbProcedureParameter)dbObject).OfType<ModelObjectBase>().ToList();

      throw new ArgumentException( dbObject.GetType().ToString() );
    }

    private List<EntityClass> GetMappedClasses(DbTableBase dbTableBase)
    {
      // The key is built exactly as the stored keys are and compared as an ordinal string, so the
      // result is empty before InternalBeginUpdate and after InternalEndUpdate.
      string source = GetClassSource(dbTableBase.Schema.Name, dbTableBase.Name);

      return classDetails.Where(f => f.Value == source).Select(fm => fm.Key).ToList();
    }

    private List<EntityProperty> GetMappedProperties(DbColumn column)
    {
      List<EntityProperty> result = new List<EntityProperty>();

      // Collects matching properties across all classes mapped to the column's table.
      foreach (Class cls in GetMappedClasses(column.Owner))
        result.AddRange(GetMappedProperties(cls, column));

      return result;
    }

    private List<EntityProperty> GetMappedProperties(Class cls, DbColumn column)
    {
      List<EntityProperty> result = new List<EntityProperty>();

      // The walk starts with an empty property path for the class's own properties.
      PropertyMappingKey key = new PropertyMappingKey(null);

      foreach (EntityProperty prop in cls.Properties)
        GetMappedProperties(prop, column, key, result);

      return result;
    }

    private void GetMappedProperties(EntityProperty property, DbColumn column,
      PropertyMappingKey key, List<EntityProperty> result)
    {
      // Scalar properties are compared by column name; a complex-type property extends the path by
      // itself and recurses into its properties. For example, City inside Address is looked up
      // under the key [Address].
      ComplexType complexType = property.Type as ComplexType;
      if (complexType == null)
      {
        string columnName = GetColumnName(property, key);

        if (String.Compare(columnName, column.Name, !TargetServer.CaseSensitive) == 0)
          result.Add(property);
      }
      else
      {
        key = new PropertyMappingKey(key.PropertyPath, property);
        foreach (EntityProperty prop in complexType.Properties)
          GetMappedProperties(prop, column, key, result);
      }
    }

    private string GetColumnName(EntityProperty property, PropertyMappingKey key)
    {
      // A property with no source for the key yields an empty name.
      EntityColumn column = (EntityColumn)property.PropertyMapping.GetSource(key);
      if (column == null)
        return "";

      string columnName = column.Name;
      // An unnamed column falls back to the property's default column name before being put in
      // database form.
      if (String.IsNullOrEmpty(columnName))
        columnName = property.GetDefaultColumnName();

      return UnquoteName(columnName);
    }

    private List<Association> GetMappedAssociations(DbForeignKey dbForeignKey)
    {
      List<Association> result = new List<Association>();

      // Every pair of classes mapped to the dependent and referenced tables is tried.
      foreach (EntityClass depOb in GetMappedClasses(dbForeignKey.Table))
      {
        foreach (EntityClass princOb in GetMappedClasses(dbForeignKey.ReferencedTable))
        {
          List<EntityProperty> childProperties = new List<EntityProperty>();
          foreach (DbColumn column in dbForeignKey.Columns)
          {
            // Each foreign-key column maps to the first property matching it; columns with no
            // mapped property are dropped from the list.
            EntityProperty prop = GetMappedProperties(depOb, column).FirstOrDefault();
            if (prop != null)
              childProperties.Add(prop);
          }

          List<EntityProperty> parentProperties = new List<EntityProperty>();
          foreach (DbColumn column in dbForeignKey.ReferencedColumns)
          {
            EntityProperty prop = GetMappedProperties(princOb, column).FirstOrDefault();
            if (prop != null)
              parentProperties.Add(prop);
          }

          foreach (EntityAssociation association in depOb.Model.Associations)
          {
            EntityRelationProperty parentRole = association.Parent;
            EntityRelationProperty childRole = association.Child;

            // When the child role is ZeroOrOne and either the parent is Many or the child is
            // constrained, the roles are swapped before matching, so the dependent side is
            // compared with the dependent class.
            if (childRole.Multiplicity == Multiplicity.ZeroOrOne)
            {
              if (parentRole.Multiplicity == Multiplicity.Many || childRole.Constrained)
              {
                EntityRelationProperty r = parentRole;
                parentRole = childRole;
                childRole = r;
              }
            }

            // An association matches when its role classes are the principal and dependent
            // classes, the property counts agree as tested here, and every collected property
            // belongs to its role.
            if (parentRole.RelationClass == princOb &&
              childRole.RelationClass == depOb &&
              childRole.Properties.Count == parentProperties.Count &&
              parentRole.Properties.Count == childProperties.Count)
            {
              bool found = true;
              foreach (EntityProperty prop in childProperties)
              {
                if (!childRole.Properties.Contains(prop))
                {
                  found = false;
                  break;
                }
              }

              if (found)
              {
                foreach (EntityProperty prop in parentProperties)
                {
                  if (!parentRole.Properties.Contains(prop))
                  {
                    found = false;
                    break;
                  }
                }
              }

              if (found)
                result.Add(association);
            }
          }
        }
      }

      return result;
    }

    private List<EntityMethod> FindMappedMethods(DbProcedureBase procedure)
    {
      bool caseSensitive = TargetServer.CaseSensitive;
      List<EntityMethod> result = new List<EntityMethod>();

      // Only methods bound to a procedure name are considered.
      foreach (EntityMethod entityMethod in
        Model.Methods.Where(m => !String.IsNullOrEmpty(((EntityMethod)m).Procedure)))
      {
        try
        {
          string schema, package, name;
          // A stored name that fails to parse makes this throw; the empty catch then skips that
          // method.
          TargetServer.ParseProcedureName(entityMethod.Procedure, Model.Settings.PreserveSchemaName,
            out schema, out package, out name);

          // The schema is compared only when the server has schemas and schemas are preserved; the
          // package is compared whenever the server has packages, with a missing package counting
          // as an empty name.
          if (TargetServer.IsSchemasSupported && Model.Settings.PreserveSchemaName &&
            String.Compare(schema, procedure.Schema.Name, !caseSensitive) != 0)
            continue;

          if (TargetServer.IsPackagesSupported &&
            String.Compare(package, procedure.Package != null ? procedure.Package.Name : string.Empty, !caseSensitive) != 0)
            continue;

          if (String.Compare(name, procedure.Name, !caseSensitive) != 0)
            continue;

          result.Add(entityMethod);
        }
        catch
        {
        }
      }

      return result;
    }

    private List<EntityParameter> FindMappedParameters(DbProcedureParameter parameter)
    {
      List<EntityParameter> result = new List<EntityParameter>();
      bool caseSensitive = TargetServer.CaseSensitive;

      // Parameters are matched by name within each method mapped to the parameter's procedure.
      foreach (EntityMethod method in FindMappedMethods(parameter.Procedure))
        result.AddRange(method.Parameters.OfType<EntityParameter>().ToList().Where(
          p => String.Compare(p.Name, parameter.Name, !caseSensitive) == 0));

      return result;
    }
    #endregion

    protected override List<Association> GetManyToManyAssociations(DbTable table)
    {
      // The join table key is built in the same way as the class keys, so a table matches a
      // many-to-many association through its join table.
      string classSrc = GetClassSource(table.Schema.Name, table.Name);
      List<Association> result = new List<Association>();

      foreach (EntityAssociation association in
        Model.Associations.Where(a => a.Parent.Multiplicity == Multiplicity.Many &&
          a.Child.Multiplicity == Multiplicity.Many))
      {
        string joinTableSchema = association.JoinTableSchema;
        if (String.IsNullOrEmpty(joinTableSchema))
          joinTableSchema = ((EntityContextModel)Model).DefaultSchema;
        joinTableSchema = UnquoteName(joinTableSchema);

        // The fallback order here is join table schema, then model default, then model-first target
        // schema, then vendor current schema. It follows the order used for classes, so the keys
        // compare equal.
        if (String.IsNullOrEmpty(joinTableSchema))
          joinTableSchema = !String.IsNullOrEmpty(Model.Settings.ModelFirstSettings.TargetSchema) ?
            Model.Settings.ModelFirstSettings.TargetSchema :
            Services.GetVendor(Model).CurrentSchema;

        // A blank join table name falls back to the association's default join table name.
        string joinTableName = association.JoinTable;
        if (String.IsNullOrEmpty(joinTableName))
          joinTableName = association.GetDefaultJoinTableName();
        joinTableName = UnquoteName(joinTableName);

        if (GetClassSource(joinTableSchema, joinTableName) == classSrc)
          result.Add(association);
      }

      return result;
    }

    private void DetectManyToManyAssociations()
    {
      // Groups associations by child class and keeps classes that are the Many end of exactly two
      // associations whose parent is ZeroOrOne, along with the associations where that class is
      // the parent.
      var mn_candidates = from g in Model.Associations.OfType<EntityAssociation>().
                            GroupBy(pr => pr.Child.RelationClass).
                            Where(g => g.Count(a => a.Parent.Multiplicity == Multiplicity.ZeroOrOne && a.Child.Multiplicity == Multiplicity.Many) == 2)
                          select new
                          {
                            Class = g.Key,
                            ParentRelations = g.ToList(),
                            ChildRelations = Model.Associations.OfType<EntityAssociation>().
                            Where(ca => ca.Parent.RelationClass == g.Key)
                          };
      // Only classes that no association uses as a parent are candidates.
      var mnc = mn_candidates.Where(e => e.ChildRelations.Count() == 0);
      foreach (var c in mnc)
      {
        EntityRelationProperty firstRole = c.ParentRelations[0].Child;
        EntityRelationProperty secondRole = c.ParentRelations[1].Child;

        EntityClass firstClass = (EntityClass)c.ParentRelations[0].Parent.RelationClass;
        EntityClass secondClass = (EntityClass)c.ParentRelations[1].Parent.RelationClass;

        EntityClass linkClass = (EntityClass)c.Class;
        // The link class must hold nothing but the two foreign keys: its property count equals the
        // two roles' counts added together, each of its properties is in a role, and each role
        // property is in the class.
        bool contains = linkClass.Properties.Count == firstRole.Properties.Count + secondRole.Properties.Count &&
          linkClass.Properties.ToList().TrueForAll(
            delegate(Property prop)
            {
              return firstRole.Properties.Contains(prop) ||
                secondRole.Properties.Contains(prop);
            }) &&
          firstRole.Properties.ToList().TrueForAll(
            delegate(Property prop)
            {
              return linkClass.Properties.Contains(prop);
            }) &&
          secondRole.Properties.ToList().TrueForAll(
            delegate(Property prop)
            {
              return linkClass.Properties.Contains(prop);
            });

        if (!contains)
          continue;

        // Candidates already joined by a many-to-many association between the same two classes, in
        // either direction, are skipped, and so are classes with no parent class on either side.
        var s = Model.Associations.OfType<EntityAssociation>().
            Where(
            a => (a.Parent.RelationClass == firstRole.RelationClass &&
              a.Child.RelationClass == secondRole.RelationClass ||
            a.Parent.RelationClass == secondRole.RelationClass &&
              a.Child.RelationClass == firstRole.RelationClass) &&
            (a.Parent.Multiplicity == Multiplicity.Many && a.Child.Multiplicity == Multiplicity.Many));

        List<EntityAssociation> candidates = s.ToList();

        if (candidates.Count != 0 || firstClass==null || secondClass==null)
          continue;

        EntityAssociation newAssociation = (EntityAssociation)Model.CreateNewAssociation();
        newAssociation.Parent.RelationClass = firstClass;
        newAssociation.Parent.Multiplicity = Multiplicity.Many;

        // The parent end takes the first class's properties referenced from the link class, each
        // mapped under the new parent key to the link table column at the same index. For example,
        // an OrderProduct link with OrderId and ProductId gives Order many-to-many Product with
        // those join columns.
        for (int prop = 0; prop < firstRole.OppositeRelationProperty.Properties.Count; prop++)
        {
          EntityProperty tempProp = (EntityProperty)firstRole.OppositeRelationProperty.Properties[prop];
          newAssociation.Parent.Properties.Add(tempProp);

          tempProp.SetColumn(
            new EntityColumn()
              {
                Name = ((EntityProperty)firstRole.Properties[prop]).Column.GetUsedName(),
              },
            new PropertyMappingKey(new object[] { newAssociation.Parent }),
            tempProp.ParentClass);
        }

        newAssociation.Child.RelationClass = secondClass;
        newAssociation.Child.Multiplicity = Multiplicity.Many;

        for (int prop = 0; prop < secondRole.OppositeRelationProperty.Properties.Count; prop++)
        {
          EntityProperty tempProp = (EntityProperty)secondRole.OppositeRelationProperty.Properties[prop];
          newAssociation.Child.Properties.Add(tempProp);

          tempProp.SetColumn(
            new EntityColumn()
            {
              Name = ((EntityProperty)secondRole.Properties[prop]).Column.GetUsedName(),
            },
            new PropertyMappingKey(new object[] { newAssociation.Child }),
            tempProp.ParentClass);
        }

        // The link class's table becomes the join table; its schema is copied only when schemas
        // are preserved.
        newAssociation.JoinTable = linkClass.Table;
        if (Model.Settings.PreserveSchemaName)
          newAssociation.JoinTableSchema = linkClass.Schema;

        // The new association is added before the link class and both old associations are
        // removed, and journal entries for the removed objects are dropped so the journal does not
        // refer to them.
        Model.AddAssociation(newAssociation);
        Model.RemoveClass(linkClass);
        Journal.RemoveAll(j => j.Object == linkClass);
        Model.RemoveAssociation(firstRole.Association);
        Journal.RemoveAll(j => j.Object == firstRole.Association);
        Model.RemoveAssociation(secondRole.Association);
        Journal.RemoveAll(j => j.Object == secondRole.Association);
      }
    }

    /// <summary>
    /// On a server without schemas the key is the quoted table alone; otherwise it is the quoted
    /// schema and the quoted table joined by a dot.
    /// </summary>
    private string GetClassSource(string schemaName, string tableName)
    {
      if (!TargetServer.IsSchemasSupported)
        return TargetServer.QuoteIfNeed(tableName);

      return TargetServer.QuoteIfNeed(schemaName) + "." + TargetServer.QuoteIfNeed(tableName);
    }

    /// <summary>
    /// Null or empty gives an empty string; other names go through the server's NameToDb so model
    /// names compare with database names.
    /// </summary>
    private string UnquoteName(string name)
    {
      if (String.IsNullOrEmpty(name))
        return "";

      return TargetServer.NameToDb(name);
    }
  }
}
