/*
 * Binds a mapped class to one database method and records which class property feeds each of that
 * method's parameters, plus an optional property tied to the method's result. InitArgumentMappings
 * builds the argument list from the method's parameters by matching names against the class's
 * properties. RemoveParameter, RemoveProperty and ReplaceProperty keep those pairings and the
 * result property in step when the model is edited. Every setter in both classes raises changing
 * and changed notifications only when the new value differs, so editing a field to its current
 * value sends no notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;

namespace EntityDeveloper.EntityDAC
{
  public class EntityClassMethodMapping : ClassMethodMapping
  {
    #region Fields

    /// <summary>
    /// Property paired with the method's result; null when unset. RemoveProperty resets it to null
    /// and ReplaceProperty retargets it.
    /// </summary>
    EntityProperty returnProperty;
    Method method;

    /// <summary>
    /// Argument entries in the order InitArgumentMappings added them; ArgumentMappings hands out
    /// this same collection, so callers edit it in place.
    /// </summary>
    protected Collection<EntityClassMethodMappingArgument> argumentMappings;

    #endregion

    #region Constructors and initialization
    public EntityClassMethodMapping(Class parentClass, ClassMethodMappingBehavior behavior)
      : base(parentClass, behavior)
    {
      this.returnProperty = null;
      this.argumentMappings = new Devart.ObjectModel.ObservableCollection<EntityClassMethodMappingArgument>();
    }

    /// <summary>
    /// Clears the list, then adds one entry per parameter of Method in parameter order; when Method
    /// is null the list is left empty. Assigning Method does not call this, so call it after
    /// changing Method.
    /// </summary>
    internal void InitArgumentMappings()
    {
      if (this.argumentMappings.Count > 0)
        this.argumentMappings.Clear();

      if (this.method != null)
      {
        foreach (MethodParameter param in this.method.Parameters)
        {
          // Matching is by substring: the first EntityProperty whose Name or Source occurs inside
          // the parameter name wins, e.g. parameter "p_CustomerId" matches a property named
          // "CustomerId", but also a property named "Id" if that one comes earlier in Properties.
          // With no match the entry's Property is null.
          EntityProperty prop = this.parentClass.Properties.OfType<EntityProperty>().FirstOrDefault(
            p => param.Name.Contains(p.Name) || param.Name.Contains(p.Source));
          // The cast requires every parameter of Method to be an EntityMethodParameter; any other
          // kind throws InvalidCastException.
          this.argumentMappings.Add(
            new EntityClassMethodMappingArgument((EntityMethodParameter)param, prop, RowVersion.Inherit));
        }
      }
    }

    /// <summary>
    /// Keeps the entry for the parameter and only clears its Property, so the list stays aligned
    /// with the method's parameters.
    /// </summary>
    internal void RemoveParameter(EntityMethodParameter parameter)
    {
      for (int i = this.argumentMappings.Count - 1; i >= 0; i--)
      {
        if (argumentMappings[i].Parameter == parameter)
          argumentMappings[i].Property = null;
      }
    }

    public void RemoveProperty(EntityProperty property)
    {
      // Walks backwards because whole entries are removed; a forward loop would skip the entry
      // that slides into a removed slot.
      for (int i=this.argumentMappings.Count - 1; i>=0; i--)
      {
        if (this.argumentMappings[i].Property == property)
          this.argumentMappings.Remove(this.argumentMappings[i]);
      }
      
      // Goes through the ReturnProperty setter so the change is announced like any other edit.
      if (this.ReturnProperty == property)
        ReturnProperty = null;
    }

    public void ReplaceProperty(EntityProperty oldProperty, EntityProperty newProperty)
    {
      foreach (EntityClassMethodMappingArgument arg in this.argumentMappings)
      {
        if (arg.Property == oldProperty)
          arg.Property = newProperty;
      }

      if (this.ReturnProperty == oldProperty)
        ReturnProperty = newProperty;
    }

    /// <summary>
    /// True when at least one of the class's insert, update or delete mappings names a method. All
    /// three mapping objects must be non-null.
    /// </summary>
    internal static bool MappingExists(EntityClass linqClass)
    {
      return linqClass.InsertMethodMapping.Method != null || linqClass.UpdateMethodMapping.Method != null || linqClass.DeleteMethodMapping.Method != null;
    }

    #endregion

    #region Public members

    public Method Method
    {
      get { return this.method; }
      set
      {
        if (this.method != value)
        {
          this.SendPropertyChanging("Method");
          this.method = value;
          this.SendPropertyChanged("Method");
        }
      }
    }

    public EntityProperty ReturnProperty
    {
      get { return this.returnProperty; }
      set
      {
        if (this.returnProperty != value)
        {
          this.SendPropertyChanging("ReturnProperty");
          this.returnProperty = value;
          this.SendPropertyChanged("ReturnProperty");
        }
      }
    }

    public Collection<EntityClassMethodMappingArgument> ArgumentMappings
    {
      get { return this.argumentMappings; }
    }

    #endregion

    #region ClassMethodMapping overrides

    /// <summary>
    /// Emptiness depends only on Method; argument entries or a result property do not make a
    /// mapping non-empty.
    /// </summary>
    public override bool IsEmpty
    {
      get { return this.method == null; }
    }

    public override string ToString()
    {
      return this.method != null ? this.method.MethodSignature : "(None)";
    }

    #endregion
  }

  /// <summary>
  /// One parameter-to-property pairing together with its RowVersion choice.
  /// </summary>
  public class EntityClassMethodMappingArgument : NotifiedPropertyObjectBase
  {
    #region Constructors and initialization

    public EntityClassMethodMappingArgument()
      : base()
    {
      this.parameter = null;
      this.property = null;
      this.rowVersion = RowVersion.Inherit;
    }

    public EntityClassMethodMappingArgument(EntityMethodParameter parameter, EntityProperty property, RowVersion rowVersion)
      : base()
    {
      this.parameter = parameter;
      this.property = property;
      this.rowVersion = rowVersion;
    }

    #endregion

    #region Properties

    private EntityMethodParameter parameter;

    public EntityMethodParameter Parameter
    {
      get
      {
        return this.parameter;
      }
      set
      {
        if (this.parameter != value)
        {
          this.SendPropertyChanging("Parameter");
          this.parameter = value;
          this.SendPropertyChanged("Parameter");
        }
      }
    }

    private EntityProperty property;

    public EntityProperty Property
    {
      get
      {
        return this.property;
      }
      set
      {
        if (this.property != value)
        {
          this.SendPropertyChanging("Property");
          this.property = value;
          this.SendPropertyChanged("Property");
        }
      }
    }

    private RowVersion rowVersion;

    /// <summary>
    /// Matches the value both constructors default to, so a property grid treats Inherit as
    /// unchanged and can reset to it.
    /// </summary>
    [DefaultValue(RowVersion.Inherit)]
    public RowVersion RowVersion
    {
      get
      {
        return this.rowVersion;
      }
      set
      {
        if (this.rowVersion != value)
        {
          this.SendPropertyChanging("RowVersion");
          this.rowVersion = value;
          this.SendPropertyChanged("RowVersion");
        }
      }
    }

    #endregion
  }

}
