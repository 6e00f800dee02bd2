/*
 * Two type converters for entity classes shown in a property grid. DiscriminatorConverter shows a
 * discriminator as its column name. It writes edited text back into the discriminator that the
 * edited EntityClass already owns. It lets the discriminator expand into sub-properties only when
 * the class is the root of a table-per-hierarchy hierarchy. ClassNameConverter accepts conversion
 * from any source type only while the edited class takes part in table-per-hierarchy inheritance,
 * and refuses it otherwise.
 */
using System.Linq;
using System.ComponentModel;
using System.Globalization;
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Xml.Serialization;

namespace EntityDeveloper.EntityFrameworkCore
{
  class DiscriminatorConverter : ExpandableObjectConverter
  {
    public DiscriminatorConverter()
      : base()
    {
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(string))
        return true;
      // Always call base, in case of calls from the properties grid 
      return base.CanConvertTo(context, destinationType);

    }
    public override object ConvertTo(ITypeDescriptorContext context,
       CultureInfo culture, object value, Type destinationType)
    {
      // The displayed text is the name of the discriminator's column.
      if (destinationType == typeof(string))
        return ((EntityDiscriminator)value).Column.Name;
      return base.ConvertTo(context, culture, value, destinationType);
    }
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // No new discriminator is built: the column of the class's own discriminator is renamed, and
      // that same object is returned. This needs the context instance to be an EntityClass.
      // Without a context, the base conversion is used.
      if (value is string && (context != null))
      {
        ((EntityClass)context.Instance).Discriminator.Column.Name = (string)value;
        return ((EntityClass)context.Instance).Discriminator;
      }
      return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// Returns true only for a hierarchy root: at least one derived class uses TablePerHierarchy
    /// base inheritance, and the class has no base class. A class with a base class gets false even
    /// if it has such children.
    /// </summary>
    private bool IsInheritance(ITypeDescriptorContext context)
    {
      if (context != null)
      {
        EntityClass cls = (EntityClass)context.Instance;
        if (cls.DerivedClasses.Count(c => c.BaseInheritance != null && c.BaseInheritance.Type == InheritanceType.TablePerHierarchy) > 0)
        {
          if (cls.BaseClass == null)
            return true;
        }
      }
      return false;
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
      // Outside a hierarchy root, the discriminator is shown only as text and cannot be expanded.
      if (!IsInheritance(context))
        return false;
      return base.GetPropertiesSupported(context);
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
                               object value, Attribute[] attributes)
    {
      // With a null value, the grid gets an empty collection with no child rows, and the base
      // lookup is skipped.
      if (value == null)
      {
        return new PropertyDescriptorCollection(null);
      }
      return base.GetProperties(context, value, attributes);
    }
  }

  class ClassNameConverter : StringConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (context != null && (context.Instance is EntityClass))
      {
        EntityClass cls = (EntityClass)context.Instance;
        // True if the class is itself a TPH-derived class, or if any of its derived classes uses
        // TPH. The source type is not checked.
        if ((cls.BaseInheritance != null && cls.BaseInheritance.Type == InheritanceType.TablePerHierarchy)
         || (cls.DerivedClasses.Count(c => c.BaseInheritance != null && c.BaseInheritance.Type == InheritanceType.TablePerHierarchy) > 0))
        {
          return true;
        }
      }
      return false;
    }
  }
}
