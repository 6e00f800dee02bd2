/*
 * Supports editing data access properties in a property grid. The file provides the column source
 * factory for property mappings, a property-kind attribute with value equality, and several
 * TypeConverters plus a drop-down type editor. DefaultValueEnumConverter lets null stand for "use
 * the model default": it shows the default as "Default (value)" and parses that text back to null,
 * and NullableLoadBehaviorConverter applies this to load behavior. The primary key converters
 * differ only in which properties CanConvert accepts. The modifier converter stops editing when
 * any selected property belongs to a struct complex type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using EntityDeveloper.Mapping;
using EntityDeveloper.DataAccess.Dialogs.PropertyEditors;

namespace EntityDeveloper.DataAccess
{
  [DataContract]
  public class DataAccessPropertyMapping : PropertyMappingBase
  {
    public DataAccessPropertyMapping(DataAccessProperty property)
        : base(property)
    {
    }

    /// <summary>
    /// Each call returns a new, separate DataAccessColumn.
    /// </summary>
    public override MappableDbColumn CreateSource()
    {
      return new DataAccessColumn();
    }
  }

  public class PropertyKindAttribute : Attribute
  {
    private DataAccessPropertyKind kind;

    public PropertyKindAttribute(DataAccessPropertyKind kind)
    {
      this.kind = kind;
    }

    public DataAccessPropertyKind Kind
    {
      get
      {
        return this.kind;
      }
    }

    /// <summary>
    /// Two attributes are equal when their kinds are equal, and GetHashCode uses the same kind, so
    /// equal attributes hash alike.
    /// </summary>
    public override bool Equals(object obj)
    {
      PropertyKindAttribute propertyKindAttribute = obj as PropertyKindAttribute;
      return propertyKindAttribute != null && propertyKindAttribute.Kind == Kind;
    }

    public override int GetHashCode()
    {
      return this.kind.GetHashCode();
    }
  }

  public class DataAccessPropertyIdGeneratorConverter : PropertyIdGeneratorConverter
  {
    public DataAccessPropertyIdGeneratorConverter()
        : base(true, false)
    {
    }

    protected override void FillGenerators()
    {
      // Every entry of DataAccessGenerators.Generators is copied into the inherited generators
      // collection under the same key.
      foreach (KeyValuePair<string, Type> item in DataAccessGenerators.Generators)
      {
        generators.Add(item.Key, item.Value);
      }
    }

    /// <summary>
    /// Shows a null generator as "Default (name)" using the model's DefaultIdentityGenerator when
    /// the instance is a single DataAccessProperty; any other instance, including a
    /// multi-selection, shows plain "Default".
    /// </summary>
    protected override string GetNullText(ITypeDescriptorContext context)
    {
      string text = "Default";
      if (context != null && context.Instance is DataAccessProperty)
      {
        text = string.Format("Default ({0})", ((DataAccessContextModel)((DataAccessProperty)context.Instance).Model).DefaultIdentityGenerator.Name);
      }
      return text;
    }
  }

  abstract class DefaultValueEnumConverter : EnumConverter
  {
    private Type enumType;

    protected abstract object GetModelDefault(DataAccessContextModel model);

    public DefaultValueEnumConverter(Type type) : base(type){
      this.enumType = type;
    }

    /// <summary>
    /// The text "Default", alone or followed by the model default in parentheses such as
    /// "Default (Lazy)", maps back to null, meaning "use the model default".
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      if (value is string && ((string)value == "Default" || ((string)value).StartsWith("Default (")))
      {
        return null;
      }
      // Values that are not strings, or strings that are not default text, are handled by the base
      // enum conversion.
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      // Only a null value converted to a string gets default text. For example, if the model
      // default is Lazy, the text is "Default (Lazy)", which ConvertFrom maps back to null.
      if (destinationType == typeof(string) && value == null)
      {
        string text = "Default";
        if (context != null)
        {
          DataAccessContextModel dataAccessContextModel = GetContextModel(context.Instance);
          if (dataAccessContextModel != null)
          {
            text += string.Format(" ({0})", this.GetModelDefault(dataAccessContextModel));
          }
        }
        return text;
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      // The array is one slot longer than the enum, and slot 0 is left null so the list starts
      // with the default entry. Three enum values give [null, v0, v1, v2].
      Array values = Enum.GetValues(this.enumType);
      object[] array = new object[values.Length + 1];
      for (int i = 0; i < values.Length; i = i + 1)
      {
        array[i + 1] = values.GetValue(i);
      }
      return new StandardValuesCollection(array);
    }

    /// <summary>
    /// A single object yields its model through IModelAccessor. A collection, such as a
    /// multi-selection, uses its first ModelObjectBase recursively. Anything else, including a
    /// collection with no model objects, yields null.
    /// </summary>
    public static DataAccessContextModel GetContextModel(object instance)
    {
      if (instance is IModelAccessor)
      {
        return (DataAccessContextModel)((IModelAccessor)instance).Model;
      }
      if (instance is System.Collections.ICollection)
      {
        IEnumerable<ModelObjectBase> enumerable = ((System.Collections.ICollection)instance).OfType<ModelObjectBase>();
        if (enumerable.Count<ModelObjectBase>() > 0)
        {
          return GetContextModel(enumerable.First<ModelObjectBase>());
        }
      }
      return null;
    }
  }

  class NullableLoadBehaviorConverter : DefaultValueEnumConverter
  {
    public NullableLoadBehaviorConverter()
        : base(typeof(DataAccessLoadBehavior))
    {
    }

    /// <summary>
    /// Replaces the enum-derived list with a fixed list of four entries, with null first standing
    /// for the model default.
    /// </summary>
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      return new StandardValuesCollection(new DataAccessLoadBehavior?[]
      {
                null,
                new DataAccessLoadBehavior?(DataAccessLoadBehavior.DefaultBehavior),
                new DataAccessLoadBehavior?(DataAccessLoadBehavior.Lazy),
                new DataAccessLoadBehavior?(DataAccessLoadBehavior.Eager)
      });
    }

    protected override object GetModelDefault(DataAccessContextModel model)
    {
      return model.DefaultLoadBehavior;
    }
  }

  class NonVersionPrimaryKeyConverter : PrimaryKeyConverter
  {
    public NonVersionPrimaryKeyConverter()
    {
    }

    protected override bool CanConvert(Property property)
    {
      DataAccessProperty dataAccessProperty = (DataAccessProperty)property;
      // Accepts any property that is neither a complex parent nor a version property.
      return !dataAccessProperty.IsComplexParent && !dataAccessProperty.Version;
    }
  }

  class ScalarPrimaryKeyConverter : PrimaryKeyConverter
  {
    public ScalarPrimaryKeyConverter()
    {
    }

    protected override bool CanConvert(Property property)
    {
      DataAccessProperty dataAccessProperty = (DataAccessProperty)property;
      // Accepts only plain scalar properties that are not already part of the primary key.
      return !dataAccessProperty.IsComplexParent && !dataAccessProperty.IsComplexType && !dataAccessProperty.PrimaryKey;
    }
  }

  class GeneratorPrimaryKeyConverter : PrimaryKeyConverter
  {
    public GeneratorPrimaryKeyConverter()
    {
    }

    protected override bool CanConvert(Property property)
    {
      DataAccessProperty dataAccessProperty = (DataAccessProperty)property;
      // Accepts a property that can be a generator member, and only when its class has more than
      // one primary key property.
      return dataAccessProperty.CanBeGeneratorMember() && dataAccessProperty.ParentClass.Properties.Count(prop => prop.PrimaryKey) > 1;
    }
  }

  class MemberInheritanceModifierConverter : EnumConverter
  {
    public MemberInheritanceModifierConverter()
        : base(typeof(MemberInheritanceModifier))
    {
    }

    /// <summary>
    /// Accepts either a single Property or a collection made only of Properties; any other item, or
    /// any other kind of instance, returns false. It also returns false if any of these properties
    /// belongs to a struct complex type. An empty collection passes.
    /// </summary>
    private bool CanSetModifier(object instance)
    {
      List<Property> list = new List<Property>();
      if (instance is Property)
      {
        list.Add((Property)instance);
      }
      else if (instance is System.Collections.IEnumerable)
      {
        foreach (object selectedObject in (System.Collections.IEnumerable)instance)
        {
          if (selectedObject is Property)
          {
            list.Add((Property)selectedObject);
          }
          else
          {
            return false;
          }
        }
      }
      else
      {
        return false;
      }
      foreach (Property property in list)
      {
        if (property.ParentClass is DataAccessComplexType && ((DataAccessComplexType)property.ParentClass).IsStruct)
        {
          return false;
        }
      }
      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      // A null context is treated as not convertible.
      return context != null && this.CanSetModifier(context.Instance);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return this.CanSetModifier(context.Instance);
    }
  }

  public class DataAccessPropertyTypeEditor : UITypeEditor
  {
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // Without an editor service the value is returned unchanged.
      IWindowsFormsEditorService windowsFormsEditorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
      if (windowsFormsEditorService != null)
      {
        DataAccessTypeControl dataAccessTypeControl = new DataAccessTypeControl(windowsFormsEditorService);
        DataAccessProperty dataAccessProperty = (DataAccessProperty)context.Instance;
        dataAccessTypeControl.Model = (DataAccessContextModel)dataAccessProperty.Model;
        // The drop-down is seeded with the property's current Type rather than with the incoming
        // value.
        dataAccessTypeControl.SelectedType = dataAccessProperty.Type;
        windowsFormsEditorService.DropDownControl(dataAccessTypeControl);
        // DropDownControl returns when the drop-down closes, and whatever type is then selected
        // becomes the new value.
        return dataAccessTypeControl.SelectedType;
      }
      return value;
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }
  }
}
