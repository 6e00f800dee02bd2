/*
 * Type converters that control how data access class properties behave in the property grid. The
 * discriminator is shown as its column name and can be renamed by typing. It can be expanded only
 * for the root of a table-per-class-hierarchy inheritance. An inheritance string can be typed only
 * for classes that take part in such a hierarchy. A nullable boolean offers True, False and
 * "Default", where "Default" stands for null.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Globalization;

namespace EntityDeveloper.DataAccess
{
    internal class DiscriminatorConverter : ExpandableObjectConverter
    {
        #region Methods

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // A null discriminator is shown as an empty string rather than passed to the base
                // converter.
                return value == null ? string.Empty : ((DataAccessDiscriminator)value).Column.Name;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A typed string renames the discriminator column of the class being edited, and the
            // renamed discriminator is returned.
            if (value is string && context != null)
            {
                // The edited object is assumed to be a DataAccessClass that already has a
                // discriminator with a column.
                var c = (DataAccessClass)context.Instance;
                c.Discriminator.Column.Name = (string)value;
                return c.Discriminator;
            }
            return base.ConvertFrom(context, culture, value);
        }

        private bool ProvideExtProperties(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                var cls = (DataAccessClass)context.Instance;
                // This is true only for a class with no base class that has at least one derived
                // class inheriting by TablePerClassHierarchy. For example, the root of such a
                // hierarchy can be expanded, but a derived class, which has a BaseClass, cannot.
                if (cls.DerivedClasses.Count(c => c.BaseInheritance != null && c.BaseInheritance.Type == InheritanceType.TablePerClassHierarchy) > 0 && cls.BaseClass == null)
                {
                    return true;
                }
            }
            return false;
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            if (!ProvideExtProperties(context))
            {
                return false;
            }
            return base.GetPropertiesSupported(context);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // A null value gets an empty collection, so nothing is shown under it.
            if (value == null)
            {
                return new PropertyDescriptorCollection(null);
            }

            return base.GetProperties(context, value, attributes);
        }

        #endregion
    }

    internal class InheritanceStringConverter : StringConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (context != null && context.Instance is DataAccessClass)
            {
                var cls = (DataAccessClass)context.Instance;
                // A string can be typed when the class itself inherits by TablePerClassHierarchy
                // or when any of its derived classes does. Every other case, including an instance
                // that is not a DataAccessClass, returns false without asking the base converter.
                if ((cls.BaseInheritance != null && cls.BaseInheritance.Type == InheritanceType.TablePerClassHierarchy) ||
                    cls.DerivedClasses.Count(c => c.BaseInheritance != null && c.BaseInheritance.Type == InheritanceType.TablePerClassHierarchy) > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    internal class NullableBoolConverter : BooleanConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string s = (string)value;
                // Any text starting with "Default" becomes null. Other strings, such as "True", go
                // to BooleanConverter.
                if (s.StartsWith("Default"))
                {
                    return null;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value == null)
            {
                // Showing null as "Default" lets ConvertFrom turn the same text back into null.
                return "Default";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The drop-down lists null, true and false. Null appears as "Default" through
            // ConvertTo.
            return new TypeConverter.StandardValuesCollection(new object[] { null, true, false });
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
