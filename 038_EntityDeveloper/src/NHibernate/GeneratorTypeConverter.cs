/*
 * Lets a property grid show and pick the identity generator of a HibernateContextModel as a
 * drop-down of generator names. The constructor builds a name-to-type dictionary from
 * HibernateGenerators.Generators, leaving out ForeignGenerator, and then adds a Custom entry.
 * ConvertTo shows a generator by its Name, or "(None)" for null. ConvertFrom and GetStandardValues
 * turn names or types back into generator objects. Both reuse the model's current
 * DefaultIdentityGenerator when its type matches, so its parameters are kept, and otherwise create
 * a fresh instance by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace EntityDeveloper.NHibernate
{
    /// <summary>
    /// Provides method to convert values of <see cref="IdGenerator" /> class.
    /// </summary>
    class GeneratorTypeConverter : ExpandableObjectConverter {

        /// <summary>
        /// Identity generators dictionary.
        /// </summary>
        protected Dictionary<string, Type> generatorTypes;

        /// <summary>
        /// Shows nullable NULL value.
        /// </summary>
        private bool nullableTypeEnanled = false;

        /// <summary>
        /// Enables the custom identity generator.
        /// </summary>
        private bool customGeneratorEnabled = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneratorTypeConverter" /> class.
        /// </summary>
        public GeneratorTypeConverter() {
            // The dictionary must exist before LoadGenerators fills it, and the Custom entry is
            // added after loading.
            generatorTypes = new Dictionary<string, Type>();
            LoadGenerators();

            // The indexer assignment overwrites any Custom key that was already loaded, where Add
            // would throw.
            if (customGeneratorEnabled)            
                generatorTypes["Custom"] = typeof(CustomGenerator);

        }

        /// <summary>
        /// Fills the dictionary that keeps the list of available Identity Generators.
        /// </summary>
        protected void LoadGenerators() {
            foreach (KeyValuePair<string, Type> pair in HibernateGenerators.Generators) {
                // Add throws on a repeated key, so every key yielded by the source must be
                // distinct.
                if (pair.Value != typeof(ForeignGenerator))
                    generatorTypes.Add(pair.Key, pair.Value);
            }
        }

        /// <inheritdoc />
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            if (destinationType == typeof(string))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc />
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
            if (destinationType == typeof(string)) {
                if (value == null)
                    return "(None)";

                // Only the display name is produced; any other value type falls through to the
                // base converter.
                if (value is IdGenerator)
                    return ((IdGenerator)value).Name;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc />
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            // GetStandardValuesSupported always returns true here, so only the string check that
            // follows decides the result.
            if (!(this.GetStandardValuesSupported(context)))
                return false;
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
            if (value is string) {
                var keyString = (string)value;
                if (keyString == "(None)")
                    return null;

                // context and context.Instance must be non-null and be a HibernateContextModel, or
                // this cast fails.
                HibernateContextModel model = (HibernateContextModel)context.Instance;

                Type generatorType;
                if (generatorTypes.TryGetValue(keyString, out generatorType)) {
                    // Re-selecting the type already in use returns the same object, so its edited
                    // parameters survive; choosing another type yields a new instance with its
                    // defaults.
                    if (model.DefaultIdentityGenerator != null && model.DefaultIdentityGenerator.GetType() == generatorType)
                        return model.DefaultIdentityGenerator;

                    return Activator.CreateInstance(generatorType);
                }
            }

            // Strings not found in the dictionary also fall through to the base converter.
            return base.ConvertFrom(context, culture, value);
        }

        /// <inheritdoc />
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
            return true;
        }

        /// <inheritdoc />
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
            return true;
        }

        /// <inheritdoc />
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            List<IdGenerator> values = new List<IdGenerator>();

            IdGenerator generator = null;
            // Without a context, every entry in the list is a freshly created instance.
            if (context != null)
                generator = ((HibernateContextModel)context.Instance).DefaultIdentityGenerator;

            foreach (Type t in generatorTypes.Values) {
                if (generator != null  && generator.GetType() == t)
                    values.Add(generator);                
                else
                    values.Add((IdGenerator)Activator.CreateInstance(t));
            }

            // When enabled, null goes first, so "(None)" heads the list.
            if (nullableTypeEnanled)
                values.Insert(0, null);

            return new StandardValuesCollection(values);
        }

        /// <inheritdoc />
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
            // Sub-properties are hidden when the model's current default generator disallows
            // customization; this checks the model's generator, not the value being expanded.
            if (context != null && ((HibernateContextModel)context.Instance).DefaultIdentityGenerator != null && !((HibernateContextModel)context.Instance).DefaultIdentityGenerator.AllowCustomizationProperties)
                return false;
            if (!(this.GetStandardValuesSupported(context)))
                return false;
            return base.GetPropertiesSupported(context);
        }

        /// <inheritdoc />
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
            // A null selection has nothing to expand, so an empty collection is returned.
            if (value == null)
                return new PropertyDescriptorCollection(null);

            return base.GetProperties(context, value, attributes);
        }
    }
}
