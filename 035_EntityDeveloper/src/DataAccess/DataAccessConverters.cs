/*
 * Supplies type converters for editing data-access model settings at design time. The
 * nullable-enum converters add a null entry that is shown as "Default" followed by the model-wide
 * default in parentheses, and they parse that text back to null. They find the model through
 * GetModel, either from the edited object or from the first model object in a multi-selection.
 * Three converters derived from the shared primary-key converter differ only in which properties
 * they accept. The inheritance-modifier converter switches itself off for members of struct
 * complex types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using System.Linq;

namespace EntityDeveloper.DataAccess
{
  internal abstract class NullableEnumConverter : EnumConverter
  {
    /// <summary>
    /// Enum type passed to the constructor; GetStandardValues enumerates it directly.
    /// </summary>
    private Type type;

    /// <summary>
    /// Supplies the model-wide value that a null setting falls back to; its text goes in
    /// parentheses after "Default".
    /// </summary>
    protected abstract object GetDefault(DataAccessContextModel model);

    public NullableEnumConverter(Type type)
      : base(type)
    {
      this.type = type;
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string)
      {
        string sValue = (string)value;
        // "Default" or any string starting with "Default (", such as "Default (Lazy)", maps back to null, so the
        // shown default text round-trips.
        if (sValue == "Default" || sValue.StartsWith("Default ("))
          return null;
      }
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // Null means the setting is not set on this object. If the model default is Lazy, the text
      // is "Default (Lazy)"; without a context or a model it is just "Default".
      if (destinationType == typeof(string) && value == null)
      {
        string str = "Default";
        if (context != null)
        {
          DataAccessContextModel model = GetModel(context.Instance);
          if (model != null)
            str += String.Format(" ({0})", GetDefault(model));
        }
        return str;
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      // The result has one more slot than the enum because values shift up by one, so an enum with
      // three members yields four entries.
      Array values = Enum.GetValues(this.type);
      object[] newValues = new object[values.Length + 1];
      for (int i = 0; i < values.Length; i++)
      {
        // Leave the 0 element for the default value.
        newValues[i + 1] = values.GetValue(i);
      }

      return new StandardValuesCollection(newValues);
    }

    /// <summary>
    /// An IModelAccessor gives its Model directly. For a collection, such as several selected
    /// objects, the first ModelObjectBase item is resolved the same way. Anything else, or a
    /// collection with no model objects, yields null, and ConvertTo then omits the default text.
    /// </summary>
    public static DataAccessContextModel GetModel(object instance)
    {
      if (instance is IModelAccessor)
      {
        IModelAccessor accessor = (IModelAccessor)instance;
        return (DataAccessContextModel)accessor.Model;
      }
      else if (instance is ICollection)
      {
        var modelObjects = ((ICollection)instance).OfType<ModelObjectBase>();
        if (modelObjects.Count() > 0)
        {
          return GetModel(modelObjects.First());
        }
      }
      return null;
    }
  }

  internal class LoadBehaviorConverter : NullableEnumConverter
  {
    public LoadBehaviorConverter()
      : base(typeof(DataAccessLoadBehavior))
    {
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      // The values are listed explicitly, so the order is fixed and null comes first for the model
      // default.
      DataAccessLoadBehavior?[] values = new DataAccessLoadBehavior?[]
      {
        null, DataAccessLoadBehavior.DefaultBehavior, DataAccessLoadBehavior.Lazy, DataAccessLoadBehavior.Eager
      };
      return new StandardValuesCollection(values);
    }

    protected override object GetDefault(DataAccessContextModel model)
    {
      return model.DefaultLoadBehavior;
    }
  }

  internal class PrimaryKeyConverter : EntityDeveloper.PrimaryKeyConverter
  {
    public PrimaryKeyConverter()
      : base()
    {
    }

    /// <summary>
    /// Excludes complex parents and version properties, so a key cannot also be the version member;
    /// the model validator reports that combination as an error.
    /// </summary>
    protected override bool CanConvert(Property property)
    {
      DataAccessProperty dataAccessProperty = (DataAccessProperty)property;
      return !dataAccessProperty.IsComplexParent && !dataAccessProperty.Version;
    }
  }

  internal class VersionConverter : EntityDeveloper.PrimaryKeyConverter
  {
    public VersionConverter()
      : base()
    {
    }

    /// <summary>
    /// Mirrors PrimaryKeyConverter: excludes complex parents, complex-type properties and
    /// primary-key properties.
    /// </summary>
    protected override bool CanConvert(Property property)
    {
      DataAccessProperty dataAccessProperty = (DataAccessProperty)property;
      return !dataAccessProperty.IsComplexParent && !dataAccessProperty.IsComplexType && !dataAccessProperty.PrimaryKey;
    }
  }

  internal class GeneratorMemberConverter : EntityDeveloper.PrimaryKeyConverter
  {
    public GeneratorMemberConverter()
      : base()
    {
    }

    /// <summary>
    /// Accepts a property only if it can be a generator member and its class has at least two
    /// primary-key properties; with one key or none the result is false.
    /// </summary>
    protected override bool CanConvert(Property property)
    {
      DataAccessProperty dataAccessProperty = (DataAccessProperty)property;
      if (dataAccessProperty.CanBeGeneratorMember())
      {
        return dataAccessProperty.ParentClass.Properties.Count(p => p.PrimaryKey) > 1;
      }
      else
      {
        return false;
      }
    }
  }

  internal class InheritanceModifierConverter : EnumConverter
  {
    public InheritanceModifierConverter()
      : base(typeof(MemberInheritanceModifier))
    {
    }

    /// <summary>
    /// True when the instance is one Property, or a collection made only of Property objects, and
    /// none of them belongs to a struct complex type. Any non-Property item or any other kind of
    /// instance gives false, while an empty collection gives true.
    /// </summary>
    private bool NeedConvert(object instance)
    {
      List<Property> properties = new List<Property>();
      if (instance is Property)
      {
        properties.Add((Property)instance);
      }
      else if (instance is IEnumerable)
      {
        foreach (object item in (IEnumerable)instance)
        {
          if (item is Property)
          {
            properties.Add((Property)item);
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

      foreach (Property property in properties)
      {
        if ((property.ParentClass is DataAccessComplexType) &&
          ((DataAccessComplexType)property.ParentClass).IsStruct)
        {
          return false;
        }
      }

      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      // Without a context there is no instance to check, so conversion from other types is
      // refused.
      return context != null && NeedConvert(context.Instance);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return NeedConvert(context.Instance);
    }
  }

  internal class DataAccessMultiplicityConverter : MultiplicityConverter
  {
    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      // Offers only Many and ZeroOrOne.
      return new TypeConverter.StandardValuesCollection(new List<object>()
      {
        Multiplicity.Many, Multiplicity.ZeroOrOne,
      });
    }
  }

  internal class CollectionTypeConverter : NullableEnumConverter
  {
    public CollectionTypeConverter()
      : base(typeof(DataAccessCollectionType))
    {
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      // Null comes first and is shown as "Default" with the model's DefaultCollectionType in
      // parentheses.
      DataAccessCollectionType?[] values = new DataAccessCollectionType?[]
      {
        null, 
        DataAccessCollectionType.List,
        DataAccessCollectionType.ObservableCollection,
        DataAccessCollectionType.TrackedList,
        DataAccessCollectionType.TrackedBindingList,
      };
      return new StandardValuesCollection(values);
    }

    protected override object GetDefault(DataAccessContextModel model)
    {
      return model.DefaultCollectionType;
    }
  }
}
