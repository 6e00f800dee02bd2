/*
 * Keeps the model-first database mapping of a LINQ model in step with edits to it: classes get
 * table names, properties get column names and server data types, and members of complex types get
 * one column per path through which an entity reaches them. The public add and modify entry points
 * route into UpdateClassMapping and UpdatePropertyMapping. An empty changedAttribute means the
 * object is new, so every derived value is rebuilt. Property updates run between Suspend and
 * Resume on the model's mapping sync service, with Resume in a finally block. Type facet edits are
 * copied to the matching properties on the other end of associations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper;
using EntityDeveloper.Embedded;
using EntityDeveloper.Common;
using Devart.XCommon;

namespace EntityDeveloper.Linq
{
  public class LinqModelMapper: ModelMapper
  {
    public LinqModelMapper(LinqContextModel model)
      : base(model)
    { }

    /// <summary>
    /// Hides the base Model with a typed view; the cast holds for the LinqContextModel handed to
    /// the constructor.
    /// </summary>
    public new LinqContextModel Model
    {
      get { return (LinqContextModel)base.Model; }
    }

    /// <summary>
    /// Properties are mapped first; the table name is generated only when the class has no Source
    /// yet, so an existing table name is kept.
    /// </summary>
    public override void AddClassMapping(Class cls)
    {
      LinqClass linqClass = (LinqClass)cls;
      foreach (Property property in cls.Properties)
        AddPropertyMapping(property);

      if (!string.IsNullOrEmpty(linqClass.Source))
        return;
      // An empty changedAttribute makes UpdateClassMapping treat the class as new and build its
      // name.
      UpdateClassMapping(linqClass, string.Empty);
    }

    public override void ModifyClassMapping(Class cls, string changedAttribute, object oldValue)
    {
      UpdateClassMapping((LinqClass)cls, changedAttribute);
    }

    public override void AddPropertyMapping(Property property)
    {
      try
      {
        // Resume sits in the finally block so the sync service is resumed even when the update
        // throws.
        Services.GetModelMappingSyncService(Model).Suspend();
        // The empty path list marks a top-level property that is not nested inside a complex type.
        UpdatePropertyMapping((LinqProperty)property, string.Empty, property.ParentClass as Class, new List<Property>());
      }
      finally
      {
        Services.GetModelMappingSyncService(Model).Resume();
      }
    }

    public override void ModifyPropertyMapping(Property property, string changedAttribute, object oldValue)
    {
      try
      {
        Services.GetModelMappingSyncService(Model).Suspend();
        // When a property switches from a complex type to a scalar, the per-path column sources
        // kept for the old complex type are cleared and the property gets a plain column name
        // instead.
        if (changedAttribute == "Type" && !property.IsComplexType && oldValue is ComplexType)
        {
          ((LinqProperty)property).PropertyMapping.ClearRefs((ComplexType)oldValue);
          ((LinqProperty)property).Source = ServerInfo.QuoteIfNeed(GetDbObjectName(GenerateColumnName(property, string.Empty), ModelFirstSettings.DbObjectMemberRules));
        }
        // The property's own parent class is the owner; for a complex type member this cast yields
        // null, so the per-path branch in UpdatePropertyMapping is skipped.
        UpdatePropertyMapping((LinqProperty)property, changedAttribute, property.ParentClass as Class, new List<Property>());
      }
      finally
      {
        Services.GetModelMappingSyncService(Model).Resume();
      }
    }

    #region AddModelMapping, RemoveModelMapping

    /// <summary>
    /// Complex type members are mapped with a null owner class, so each gets a plain Source; every
    /// method parameter gets its DbType here.
    /// </summary>
    protected override void AddModelMapping()
    {
      base.AddModelMapping();

      foreach (ComplexType property in Model.ComplexTypes)
        foreach (Property prop in property.Properties)
          AddPropertyMapping(prop);

      foreach (Method method in Model.Methods)
        foreach (LinqMethodParameter parameter in ((LinqMethod)method).Parameters)
          UpdateParameterMapping(parameter);
    }

    /// <summary>
    /// Clears every table name, column source, per-path complex mapping, server data type and
    /// parameter DbType while the sync service is suspended.
    /// </summary>
    protected override void RemoveModelMapping()
    {
      try
      {
        Services.GetModelMappingSyncService(Model).Suspend();
        foreach (LinqClass entity in Model.Classes)
        {
          entity.Source = string.Empty;
          foreach (LinqProperty prop in entity.Properties)
          {
            prop.PropertyMapping.ClearRefs();
            prop.Source = "";
            prop.ServerDataType = "";
          }

        }
        foreach (ComplexType entity in Model.ComplexTypes)
        {
          foreach (LinqProperty prop in ((LinqComplexType)entity).Properties)
          {
            prop.PropertyMapping.ClearRefs();
            prop.Source = "";
            prop.ServerDataType = "";
          }
        }
        foreach (Method entity in Model.Methods)
        {
          foreach (MethodParameter parameter in entity.Parameters)
          {
            ((LinqMethodParameter)parameter).DbType = "";
          }
        }
      }
      finally
      {
        Services.GetModelMappingSyncService(Model).Resume();
      }
    }

    #endregion

    #region Association methods

    /// <summary>
    /// Only the ChildTableAndBaseTableView kind clears the derived class's table name; other
    /// inheritance kinds leave it unchanged.
    /// </summary>
    public override void AddInheritanceMapping(Inheritance inheritance)
    {
      if (inheritance.Type != InheritanceType.ChildTableAndBaseTableView)
        return;
      ((LinqClass)inheritance.DerivedClass).Source = "";
    }

    public override void RemoveInheritanceMapping(Class baseClass, Class derviedClass, InheritanceType inheritanceType)
    {      
      // Rebuilds the derived class's table name as if the class were newly added.
      UpdateClassMapping((LinqClass)derviedClass, string.Empty);
    }

    #endregion

    #region Logic

    private void UpdateClassMapping(LinqClass cls, string changedAttribute)
    {
      // Only a new class or a rename regenerates the table name; any other changed attribute
      // leaves the mapping as is.
      if (!(string.IsNullOrEmpty(changedAttribute) || changedAttribute == "Name"))
      {
        return;
      }
      string objectName = GetDbObjectName(cls.Name, this.ModelFirstSettings.DbObjectRules);
      // The schema prefix is used only when PreserveSchemaName is set, a target schema is given
      // and the server supports schemas; for example, schema S and object name T give S.T, each
      // part quoted if the server needs it.
      if (this.Model.Settings.PreserveSchemaName && !(string.IsNullOrEmpty(this.ModelFirstSettings.TargetSchema) || !this.ServerInfo.IsSchemasSupported))
      {
        cls.Source = this.ServerInfo.QuoteIfNeed(this.ModelFirstSettings.TargetSchema) + "." + this.ServerInfo.QuoteIfNeed(objectName);
      }
      else
      {
        cls.Source = this.ServerInfo.QuoteIfNeed(objectName);
      }

      // Primary key column names can include the entity name, so they are rebuilt after a rename.
      AddProperyNamesIfNeed(cls);
    }

    private void AddProperyNamesIfNeed(LinqClass cls)
    {
      // The rule check does not depend on the property: if the key column rule lacks the %entity
      // name% token, no key column is renamed.
      foreach (LinqProperty property in cls.Properties.Where(p => p.PrimaryKey).ToList())
      {
        if (!Model.Settings.ModelFirstSettings.PrimaryKeyColumnRule.Contains("%entity name%"))
        {
          continue;
        }
        property.Source = GenerateColumnName(property, "");
      }
    }

    /// <summary>
    /// Recursive; parentType holds the chain of complex-typed properties from the owner class down
    /// to this property and is empty at top level.
    /// </summary>
    private void UpdatePropertyMapping(LinqProperty linqProperty, string changedAttribute, Class ownerClass, List<Property> parentType)
    {
      bool isNewProperty = string.IsNullOrEmpty(changedAttribute);
      if (parentType == null)
      {
        parentType = new List<Property>();
      }
      if (!linqProperty.IsComplexType)
      {
        if (isNewProperty || changedAttribute == "Name" || changedAttribute == "PrimaryKey")
        {
          // A complex type member reached from a known class stores its column in PropertyMapping
          // under a key built from the path, so the same member can map to a different column in
          // each entity that uses the type.
          if (linqProperty.IsComplexParent && ownerClass != null)
          {
            string properyName = "";
            // The prefix comes from parentType[0], the outermost complex property; for
            // Customer.Address.Street the name is built from Street and Address.
            if (parentType.Count > 0)
            {
              properyName = parentType[0].Name;
            }

            var propertyMappingKey = new Mapping.PropertyMappingKey(parentType.OfType<object>());
            // The existing source for this path is reused and renamed; a new one is created only
            // when the path has none.
            var dbColumn = linqProperty.PropertyMapping.GetSourceForEdit(propertyMappingKey);
            if (dbColumn == null)
            {
              dbColumn = linqProperty.PropertyMapping.CreateSource();
            }
            dbColumn.Name = ServerInfo.QuoteIfNeed(GetDbObjectName(GenerateColumnName(linqProperty, properyName), ModelFirstSettings.DbObjectMemberRules));
            linqProperty.PropertyMapping.SetSource(propertyMappingKey, ownerClass, linqProperty, dbColumn);
          }
          else
          {
            linqProperty.Source = ServerInfo.QuoteIfNeed(GetDbObjectName(GenerateColumnName(linqProperty, string.Empty), ModelFirstSettings.DbObjectMemberRules));
          }
        }
      }
      if (!linqProperty.IsComplexType)
      {
        // Any of these facets changes the server type, so it is recomputed.
        if (isNewProperty
          || changedAttribute == "Type"
          || changedAttribute == "MaxLength" || changedAttribute == "Scale" || changedAttribute == "Precision" || changedAttribute == "Unicode"
          || changedAttribute == "FixedLength"
          || changedAttribute == "DefaultValue" || changedAttribute == "Nullable"
          || changedAttribute == "AutoGeneratedValue"
          )
        {
          UpdateServerDataType(linqProperty);
          // Only edits are pushed to associated properties; a new property is not yet part of any
          // association.
          if (!isNewProperty)
          {
            UpdateForeignColumns(linqProperty, changedAttribute);
          }
        }
      }
      else
      {
        // A complex-typed property has no column of its own, so its source and server type are
        // cleared.
        linqProperty.Source = string.Empty;
        linqProperty.ServerDataType = string.Empty;

        // Each level copies the path before appending itself, so sibling branches do not share one
        // list.
        List<Property> myParentType = new List<Property>();
        if (parentType != null && (parentType.Count > 0))
        {
          myParentType.AddRange(parentType);
        }
        myParentType.Add(linqProperty);
        if (isNewProperty || changedAttribute == "Name" || changedAttribute == "Type")
        {
          foreach (Property prop in ((ComplexType)linqProperty.Type).Properties)
          {
            // Passing Name forces column names to be rebuilt for each member; members that are
            // themselves complex recurse further.
            UpdatePropertyMapping((LinqProperty)prop, "Name", ownerClass, myParentType);
          }
        }
      }
    }

    /// <summary>
    /// The primary key rule takes precedence over the complex type rule; otherwise the property
    /// name is used as it is.
    /// </summary>
    private string GenerateColumnName(Property property, string parentTypePropertyName)
    {
      string name = property.Name;
      string ownerClassName = property.ParentClass != null ? property.ParentClass.Name : "";
      if (property.PrimaryKey)
      {
        name = this.Model.Settings.ModelFirstSettings.GetPrimaryKeyColumnName(property.Name, ownerClassName);
      }
      else if (property.IsComplexParent)
      {
        name = this.Model.Settings.ModelFirstSettings.GetComplexTypePropertyColumnName(property.Name, ownerClassName, parentTypePropertyName);
      }
      return name;
    }

    /// <summary>
    /// Properties on the two ends of an association are paired by position; many-to-many
    /// associations are skipped and an index past the other end's count is ignored.
    /// </summary>
    private void UpdateForeignColumns(LinqProperty property, string changedAttribute)
    {
      if (property.IsComplexType || property.IsComplexParent)
        return;

      foreach (LinqAssociation association in Model.Associations)
      {
        if (association.Cardinality == LinqCardinality.ManyToMany)
          continue;
        if (association.Parent.Properties.Contains(property))
        {
          if (association.Child.Properties.Count > association.Parent.Properties.IndexOf(property))
            UpdateForeignColumn((LinqProperty)association.Child.Properties[association.Parent.Properties.IndexOf(property)], property, changedAttribute);
        }
        else if (association.Child.Properties.Contains(property) && association.Parent.Properties.Count > association.Child.Properties.IndexOf(property))
          UpdateForeignColumn((LinqProperty)association.Parent.Properties[association.Child.Properties.IndexOf(property)], property, changedAttribute);
      }
    }

    private void UpdateForeignColumn(LinqProperty foreign, LinqProperty primary, string changedAttribute)
    {
      switch (changedAttribute)
      {
        case "Type":
          foreign.Type = primary.Type;
          break;
        case "MaxLength":
          foreign.MaxLength = primary.MaxLength;
          break;
        case "Scale":
          foreign.Scale = primary.Scale;
          break;
        case "Precision":
          foreign.Precision = primary.Precision;
          break;
        case "Unicode":
          foreign.Unicode = primary.Unicode;
          break;
        case "FixedLength":
          foreign.FixedLength = primary.FixedLength;
          break;
      }
    }

    /// <summary>
    /// Builds the facet info from the property and asks the target server's generator for a
    /// model-first type name; enum properties use their underlying CLR type's full name.
    /// </summary>
    private void UpdateServerDataType(LinqProperty property)
    {
      ServerDataTypeInfo propertyDataType = new ServerDataTypeInfo(property.MaxLength, property.Precision, property.Scale);
      propertyDataType.IsFixedLength = property.FixedLength;
      propertyDataType.IsUnicode = property.Unicode;
      propertyDataType.IsNullable = property.Nullable;
      propertyDataType.IsIdentity = (property.AutoGeneratedValue);
      propertyDataType.DefaultValue = (ModelUtils.GetStorageDefaultValue(property, ServerInfo));
      string type;
      if (property.IsEnumType)
      {
        type = ((LinqEnumType)property.Type).UnderlyingType.FullName;
      }
      else
      {
        type = (string)property.Type;
      }
      property.ServerDataType = ModelFirstSettings.TargetServerInfo.DataTypeGenerator.GetServerTypeName(type, propertyDataType, ServerDataTypeGenerationBehaviour.ForModelFirst);
    }

    /// <summary>
    /// Same as UpdateServerDataType but without nullability, identity or default value, and with
    /// the procedure parameter behaviour.
    /// </summary>
    private void UpdateParameterMapping(LinqMethodParameter property)
    {
      ServerDataTypeInfo propertyDataType = new ServerDataTypeInfo(property.MaxLength, property.Precision, property.Scale);
      propertyDataType.IsFixedLength = property.FixedLength;
      propertyDataType.IsUnicode = property.Unicode;
      string type;
      if (property.IsEnumType)
      {
        type = ((LinqEnumType)property.Type).UnderlyingType.FullName;
      }
      else
      {
        type = (string)property.Type;
      }
      property.DbType = ModelFirstSettings.TargetServerInfo.DataTypeGenerator.GetServerTypeName(type, propertyDataType, ServerDataTypeGenerationBehaviour.ForProcedureParameter);
    }

    #endregion
  }
}
