/*
 * Presents a property's identity generator as a drop-down of names that can also expand to show
 * the chosen generator's own settings. Derived classes register name-to-type pairs in
 * FillGenerators, and a "Custom" entry may follow. Picking a name reuses the current generator
 * object when it already has that type, and otherwise builds a new instance. All of this is
 * offered only while the edited Property reports that it can use a generator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace EntityDeveloper
{
    public abstract class PropertyIdGeneratorConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Maps display names to IdGenerator types. Each type needs a public parameterless
        /// constructor, because ConvertFrom and GetStandardValues create instances from it.
        /// </summary>
        protected Dictionary<string, Type> generators;
        private bool allowNull;
        private bool allowCustom;

        protected abstract void FillGenerators();

        public PropertyIdGeneratorConverter(bool allowNull, bool allowCustom)
        {
            this.allowNull = allowNull;
            this.allowCustom = allowCustom;
            generators = new Dictionary<string, Type>();

            // This call runs before any derived constructor body, so overrides must not rely on
            // fields the derived constructor sets. The dictionary is created just above so they
            // can fill it.
            this.FillGenerators();
            
            // Indexer assignment replaces any "Custom" key already filled instead of throwing on a
            // duplicate.
            if (allowCustom)
                generators["Custom"] = this.GetCustomGeneratorType();
        }

        protected virtual Type GetCustomGeneratorType()
        {
            return typeof(CustomGenerator);
        }

        protected virtual string GetNullText(ITypeDescriptorContext context)
        {
            return "(None)";
        }

        protected virtual IdGenerator GetCurrentValue(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                Property property = (Property)context.Instance;
                return property.IdGenerator;
            }

            return null;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // A null generator shows the null text, which ConvertFrom maps back to null.
                if (value == null)
                    return GetNullText(context);
                if (value is IdGenerator)
                    return ((IdGenerator)value).Name;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (!GetStandardValuesSupported(context))
                return false;

            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                string name = (string)value;

                // This check comes before the dictionary lookup, so the null text wins even if a
                // generator is registered under the same name.
                if (name == GetNullText(context))
                    return null;

                IdGenerator curVal = GetCurrentValue(context);
                Type type;
                if (generators.TryGetValue(name, out type))
                {
                    // Keeping the existing object preserves settings edited in the expanded view.
                    // Choosing a different name starts from a new instance instead.
                    if (curVal != null && curVal.GetType() == type)
                        return curVal;
                    return Activator.CreateInstance(type);
                }
            }

            // An unregistered name falls through to the base converter, which does not convert
            // strings and throws.
            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                Property property = context.Instance as Property;
                if (property != null && property.CanUseGenerator())
                    return true;
            }

            return false;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<IdGenerator> list = new List<IdGenerator>();

            IdGenerator curVal = GetCurrentValue(context);
            foreach (Type type in generators.Values)
            {
                if (curVal != null && curVal.GetType() == type)
                    list.Add(curVal);
                else
                    list.Add((IdGenerator)Activator.CreateInstance(type));
            }
            // The null entry is placed first. The current generator object stands in for a new one
            // of its type, so picking it changes nothing.
            if (allowNull)
                list.Insert(0, null);

            return new TypeConverter.StandardValuesCollection(list);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            IdGenerator value = GetCurrentValue(context);
            if (value != null && !value.AllowCustomizationProperties)
                return false;
            if (!GetStandardValuesSupported(context))
                return false;

            return base.GetPropertiesSupported(context);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // A null generator has no settings, so an empty collection is returned instead of
            // calling the base converter.
            if (value == null)
                return new PropertyDescriptorCollection(null);

            return base.GetProperties(context, value, attributes);
        }
    }
}
