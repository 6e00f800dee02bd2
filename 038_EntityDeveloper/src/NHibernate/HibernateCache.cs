/*
 * Gives the second-level cache settings of a model element a usage strategy and a region name, and
 * shows them in a property grid as one expandable line. Both setters raise changing and changed
 * notifications only when the value really differs. The usage is edited through
 * HibernateCacheUsageConverter, which builds on DefaultableEnumConverter: a null usage is shown as
 * a placeholder string, that string parses back to null, and the drop-down list offers a null slot
 * ahead of the enum members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.Serialization;

namespace EntityDeveloper.NHibernate
{
  [TypeConverter(typeof(ExpandableObjectConverter))]
  [DataContract]
  public partial class HibernateCache : NotifiedPropertyObjectBase
  {
    /// <summary>
    /// Null means no usage has been chosen, and ToString then yields an empty string.
    /// </summary>
    [DataMember]
    private HibernateCacheUsage? usage;

    [DataMember]
    private string region;

    /// <summary>
    /// Starts the region as empty rather than null, so the comparison with "" in ToString works
    /// from the start.
    /// </summary>
    public HibernateCache()
    {
      this.region = "";
    }

    [TypeConverter(typeof(HibernateCacheUsageConverter))]
    [DisplayName("Usage")]
    [Description("Specifies the caching strategy.")]
    [DefaultValue((string)null)]
    public HibernateCacheUsage? Usage
    {
      get { return usage; }
      set
      {
        if (usage != value)
        {
          SendPropertyChanging("Usage");
          usage = value;
          SendPropertyChanged("Usage");
        }
      }
    }

    [DisplayName("Region")]
    [Description("Specifies the name of the second level cache region.")]
    public string Region
    {
      get { return region; }
      set
      {
        // Null is stored as an empty string, so assigning null when the region is already empty
        // raises no notifications.
        if (value == null)
        {
          value = "";
        }
        if (value != region)
        {
          SendPropertyChanging("Region");
          region = value;
          SendPropertyChanged("Region");
        }
      }
    }

    public override string ToString()
    {
      // With no usage the result is empty. With a usage and an empty region it is the usage name
      // alone. With region "Main" it is the usage name, then " : ", then "Main".
      return usage.HasValue ? 
        ( region == "" ? 
        usage.ToString() 
        :

        string.Format("{0} : {1}", usage, region)

        )
        :
        "";
    }
  }

  class HibernateCacheUsageConverter : DefaultableEnumConverter
  {
    public HibernateCacheUsageConverter()
      : base(typeof(HibernateCacheUsage))
    {
    }

    /// <summary>
    /// Returns null as the default description for cache usage.
    /// </summary>
    protected override object GetDefaultDescription(HibernateContextModel model)
    {
      return null;
    }
    
    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      // "(None)" is this converter's text for null. Any other string, including one starting with
      // "Default", still goes through the base converter.
      if (value is string && (string)value == "(None)")
      {
        return null;
      }
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      // Shows null as "(None)" here instead of the base converter's "Default" text.
      if (destinationType == typeof(string) && value == null)
      {
        return "(None)";
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }

  /// <summary>
  /// Enum converter for nullable enum properties. Null is shown as "Default", followed by a
  /// description that a subclass derives from the context model when one can be found.
  /// </summary>
  internal abstract class DefaultableEnumConverter : EnumConverter
  {
    private Type enumType;

    protected abstract object GetDefaultDescription(HibernateContextModel model);

    public DefaultableEnumConverter(Type enumType)
      : base(enumType)
    {
      this.enumType = enumType;
    }

    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      // Any string beginning with "Default", with or without the description suffix, maps back to
      // null.
      if (value is string && ((string)value).StartsWith("Default"))
      {
        return null;
      }
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value == null)
      {
        string nullString = "Default";
        if (context != null)
        {
          // When a model is found, a description "X" gives "Default (X)". Without a context or a
          // model the text is plain "Default".
          HibernateContextModel model = FindContextModel(context.Instance);
          if (model != null)
          {
            nullString += string.Format(
              " ({0})",
              this.GetDefaultDescription(model));
          }
        }
        return nullString;
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      // Slot 0 is left null, so the list starts with the null entry and then holds every enum
      // member in the order Enum.GetValues returns.
      Array allValues = Enum.GetValues(this.enumType);
      object[] values = new object[allValues.Length + 1];
      for (int i = 0; i < allValues.Length; i++)
      {
        values[i + 1] = allValues.GetValue(i);
      }
      return new StandardValuesCollection(values);
    }

    public static HibernateContextModel FindContextModel(object contextInstance)
    {
      // An instance that exposes IModelAccessor yields its Model, cast to HibernateContextModel. A
      // collection is searched for its first ModelObjectBase, and that element is tried in turn.
      // Anything else, or a collection without such an element, gives null.
      if (contextInstance is IModelAccessor)
      {
        return (HibernateContextModel)((IModelAccessor)contextInstance).Model;
      }
      else if (contextInstance is System.Collections.ICollection)
      {
        var elements = ((System.Collections.ICollection)contextInstance).OfType<ModelObjectBase>();
        if (elements.Count() > 0)
        {
          return FindContextModel(elements.First());
        }
      }

      return null;
    }
  }
}
