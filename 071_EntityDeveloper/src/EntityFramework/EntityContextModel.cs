/*
 * Holds a conceptual entity model that owns a paired storage model and keeps the two consistent.
 * Factory overrides create entity-specific classes, properties, associations and methods bound to
 * this model. Edits such as changing a property's type, flattening a complex type or removing an
 * inheritance prune the column, association and insert/update/delete function mappings that
 * reference the affected properties. Lookup methods walk classes, associations and methods to
 * report which conceptual objects map to a given storage entity, column, relation, function or
 * parameter. The manifest provider and the provider manifest token are computed lazily and cached,
 * and change handlers on the connection and model-first settings reset both caches so the next
 * read recomputes them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using Devart.Common;
using Devart.Shell;
using System.IO;
using EntityDeveloper.Common;
using EntityDeveloper.Storage;
using EntityDeveloper.Mapping;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.Mapping;
using System.ComponentModel.Design;
using EntityDeveloper.Engine;
using EntityDeveloper.EntityFramework.Manifest;

namespace EntityDeveloper.EntityFramework
{
  /// <summary>
  /// Implements IStorageModelProvider by exposing its own EntityStorageModel. That storage model is
  /// created once in the constructor and never replaced, so Clear and IsEmpty also cover its
  /// relations, entities and functions.
  /// </summary>
  public class EntityContextModel : ContextModel, IStorageModelProvider
  {
    #region Constructors

    /// <summary>
    /// Metadata defaults to EmbedInOutputAssembly for web projects or when StartupInfo.IsUnderVs is
    /// false, and to CopyToOutputDirectory otherwise. The three PropertyChanged subscriptions at
    /// the end are what later invalidate the cached manifest provider and token.
    /// </summary>
    public EntityContextModel()
    {
      _namespace = null;
      _contextName = null;
      _contextNamespace = null;
      if (StartupInfo.IsWebProject || !StartupInfo.IsUnderVs)
        _metadataArtifactProcessing = MetadataArtifactProcessing.EmbedInOutputAssembly;
      else
        _metadataArtifactProcessing = MetadataArtifactProcessing.CopyToOutputDirectory;
      _lazyLoading = true;
      // Created with this model as its owner and exposed read-only through StorageModel; no other
      // code here assigns the field.
      _storageModel = new EntityStorageModel(this);
      Validator = new ModelValidator(this);
      _viewGeneration = false;
      _manifestProvider = null;
      // Empty rather than null, so the ProviderManifestToken getter treats it as not yet computed
      // and fills it on first read.
      _providerManifestToken = string.Empty;
      connection.PropertyChanged += new PropertyChangedEventHandler(OnConnectionPropertyChanged);
      Settings.ModelFirstSettings.PropertyChanged += new PropertyChangedEventHandler(OnModelFirstSettingsPropertyChanged);
      Settings.ModelFirstSettings.TargetServerInfo.PropertyChanged += new PropertyChangedEventHandler(OnTargetServerInfoChanged);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Throws before anything is added when Services.ExpressConditionValid returns false for this
    /// model; AddMethod applies the same check with its own message.
    /// </summary>
    public override void AddClass(Class cls)
    {
      if (!Services.ExpressConditionValid(this))
        throw new EDApplicationException(EntityDeveloperConstants.CantAddClassExpress);

      base.AddClass(cls);
    }

    public override void AddMethod(Method method)
    {
      if (!Services.ExpressConditionValid(this))
        throw new EDApplicationException(EntityDeveloperConstants.CantAddMethodExpress);

      base.AddMethod(method);
    }

    /// <summary>
    /// Clears the conceptual side through the base, then the storage model's relations, entities
    /// and functions, which are the same three collections IsEmpty inspects.
    /// </summary>
    public override void Clear()
    {
      base.Clear();
      StorageModel.Relations.Clear();
      StorageModel.Entities.Clear();
      StorageModel.Functions.Clear();
    }

    public override bool IsEmpty
    {
      get
      {
        return base.IsEmpty && StorageModel.Relations.Count == 0 && StorageModel.Entities.Count == 0 && StorageModel.Functions.Count == 0;
      }
    }

    /// <summary>
    /// Classes, associations, inheritances and complex types are bound to this model through
    /// IntitializeModel. Methods get it through their Model property. Parameters and enum types are
    /// returned unbound.
    /// </summary>
    public override Class CreateNewClass()
    {
      EntityClass cls = new EntityClass();
      cls.IntitializeModel(this);
      return cls;
    }

    /// <summary>
    /// New properties get default facet values, and a concurrency mode of Fixed when
    /// Settings.DefaultConcurrencyCheck is true, otherwise None.
    /// </summary>
    public override Property CreateNewProperty()
    {
      EntityProperty prop = new EntityProperty();
      InitPropertyDefaultFacetsValues(prop);
      prop.ConcurrencyMode = Settings.DefaultConcurrencyCheck ? EntityConcurrencyMode.Fixed : EntityConcurrencyMode.None;
      return prop;
    }

    public override Association CreateNewAssociation()
    {
      EntityAssociation assoc = new EntityAssociation();
      assoc.IntitializeModel(this);
      return assoc;
    }

    public override Inheritance CreateNewInheritance()
    {
      EntityInheritance inh = new EntityInheritance();
      inh.IntitializeModel(this);
      return inh;
    }

    public override Method CreateNewMethod()
    {
      return new EntityMethod() { Model = this };
    }

    public override MethodParameter CreateNewMethodParameter()
    {
      return new EntityMethodParameter();
    }

    public override ComplexType CreateNewComplexType()
    {
      EntityComplexType ct = new EntityComplexType();
      ct.IntitializeModel(this);
      return ct;
    }

    public override EnumType CreateNewEnumType()
    {
      return new EntityEnumType();
    }

    public override ModelSettings CreateModelSettings()
    {
      return new EntityModelSettings();
    }

    /// <summary>
    /// CheckAddInheritance runs first, so a rejected inheritance leaves the model unchanged.
    /// PrimaryKey is then cleared on every property of the derived class before the inheritance is
    /// stored, so the derived class carries no key of its own.
    /// </summary>
    public override void AddInheritance(Inheritance inheritance)
    {
      inheritance.CheckAddInheritance(this);
      inheritance.IntitializeModel(this);
      foreach (Property prop in inheritance.DerivedClass.Properties)
        if (prop.PrimaryKey)
          prop.PrimaryKey = false;
      Inheritances.Add(inheritance);
    }

    /// <summary>
    /// Acts only when the old or the new type is a complex type; any other type change leaves all
    /// mappings untouched. For each class it drops column mappings that map the property directly
    /// when it becomes complex, or that reach through it as a parent when it stops being complex.
    /// It also strips the property from the insert, update and delete function mappings.
    /// Associations are not processed here.
    /// </summary>
    public override void SyncChangeType(Property property, object oldType, object newType)
    {
      foreach (EntityClass cls in Classes)
      {
        foreach (EntityTableMapping mapping in cls.ClassMapping.TableMappings)
        {
          if (newType is ComplexType || oldType is ComplexType)
          {
            // Walks backwards so that removing an entry does not shift the indexes still to be
            // visited.
            for (int i = mapping.ColumnMappings.Count - 1; i >= 0; i--)
            {
              if (newType is ComplexType && mapping.ColumnMappings[i].Property == property)
              {
                mapping.ColumnMappings.Remove(mapping.ColumnMappings[i]);
                continue;
              }

              // A column mapping nested under the former complex property lists that property
              // among its ParentProperties; such a mapping is removed.
              if (oldType is ComplexType)
                foreach (Property p in mapping.ColumnMappings[i].ParentProperties)
                  if (p == property)
                    mapping.ColumnMappings.Remove(mapping.ColumnMappings[i]);
            }
          }
        }

        // skip associations

        if (newType is ComplexType || oldType is ComplexType)
        {
          cls.InsertMethodMapping.RemovePropertyReferences(property);
          cls.UpdateMethodMapping.RemovePropertyReferences(property);
          cls.DeleteMethodMapping.RemovePropertyReferences(property);
        }
      }
    }

    /// <summary>
    /// Rewrites one class's column mappings when a complex property is flattened. A mapping whose
    /// leaf is processedProperty is repointed to newProperty and loses complexProperty from its
    /// parent chain. When processedProperty is itself complex, a mapping that lists it as a parent
    /// gets that entry replaced by newProperty, and complexProperty is dropped. Example: parents
    /// [Address] with leaf Street, where Address is complexProperty and Street is
    /// processedProperty, ends with no parents and leaf newProperty.
    /// </summary>
    protected override void ProcessClassWhenRemovedComplexType(Class cls, Property complexProperty, Property processedProperty, Property newProperty)
    {
      foreach (EntityTableMapping mapping in ((EntityClass)cls).ClassMapping.TableMappings)
      {
        for (int i = mapping.ColumnMappings.Count - 1; i >= 0; i--)
        {
          if (mapping.ColumnMappings[i].Property == processedProperty)
          {
            if (mapping.ColumnMappings[i].ParentProperties.Contains(complexProperty))
              mapping.ColumnMappings[i].ParentProperties.Remove(complexProperty);

            mapping.ColumnMappings[i].Property = newProperty;
          }
          else
          {
            if (processedProperty.IsComplexType)
            {
              for (int j = mapping.ColumnMappings[i].ParentProperties.Count - 1; j >= 0; j--)
              {
                if (mapping.ColumnMappings[i].ParentProperties[j] == processedProperty)
                {
                  mapping.ColumnMappings[i].ParentProperties[j] = newProperty;

                  if (mapping.ColumnMappings[i].ParentProperties.Contains(complexProperty))
                    mapping.ColumnMappings[i].ParentProperties.Remove(complexProperty);

                  // Stops at the first matching parent in the chain, so any later duplicate entry
                  // in the same chain is left unchanged.
                  break;
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Mappings are pruned only when the inheritance was actually in the collection, and the return
    /// value is that of Inheritances.Remove. The derived class and each class derived from it then
    /// lose mappings to the properties in the child's BaseProperties.
    /// </summary>
    public override bool RemoveInheritance(Inheritance inheritance)
    {
      bool res = Inheritances.Remove(inheritance);

      if (res)
      {
        EntityClass childClass = (EntityClass)inheritance.DerivedClass;
        //remove inherited mapping for child class
        RemoveInheritedMappings(childClass, childClass.BaseProperties);

        //remove inherited mapping for class which is mapped to one table as child class
        foreach (EntityClass cls in childClass.DerivedClasses)
          RemoveInheritedMappings(cls, childClass.BaseProperties);
      }
      return res;
    }

    /// <summary>
    /// Removes references to baseProperties from cls in three places. These are its entity column
    /// mappings; the Parent-side column mappings of its ChildAssociations and the Child-side ones
    /// of its ParentAssociations; and its insert, update and delete function mappings. Column
    /// mappings with a null Property are always kept.
    /// </summary>
    private void RemoveInheritedMappings(EntityClass cls, List<Property> baseProperties)
    {
      #region Remove entity
      foreach (TableMapping mapping in cls.ClassMapping.TableMappings)
        for (int i = mapping.ColumnMappings.Count - 1; i >= 0; i--)
        {
          if (mapping.ColumnMappings[i].Property != null && baseProperties.Contains(mapping.ColumnMappings[i].Property))
            mapping.ColumnMappings.Remove(mapping.ColumnMappings[i]);
        }
      #endregion

      #region Remove association
      foreach (EntityAssociation assoc in cls.ChildAssociations)
      {
        for (int i = assoc.AssociationMapping.Parent.ColumnMappings.Count - 1; i >= 0; i--)
          if (assoc.AssociationMapping.Parent.ColumnMappings[i].Property != null && baseProperties.Contains(assoc.AssociationMapping.Parent.ColumnMappings[i].Property))
            assoc.AssociationMapping.Parent.ColumnMappings.Remove(assoc.AssociationMapping.Parent.ColumnMappings[i]);
      }
      foreach (EntityAssociation assoc in cls.ParentAssociations)
      {
        for (int i = assoc.AssociationMapping.Child.ColumnMappings.Count - 1; i >= 0; i--)
          if (assoc.AssociationMapping.Child.ColumnMappings[i].Property != null && baseProperties.Contains(assoc.AssociationMapping.Child.ColumnMappings[i].Property))
            assoc.AssociationMapping.Child.ColumnMappings.Remove(assoc.AssociationMapping.Child.ColumnMappings[i]);
      }
      #endregion

      #region Remove manipulation
      // The foreach casts each item to EntityProperty, so the list must hold only entity
      // properties or an InvalidCastException is thrown. Function mappings with no Function set
      // are skipped.
      foreach (EntityProperty property in baseProperties)
      {
        //remove insert manipulation mapping for this column
        if (cls.InsertMethodMapping.Function != null)
          cls.InsertMethodMapping.RemovePropertyReferences(property);

        //remove update manipulation mapping for this column
        if (cls.UpdateMethodMapping.Function != null)
          cls.UpdateMethodMapping.RemovePropertyReferences(property);

        //remove delete manipulation mapping for this column
        if (cls.DeleteMethodMapping.Function != null)
          cls.DeleteMethodMapping.RemovePropertyReferences(property);
      }
      #endregion
    }
    #endregion

    #region Properties

    [Category("Code Generation")]
    [Description("The namespace for the Entity Data Model. Default namespace for classes.")]
    [Browsable(true)]
    [DisplayName("Namespace")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string Namespace
    {
      // With no stored namespace and a non-empty Database, derives one: Database made a valid
      // identifier, leading underscores trimmed, plus "Model". For example, if GetValidIdentifier
      // yields "_Shop", the result is "ShopModel". Otherwise the stored value is returned, which
      // can be null.
      get
      {
        if (string.IsNullOrEmpty(_namespace) && !string.IsNullOrEmpty(Database))
          return NamesValidator.GetValidIdentifier(Database).TrimStart('_') + "Model";
        else
          return _namespace;
      }
      // Rejects a leading underscore, anything IsValidIdentifier refuses with its second argument
      // true, and values over 140 characters. A rejected null or empty value gets the "cannot be
      // empty" message instead. Change events fire only when the value actually differs.
      set
      {
        if (_namespace != value)
        {
          if (value != null && value.StartsWith("_"))
            throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "Namespace"));

          if (!NamesValidator.IsValidIdentifier(value, true) || (value != null && value.Length > 140))
          {
            if (string.IsNullOrEmpty(value))
              throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "Namespace"));
            else
              throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "Namespace"));
          }

          SendPropertyChanging("Namespace");
          _namespace = value;
          SendPropertyChanged("Namespace");
        }
      }
    }

    /// <summary>
    /// Reads and writes the stored namespace directly, with no default derived from Database, no
    /// validation and no change notifications.
    /// </summary>
    [Browsable(false)]
    internal string NamespaceInternal
    {
      get { return _namespace; }
      set
      {
        if (_namespace != value)
        {
          _namespace = value;
        }
      }
    }

    /// <summary>
    /// Adds the leading-underscore rejection in front of the base name rules.
    /// </summary>
    public override void ValidateName(string name)
    {
      if (name != null && name.StartsWith("_"))
        throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "Name"));
      base.ValidateName(name);
    }

    [Category("Code Generation")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("Entity Container Name")]
    [Description("The entity container contains all instances of entities for the Entity Data Model.")]
    [Browsable(true)]
    public string EntityContainerName
    {
      // Same fallback as Namespace, but with the suffix "Entities". For example, "_Shop" from
      // GetValidIdentifier gives "ShopEntities".
      get
      {
        if (string.IsNullOrEmpty(_contextName) && !string.IsNullOrEmpty(Database))
          return NamesValidator.GetValidIdentifier(Database).TrimStart('_') + "Entities";
        else
          return _contextName;
      }
      // ParseClassName splits a possibly qualified value, and only the simple name is validated
      // and stored. A non-empty namespace part is then passed to EntityContainerNamespace, which
      // validates it separately and raises its own events. If that assignment throws, the name is
      // already stored. Example: "Shop.Data.ShopEntities", split into "ShopEntities" and
      // "Shop.Data", sets both values.
      set
      {
        if (_contextName != value)
        {
          string contextName, contextNamespace, contextFullName;
          BaseClass.ParseClassName(value, out contextName, out contextNamespace, out contextFullName);

          if (!NamesValidator.IsValidIdentifier(contextName) || contextName.StartsWith("_"))
          {
            if (string.IsNullOrEmpty(contextName))
              throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "EntityContainerName"));
            else
              throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "EntityContainerName"));
          }

          SendPropertyChanging("EntityContainerName");
          _contextName = contextName;
          SendPropertyChanged("EntityContainerName");

          if (!string.IsNullOrEmpty(contextNamespace))
            EntityContainerNamespace = contextNamespace;
        }
      }
    }

    [Browsable(true)]
    [Category("Code Generation")]
    [DisplayName("Entity Container Namespace")]
    [Description("The namespace for entity container class.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DefaultValue("")]
    public string EntityContainerNamespace
    {
      get { return _contextNamespace; }
      // Unlike Namespace, null or empty is accepted and clears the value. Any other value must
      // pass IsValidIdentifier and be at most 140 characters. The getter returns the stored value
      // with no derived default.
      set
      {
        if (_contextNamespace != value)
        {
          if ((!NamesValidator.IsValidIdentifier(value, true) && !string.IsNullOrEmpty(value)) || (value != null && value.Length > 140))
            throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "EntityContainerNamespace"));

          SendPropertyChanging("EntityContainerNamespace");
          _contextNamespace = value;
          SendPropertyChanged("EntityContainerNamespace");
        }
      }
    }

    /// <summary>
    /// Redeclared to carry its own Description attribute; reads and writes go straight to the base
    /// Access.
    /// </summary>
    [Description("Specifies the access level of the Entity Data Model.")]
    public new ClassAccess Access
    {
      get
      {
        return base.Access;
      }
      set
      {
        base.Access = value;
      }
    }

    /// <summary>
    /// Raw access to the stored container name, without the Database fallback, validation or change
    /// events.
    /// </summary>
    [Browsable(false)]
    public string EntityContainerNameInternal
    {
      get { return _contextName; }
      set
      {
        _contextName = value;
      }
    }

    [DefaultValue(true)]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("Lazy Loading Enabled")]
    [Description("Determines whether related objects are loaded automatically when a navigation property is accessed.")]
    [Category("Code Generation")]
    [TypeConverter(typeof(EfVersionBooleanConverter))]
    public bool LazyLoadingEnabled
    {
      // Reports false for EntityFrameworkVersion.Version1 whatever the stored flag is. The flag
      // itself is kept, so it shows again under any other version.
      get
      {
        if (Settings.EntityFrameworkVersion == EntityFrameworkVersion.Version1)
          return false;
        return _lazyLoading;
      }
      set
      {
        if (_lazyLoading != value)
        {
          SendPropertyChanging("LazyLoadingEnabled");
          _lazyLoading = value;
          SendPropertyChanged("LazyLoadingEnabled");
        }
      }
    }

    [Description("Determines if the system validates the model at build time.")]
    [Browsable(true)]
    [DefaultValue(true)]
    [DisplayName("Validate On Build")]
    [Category("Schema")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public bool ValidateOnBuild
    {
      // Stored in Settings rather than in a field here, and no change events are raised by this
      // property.
      get { return Settings.ValidateOnBuild; }
      set { Settings.ValidateOnBuild = value; }
    }

    [Description("Determines how the mapping and model files are processed at build time.")]
    [Browsable(true)]
    [DefaultValue(MetadataArtifactProcessing.CopyToOutputDirectory)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Category("Connection")]
    [DisplayName("Metadata Artifact Processing")]
    public MetadataArtifactProcessing MetadataArtifactProcessing
    {
      get
      {
        return _metadataArtifactProcessing;
      }
      set
      {
        if (_metadataArtifactProcessing != value)
        {
          SendPropertyChanging("MetadataArtifactProcessing");
          _metadataArtifactProcessing = value;
          SendPropertyChanged("MetadataArtifactProcessing");
        }
      }
    }

    /// <summary>
    /// Sets the value without raising PropertyChanging or PropertyChanged.
    /// </summary>
    internal void SetMetadataArtifactProcessing(MetadataArtifactProcessing value)
    {
      _metadataArtifactProcessing = value;
    }

    #region Hide Base Properies

    /// <summary>
    /// The model name is an alias for Namespace, so setting it goes through Namespace validation
    /// and raises Namespace change events.
    /// </summary>
    [Browsable(false)]
    public override string Name
    {
      get { return Namespace; }
      set { Namespace = value; }
    }

    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("View Generation")]
    [Category("Code Generation")]
    [Browsable(true)]
    [Description("If this property is set to True, the code for pre-generating view will be added, that will decrease the first query execution time. Otherwise, the dynamic view generation will be performed when query is executed. It may cause serious performance lack when executing queries first time on a large models.")]
    public bool ViewGeneration
    {
      // Only the stored flag; change events fire only when the value differs.
      get { return _viewGeneration; }
      set
      {
        if (_viewGeneration != value)
        {
          SendPropertyChanging("ViewGeneration");
          _viewGeneration = value;
          SendPropertyChanged("ViewGeneration");
        }
      }
    }

    #endregion

    /// <summary>
    /// These three route through the validated public setters, so they throw on the same invalid
    /// input.
    /// </summary>
    public override string GetDefaultNamespace()
    {
      return Namespace;
    }

    public override void SetDefaultNamespace(string newNamespace)
    {
      Namespace = newNamespace;
    }

    public override void SetContextNamespace(string newNamespace)
    {
      EntityContainerNamespace = newNamespace;
    }

    public override string FormatConnectionString(ModelLanguage language)
    {
      if (Settings.ConnectionStringInAppConfig && !String.IsNullOrEmpty(Settings.AppConnectionStringName))
        return "name=" + Settings.AppConnectionStringName;

      string metadata = string.Empty;

      if (MetadataArtifactProcessing == MetadataArtifactProcessing.EmbedInOutputAssembly)
      {
        metadata = "res://*/";
        try
        {
          if (StartupInfo.IsUnderVs)
          {
            ISolutionStructureProvider solutionStructureProvider = Devart.Shell.ServiceManager.GetService<ISolutionStructureProvider>();
            if (solutionStructureProvider != null)
            {
              string modelPath = Path.GetDirectoryName(FullFileName);

              string projectFolder = solutionStructureProvider.GetModelProjectDirectory(FullFileName);

              metadata += ModelUtils.GetRelationalDirectoryPath(modelPath, projectFolder, ".");
            }
          }
        }
        catch { }
      }

      return ConnectionStringBuilder.BuildConnectionString(this, metadata, true);
    }

    /// <summary>
    /// Casts the base settings to EntityModelSettings, the type CreateModelSettings supplies; a
    /// settings object of any other type makes this getter throw InvalidCastException.
    /// </summary>
    [Browsable(false)]
    public new EntityModelSettings Settings
    {
      get { return (EntityModelSettings)base.Settings; }
      set { base.Settings = value; }
    }

    [Browsable(false)]
    public new EntityStorageModel StorageModel
    {
      get { return _storageModel; }
    }

    /// <summary>
    /// Collects classes with a table mapping to the entity and associations whose MappingEntity is
    /// that entity. A class is added once per matching table mapping, so it can appear more than
    /// once.
    /// </summary>
    public List<ModelObjectBase> GetStorageEntityMappedObjects(EntityDeveloper.EntityFramework.Storage.StorageEntity entity)
    {
      List<ModelObjectBase> objects = new List<ModelObjectBase>();

      foreach (EntityClass cls in Classes)
        foreach (EntityDeveloper.Mapping.TableMapping mapping in cls.ClassMapping.TableMappings)
          if (((EntityTableMapping)mapping).StorageEntity == entity)
            objects.Add(cls);

      foreach (EntityAssociation association in Associations)
        if (association.AssociationMapping.MappingEntity == entity)
          objects.Add(association);

      return objects;
    }

    /// <summary>
    /// A class counts when FindPropertyForColumn finds a property for the column. An association
    /// counts only when its MappingEntity is the column's parent and either side's column mappings
    /// reference the column.
    /// </summary>
    public List<ModelObjectBase> GetStorageColumnMappedObjects(StorageColumn column)
    {
      List<ModelObjectBase> objects = new List<ModelObjectBase>();

      foreach (EntityClass cls in Classes)
        if (cls.FindPropertyForColumn(column) != null)
          objects.Add(cls);

      foreach (EntityAssociation association in Associations)
      {
        if (association.AssociationMapping.MappingEntity == column.Parent)
        {
          if (association.AssociationMapping.Parent.ColumnMappings.FirstOrDefault(c => c.Column == column) != null ||
              association.AssociationMapping.Child.ColumnMappings.FirstOrDefault(c => c.Column == column) != null)
            objects.Add(association);
        }
      }
      return objects;
    }

    /// <summary>
    /// Associations are taken from the model reached through the relation's storage model, and
    /// matching follows one of two rules depending on IsReferentialConstraintExist.
    /// </summary>
    public List<EntityAssociation> GetStorageRelationMappedObjects(StorageRelation relation)
    {
      List<EntityAssociation> objects = new List<EntityAssociation>();

      foreach (EntityAssociation association in relation.StorageModel.EntityContextModel.Associations)
      {
        if (association.IsReferentialConstraintExist)
        {
          var parentClass = association.Parent.RelationClass as EntityClass;
          var childClass = association.Child.RelationClass as EntityClass;

          // Both classes need table mappings, and their first mapping's table must be the
          // relation's parent or child table. Each end's column count must equal its property
          // count, and every end property's storage column must be among that end's relation
          // columns.
          if (
            (parentClass.ClassMapping.TableMappings.Count > 0 && childClass.ClassMapping.TableMappings.Count > 0) &&
            (relation.Parent.Columns.Count == association.Parent.Properties.Count && relation.Child.Columns.Count == association.Child.Properties.Count) &&
            (parentClass.ClassMapping.TableMappings.FirstOrDefault().Table == relation.Parent.RelationTable &&
              childClass.ClassMapping.TableMappings.FirstOrDefault().Table == relation.Child.RelationTable) &&
            (association.Parent.Properties.All(p => relation.Parent.Columns.Contains(association.Parent.FindStorageColumn((EntityProperty)p))) &&
             association.Child.Properties.All(p => relation.Child.Columns.Contains(association.Child.FindStorageColumn((EntityProperty)p))))
             )
            objects.Add(association);
        }
        else
        {
          // Without a constraint, the association must be mapped to the relation's child table,
          // and each class must have some table mapping to the matching table.
          if (association.AssociationMapping.MappingEntity == relation.Child.RelationTable)
          {
            if (((EntityClass)association.Parent.RelationClass).ClassMapping.TableMappings.FirstOrDefault(tm => ((EntityTableMapping)tm).StorageEntity == relation.Parent.RelationTable) != null &&
              ((EntityClass)association.Child.RelationClass).ClassMapping.TableMappings.FirstOrDefault(tm => ((EntityTableMapping)tm).StorageEntity == relation.Child.RelationTable) != null)
            {
              // The Parent-side column mappings must equal the relation's child columns in number
              // and cover each one. Example: child columns A and B match only when there are two
              // parent mappings whose columns include A and B.
              if (association.AssociationMapping.Parent.ColumnMappings.Count == relation.Child.Columns.Count &&
                relation.Child.Columns.All(c => association.AssociationMapping.Parent.ColumnMappings.FirstOrDefault(cm => cm.Column == c) != null))
                objects.Add(association);
            }
          }
        }
      }
      return objects;
    }

    public List<ModelObjectBase> GetStorageFunctionMappedObjects(StorageFunction function)
    {
      // The query casts every item of Methods to EntityMethod, so a method of another type throws.
      // Methods whose StorageProcedure is the given function are returned.
      return (from EntityMethod method in Methods where method.StorageProcedure == function select method).OfType<ModelObjectBase>().ToList();
    }

    /// <summary>
    /// Returns an empty list when the parameter has no Function. Otherwise it gathers, from each
    /// mapped method, the parameters whose name, compared case-sensitively, and direction both
    /// match.
    /// </summary>
    public List<ModelObjectBase> GetStorageParameterMappedObjects(StorageParameter parameter)
    {
      List<ModelObjectBase> list = new List<ModelObjectBase>();
      if (parameter.Function != null)
        foreach (var mappedObject in GetStorageFunctionMappedObjects(parameter.Function))
          list.AddRange(((Method)mappedObject).Parameters.Where(p => p.Name == parameter.Name && p.Direction == parameter.Direction).OfType<ModelObjectBase>());

      return list;
    }

    /// <summary>
    /// Exposes the typed storage model through the interface as its base type.
    /// </summary>
    StorageModelBase IStorageModelProvider.StorageModel
    {
      get { return StorageModel; }
    }

    /// <summary>
    /// Built on first read and cached until a handler resets it. With storage synchronization on
    /// and a target provider name, it uses the vendor when its connection is open, and otherwise
    /// the model-first settings. Without synchronization it uses the vendor if one exists. If none
    /// of these applies it stays null, and each later read tries again.
    /// </summary>
    [Browsable(false)]
    public EfManifestProvider ManifestProvider
    {
      get
      {
        if (_manifestProvider == null)
        {
          if (Settings.ModelFirstSettings.StorageSynchronizationEnabled && !String.IsNullOrEmpty(Settings.ModelFirstSettings.TargetProviderName))
          {
            if (Services.GetVendor(this) != null && Services.GetVendor(this).Connection.State == ConnectionState.Open)
              _manifestProvider = EfConfiguration.Instance.GetManifestProvider(Services.GetVendor(this), Settings.EntityFrameworkVersion);
            else
              _manifestProvider = EfConfiguration.Instance.GetManifestProvider(Settings.ModelFirstSettings, Settings.EntityFrameworkVersion);
          }
          else if (Services.GetVendor(this) != null)
            _manifestProvider = EfConfiguration.Instance.GetManifestProvider(Services.GetVendor(this), Settings.EntityFrameworkVersion);
        }
        return _manifestProvider;
      }
    }

    [Browsable(true)]
    [Description("The provider manifest token used for identification of the target server.")]
    [DisplayName("Provider Manifest Token")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Category("Connection")]
    public string ProviderManifestToken
    {
      // When empty, asks the vendor for a token for the current Entity Framework version, then
      // falls back to the manifest provider's default, then to empty. An empty result keeps the
      // field empty, so every read retries.
      get
      {
        if (String.IsNullOrEmpty(_providerManifestToken))
        {
          if (Services.GetVendor(this) != null)
            _providerManifestToken = Services.GetVendor(this).GetProviderManifestToken(EntityModelSettings.EntityFrameworkVersionToVersion(Settings.EntityFrameworkVersion));
          if (String.IsNullOrEmpty(_providerManifestToken))
            _providerManifestToken = ManifestProvider != null ? ManifestProvider.DefaultProviderManifestToken : "";
        }

        return _providerManifestToken;
      }
      set
      {
        // A non-empty token that the vendor rejects is replaced by the vendor's token for the
        // current version before the comparison. Empty values, and any value set while there is no
        // vendor, are kept unchecked. Setting empty makes the next read recompute.
        if (!String.IsNullOrEmpty(value) && Services.GetVendor(this) != null && !Services.GetVendor(this).IsValidProviderManifestToken(value))
          value = Services.GetVendor(this).GetProviderManifestToken(EntityModelSettings.EntityFrameworkVersionToVersion(Settings.EntityFrameworkVersion));

        if (_providerManifestToken != value)
        {
          SendPropertyChanging("ProviderManifestToken");
          _providerManifestToken = value;
          SendPropertyChanged("ProviderManifestToken");
        }
      }
    }

    #endregion Properties

    #region Event Handlers

    /// <summary>
    /// Resets only when synchronization is on and there is no open vendor connection, which is the
    /// case where ManifestProvider builds from the model-first settings. Only a TargetProviderName
    /// change triggers the reset.
    /// </summary>
    private void OnModelFirstSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (Settings.ModelFirstSettings.StorageSynchronizationEnabled)
      {
        if (Services.GetVendor(this) == null || Services.GetVendor(this).Connection.State != ConnectionState.Open)
        {
          if (e.PropertyName == "TargetProviderName")
          {
            _manifestProvider = null;
            _providerManifestToken = String.Empty;
          }
        }
      }
    }

    /// <summary>
    /// Same reset rule as the model-first handler, but triggered by a TargetVersion change on the
    /// target server info.
    /// </summary>
    void OnTargetServerInfoChanged(object sender, PropertyChangedEventArgs e)
    {
      if (Settings.ModelFirstSettings.StorageSynchronizationEnabled)
      {
        if (Services.GetVendor(this) == null || Services.GetVendor(this).Connection.State != ConnectionState.Open)
        {
          if (e.PropertyName == "TargetVersion")
          {
            _manifestProvider = null;
            _providerManifestToken = String.Empty;
          }
        }
      }
    }

    /// <summary>
    /// A provider or connection string change resets both caches whatever the synchronization
    /// state.
    /// </summary>
    private void OnConnectionPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "ProviderName" || e.PropertyName == "ConnectionString")
      {
        _manifestProvider = null;
        _providerManifestToken = String.Empty;
      }
    }

    #endregion Event Handlers

    #region Fields

    /// <summary>
    /// Null or empty means the Namespace getter derives a value from Database; _contextName plays
    /// the same role for EntityContainerName.
    /// </summary>
    private string _namespace;
    private string _contextName;
    private string _contextNamespace;
    private EntityStorageModel _storageModel;
    private MetadataArtifactProcessing _metadataArtifactProcessing;
    private bool _lazyLoading;
    private bool _viewGeneration;
    /// <summary>
    /// Cache for ManifestProvider; set to null by the change handlers to force a rebuild on the
    /// next read.
    /// </summary>
    private EfManifestProvider _manifestProvider;
    private string _providerManifestToken;

    #endregion

  }
}
