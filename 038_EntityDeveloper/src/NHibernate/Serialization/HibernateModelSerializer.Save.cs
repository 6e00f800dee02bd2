/*
 * Writes the relation parts of a model as NHibernate-style XML: columns, one-to-one, many-to-one,
 * collections with their keys, indexes and elements, composite elements and collection ids.
 * WriteRelationProperty picks the element from the multiplicities of a relation end and its
 * opposite. WriteCollection then calls the cache, id, key, index, element and filter writers in a
 * fixed order inside the open collection element. The serializerMode field switches between
 * XmlConfig output, which keeps raw names and adds designer attributes in a separate XML
 * namespace, and XmlMapping output, which resolves used names, default values and server data
 * types. A PropertyMappingKey with a non-empty PropertyPath marks a relation or column reached
 * through a complex-type path, and it is passed down so mapping objects and column names are
 * resolved for that path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EntityDeveloper.Mapping;
using EntityDeveloper.Serialization;

namespace EntityDeveloper.NHibernate.Serialization
{
  public partial class HibernateModelSerializer: ModelSerializer
  {
    /// <summary>
    /// Writes one column element, and only its name when writeDetails is false. In XmlConfig mode
    /// under a non-empty key path, the column is compared with the column the owning property's
    /// mapping takes as its source. If they are the same object, nothing is written at all.
    /// Otherwise each detail is written only where it differs from that base column, so only
    /// overrides are stored.
    /// </summary>
    private void WriteColumn(XmlWriter writer, HibernateColumn column, PropertyMappingKey key, bool writeDetails)
    {
      string name;
      HibernateColumn baseColumn = null;
      if (serializerMode == HibernateSerializerMode.XmlConfig)
      {
        name = column.Name;
        if (key != null && key.PropertyPath.Count > 0)
        {
          // This cast assumes the column's Owner is a PropertyMappingValue whenever a path key is
          // given, because a key with an empty path skips this branch.
          baseColumn = (HibernateColumn) ((PropertyMappingValue) column.Owner).Property.PropertyMapping.Source;
          if (baseColumn == column)
            return;
        }
      }
      else
        name = column.GetUsedName(key);
      writer.WriteStartElement("column");
      writer.WriteAttributeString("name", name);
      if (writeDetails)
      {
        // This is the pattern for string details. With a base column, the value is written
        // whenever it differs from the base, even if it is now empty. Without a base, it is
        // written only when it is non-empty.
        if (baseColumn != null ? baseColumn.Check != column.Check : !string.IsNullOrEmpty(column.Check))
          writer.WriteAttributeString("check", column.Check);
        if (baseColumn != null ? baseColumn.Default != column.Default : !string.IsNullOrEmpty(column.Default))
          writer.WriteAttributeString("default", column.Default);
        if (baseColumn == null || baseColumn.NotNull != column.NotNull)
        {
          bool notNull;
          if (!column.NotNull.HasValue)
          {
            Property property = ((PropertyMappingValue) column.Owner).Property;
            notNull = !property.Nullable;
          }
          else
            notNull = column.NotNull.Value;
          if (column.NotNull.HasValue || serializerMode == HibernateSerializerMode.XmlMapping)
            writer.WriteAttributeString("not-null", BoolToText(notNull));
        }
        // For a nullable number, the base is compared only when the column has its own value. A
        // column with no Length under a base column writes nothing, and one with a Length writes
        // it only if it differs from the base's.
        bool writeLength = (baseColumn != null && column.Length.HasValue) ? baseColumn.Length != column.Length : column.Length.HasValue;
        if (writeLength)
        {
          // Length is known to have a value here. Negative values such as -1 are dropped in
          // XmlMapping output but kept in XmlConfig output, for example length="-1".
          if (column.Length > -1 || serializerMode == HibernateSerializerMode.XmlConfig)
            writer.WriteAttributeString("length", column.Length.ToString());
        }
        bool writePrecision = (baseColumn != null && column.Precision.HasValue) ? baseColumn.Precision != column.Precision : column.Precision.HasValue;
        if (writePrecision)
        {
          if (column.Precision > -1 || serializerMode == HibernateSerializerMode.XmlConfig)
            writer.WriteAttributeString("precision", column.Precision.ToString());
        }
        bool writeScale = (baseColumn != null && column.Scale.HasValue) ? baseColumn.Scale != column.Scale : column.Scale.HasValue;
        if (writeScale)
        {
          if (column.Scale > -1 || serializerMode == HibernateSerializerMode.XmlConfig)
            writer.WriteAttributeString("scale", column.Scale.ToString());
        }
        string sqlType;
        if (baseColumn != null ? baseColumn.SqlType != column.SqlType : !string.IsNullOrEmpty(column.SqlType))
        {
          sqlType = column.SqlType;
          // In XmlMapping mode the stored SQL type is passed through a data type generator, so the
          // output carries the full server type. The generator comes from the model's vendor using
          // the last entry of its SupportedVersions, or else from the model-first target server.
          if (serializerMode == HibernateSerializerMode.XmlMapping)
          {
            IBaseDataTypeGenerator dataTypeGenerator = null;
            if (Services.GetVendor(this.Model) != null)
            {
              ServerInfoBase serverInfo = Services.GetVendor(this.Model).ServerInfo;
              dataTypeGenerator = serverInfo.CreateDataTypeGenerator(serverInfo.GetVersion(Enumerable.Last<string>(serverInfo.SupportedVersions)));
            }
            else if (this.Model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer != null)
            {
              dataTypeGenerator = this.Model.Settings.ModelFirstSettings.TargetServerInfo.DataTypeGenerator;
            }
            // With no generator available, the raw SqlType is written unchanged.
            if (dataTypeGenerator != null)
            {
              DbColumn dbColumn = new DbColumn(null);
              dbColumn.ServerDataType = sqlType;
              // Each size falls back to the model default and then to -1. For example, a column
              // with no Length in a model whose DefaultLength is 255 gives MaxLength 255, and if
              // both are null it gives -1.
              dbColumn.MaxLength = column.Length ?? this.Model.DefaultLength ?? -1;
              dbColumn.Precision = column.Precision ?? this.Model.DefaultPrecision ?? -1;
              dbColumn.Scale = column.Scale ?? this.Model.DefaultScale ?? -1;
              sqlType = dataTypeGenerator.GetServerDataType(dbColumn, false);
            }
          }
          writer.WriteAttributeString("sql-type", sqlType);
        }
        // A boolean with no base column is written only when true, so the absent attribute stands
        // for false.
        if (baseColumn != null ? baseColumn.Unique != column.Unique : column.Unique)
          writer.WriteAttributeString("unique", BoolToText(column.Unique));
        if (baseColumn != null ? baseColumn.UniqueKey != column.UniqueKey : !string.IsNullOrEmpty(column.UniqueKey))
          writer.WriteAttributeString("unique-key", column.UniqueKey);
        if (baseColumn != null ? baseColumn.Index != column.Index : !string.IsNullOrEmpty(column.Index))
          writer.WriteAttributeString("index", column.Index);
        // fixed-length and unicode are written only in XmlConfig mode and only in the designer
        // namespace, not as plain mapping attributes.
        if (serializerMode == HibernateSerializerMode.XmlConfig)
        {
          if (baseColumn != null ? baseColumn.FixedLength != column.FixedLength : column.FixedLength)
            writer.WriteAttributeString("fixed-length", "http://schemas.example/EntityDeveloper/1.0", this.BoolToText(column.FixedLength));
          bool writeUnicode = (baseColumn != null && column.Unicode.HasValue) ? baseColumn.Unicode != column.Unicode : column.Unicode.HasValue;
          if (writeUnicode)
            writer.WriteAttributeString("unicode", "http://schemas.example/EntityDeveloper/1.0", this.BoolToText(column.Unicode.Value));
        }
      }
      writer.WriteEndElement();
    }

    /// <summary>
    /// Chooses the element for a relation end. If this end is Many2Many, it becomes a collection.
    /// If only the opposite end is Many2Many, it becomes a many-to-one. Every other case goes to
    /// WriteOneToOne.
    /// </summary>
    private void WriteRelationProperty(XmlWriter writer, HibernateRelationProperty relationProperty, PropertyMappingKey key)
    {
      HibernateRelationProperty hibernateRelationProperty = (HibernateRelationProperty) relationProperty.OppositeRelationProperty;
      if (relationProperty.Multiplicity == Multiplicity.Many2Many)
        this.WriteCollection(writer, relationProperty, key);
      else if (hibernateRelationProperty.Multiplicity == Multiplicity.Many2Many)
        this.WriteManyToOne(writer, relationProperty, key);
      else
        this.WriteOneToOne(writer, relationProperty, key);
    }

    /// <summary>
    /// Writes nothing when no mapping object exists for this key. A constrained end with a separate
    /// foreign key is written as a many-to-one element instead. Otherwise the opposite end must
    /// also have a mapping for the same key before a one-to-one element is started.
    /// </summary>
    private void WriteOneToOne(XmlWriter writer, HibernateRelationProperty relationProperty, PropertyMappingKey key)
    {
      HibernateRelationPropertyMappingObject mapping = relationProperty.RelationPropertyMapping.GetSource(key);
      if (mapping == null)
        return;
      if (mapping.Constrained && mapping.SeparateFK)
      {
        this.WriteManyToOne(writer, relationProperty, key);
      }
      else
      {
        HibernateRelationProperty hibernateRelationProperty = (HibernateRelationProperty) relationProperty.OppositeRelationProperty;
        HibernateRelationPropertyMappingObject oppositeMapping = hibernateRelationProperty.RelationPropertyMapping.GetSource(key);
        if (oppositeMapping == null)
          return;
        writer.WriteStartElement("one-to-one");
        writer.WriteAttributeString("name", relationProperty.Name);
        HibernateClass hibernateClass = (HibernateClass) relationProperty.RelationClass;
        // When ReplaceAssembly is empty, the class's own assembly goes into the full class name;
        // when it is set, an empty assembly is passed. The same rule is repeated in every writer
        // below.
        string replaceAssembly = string.IsNullOrEmpty(ReplaceAssembly) ? hibernateClass.Assembly : "";
        writer.WriteAttributeString("class", BaseClass.GetFullName(hibernateClass.Name, hibernateClass.Namespace, replaceAssembly));
        // lazy is written only when it is explicitly False, and other lazy values are left out.
        if (relationProperty.Lazy.HasValue && relationProperty.Lazy.Value == HibernateRelationLazy.False)
          writer.WriteAttributeString("lazy", this.EnumToDashedName(relationProperty.Lazy));
        if (relationProperty.Cascade.HasValue)
          writer.WriteAttributeString("cascade", this.EnumToDashedName(relationProperty.Cascade));
        if (mapping.Constrained)
          writer.WriteAttributeString("constrained", this.BoolToText(true));
        // When the opposite end is constrained with a separate foreign key, that end is written as
        // a many-to-one, and property-ref names it so this one-to-one joins through it.
        if (oppositeMapping.Constrained && oppositeMapping.SeparateFK)
          writer.WriteAttributeString("property-ref", hibernateRelationProperty.Name);
        // fetch is left out when it is Join.
        if (relationProperty.Fetch != HibernateRelationFetch.Join)
          writer.WriteAttributeString("fetch", this.EnumToDashedName(relationProperty.Fetch));
        if (relationProperty.Access.HasValue)
          writer.WriteAttributeString("access", this.AccessModeToText(relationProperty.Access.Value));
        if (!string.IsNullOrEmpty(relationProperty.Formula))
          writer.WriteAttributeString("formula", relationProperty.Formula);
        // XmlWriter accepts attributes only before an element's child content. All attribute
        // writes therefore precede the extended attribute, documentation and model object calls
        // that end this designer-only block.
        if (serializerMode == HibernateSerializerMode.XmlConfig)
        {
          writer.WriteAttributeString("AssociationGuid", "http://schemas.example/EntityDeveloper/1.0", relationProperty.Association.Guid);
          if (relationProperty.InheritanceModifier != MemberInheritanceModifier.Inherited)
            writer.WriteAttributeString("inheritance-modifier", "http://schemas.example/EntityDeveloper/1.0", this.EnumToDashedName(relationProperty.InheritanceModifier));
          if (relationProperty.GetterModifier != MemberAccess.Public)
            writer.WriteAttributeString("getter-modifier", "http://schemas.example/EntityDeveloper/1.0", this.EnumToDashedName(relationProperty.GetterModifier));
          if (relationProperty.SetterModifier != MemberAccess.Public)
            writer.WriteAttributeString("setter-modifier", "http://schemas.example/EntityDeveloper/1.0", this.EnumToDashedName(relationProperty.SetterModifier));
          if (!string.IsNullOrEmpty(relationProperty.DisplayName))
            writer.WriteAttributeString("DisplayName", "http://schemas.example/EntityDeveloper/1.0", relationProperty.DisplayName);
          this.WriteExtendedAttributes(writer, relationProperty);
          this.WriteDocumentationIfNeeded(writer, relationProperty.Documentation);
          this.SaveModelObjectAttributes(writer, relationProperty);
        }
        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// Writes a many-to-one element, and nothing when no mapping object exists for the key. Flags
    /// are written only when they differ from the values assumed when absent: update, insert and
    /// optimistic-lock when false, unique when true, and not-found when not Exception.
    /// </summary>
    private void WriteManyToOne(XmlWriter writer, HibernateRelationProperty relationProperty, PropertyMappingKey key)
    {
      HibernateRelationPropertyMappingObject propertyMappingObject = relationProperty.RelationPropertyMapping.GetSource(key);
      if (propertyMappingObject == null)
        return;
      writer.WriteStartElement("many-to-one");
      writer.WriteAttributeString("name", relationProperty.Name);
      BaseClass relationClass = relationProperty.RelationClass;
      string replaceAssembly = string.IsNullOrEmpty(ReplaceAssembly) ? ((IHibernateClass) relationClass).Assembly : "";
      writer.WriteAttributeString("class", BaseClass.GetFullName(relationClass.Name, ((IHibernateClass) relationClass).Namespace, replaceAssembly));
      if (relationProperty.Cascade.HasValue)
        writer.WriteAttributeString("cascade", this.EnumToDashedName(relationProperty.Cascade));
      if (relationProperty.Fetch != HibernateRelationFetch.Join)
        writer.WriteAttributeString("fetch", this.EnumToDashedName(relationProperty.Fetch));
      if (relationProperty.Lazy.HasValue && relationProperty.Lazy.Value == HibernateRelationLazy.False)
        writer.WriteAttributeString("lazy", this.EnumToDashedName(relationProperty.Lazy));
      if (!relationProperty.Update)
        writer.WriteAttributeString("update", this.BoolToText(relationProperty.Update));
      if (!relationProperty.Insert)
        writer.WriteAttributeString("insert", this.BoolToText(relationProperty.Insert));
      if (relationProperty.Access.HasValue)
        writer.WriteAttributeString("access", this.AccessModeToText(relationProperty.Access.Value));
      if (relationProperty.Unique)
        writer.WriteAttributeString("unique", this.BoolToText(relationProperty.Unique));
      if (!relationProperty.OptimisticLock)
        writer.WriteAttributeString("optimistic-lock", this.BoolToText(relationProperty.OptimisticLock));
      if (relationProperty.NotFound != HibernateRelationNotFound.Exception)
        writer.WriteAttributeString("not-found", this.EnumToDashedName(relationProperty.NotFound));
      // The check is made on the mapping object, and the name written comes from the same
      // mapping object's PropertyRef.
      if (propertyMappingObject.PropertyRef != null)
        writer.WriteAttributeString("property-ref", propertyMappingObject.PropertyRef.Name);
      if (!string.IsNullOrEmpty(relationProperty.Formula))
        writer.WriteAttributeString("formula", relationProperty.Formula);
      if (serializerMode == HibernateSerializerMode.XmlConfig)
      {
        // The one_to_one designer marker is written only for a One2Many end whose mapping is
        // constrained with a separate foreign key and whose opposite end is not generated.
        if (relationProperty.Multiplicity == Multiplicity.One2Many && propertyMappingObject.Constrained && (propertyMappingObject.SeparateFK && !relationProperty.OppositeRelationProperty.Generate))
          writer.WriteAttributeString("one_to_one", "http://schemas.example/EntityDeveloper/1.0", "True");
        writer.WriteAttributeString("AssociationGuid", "http://schemas.example/EntityDeveloper/1.0", relationProperty.Association.Guid);
        if (relationProperty.InheritanceModifier != MemberInheritanceModifier.Inherited)
          writer.WriteAttributeString("inheritance-modifier", "http://schemas.example/EntityDeveloper/1.0", this.EnumToDashedName(relationProperty.InheritanceModifier));
        if (relationProperty.GetterModifier != MemberAccess.Public)
          writer.WriteAttributeString("getter-modifier", "http://schemas.example/EntityDeveloper/1.0", this.EnumToDashedName(relationProperty.GetterModifier));
        if (relationProperty.SetterModifier != MemberAccess.Public)
          writer.WriteAttributeString("setter-modifier", "http://schemas.example/EntityDeveloper/1.0", this.EnumToDashedName(relationProperty.SetterModifier));
        if (!string.IsNullOrEmpty(relationProperty.DisplayName))
          writer.WriteAttributeString("DisplayName", "http://schemas.example/EntityDeveloper/1.0", relationProperty.DisplayName);
        this.WriteExtendedAttributes(writer, relationProperty);
        this.WriteDocumentationIfNeeded(writer, relationProperty.Documentation);
        this.SaveModelObjectAttributes(writer, relationProperty);
      }
      // Columns are always written in XmlConfig output, and in XmlMapping output only when there
      // is no formula, since a mapping uses either a formula or columns.
      if (serializerMode == HibernateSerializerMode.XmlConfig || string.IsNullOrEmpty(relationProperty.Formula))
      {
        foreach (HibernateColumn column in (IEnumerable<HibernateColumn>) relationProperty.GetColumns(key))
          this.WriteColumn(writer, column);
      }
      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a collection element named after CollectionType, and nothing when no mapping object
    /// exists for the key. After the attributes, it writes the cache, the collection-id for an
    /// idbag, the key, the index for map, list and array, then one element kind and the filter. The
    /// key columns come from the opposite end, not from this one.
    /// </summary>
    private void WriteCollection(XmlWriter writer, HibernateRelationProperty relationProperty, PropertyMappingKey key)
    {
      HibernateAssociation hibernateAssociation = (HibernateAssociation) relationProperty.Association;
      HibernateRelationProperty hibernateRelationProperty = (HibernateRelationProperty) relationProperty.OppositeRelationProperty;
      HibernateRelationPropertyMappingObject propertyMappingObject = relationProperty.RelationPropertyMapping.GetSource(key);
      if (propertyMappingObject == null)
        return;
      // propertyRef defaults to the opposite end's PropertyRef. Under a path key it is taken from
      // this end's mapping object for that path instead.
      HibernateProperty propertyRef = hibernateRelationProperty.PropertyRef;
      if (key != null && key.PropertyPath.Count > 0)
        propertyRef = propertyMappingObject.PropertyRef;
      writer.WriteStartElement(this.EnumToDashedName(relationProperty.CollectionType));
      writer.WriteAttributeString("name", relationProperty.Name);
      // A table is written for a many-to-many, or for a collection of a complex type whose
      // opposite end is a One2Many on a class. In XmlMapping output an empty table falls back to
      // the association's default table name, while XmlConfig output keeps the stored value.
      if (hibernateRelationProperty.Multiplicity == Multiplicity.Many2Many || relationProperty.RelationClass is ComplexType && hibernateRelationProperty.RelationClass is Class && hibernateRelationProperty.Multiplicity == Multiplicity.One2Many)
      {
        string table = propertyMappingObject.Table;
        if (string.IsNullOrEmpty(table) && serializerMode == HibernateSerializerMode.XmlMapping)
          table = hibernateAssociation.GetDefaultTableName();
        writer.WriteAttributeString("table", table);
        if (!string.IsNullOrEmpty(propertyMappingObject.Schema))
          writer.WriteAttributeString("schema", propertyMappingObject.Schema);
      }
      if (relationProperty.Lazy.HasValue)
        writer.WriteAttributeString("lazy", this.EnumToDashedName(relationProperty.Lazy));
      // The collection is inverse only when the opposite end is generated and Inverse is set.
      // isInverse is also passed to the key and the many-to-many writers.
      bool isInverse = hibernateRelationProperty.Generate && relationProperty.Inverse;
      if (isInverse)
        writer.WriteAttributeString("inverse", this.BoolToText(true));
      if (relationProperty.Cascade.HasValue)
        writer.WriteAttributeString("cascade", this.EnumToDashedName(relationProperty.Cascade));
      HibernateCollectionType collectionType;
      // sort is written only for set and map collections, and is ignored for the other types.
      if (!string.IsNullOrEmpty(relationProperty.Sort))
      {
        collectionType = relationProperty.CollectionType;
        if (collectionType == HibernateCollectionType.Set || collectionType == HibernateCollectionType.Map)
          writer.WriteAttributeString("sort", relationProperty.Sort);
      }
      if (!string.IsNullOrEmpty(relationProperty.OrderBy))
        writer.WriteAttributeString("order-by", relationProperty.OrderBy);
      if (!string.IsNullOrEmpty(relationProperty.Where))
        writer.WriteAttributeString("where", relationProperty.Where);
      if (relationProperty.Fetch != HibernateRelationFetch.Join)
        writer.WriteAttributeString("fetch", this.EnumToDashedName(relationProperty.Fetch));
      // batch-size is written only when it is above 1.
      if (relationProperty.BatchSize > 1)
        writer.WriteAttributeString("batch-size", relationProperty.BatchSize.ToString());
      if (relationProperty.Access.HasValue)
        writer.WriteAttributeString("access", this.AccessModeToText(relationProperty.Access.Value));
      if (!relationProperty.OptimisticLock)
        writer.WriteAttributeString("optimistic-lock", this.BoolToText(relationProperty.OptimisticLock));
      // generic is written for every collection type except array.
      if (relationProperty.CollectionType != HibernateCollectionType.Array)
        writer.WriteAttributeString("generic", this.BoolToText(relationProperty.Generic));
      // collection-type is written only in XmlMapping output, from the dynamic CollectionTypeName
      // property when that holds a non-empty string.
      if (serializerMode == HibernateSerializerMode.XmlMapping && relationProperty.IsPropertyExist("CollectionTypeName") && !string.IsNullOrEmpty(relationProperty.GetProperty("CollectionTypeName") as string))
        writer.WriteAttributeString("collection-type", relationProperty.GetProperty("CollectionTypeName").ToString());
      if (serializerMode == HibernateSerializerMode.XmlConfig)
      {
        writer.WriteAttributeString("AssociationGuid", "http://schemas.example/EntityDeveloper/1.0", relationProperty.Association.Guid);
        if (relationProperty.InheritanceModifier != MemberInheritanceModifier.Inherited)
          writer.WriteAttributeString("inheritance-modifier", "http://schemas.example/EntityDeveloper/1.0", this.EnumToDashedName(relationProperty.InheritanceModifier));
        if (relationProperty.GetterModifier != MemberAccess.Public)
          writer.WriteAttributeString("getter-modifier", "http://schemas.example/EntityDeveloper/1.0", this.EnumToDashedName(relationProperty.GetterModifier));
        if (relationProperty.SetterModifier != MemberAccess.Public)
          writer.WriteAttributeString("setter-modifier", "http://schemas.example/EntityDeveloper/1.0", this.EnumToDashedName(relationProperty.SetterModifier));
        if (!string.IsNullOrEmpty(relationProperty.DisplayName))
          writer.WriteAttributeString("DisplayName", "http://schemas.example/EntityDeveloper/1.0", relationProperty.DisplayName);
        this.WriteExtendedAttributes(writer, relationProperty);
        this.WriteDocumentationIfNeeded(writer, relationProperty.Documentation);
        this.SaveModelObjectAttributes(writer, relationProperty);
      }
      // A cache element is written only when cache usage is set.
      if (relationProperty.Cache.Usage.HasValue)
        this.WriteCache(writer, relationProperty.Cache);
      if (relationProperty.CollectionType == HibernateCollectionType.Idbag)
        this.WriteCollectionId(writer, relationProperty.CollectionId);
      // The key takes the opposite end's columns for this key. Its flag argument is true unless
      // the collection is inverse, and it is also true when the opposite end is the parent of a
      // components collection.
      this.WriteKey(writer, hibernateRelationProperty.GetColumns(key), propertyRef, !isInverse || hibernateRelationProperty.IsParentOfComponentsCollection, hibernateRelationProperty);
      collectionType = relationProperty.CollectionType;
      switch (collectionType)
      {
        case HibernateCollectionType.Map:
        case HibernateCollectionType.List:
        case HibernateCollectionType.Array:
          this.WriteRelationIndex(writer, relationProperty);
          break;
      }
      // The element is chosen as follows. An opposite Many2Many end uses the association's
      // ManyToManyComponent as a composite element keyed by the association, or a plain
      // many-to-many when there is no such component. A complex-type target becomes a composite
      // element keyed by this relation property. Any other target becomes one-to-many.
      if (relationProperty.OppositeRelationProperty.Multiplicity == Multiplicity.Many2Many)
      {
        if (hibernateAssociation.ManyToManyComponent != null)
        {
          PropertyMappingKey componentKey = new PropertyMappingKey(new List<object>()
          {
            hibernateAssociation
          });
          this.WriteCompositeElement(writer, hibernateAssociation.ManyToManyComponent, componentKey, relationProperty);
        }
        else
          this.WriteManyToMany(writer, relationProperty, isInverse);
      }
      else if (relationProperty.RelationClass is ComplexType)
      {
        PropertyMappingKey componentKey = new PropertyMappingKey(new object[1]
        {
          relationProperty
        });
        this.WriteCompositeElement(writer, (HibernateComplexType) relationProperty.RelationClass, componentKey, relationProperty);
      }
      else
      {
        writer.WriteStartElement("one-to-many");
        HibernateClass hibernateClass = (HibernateClass) relationProperty.RelationClass;
        string replaceAssembly = string.IsNullOrEmpty(ReplaceAssembly) ? hibernateClass.Assembly : "";
        writer.WriteAttributeString("class", BaseClass.GetFullName(hibernateClass.Name, hibernateClass.Namespace, replaceAssembly));
        if (relationProperty.NotFound != HibernateRelationNotFound.Exception)
          writer.WriteAttributeString("not-found", this.EnumToDashedName(relationProperty.NotFound));
        writer.WriteEndElement();
      }
      // The filter is written last, just before the collection element closes.
      if (relationProperty.Filter != null)
        this.WriteFilter(writer, relationProperty.Filter);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the many-to-one inside a composite element for a many-to-many component. It uses
    /// Fetch2 and the property-level PropertyRef, and reads columns with a null key. Column details
    /// are written only when the collection is not inverse.
    /// </summary>
    private void WriteManyToOneColumns(XmlWriter writer, HibernateRelationProperty relationProperty, bool isInverse)
    {
      writer.WriteStartElement("many-to-one");
      writer.WriteAttributeString("name", relationProperty.Name);
      BaseClass relationClass = relationProperty.RelationClass;
      string replaceAssembly = string.IsNullOrEmpty(ReplaceAssembly) ? ((IHibernateClass) relationClass).Assembly : "";
      writer.WriteAttributeString("class", BaseClass.GetFullName(relationClass.Name, ((IHibernateClass) relationClass).Namespace, replaceAssembly));
      if (relationProperty.Fetch2 != HibernateRelationFetch.Join)
        writer.WriteAttributeString("fetch", this.EnumToDashedName(relationProperty.Fetch2));
      if (relationProperty.NotFound != HibernateRelationNotFound.Exception)
        writer.WriteAttributeString("not-found", this.EnumToDashedName(relationProperty.NotFound));
      if (relationProperty.PropertyRef != null)
        writer.WriteAttributeString("property-ref", relationProperty.PropertyRef.Name);
      foreach (HibernateColumn column in (IEnumerable<HibernateColumn>) relationProperty.GetColumns(null))
        this.WriteColumn(writer, column, null, !isInverse);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the many-to-many element of a collection. It carries no name, and uses Fetch2,
    /// NotFound, PropertyRef and null-key columns. Details are written only when the collection is
    /// not inverse.
    /// </summary>
    private void WriteManyToMany(XmlWriter writer, HibernateRelationProperty relationProperty, bool isInverse)
    {
      writer.WriteStartElement("many-to-many");
      BaseClass relationClass = relationProperty.RelationClass;
      string replaceAssembly = string.IsNullOrEmpty(ReplaceAssembly) ? ((IHibernateClass) relationClass).Assembly : "";
      writer.WriteAttributeString("class", BaseClass.GetFullName(relationClass.Name, ((IHibernateClass) relationClass).Namespace, replaceAssembly));
      if (relationProperty.Fetch2 != HibernateRelationFetch.Join)
        writer.WriteAttributeString("fetch", this.EnumToDashedName(relationProperty.Fetch2));
      if (relationProperty.NotFound != HibernateRelationNotFound.Exception)
        writer.WriteAttributeString("not-found", this.EnumToDashedName(relationProperty.NotFound));
      if (relationProperty.PropertyRef != null)
        writer.WriteAttributeString("property-ref", relationProperty.PropertyRef.Name);
      foreach (HibernateColumn column in (IEnumerable<HibernateColumn>) relationProperty.GetColumns(null))
        this.WriteColumn(writer, column, null, !isInverse);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a composite element for a complex type. An opposite Many2Many end first gets a
    /// many-to-one to the other side. A generated opposite end gets a parent element naming it.
    /// Then every property of the type is written, and complex-type properties recurse through
    /// nested composite elements under the same key.
    /// </summary>
    private void WriteCompositeElement(XmlWriter writer, HibernateComplexType complexType, PropertyMappingKey key, HibernateRelationProperty relationProperty)
    {
      writer.WriteStartElement("composite-element");
      string replaceAssembly = string.IsNullOrEmpty(ReplaceAssembly) ? complexType.Assembly : "";
      writer.WriteAttributeString("class", BaseClass.GetFullName(complexType.Name, complexType.Namespace, replaceAssembly));
      if (relationProperty.OppositeRelationProperty.Multiplicity == Multiplicity.Many2Many)
      {
        // This repeats the inverse rule from WriteCollection, so the columns written here match
        // the collection's inverse setting.
        bool isSavedInLib = relationProperty.OppositeRelationProperty.Generate && relationProperty.Inverse;
        this.WriteManyToOneColumns(writer, relationProperty, isSavedInLib);
      }
      else if (relationProperty.OppositeRelationProperty.Generate)
      {
        HibernateRelationProperty oppositeRelationProperty = relationProperty.OppositeRelationProperty as HibernateRelationProperty;
        // The parent element names the opposite property and carries its access and designer
        // attributes, not this end's.
        writer.WriteStartElement("parent");
        writer.WriteAttributeString("name", oppositeRelationProperty.Name);
        if (oppositeRelationProperty.Access.HasValue)
          writer.WriteAttributeString("access", this.AccessModeToText(oppositeRelationProperty.Access.Value));
        if (serializerMode == HibernateSerializerMode.XmlConfig)
        {
          writer.WriteAttributeString("AssociationGuid", "http://schemas.example/EntityDeveloper/1.0", oppositeRelationProperty.Association.Guid);
          if (oppositeRelationProperty.InheritanceModifier != MemberInheritanceModifier.Inherited)
            writer.WriteAttributeString("inheritance-modifier", "http://schemas.example/EntityDeveloper/1.0", this.EnumToDashedName(oppositeRelationProperty.InheritanceModifier));
          if (oppositeRelationProperty.GetterModifier != MemberAccess.Public)
            writer.WriteAttributeString("getter-modifier", "http://schemas.example/EntityDeveloper/1.0", this.EnumToDashedName(oppositeRelationProperty.GetterModifier));
          if (oppositeRelationProperty.SetterModifier != MemberAccess.Public)
            writer.WriteAttributeString("setter-modifier", "http://schemas.example/EntityDeveloper/1.0", this.EnumToDashedName(oppositeRelationProperty.SetterModifier));
          if (!string.IsNullOrEmpty(oppositeRelationProperty.DisplayName))
            writer.WriteAttributeString("DisplayName", "http://schemas.example/EntityDeveloper/1.0", oppositeRelationProperty.DisplayName);
          this.WriteExtendedAttributes(writer, oppositeRelationProperty);
          this.WriteDocumentationIfNeeded(writer, oppositeRelationProperty.Documentation);
          this.SaveModelObjectAttributes(writer, oppositeRelationProperty);
        }
        writer.WriteEndElement();
      }
      foreach (HibernateProperty property in complexType.Properties)
      {
        if (property.IsComplexType)
          this.WriteNestedCompositeElement(writer, property, key);
        else
          this.WriteProperty(writer, property, key, true);
      }
      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a complex-type property inside a composite element, recursing for deeper complex
    /// types. The key is replaced by one built from the current path and this property, so the
    /// children's mappings and columns are looked up for the deeper path.
    /// </summary>
    private void WriteNestedCompositeElement(XmlWriter writer, HibernateProperty property, PropertyMappingKey key)
    {
      writer.WriteStartElement("nested-composite-element");
      HibernateComplexType type = (HibernateComplexType) property.Type;
      writer.WriteAttributeString("name", property.Name);
      string replaceAssembly = string.IsNullOrEmpty(ReplaceAssembly) ? type.Assembly : "";
      writer.WriteAttributeString("class", BaseClass.GetFullName(type.Name, type.Namespace, replaceAssembly));
      key = new PropertyMappingKey(key.PropertyPath, property);
      foreach (HibernateProperty childProperty in type.Properties)
      {
        if (childProperty.IsComplexType)
          this.WriteNestedCompositeElement(writer, childProperty, key);
        else
          this.WriteProperty(writer, childProperty, key, true);
      }
      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the surrogate id of an idbag: the column name as an attribute, its type, a column
    /// element and the id generator. Like WriteColumn, the column name is raw in XmlConfig mode and
    /// the used name in XmlMapping mode.
    /// </summary>
    private void WriteCollectionId(XmlWriter writer, CollectionId collectionId)
    {
      writer.WriteStartElement("collection-id");
      string localName;
      if (serializerMode == HibernateSerializerMode.XmlConfig)
        localName = collectionId.Column.Name;
      else
        localName = collectionId.Column.GetUsedName(null);
      writer.WriteAttributeString("column", localName);
      writer.WriteAttributeString("type", this.GetColumnTypeName(collectionId.Type, new HibernateEnumStorageMode?()));
      this.WriteColumn(writer, collectionId.Column);
      IdGenerator generator = collectionId.Generator;
      // A missing generator falls back to the model's default identity generator only in
      // XmlMapping output; XmlConfig output passes a null generator on to SaveIdGenerator.
      if (generator == null && serializerMode == HibernateSerializerMode.XmlMapping)
        generator = this.Model.Settings.DefaultIdentityGenerator;
      this.SaveIdGenerator(writer, generator);
      writer.WriteEndElement();
    }
  }
}
