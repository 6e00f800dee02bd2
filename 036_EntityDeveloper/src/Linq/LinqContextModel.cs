/*
 * Provides the LINQ-specific model root: it creates Linq model elements, keeps inheritance
 * discriminator values and default-class links consistent when inheritances, classes or methods
 * are added or removed, and holds code-generation settings such as namespaces, base classes and
 * serialization mode. Each settable property compares the new value with the stored field and
 * raises SendPropertyChanging before and SendPropertyChanged after the assignment, so nothing is
 * raised for an unchanged value. The entity base and namespace setters check their input before
 * any notification and throw EDApplicationException on a bad value, leaving the stored value as it
 * was. RuntimeProviderName, RuntimeProviderAssemblyName and DataTypes are supplied by concrete
 * subclasses.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper.Linq
{
  public abstract class LinqContextModel : ContextModel
  {
    /// <summary>
    /// File extension of the Linq mapping file. Value: '.lqml'
    /// </summary>
    internal const string LqmlExtension = ".lqml";

    /// <summary>
    /// Old file extension of the Linq mapping file. Value: '.dbml'
    /// </summary>
    internal const string DbmlExtension = ".dbml";

    /// <summary>
    /// Value of the base class for Data Context.
    /// </summary>
    protected string baseClass;

    /// <summary>
    /// Value of the base class for entities.
    /// </summary>
    private string entityBase;

    /// <summary>
    /// Value of the context namespace property.
    /// </summary>
    private string contextNamespace;

    /// <summary>
    /// Value of the entity namespace property.
    /// </summary>
    private string entityNamespace;

    /// <summary>
    /// Value of the inheritance modifier property.
    /// </summary>
    private ClassInheritanceModifier inheritanceModifier;

    /// <summary>
    /// Value of the serialization mode property.
    /// </summary>
    private LinqSerializationMode serializationMode;

    /// <summary>
    /// Value of the Name property.
    /// </summary>
    private string name;

    /// <summary>
    /// Default constructor.
    /// </summary>
    public LinqContextModel()
    {
      // String fields start empty rather than null; an empty name makes the Name getter derive a
      // name from Database, and an empty entity namespace makes GetDefaultNamespace fall back to
      // Name.
      this.baseClass = string.Empty;
      this.entityBase = string.Empty;
      this.contextNamespace = string.Empty;
      this.entityNamespace = string.Empty;
      this.serializationMode = LinqSerializationMode.None;
      this.name = string.Empty;

      this.Validator = new LinqContextModelValidator(this);
    }

    /// <summary>
    /// Hidden from the property grid, like the other two abstract members below.
    /// </summary>
    [Browsable(false)]
    public abstract string RuntimeProviderName { get; }
    [Browsable(false)]
    public abstract string RuntimeProviderAssemblyName { get; }
    [Browsable(false)]
    public abstract System.Collections.Generic.Dictionary<string, string> DataTypes { get; }

    /// <summary>
    /// The new class is bound to this model through IntitializeModel before it is returned, so
    /// callers get a class already linked to the model.
    /// </summary>
    public override Class CreateNewClass()
    {
      LinqClass aClass = new LinqClass();
      aClass.IntitializeModel(this);
      return aClass;
    }

    /// <summary>
    /// Unlike classes, a new property is not bound to the model here; it gets the model's default
    /// facets and an UpdateCheck of Always when Settings.DefaultConcurrencyCheck is true and Never
    /// when it is false.
    /// </summary>
    public override Property CreateNewProperty()
    {
      LinqProperty newProperty = new LinqProperty();
      this.InitPropertyDefaultFacetsValues(newProperty);
      newProperty.UpdateCheck = (Settings.DefaultConcurrencyCheck) ? LinqUpdateCheck.Always : LinqUpdateCheck.Never;
      return newProperty;
    }

    public override Inheritance CreateNewInheritance()
    {
      LinqInheritance inheritance = new LinqInheritance();
      inheritance.IntitializeModel(this);

      return inheritance;
    }

    /// <summary>
    /// Method parameters and enum types are returned bare, with no model binding or defaults.
    /// </summary>
    public override MethodParameter CreateNewMethodParameter()
    {
      return new LinqMethodParameter();
    }

    public override ComplexType CreateNewComplexType()
    {
      LinqComplexType newComplex = new LinqComplexType();
      newComplex.IntitializeModel(this);
      return newComplex;
    }

    public override EnumType CreateNewEnumType()
    {
      return new LinqEnumType();
    }

    /// <summary>
    /// Settings for this model are LinqModelSettings, which the Settings property below casts back
    /// to.
    /// </summary>
    public override ModelSettings CreateModelSettings()
    {
      return new LinqModelSettings();
    }

    /// <summary>
    /// The argument is expected to be a LinqInheritance; it is checked against this model with
    /// CheckAddInheritance, bound and appended before any discriminator handling runs.
    /// </summary>
    public override void AddInheritance(Inheritance inheritance)
    {
      LinqInheritance linqInheritance = inheritance as LinqInheritance;

      linqInheritance.CheckAddInheritance(this);
      linqInheritance.IntitializeModel(this);

      this.Inheritances.Add(linqInheritance);

      if (inheritance.Type == InheritanceType.TablePerClass)
      {
        // When the derived class is itself a base for further inheritances, the value its first
        // child held for it moves up: e.g. adding A to B where B's first child inheritance has
        // BaseClassDiscriminatorValue "B" sets this inheritance's DerivedClassDiscriminatorValue
        // to "B" and clears that value on each of B's child inheritances.
        if (linqInheritance.DerivedClass.DerivedInheritances.Count > 0)
        {
          linqInheritance.DerivedClassDiscriminatorValue = ((LinqInheritance)linqInheritance.DerivedClass.DerivedInheritances[0]).BaseClassDiscriminatorValue;
          foreach (LinqInheritance derivedInheritance in linqInheritance.DerivedClass.DerivedInheritances)
            derivedInheritance.BaseClassDiscriminatorValue = null;
        }

        // Propagation runs for every table-per-class inheritance added here, after the values have
        // been moved.
        LinqInheritance.PropagateDiscriminatorSettings(linqInheritance);
      }
    }

    /// <summary>
    /// Every inheritance that names the class as InheritanceDefault, or whose discriminator
    /// property belongs to the class, has that reference nulled before the base implementation
    /// removes the class and supplies the result.
    /// </summary>
    public override bool RemoveClass(Class cls)
    {
      foreach (LinqInheritance inheritance in this.Inheritances)
      {
        if (inheritance.InheritanceDefault == cls)
          inheritance.InheritanceDefault = null;
        if (cls.Properties.Contains(inheritance.DiscriminatorProperty))
          inheritance.DiscriminatorProperty = null;
      }
      return base.RemoveClass(cls);
    }

    /// <summary>
    /// Insert, update and delete mappings on every class that point at the method lose the method,
    /// their ReturnProperty and their update-check override; this happens before the removal and
    /// whatever methods.Remove returns is the result.
    /// </summary>
    public override bool RemoveMethod(Method met)
    {
      foreach (LinqClass node in this.Classes)
      {
        if (node.InsertMethodMapping.Method == met)
        {
          node.InsertMethodMapping.Method = null;
          node.InsertMethodMapping.ReturnProperty = null;
          node.InsertMethodMapping.InitUpdateCheckOverride();
        }
        if (node.UpdateMethodMapping.Method == met)
        {
          node.UpdateMethodMapping.Method = null;
          node.UpdateMethodMapping.ReturnProperty = null;
          node.UpdateMethodMapping.InitUpdateCheckOverride();
        }
        if (node.DeleteMethodMapping.Method == met)
        {
          node.DeleteMethodMapping.Method = null;
          node.DeleteMethodMapping.ReturnProperty = null;
          node.DeleteMethodMapping.InitUpdateCheckOverride();
        }
      }

      return this.methods.Remove(met);
    }

    public override bool RemoveInheritance(Inheritance inheritance)
    {
      // The first phase runs whether or not the removal succeeds: base properties drop mapping
      // references to the derived class, and each child inheritance of the base class loses its
      // discriminator property and base discriminator value.
      foreach (Property prop in inheritance.DerivedClass.BaseProperties)
        ((LinqProperty)prop).PropertyMapping.ClearRefs(inheritance.DerivedClass);
      foreach (LinqInheritance childInheritance in ((LinqClass)inheritance.BaseClass).ChildInheritances)
      {
        childInheritance.DiscriminatorProperty = null;
        childInheritance.BaseClassDiscriminatorValue = null;
      }
      bool result = this.Inheritances.Remove(inheritance);
      if (result)
      {
        // If the base class is itself derived, climb to the root inheritance: e.g. with B derived
        // from A, C from B and D from C, removing C to D starts at B to C and stops at A to B,
        // whose InheritanceDefault is cleared if it names D.
        LinqInheritance inh = (inheritance.BaseClass.BaseInheritance as LinqInheritance);
        if (inh != null)
        {
          while (inh.BaseClass.BaseInheritance != null)
            inh = (inh.BaseClass.BaseInheritance as LinqInheritance);

          if (inh.InheritanceDefault == inheritance.DerivedClass)
            inh.InheritanceDefault = null;
        }
        else
        {
          // When the base class is a root, the removed inheritance itself supplies the class whose
          // child inheritances are scanned.
          inh = (inheritance as LinqInheritance);
        }

        // Only child inheritances of the root class are scanned for an InheritanceDefault naming
        // the removed derived class, not those of intermediate classes.
        foreach (LinqInheritance childInheritance in ((LinqClass)inh.BaseClass).ChildInheritances)
        {
          if (childInheritance.InheritanceDefault == inheritance.DerivedClass)
            childInheritance.InheritanceDefault = null;
        }
      }
      return result;
    }

    /// <summary>
    /// Same check, binding and append as AddInheritance, but takes a LinqInheritance directly and
    /// skips the table-per-class discriminator handling.
    /// </summary>
    internal void AddInheritanceInternal(LinqInheritance inheritance)
    {
      inheritance.CheckAddInheritance(this);
      inheritance.IntitializeModel(this);

      this.Inheritances.Add(inheritance);
    }

    /// <summary>
    /// Base class for Data Context.
    /// </summary>
    [Category("Code Generation")]
    [Description("Base Class for the data context.")]
    [DisplayName("Base Class")]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public virtual string BaseClass
    {
      get { return this.baseClass; }
      // Any string is accepted here, with no identifier check, unlike EntityBase and the namespace
      // properties.
      set
      {
        if (baseClass != value)
        {
          this.SendPropertyChanging("BaseClass");
          this.baseClass = value;
          this.SendPropertyChanged("BaseClass");
        }
      }
    }

    /// <summary>
    /// Base class for entities.
    /// </summary>
    [DisplayName("Entity Base")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Description("Base class or interface for the entity classes.")]
    [Category("Code Generation")]
    [Browsable(true)]
    [DefaultValue("")]
    public string EntityBase
    {
      get { return this.entityBase; }
      set
      {
        if (this.entityBase != value)
        {
          // A null or empty value is accepted and clears the base; any other value must pass
          // IsValidIdentifier or the setter throws before any notification.
          if ((!NamesValidator.IsValidIdentifier(value, true)) && (!string.IsNullOrEmpty(value)))
            throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "EntityBase"));
          this.SendPropertyChanging("EntityBase");
          this.entityBase = value;
          this.SendPropertyChanged("EntityBase");
        }
      }
    }

    [Description("Specifies the access level of the DataContext.")]
    public ClassAccess Access
    {
      // Passes straight through to base.Access; the redeclaration only carries its own Description
      // attribute.
      get { return base.Access; }
      set { base.Access = value; }
    }

    /// <summary>
    /// Namespace that contains the context class.
    /// </summary>
    [RefreshProperties(RefreshProperties.Repaint)]
    [DefaultValue("")]
    [Description("Specifies the namespace of the generated DataContext class.")]
    [DisplayName("Context Namespace")]
    [Browsable(true)]
    [Category("Code Generation")]
    public string ContextNamespace
    {
      get { return this.contextNamespace; }
      set
      {
        if (this.contextNamespace != value)
        {
          // Rejects a non-empty value that fails the identifier check and any value longer than
          // 140 characters, even an otherwise valid one; EntityNamespace applies the same rule.
          if ((!NamesValidator.IsValidIdentifier(value, true) && !string.IsNullOrEmpty(value)) || value.Length > 140)
            throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "ContextNamespace"));
          this.SendPropertyChanging("ContextNamespace");
          this.contextNamespace = value;
          this.SendPropertyChanged("ContextNamespace");
        }
      }
    }


    /// <summary>
    /// Namespace that contains the entity class.
    /// </summary>
    [Browsable(true)]
    [Description("Specifies the namespace of the generated entity classes.")]
    [Category("Code Generation")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DefaultValue("")]
    [DisplayName("Entity Namespace")]
    public string EntityNamespace
    {
      get { return this.entityNamespace; }
      set
      {
        if (this.entityNamespace != value)
        {
          if ((!NamesValidator.IsValidIdentifier(value, true) && !string.IsNullOrEmpty(value)) || value.Length > 140)
            throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "EntityNamespace"));
          this.SendPropertyChanging("EntityNamespace");
          this.entityNamespace = value;
          this.SendPropertyChanged("EntityNamespace");
        }
      }
    }

    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [DisplayName("Inheritance Modifier")]
    [Description("The inheritance modifier of the DataContext class.")]
    [Category("Code Generation")]
    [DefaultValue(ClassInheritanceModifier.None)]
    public ClassInheritanceModifier InheritanceModifier
    {
      get { return this.inheritanceModifier; }
      set
      {
        if (this.inheritanceModifier != value)
        {
          SendPropertyChanging("InheritanceModifier");
          this.inheritanceModifier = value;
          SendPropertyChanged("InheritanceModifier");
        }
      }

    }


    [Description("Name of the data context.")]
    public override string Name
    {
      get
      {
        // With no stored name the result comes from Database: if GetValidIdentifier leaves "Sales"
        // unchanged the name is "SalesDataContext", while Database "Data" gives plain
        // "DataContext".
        if (string.IsNullOrEmpty(this.name))
          return this.Database != "Data" ? NamesValidator.GetValidIdentifier(this.Database) + "DataContext" : "DataContext";
        return this.name;
      }
      set
      {
        // The comparison is against the stored field, not the derived getter value, so explicitly
        // assigning the derived default still stores it, and assigning an empty string brings back
        // the derived name.
        if (this.name != value)
        {
          ValidateName(value);
          SendPropertyChanging("Name");
          this.name = value;
          SendPropertyChanged("Name");
        }
      }

    }

    /// <summary>
    /// Controls the generation of DataContract/DataMember attributes used for serialization of entities.
    /// </summary>
    [Category("Code Generation")]
    [DefaultValue(LinqSerializationMode.None)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Browsable(true)]
    [Description("Controls the generation of DataContract/DataMember attributes used for serialization of entities.")]
    [DisplayName("Serialization Mode")]
    public LinqSerializationMode SerializationMode
    {
      get { return this.serializationMode; }
      set
      {
        if (this.serializationMode != value)
        {
          this.SendPropertyChanging("SerializationMode");
          this.serializationMode = value;
          this.SendPropertyChanged("SerializationMode");
        }
      }
    }

    /// <summary>
    /// Falls back to Name, which may itself be derived from Database, when no entity namespace is
    /// set.
    /// </summary>
    public override string GetDefaultNamespace()
    {
      if (string.IsNullOrEmpty(this.entityNamespace))
        return this.Name;
      else
        return this.entityNamespace;
    }

    /// <summary>
    /// Both namespace setters go through the validating properties, so an invalid namespace throws
    /// EDApplicationException here too.
    /// </summary>
    public override void SetDefaultNamespace(string newNamespace)
    {
      this.EntityNamespace = newNamespace;
    }

    public override void SetContextNamespace(string newNamespace)
    {
      this.ContextNamespace = newNamespace;
    }

    /// <summary>
    /// Model settings.
    /// </summary>
    [Browsable(false)]
    public LinqModelSettings Settings
    {
      // The cast expects base.Settings to hold LinqModelSettings, as CreateModelSettings produces;
      // another ModelSettings type would make this getter throw InvalidCastException.
      get { return (LinqModelSettings)base.Settings; }
      set { base.Settings = value; }
    }

    public override bool UseMapableProperties
    {
      get { return true; }
    }

    public override string FormatConnectionString(ModelLanguage language)
    {
      return ModelUtils.GetQuotedString(this.Connection.GetSavedUsersConnectionString());
    }
  }
}
