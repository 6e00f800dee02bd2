/*
 * Enum converter for EntityValueGenerated that allows conversion and offers a list of values only
 * when the edited object is a property, or a collection of properties, none of which is a complex
 * type. A null context falls back to the plain enum converter.
 */
namespace EntityDeveloper.EntityFrameworkCore
{
  using EntityDeveloper.NetShell;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;

  internal class EntityPropertyValueGeneratedConverter : EnumConverter
  {
    public EntityPropertyValueGeneratedConverter()
      : base(typeof(EntityValueGenerated))
    {
    }

    /// <summary>
    /// Returns false as soon as a collection holds anything that is not a Property. An empty
    /// collection returns true, since no complex type is found.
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
        foreach (object o in ((IEnumerable)instance))
        {
          if (o is Property)
            properties.Add((Property)o);
          else
            return false;
        }
      }
      else
      {
        return false;
      }

      foreach (Property p in properties)
      {
        if (p.IsComplexType)
          return false;
      }

      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (context == null)
        return base.CanConvertFrom(context, sourceType);

      return NeedConvert(context.Instance);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      if (context == null)
        return base.GetStandardValuesSupported(context);

      return NeedConvert(context.Instance);
    }
  }
}
