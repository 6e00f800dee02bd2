/*
 * Acts as the model root for this backend. Factory methods create entity-specific classes,
 * inheritances, properties, associations, methods, complex and enum types and settings, and most
 * of them are bound to this model through IntitializeModel. The add and remove overrides keep
 * cross-references consistent by clearing inheritance defaults, discriminators and
 * stored-procedure mappings that point at removed items. AddClass and AddMethod refuse additions
 * when Services.ExpressConditionValid returns false. When no names are stored, Name and
 * ContextName derive names from Database.
 */
#region Using Directives

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Management;
using System.Windows.Forms;

using Devart.ObjectModel;

#endregion

namespace EntityDeveloper.EntityDAC {
  public sealed class EntityContextModel : ContextModel {

    #region Constants

    /// <summary>
    /// Extension for saved model files of this kind; it is internal, so it is visible only inside
    /// this assembly.
    /// </summary>
    internal const string ModelFileExtension = ".enml";

    #endregion

    #region Fields

    /// <summary>
    /// Backing field for ContextName; a null or empty value makes the getter derive a name from
    /// Database.
    /// </summary>
    private string entityContext;

    #endregion

    #region Constructors

    public EntityContextModel() {
      // The validator is assigned in the constructor, so model-level validation uses the
      // entity-specific rules from the start.
      Validator = new EntityDacModelValidator(this);
    }

    #endregion

    #region Methods

    public override EntityDeveloper.Class CreateNewClass() {
      EntityClass entityClass = new EntityClass();
      entityClass.IntitializeModel(this);
      return entityClass;
    }

    public override EntityDeveloper.Inheritance CreateNewInheritance() {
      EntityInheritance entityInheritance = new EntityInheritance();
      entityInheritance.IntitializeModel(this);
      return entityInheritance;
    }

    /// <summary>
    /// Unlike the other factories, this one does not bind the property to the model. Default facets
    /// come from the model, and UpdateCheck is Always when Settings.DefaultConcurrencyCheck is true
    /// and Never otherwise.
    /// </summary>
    public override Property CreateNewProperty() {
      EntityProperty entityProperty = new EntityProperty();
      InitPropertyDefaultFacetsValues(entityProperty);
      entityProperty.UpdateCheck = Settings.DefaultConcurrencyCheck ? EntityUpdateCheck.Always : EntityUpdateCheck.Never;
      return entityProperty;
    }

    public override Association CreateNewAssociation() {
      EntityAssociation entityAssociation = new EntityAssociation();
      entityAssociation.IntitializeModel(this);
      return entityAssociation;
    }

    public override Method CreateNewMethod() {
      return new EntityMethod { ContextModel = this };
    }

    public override MethodParameter CreateNewMethodParameter() {
      return new EntityMethodParameter();
    }

    public override ComplexType CreateNewComplexType() {
      EntityComplexType complex = new EntityComplexType();
      complex.IntitializeModel(this);
      return complex;
    }

    public override EnumType CreateNewEnumType() {
      return new EntityEnumType();
    }

    public override EntityDeveloper.ModelSettings CreateModelSettings() {
      return new EntityModelSettings();
    }

    #endregion

    #region Overrides

    /// <summary>
    /// The guard throws EDApplicationException before base.AddClass runs, so the class collection
    /// is unchanged when the check fails.
    /// </summary>
    public override void AddClass(Class cls) {
      if (!EntityDeveloper.Services.ExpressConditionValid(this))
        throw new EDApplicationException(EntityDeveloperConstants.CantAddClassExpress);
      base.AddClass(cls);
    }

    public override void AddMethod(Method method) {
      if (!EntityDeveloper.Services.ExpressConditionValid(this))
        throw new EDApplicationException(EntityDeveloperConstants.CantAddMethodExpress);
      base.AddMethod(method);
    }

    /// <summary>
    /// Checks, binds and stores the inheritance. For TPH it then moves a discriminator value: if
    /// the derived class already has child inheritances, the first child's
    /// BaseClassDiscriminatorValue becomes this link's DerivedClassDiscriminatorValue and every
    /// child's base value is cleared, and finally SyncTPHInheritance runs on the new link. Example:
    /// B has child link B-&gt;C holding base value "B"; after A-&gt;B is added, A-&gt;B carries "B"
    /// as its derived value and B-&gt;C holds null.
    /// </summary>
    public override void AddInheritance(Inheritance inheritance) {
      EntityInheritance entityInheritance = inheritance as EntityInheritance;
      entityInheritance.CheckAddInheritance(this);
      (entityInheritance).IntitializeModel(this);
      Inheritances.Add(entityInheritance);
      if (inheritance.Type == InheritanceType.TPH) {
        if (entityInheritance.DerivedClass.DerivedInheritances.Count > 0) {
          entityInheritance.DerivedClassDiscriminatorValue = ((EntityInheritance)entityInheritance.DerivedClass.DerivedInheritances[0]).BaseClassDiscriminatorValue;
          foreach (EntityInheritance stored in entityInheritance.DerivedClass.DerivedInheritances) {
            stored.BaseClassDiscriminatorValue = null;
          }
        }
        EntityInheritance.SyncTPHInheritance(entityInheritance);
      }
    }

    /// <summary>
    /// Before base removal, each inheritance loses its default class if that is the removed class,
    /// and its discriminator property if that property belongs to the removed class.
    /// </summary>
    public override bool RemoveClass(Class cls) {
      foreach (EntityInheritance inheritance in Inheritances) {
        if (inheritance.InheritanceDefault == cls)
          inheritance.InheritanceDefault = null;
        if (cls.Properties.Contains(inheritance.DiscriminatorProperty))
          inheritance.DiscriminatorProperty = null;
      }
      return base.RemoveClass(cls);
    }

    /// <summary>
    /// Every class mapping (insert, update or delete) bound to the method is reset: its method and
    /// return property become null and InitArgumentMappings rebuilds its arguments. The method is
    /// then taken out of the methods collection, and that removal's result is returned.
    /// </summary>
    public override bool RemoveMethod(Method met) {
      foreach (EntityClass cla in Classes) {
        if (cla.InsertMethodMapping.Method == met) {
          cla.InsertMethodMapping.Method = null;
          cla.InsertMethodMapping.ReturnProperty = null;
          cla.InsertMethodMapping.InitArgumentMappings();
        }
        if (cla.UpdateMethodMapping.Method == met) {
          cla.UpdateMethodMapping.Method = null;
          cla.UpdateMethodMapping.ReturnProperty = null;
          cla.UpdateMethodMapping.InitArgumentMappings();
        }
        if (cla.DeleteMethodMapping.Method == met) {
          cla.DeleteMethodMapping.Method = null;
          cla.DeleteMethodMapping.ReturnProperty = null;
          cla.DeleteMethodMapping.InitArgumentMappings();
        }
      }
      return methods.Remove(met);
    }

    /// <summary>
    /// First clears the mapping references that the derived class's base properties hold for that
    /// class. Then it resets the discriminator property and base discriminator value on every child
    /// inheritance of the base class.
    /// </summary>
    public override bool RemoveInheritance(Inheritance inheritance) {
      foreach (EntityProperty property in inheritance.DerivedClass.BaseProperties) {
        property.PropertyMapping.ClearRefs(inheritance.DerivedClass);
      }

      List<EntityInheritance> inheritances = (inheritance.BaseClass as EntityClass).ChildInheritances;
      foreach (EntityInheritance entityInheritance in inheritances) {
        entityInheritance.DiscriminatorProperty = null;
        entityInheritance.BaseClassDiscriminatorValue = null;
      }
      // Inheritance defaults that point at the removed derived class are cleared only if the
      // removal succeeded.
      bool result = Inheritances.Remove(inheritance);

      if (result) {
        EntityInheritance topInheritance;
        // Walks up the base inheritances to the root of the hierarchy and clears the root's
        // default if it is the derived class. If the base class has no entity base inheritance,
        // the removed inheritance itself serves as top. Example: for chain A->B->C, removing B->C
        // starts at A->B; A has no base inheritance, so A->B is the top and its default is
        // checked.
        if (inheritance.BaseClass.BaseInheritance is EntityInheritance) {
          topInheritance = (EntityInheritance)inheritance.BaseClass.BaseInheritance;
          while (true) {
            if (topInheritance.BaseClass.BaseInheritance != null) {
              topInheritance = topInheritance.BaseClass.BaseInheritance as EntityInheritance;
            }
            else {
              if (topInheritance.InheritanceDefault == inheritance.DerivedClass)
                topInheritance.InheritanceDefault = null;
              break;
            }
          }
        }
        else {
          topInheritance = inheritance as EntityInheritance;
        }

        // The same default is then cleared on every child inheritance of the top inheritance's
        // base class.
        List<EntityInheritance> inheritances2 = (topInheritance.BaseClass as EntityClass).ChildInheritances;

        foreach (EntityInheritance entityInheritance2 in inheritances2) {
          if (entityInheritance2.InheritanceDefault == inheritance.DerivedClass) {
            entityInheritance2.InheritanceDefault = null;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Performs the same check, binding and storing as AddInheritance, but without the TPH
    /// discriminator handling.
    /// </summary>
    internal void AddInheritanceInternal(EntityInheritance inheritance) {
      inheritance.CheckAddInheritance(this);
      (inheritance).IntitializeModel(this);
      Inheritances.Add(inheritance);
    }

    #endregion

    #region Events

    /// <summary>
    /// When a property's type changes to or from a complex type, the property is dropped from every
    /// class's insert, update and delete mappings. Other type changes leave the mappings alone.
    /// </summary>
    public override void SyncChangeType(Property property, object oldType, object newType) {
      foreach (EntityClass cla in Classes) {
        if (newType is ComplexType || oldType is ComplexType) {
          (cla).InsertMethodMapping.RemoveProperty((EntityProperty)property);
          (cla).UpdateMethodMapping.RemoveProperty((EntityProperty)property);
          (cla).DeleteMethodMapping.RemoveProperty((EntityProperty)property);
        }
      }
    }

    #endregion

    /// <summary>
    /// Adds each root class (no BaseClass) in the order of Classes, followed by its DerivedClasses,
    /// and skips any class already added. A class that has a base class appears only if it is
    /// listed in some root's DerivedClasses.
    /// </summary>
    public Collection<EntityClass> GetClassesSortedByHierarchy() {
      Devart.ObjectModel.ObservableCollection<EntityClass> result = new Devart.ObjectModel.ObservableCollection<EntityClass>();
      foreach (EntityClass cla in Classes) {
        if (cla.BaseClass == null) {
          (result).Add(cla);
          foreach (EntityClass child in cla.DerivedClasses) {
            if (!result.Contains(child))
              (result).Add(child);
          }
        }
      }
      return result;
    }

    #region Properties

    [Browsable(false)]
    public new ClassAccess Access {
      get { return base.Access; }
      set { base.Access = value; }
    }

    public override string Name {
      get {
        // Leading underscores are trimmed from the identifier built from Database before
        // "DataModel" is appended. A Database equal to "Data" gives just "DataModel".
        if (string.IsNullOrEmpty(base.Name)) {
          if (Database != "Data")
            return NamesValidator.GetValidIdentifier(Database).TrimStart('_') + "DataModel";
          return "DataModel";
        }
        return base.Name;
      }
      set { base.Name = value; }
    }

    [Category("General")]
    [DisplayName("Context Name")]
    [Description("The name for entity context class.")]
    [Browsable(true)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string ContextName {
      // With no stored name and a non-empty Database, the name is built from Database with leading
      // underscores trimmed and "DataContext" appended. Otherwise the stored value is returned,
      // which can be null.
      get {
        if (string.IsNullOrEmpty(entityContext) && !string.IsNullOrEmpty(Database)) {
          return NamesValidator.GetValidIdentifier(Database).TrimStart('_') + "DataContext";
        }
        return entityContext;
      }
      set {
        if (entityContext != value) {
          // Invalid identifiers throw, with one message for empty input and another for malformed
          // input. In both cases the field is unchanged and no change events are raised.
          if (!NamesValidator.IsValidIdentifier(value)) {
            if (string.IsNullOrEmpty(value)) {
              throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "ContextName"));
            }
            throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "ContextName"));
          }
          SendPropertyChanging("ContextName");
          entityContext = value;
          SendPropertyChanged("ContextName");
        }
      }
    }

    [Browsable(false)]
    public new EntityModelSettings Settings {
      get { return (EntityModelSettings)base.Settings; }
      set { base.Settings = value; }
    }

    public override bool UseMapableProperties {
      get { return true; }
    }

    #endregion

    #region Overrides
    /// <summary>
    /// The language argument is ignored, and the connection string is only quoted.
    /// </summary>
    public override string FormatConnectionString(EntityDeveloper.ModelLanguage language) {
      return ModelUtils.GetQuotedString(Connection.ConnectionString);
    }

    [Browsable(false)]
    public new System.Collections.ObjectModel.Collection<EntityDeveloper.AttributeValue> Attributes {
      get { return base.Attributes; }
    }

    #endregion

  }

}
