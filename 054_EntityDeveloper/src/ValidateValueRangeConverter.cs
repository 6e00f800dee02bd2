/*
 * Type converters that decide, for the current property-grid selection, whether a Property's
 * validation settings can be edited. Each NeedConvert accepts a single Property or a collection
 * made only of Property objects. It answers true only when every selected property allows the
 * setting that converter governs: value range, length range, expression, required flag or format.
 * CanConvertFrom returns that answer for any source type, so when it is false, typed text cannot
 * be converted back and the entry cannot be edited. The Boolean and enum converters also withhold
 * their drop-down values in that case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace EntityDeveloper
{
    public class ValidateValueRangeConverter : StringConverter
    {
        #region Constructors
        public ValidateValueRangeConverter()
            : base()
        { }
        #endregion

        #region Protected Methods
        /// <summary>
        /// A multi-selection arrives as a collection, and one non-Property item rejects the whole
        /// selection. An empty collection yields true, because no property refuses.
        /// </summary>
        protected virtual bool NeedConvert(object instance)
        {
            List<Property> properties = new List<Property>();
            if (instance is Property)
                properties.Add((Property)instance);
            else if (instance is IEnumerable)
            {
                IEnumerable collection = (IEnumerable)instance;
                foreach (object item in collection)
                    if (item is Property)
                        properties.Add((Property)item);
                    else
                        return false;
            }
            else
                return false;

            // A single property that refuses value-range editing makes the setting read-only for
            // the whole selection.
            foreach (Property prop in properties)
                if (!prop.ValidateValueCanBeEdit)
                    return false;
                
            return true;
        }
        #endregion

        #region Overriden Methods
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // sourceType is not consulted. A null context gives false.
            return context != null && NeedConvert(context.Instance);
        }
        #endregion
    }

    /// <summary>
    /// Same selection rule for the length range, built on Int32Converter so that text is parsed as
    /// an integer.
    /// </summary>
    public class ValidateLengthRangeConverter : Int32Converter
    {
        #region Constructors
        public ValidateLengthRangeConverter()
            : base()
        { }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Decides with ValidateLengthCanBeEdit for every selected property.
        /// </summary>
        protected virtual bool NeedConvert(object instance)
        {
            List<Property> properties = new List<Property>();
            if (instance is Property)
                properties.Add((Property)instance);
            else if (instance is IEnumerable)
            {
                IEnumerable collection = (IEnumerable)instance;
                foreach (object item in collection)
                    if (item is Property)
                        properties.Add((Property)item);
                    else
                        return false;
            }
            else
                return false;

            foreach (Property prop in properties)
                if (!prop.ValidateLengthCanBeEdit)
                    return false;

            return true;
        }
        #endregion

        #region Overriden Methods
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return context != null && NeedConvert(context.Instance);
        }

        /// <summary>
        /// Only an empty string maps to null. Any other text goes to Int32Converter, which throws
        /// for non-numeric input.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Empty value allowed (just not set validation property)
            if (value is string && string.IsNullOrEmpty((string)value))
            {
                return null;
            }
            
            return base.ConvertFrom(context, culture, value);
        }
        #endregion
    }

    /// <summary>
    /// String converter for the validation expression, using the same selection rule with
    /// ValidateExpressionCanBeEdit.
    /// </summary>
    public class ValidateExpressionConverter : StringConverter
    {
        #region Constructors
        public ValidateExpressionConverter()
            : base()
        { }
        #endregion

        #region Protected Methods
        /// <summary>
        /// One non-Property item or one property refusing expression editing gives false.
        /// </summary>
        protected virtual bool NeedConvert(object instance)
        {
            List<Property> properties = new List<Property>();
            if (instance is Property)
                properties.Add((Property)instance);
            else if (instance is IEnumerable)
            {
                IEnumerable collection = (IEnumerable)instance;
                foreach (object item in collection)
                    if (item is Property)
                        properties.Add((Property)item);
                    else
                        return false;
            }
            else
                return false;

            foreach (Property prop in properties)
                if (!prop.ValidateExpressionCanBeEdit)
                    return false;

            return true;
        }
        #endregion

        #region Overriden Methods
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return context != null && NeedConvert(context.Instance);
        }
        #endregion
    }

    /// <summary>
    /// Boolean converter for the required flag. Its true/false list is offered only when every
    /// selected property allows the setting.
    /// </summary>
    public class ValidateRequiredConverter : BooleanConverter
    {
        #region Constructors
        public ValidateRequiredConverter()
            : base()
        { }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Decides with ValidateRequiredCanBeEdit for every selected property.
        /// </summary>
        protected virtual bool NeedConvert(object instance)
        {
            List<Property> properties = new List<Property>();
            if (instance is Property)
                properties.Add((Property)instance);
            else if (instance is IEnumerable)
            {
                IEnumerable collection = (IEnumerable)instance;
                foreach (object item in collection)
                    if (item is Property)
                        properties.Add((Property)item);
                    else
                        return false;
            }
            else
                return false;

            foreach (Property prop in properties)
                if (!prop.ValidateRequiredCanBeEdit)
                    return false;

            return true;
        }
        #endregion

        #region Overriden Methods
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return context != null && NeedConvert(context.Instance);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Without a context, the decision is left to BooleanConverter.
            if (context == null)
                return base.GetStandardValuesSupported(context);
            return NeedConvert(context.Instance);
        }
        #endregion
    }

    /// <summary>
    /// Enum converter over ValidationFormat. Its values are listed, and text accepted, only when
    /// every selected property allows editing the format.
    /// </summary>
    public class ValidateFormatConverter : EnumConverter
    {
        #region Constructors
        public ValidateFormatConverter()
            : base(typeof(ValidationFormat))
        { }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Decides with ValidateFormatCanBeEdit for every selected property.
        /// </summary>
        protected virtual bool NeedConvert(object instance)
        {
            List<Property> properties = new List<Property>();
            if (instance is Property)
                properties.Add((Property)instance);
            else if (instance is IEnumerable)
            {
                IEnumerable collection = (IEnumerable)instance;
                foreach (object item in collection)
                    if (item is Property)
                        properties.Add((Property)item);
                    else
                        return false;
            }
            else
                return false;

            foreach (Property prop in properties)
                if (!prop.ValidateFormatCanBeEdit)
                    return false;

            return true;
        }
        #endregion

        #region Overriden Methods
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return context != null && NeedConvert(context.Instance);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Without a context, EnumConverter's own answer applies.
            if (context == null)
                return base.GetStandardValuesSupported(context);
            return NeedConvert(context.Instance);
        }
        #endregion
    }

}
