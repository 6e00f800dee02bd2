/*
 * Base for converters of enum settings where null means "use the model default". ConvertTo shows
 * null as "Default", followed by the model's default in parentheses when a model can be found, and
 * ConvertFrom turns any string starting with "Default" back into null. The standard values list
 * puts a null entry before the enum members. Subclasses supply the default through GetDefault, and
 * GetModel finds the model from the edited object or from the first model object in a
 * multi-selection.
 */
#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace EntityDeveloper.EntityFrameworkCore
{
  internal abstract class NullableEnumConverter : EnumConverter
  {
    private Type type;

    public NullableEnumConverter(Type type)
      : base(type)
    {
      this.type = type;
    }

    protected abstract object GetDefault(EntityContextModel model);

    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      if (value is string)
      {
        string strValue = (string)value;
        // The prefix test is case-sensitive, so the shown text "Default (X)" converts back to
        // null.
        if (strValue.StartsWith("Default"))
        {
          return null;
        }
      }
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value == null)
      {
        // replaces default translation from 'null' to a 'literal' using the type
        string result = "Default";
        if (context != null)
        {
          EntityContextModel model = GetModel(context.Instance);
          if (model != null)
          {
            // If GetDefault returns X, the text becomes "Default (X)". Without a context or a
            // model, it stays "Default".
            result += string.Format(" ({0})", GetDefault(model));
          }
        }

        return result;
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      System.Array values = Enum.GetValues(type);
      // The array is one longer than the enum and index 0 is left null. Three members give four
      // entries: null, then the three members.
      object[] array = new object[values.Length + 1];
      for (int i = 0; i < values.Length; i++)
        array[i + 1] = values.GetValue(i);
      return new TypeConverter.StandardValuesCollection(array);
    }

    /// <summary>
    /// Casts the accessor's model to EntityContextModel. For a collection, it recurses on the first
    /// ModelObjectBase and returns null when there is none.
    /// </summary>
    public static EntityContextModel GetModel(object instance)
    {
      if (instance is IModelAccessor)
      {
        IModelAccessor accessor = (IModelAccessor)instance;
        return (EntityContextModel)accessor.Model;
      }
      else if (instance is ICollection)
      {
        IEnumerable<ModelObjectBase> objects = ((ICollection)instance).OfType<ModelObjectBase>();
        if (objects.Count() > 0)
        {
          return GetModel(objects.First());
        }
      }

      return null;
    }

  }
}
