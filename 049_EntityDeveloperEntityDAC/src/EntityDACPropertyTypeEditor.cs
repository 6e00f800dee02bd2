/*
 * Supplies property-grid editing for model properties: a drop-down type editor, and a set of
 * converters that decide from the selected properties whether the grid may accept typed input and
 * offer a list of values. The type editor lists every EntityDataType value, then the model's
 * complex and enum types sorted by name, and preselects the property's current type. SetValue
 * applies the chosen type inside an undo transaction, refuses a complex type for properties that
 * are primary keys or cannot be removed from their class, and asks the model to sync the change.
 * Each converter shares one check: the instance must be a single Property or an enumerable made
 * only of Property items, and some attributes also exclude complex-typed or primary-key
 * properties.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections.Generic;

namespace EntityDeveloper.EntityDAC {

  internal class EntityDACPropertyTypeEditor : ObjectSelectorEditor {
    #region Fields
    
    /// <summary>
    /// Set by FillTreeWithData and read by SetValue, so SetValue depends on the drop-down having
    /// been filled first.
    /// </summary>
    Property property = null;
    /// <summary>
    /// Orders model types by Name using string.CompareTo, which is culture-sensitive.
    /// </summary>
    static Comparison<ModelObjectBase> comparer = (p1, p2) => p1.Name.CompareTo(p2.Name);

    #endregion

    #region Methods
    /// <summary>
    /// Calls the base fill, then clears the selector and rebuilds it entirely from this property's
    /// type and the model.
    /// </summary>
    protected override void FillTreeWithData(ObjectSelectorEditor.Selector selector, ITypeDescriptorContext context, IServiceProvider provider) {
      base.FillTreeWithData (selector, context, provider);

      ObjectSelectorEditor.SelectorNode selectedNode = null;
      // Requires context.Instance to be a single Property; the cast throws for any other instance.
      property = (Property)context.Instance;
      object value = property.Type;
      selector.Clear();

      // Fill with enum values
      foreach (EntityDataType type in Enum.GetValues(typeof(EntityDataType))) {
        // The current type is either a boxed EntityDataType value or a model type object, so the
        // enum entry is preselected only in the first case.
        if (value is EntityDataType && (EntityDataType)value == type)
          selectedNode = selector.AddNode(type.ToString(), type, null);
        else
          selector.AddNode(type.ToString(), type, null);
      }

      // Fill with complex types values
      {
        List<ModelObjectBase> types = new List<ModelObjectBase>();
        // Without a parent class or model only the EntityDataType values are listed.
        if (property.ParentClass != null && property.ParentClass.Model != null) {
          types.AddRange(property.ParentClass.Model.ComplexTypes.ToArray());
          types.AddRange(property.ParentClass.Model.EnumTypes.ToArray());
        }
        
        types.Sort(comparer);
        
        foreach (ModelObjectBase type in types) {
          // Skips the property's own parent class when it appears among the listed types, so a
          // type is not offered for one of its own members.
          if (type != property.ParentClass) {
            // Reference comparison: the node is selected only when the property's type is this
            // exact model object.
            if ((object)value == type)
              selectedNode = selector.AddNode(type.Name, type, null);
            else
              selector.AddNode(type.Name, type, null);
          }
        }
        // selectedNode stays null when the current type was not listed, leaving nothing selected.
        selector.SelectedNode = selectedNode;
      }
    }

    /// <summary>
    /// The transaction delegate returns false when the change is refused and true after the type is
    /// applied.
    /// </summary>
    public override void SetValue(object value) {
      UndoHelper undo = Services.GetUndoHelper(property.Model);
      undo.ExecuteInTransaction("Type change", delegate {
        // A complex type is refused for a property that is not already IsComplexParent when it
        // cannot be removed from its class or is a primary key. For a property named "Id" the
        // message reads "The property 'Id' cannot be of complex type."
        if (value is ComplexType && !property.IsComplexParent) {
          if (!((EntityProperty)property).CanRemoveFromClass || ((EntityProperty)property).PrimaryKey) {
            string message = String.Format("The {1} '{0}' cannot be of complex type.", property.Name, "property");
            Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, message);
            return false;
          }
        }
        
        // The old type is captured before assignment so SyncChangeType receives both old and new
        // types.
        object oldType = property.Type;
        
        property.Type = value;        
        property.ParentClass.Model.SyncChangeType(property, oldType, value);
        // Once a property has become complex-typed it is forced to non-nullable.
        if (property.IsComplexType)
          property.Nullable = false;
        return true;
      });
    }
    #endregion

    #region Properties
    public override bool IsDropDownResizable {
      get { return true; }
    }

    #endregion
  }

  /// <summary>
  /// Display-only converter: nothing converts into a type, and conversion to string uses the
  /// value's ToString.
  /// </summary>
  internal class EntityDACPropertyTypeConverter : TypeConverter {

    public EntityDACPropertyTypeConverter() : base() {
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      return false;
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
      if (destinationType == typeof(string))
        return true;
      
      return false;
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
      if (destinationType == typeof(string))
        return value.ToString();
      
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }

  /// <summary>
  /// NeedConvert returns false for any instance that is neither a Property nor an enumerable, for
  /// an enumerable containing any non-Property item, and when any listed property is complex-typed.
  /// An empty enumerable yields true.
  /// </summary>
  internal class EntityDACPropertyAutoSyncConverter : EnumConverter {

    public EntityDACPropertyAutoSyncConverter()
      : base(typeof(EntityPropertyAutoSync)) {
    }

    private bool NeedConvert(object instance) {
      System.Collections.Generic.List<Property> list = new System.Collections.Generic.List<Property>();

      if (instance is Property) {
        list.Add(instance as Property);
      }
      else if (instance is System.Collections.IEnumerable) {
        foreach (object item in instance as System.Collections.IEnumerable) {
          if (item is Property)
            list.Add(item as Property);
          else
            return false;
        }
      }
      else
        return false;

      foreach (Property item in list) {
        if ((item.IsComplexType))
          return false;
      }

      return true;
    }

    /// <summary>
    /// With no context the EnumConverter default applies; otherwise typed input is accepted only
    /// for properties that pass NeedConvert.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      if (context == null)
        return base.CanConvertFrom(context, sourceType);

      return (this.NeedConvert(context.Instance));
    }

    /// <summary>
    /// Complex-typed properties get no drop-down of enum values.
    /// </summary>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      if (context == null)
        return base.GetStandardValuesSupported(context);

      return this.NeedConvert(context.Instance);
    }
  }

  /// <summary>
  /// Same selection check as the AutoSync converter, but primary-key properties are also rejected.
  /// </summary>
  internal class EntityDACPropertyUpdateCheckConverter : EnumConverter {

    public EntityDACPropertyUpdateCheckConverter()
      : base(typeof(EntityUpdateCheck)) {
    }

    private bool NeedConvert(object instance) {
      System.Collections.Generic.List<Property> list = new System.Collections.Generic.List<Property>();

      if (instance is Property) {
        list.Add(instance as Property);
      }
      else if (instance is System.Collections.IEnumerable) {
        foreach (object item in instance as System.Collections.IEnumerable) {
          if (item is Property)
            list.Add(item as Property);
          else
            return false;
        }
      }
      else
        return false;

      foreach (Property item in list) {
        if ((item.IsComplexType) || (item.PrimaryKey))
          return false;
      }

      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      if (context == null)
        return base.CanConvertFrom(context, sourceType);

      return (this.NeedConvert(context.Instance));
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      if (context == null)
        return base.GetStandardValuesSupported(context);

      return this.NeedConvert(context.Instance);
    }
  }

  /// <summary>
  /// Boolean converter whose typed input and true/false list are allowed only for non-complex
  /// properties; with no context typed input is refused.
  /// </summary>
  internal class EntityDACPropertyIsVersionConverter : BooleanConverter {

    public EntityDACPropertyIsVersionConverter()
      : base() {
    }
    
    private bool NeedConvert(object instance) {
      System.Collections.Generic.List<Property> list = new System.Collections.Generic.List<Property>();

      if (instance is Property) {
        list.Add(instance as Property);
      }
      else if (instance is System.Collections.IEnumerable) {
        foreach (object item in instance as System.Collections.IEnumerable) {
          if (item is Property)
            list.Add(item as Property);
          else
            return false;
        }
      }
      else
        return false;

      foreach (Property item in list) {
        if ((item.IsComplexType))
          return false;
      }

      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      if (context != null)
        return this.NeedConvert(context.Instance);

      return false;
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      return this.NeedConvert(context.Instance);
    }
  }

  /// <summary>
  /// Boolean converter that rejects both complex-typed and primary-key properties.
  /// </summary>
  internal class EntityDACPropertyUniqueConverter : BooleanConverter {

    public EntityDACPropertyUniqueConverter() : base() {
    }

    private bool NeedConvert(object instance)
    {
      System.Collections.Generic.List<Property> list = new System.Collections.Generic.List<Property>();

      if (instance is Property) {
        list.Add(instance as Property);
      }
      else if (instance is System.Collections.IEnumerable) {
        foreach (object item in instance as System.Collections.IEnumerable) {
          if (item is Property)
            list.Add(item as Property);
          else
            return false;
        }
      }
      else
        return false;

      foreach (Property item in list) {
        if ((item.IsComplexType) || (item.PrimaryKey))
          return false;
      }

      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      if (context != null)
        return this.NeedConvert(context.Instance);

      return false;
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      return this.NeedConvert(context.Instance);
    }
  }

  /// <summary>
  /// Boolean converter that rejects complex-typed properties only.
  /// </summary>
  internal class EntityDACPropertyReadOnlyConverter : BooleanConverter {
    public EntityDACPropertyReadOnlyConverter() : base() {
    }

    private bool NeedConvert(object instance)
    {
      System.Collections.Generic.List<Property> list = new System.Collections.Generic.List<Property>();

      if (instance is Property)
      {
        list.Add(instance as Property);
      }
      else if (instance is System.Collections.IEnumerable)
      {
        foreach (object item in instance as System.Collections.IEnumerable)
        {
          if (item is Property)
            list.Add(item as Property);
          else
            return false;
        }
      }
      else
        return false;

      foreach (Property item in list)
      {
        if ((item.IsComplexType))
          return false;
      }

      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (context != null)
        return this.NeedConvert(context.Instance);

      return false;
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return this.NeedConvert(context.Instance);
    }

  }

  /// <summary>
  /// String converter that accepts typed text only for non-complex properties; standard values keep
  /// the StringConverter behaviour.
  /// </summary>
  internal class EntityDACPropertyServerDataTypeConverter : StringConverter
  {
    public EntityDACPropertyServerDataTypeConverter() : base()
    {
    }

    private bool NeedConvert(object instance)
    {
      System.Collections.Generic.List<Property> list = new System.Collections.Generic.List<Property>();

      if (instance is Property)
      {
        list.Add(instance as Property);
      }
      else if (instance is System.Collections.IEnumerable)
      {
        foreach (object item in instance as System.Collections.IEnumerable)
        {
          if (item is Property)
            list.Add(item as Property);
          else
            return false;
        }
      }
      else
        return false;

      foreach (Property item in list)
      {
        if ((item.IsComplexType))
          return false;
      }
      
      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (context != null)
        return this.NeedConvert(context.Instance);

      return false;
    }
  }

  /// <summary>
  /// String converter with the same non-complex rule as the server data type converter.
  /// </summary>
  internal class EntityDacPropertySourceConverter : StringConverter {

    public EntityDacPropertySourceConverter() : base() {
    }

    private bool NeedConvert(object instance) {
      System.Collections.Generic.List<Property> list = new System.Collections.Generic.List<Property>();

      if (instance is Property) {
        list.Add(instance as Property);
      }
      else if (instance is System.Collections.IEnumerable) {
        foreach (object item in instance as System.Collections.IEnumerable) {
          if (item is Property)
            list.Add(item as Property);
          else
            return false;
        }
      }
      else
        return false;

      foreach (Property item in list) {
        if ((item.IsComplexType))
          return false;
      }

      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      if (context != null)
        return this.NeedConvert(context.Instance);

      return false;
    }
  }

}
