using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // The model of one document: its classes, complex and enum types, associations, inheritances
  // and methods, plus its settings. Each ORM supplies the concrete objects through the factories.
  [DataContract(IsReference = true)]
  public abstract class ContextModel : AttributedModelObject
  {
    [DataMember]
    private readonly Devart.ObjectModel.ObservableCollection<Class> classes = new Devart.ObjectModel.ObservableCollection<Class>();
    [DataMember]
    private readonly Devart.ObjectModel.ObservableCollection<Association> associations = new Devart.ObjectModel.ObservableCollection<Association>();
    [DataMember]
    private readonly Devart.ObjectModel.ObservableCollection<Inheritance> inheritances = new Devart.ObjectModel.ObservableCollection<Inheritance>();
    [DataMember]
    protected readonly Devart.ObjectModel.ObservableCollection<Method> methods = new Devart.ObjectModel.ObservableCollection<Method>();
    [DataMember]
    private readonly Devart.ObjectModel.ObservableCollection<ComplexType> complexTypes = new Devart.ObjectModel.ObservableCollection<ComplexType>();
    [DataMember]
    private readonly Devart.ObjectModel.ObservableCollection<EnumType> enumTypes = new Devart.ObjectModel.ObservableCollection<EnumType>();
    private ModelSettings settings;
    protected Connection connection = new Connection();
    private string fullFileName = string.Empty;
    private ExtendedPropertiesStorage extendedPropertiesStorage;

    public abstract Class CreateNewClass();
    public abstract Property CreateNewProperty();

    // A new property takes the model's default facets (model first), where they are set.
    protected void InitPropertyDefaultFacetsValues(Property property)
    {
      property.Unicode = Settings.DefaultUnicode;
      if (Settings.DefaultLength.HasValue)
        property.MaxLength = Settings.DefaultLength.Value;
      if (Settings.DefaultPrecision.HasValue)
        property.Precision = Settings.DefaultPrecision.Value;
      if (Settings.DefaultScale.HasValue)
        property.Scale = Settings.DefaultScale.Value;
    }
    public abstract Association CreateNewAssociation();
    public abstract Inheritance CreateNewInheritance();
    public abstract Method CreateNewMethod();
    public abstract MethodParameter CreateNewMethodParameter();
    public abstract ComplexType CreateNewComplexType();
    public abstract EnumType CreateNewEnumType();
    public abstract ModelSettings CreateModelSettings();

    public virtual EnumTypeMember CreateNewEnumTypeMember()
    {
      return new EnumTypeMember();
    }

    [Browsable(false)]
    public override ContextModel Model
    {
      get { return this; }
      set { }
    }

    [Browsable(false)]
    public Collection<Class> Classes { get { return classes; } }

    [Browsable(false)]
    public Collection<Association> Associations { get { return associations; } }

    [Browsable(false)]
    public Collection<Inheritance> Inheritances { get { return inheritances; } }

    [Browsable(false)]
    public Collection<Method> Methods { get { return methods; } }

    [Browsable(false)]
    public Collection<ComplexType> ComplexTypes { get { return complexTypes; } }

    [Browsable(false)]
    public Collection<EnumType> EnumTypes { get { return enumTypes; } }

    [Browsable(false)]
    public ModelSettings Settings
    {
      get
      {
        if (settings == null)
          settings = CreateModelSettings();
        return settings;
      }
      set { settings = value; }
    }

    [Browsable(false)]
    public Connection Connection
    {
      get { return connection; }
      set { connection = value; }
    }

    [Browsable(false)]
    public string FullFileName
    {
      get { return fullFileName; }
      set { fullFileName = value ?? string.Empty; }
    }

    [Browsable(false)]
    public string FileName
    {
      get { return Path.GetFileName(fullFileName); }
    }

    [Browsable(false)]
    public virtual bool UseMapableProperties
    {
      get { return false; }
    }

    public virtual string GetDefaultNamespace()
    {
      return Settings.DefaultNamespace;
    }

    public virtual void SetDefaultNamespace(string newNamespace)
    {
      Settings.DefaultNamespace = newNamespace;
    }

    public virtual void SetContextNamespace(string newNamespace)
    {
      Settings.ContextNamespace = newNamespace;
    }

    public virtual string FormatConnectionString(ModelLanguage language)
    {
      return connection.ConnectionString;
    }

    // True while the model has no types, associations or methods.
    [Browsable(false)]
    public virtual bool IsEmpty
    {
      get { return classes.Count == 0 && complexTypes.Count == 0 && enumTypes.Count == 0 && associations.Count == 0 && methods.Count == 0; }
    }

    // The folder of the model file; empty while the model has no file.
    public string GetModelStorePath()
    {
      return string.IsNullOrEmpty(fullFileName) ? string.Empty : Path.GetDirectoryName(fullFileName);
    }

    // The include templates the model's ORM offers ready made.
    [Browsable(false)]
    public IEnumerable<PredefinedTemplateDescriptor> PredefinedIncludeTemplates
    {
      get { return Services.GetModelDescriptor(this).GetPrepefinedIncludeTemplates(); }
    }

    // Empties the model before it is made anew (from the database); ORMs clear their own parts
    // (storage, mappings) too.
    public virtual void Clear()
    {
      associations.Clear();
      inheritances.Clear();
      methods.Clear();
      classes.Clear();
      complexTypes.Clear();
      enumTypes.Clear();
    }

    public virtual void AddClass(Class cls)
    {
      cls.IntitializeModel(this);
      classes.Add(cls);
    }

    public virtual bool RemoveClass(Class cls)
    {
      return classes.Remove(cls);
    }

    // Removes the complex type and the properties of that type: with splitProperties each such
    // property of a class or complex type is replaced in place by copies of the type's members
    // (ProcessClassWhenRemovedComplexType moves a class's mappings to them); with removeMethods the
    // methods returning the type go too.
    public virtual bool RemoveComplexType(ComplexType complexType, bool splitProperties, bool removeMethods)
    {
      foreach (BaseClass owner in Classes.Cast<BaseClass>().Concat(ComplexTypes).Where(c => c != complexType).ToList())
        foreach (Property property in owner.Properties.Where(p => p.Type == complexType).ToList())
        {
          int index = owner.Properties.IndexOf(property);
          owner.RemoveProperty(property);
          if (!splitProperties)
            continue;
          foreach (Property member in complexType.Properties)
          {
            Property copy = member.Clone();
            copy.Name = NamesValidator.GetValidPropertyName(owner, property.Name + member.Name);
            owner.InsertProperty(index++, copy);
            if (owner is Class)
              ProcessClassWhenRemovedComplexType((Class)owner, property, member, copy);
          }
        }
      if (removeMethods)
        foreach (Method method in Methods.Where(m => m.ReturnType == complexType).ToList())
          RemoveMethod(method);
      return complexTypes.Remove(complexType);
    }

    public virtual void AddComplexType(ComplexType complexType)
    {
      complexType.IntitializeModel(this);
      complexTypes.Add(complexType);
    }

    public virtual void AddEnumType(EnumType enumType)
    {
      enumType.IntitializeModel(this);
      enumTypes.Add(enumType);
    }

    public virtual void AddAssociation(Association association)
    {
      association.Model = this;
      associations.Add(association);
    }

    public virtual void AddInheritance(Inheritance inheritance)
    {
      inheritance.Model = this;
      inheritances.Add(inheritance);
    }

    // Adds the association; with validateName it first gets a name no other association has
    // (readers and builders that set the names themselves pass false).
    public virtual void AddAssociation(Association association, bool validateName)
    {
      if (validateName)
        association.Name = NamesValidator.GetValidAssociationName(this, association);
      AddAssociation(association);
    }

    public virtual bool RemoveMethod(Method method)
    {
      return methods.Remove(method);
    }

    public UpdatingServices.ModelBuilder GetModelBuilder()
    {
      return Services.GetModelBuilder(this);
    }

    public ModelMappingSyncService GetModelMappingSyncService()
    {
      return Services.GetModelMappingSyncService(this);
    }

    public virtual bool RemoveAssociation(Association association)
    {
      return associations.Remove(association);
    }

    // The ADO.NET provider of the model's connection.
    public virtual string GetProviderName()
    {
      return Connection != null ? Connection.ProviderName : null;
    }

    private ClassAccess access = ClassAccess.Public;
    [DataMember] private string database = "Data";

    // The name of the database the model was made from ("Data" while none is known); names derived
    // from it (the model's name and namespace) are used while the model has none of its own.
    [Browsable(false)]
    public string Database
    {
      get { return database; }
      set
      {
        if (database != value)
        {
          SendPropertyChanging("Database");
          database = value;
          SendPropertyChanged("Database");
        }
      }
    }

    // Access modifier of the generated context class.
    [Category("Code Generation")]
    [DefaultValue(ClassAccess.Public)]
    public virtual ClassAccess Access
    {
      get { return access; }
      set
      {
        if (access != value)
        {
          SendPropertyChanging("Access");
          access = value;
          SendPropertyChanged("Access");
        }
      }
    }

    public virtual bool RemoveInheritance(Inheritance inheritance)
    {
      return inheritances.Remove(inheritance);
    }

    public virtual void AddMethod(Method method)
    {
      method.Model = this;
      methods.Add(method);
    }

    // The extended properties the model defines for its objects.
    [Browsable(false)]
    public ExtendedPropertiesStorage ExtendedPropertiesStorage
    {
      get { return extendedPropertiesStorage ?? (extendedPropertiesStorage = new ExtendedPropertiesStorage()); }
    }

    // Brings the mappings in line when a property's type changes; each ORM keeps its own mappings.
    public virtual void SyncChangeType(Property property, object oldType, object newType)
    {
    }

    // The model and every object of it that can carry attributes.
    protected virtual IEnumerable<AttributedModelObject> GetAttributedObjects()
    {
      yield return this;
      foreach (BaseClass cls in classes.Cast<BaseClass>().Concat(complexTypes))
      {
        yield return cls;
        foreach (Property property in cls.Properties)
          yield return property;
        foreach (RelationProperty property in cls.RelationProperties)
          yield return property;
      }
      foreach (EnumType enumType in enumTypes)
      {
        yield return enumType;
        foreach (EnumTypeMember member in enumType.Members)
          yield return member;
      }
      foreach (Association association in associations)
        yield return association;
      foreach (Inheritance inheritance in inheritances)
        yield return inheritance;
      foreach (Method method in methods)
      {
        yield return method;
        foreach (MethodParameter parameter in method.Parameters)
          yield return parameter;
      }
    }

    private bool IsReferenced(System.Func<AttributeValue, bool> match)
    {
      return GetAttributedObjects().Any(o => o.Attributes.Any(match));
    }

    private void RemoveAttributes(System.Func<AttributeValue, bool> match)
    {
      foreach (AttributedModelObject obj in GetAttributedObjects())
        foreach (AttributeValue value in obj.Attributes.Where(match).ToList())
          obj.Attributes.Remove(value);
    }

    public bool IsReferencedAttributeType(AttributeType type)
    {
      return IsReferenced(v => v.Constructor.AttributeType == type);
    }

    public bool IsReferencedAttributeAssembly(AttributeAssembly assembly)
    {
      return IsReferenced(v => v.Constructor.AttributeType.Assembly == assembly);
    }

    // Takes off every attribute of the type from the model's objects.
    // Called for each member of a removed complex type that a class's property newProperty takes
    // over (complexProperty: the class's property of that type); an ORM moves its mappings.
    protected virtual void ProcessClassWhenRemovedComplexType(Class cls, Property complexProperty, Property processedProperty, Property newProperty)
    {
    }

    public void RemoveAttributeType(AttributeType type)
    {
      RemoveAttributes(v => v.Constructor.AttributeType == type);
    }

    public void RemoveAttributeConstructor(AttributeConstructor constructor)
    {
      RemoveAttributes(v => v.Constructor == constructor);
    }

    // Removes the assembly from the settings and the attributes of its types from the model's objects.
    public void RemoveAttributeAssembly(AttributeAssembly assembly)
    {
      RemoveAttributes(v => v.Constructor.AttributeType.Assembly == assembly);
      Settings.AttributeAssemblies.Remove(assembly);
    }
  }
}
