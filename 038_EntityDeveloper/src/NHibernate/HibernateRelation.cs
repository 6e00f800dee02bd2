/*
 * Property-grid helpers for associations: two converters that decide when an association property
 * can be typed into, and an editor that offers the model's complex types in a drop-down. Editing
 * opens only for many-to-many associations, or for string values when either end is a complex
 * type. Null is shown and entered as "(None)".
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Devart.ObjectModel.Design;
using EntityDeveloper.Common.UI.PropertyGridLibrary.Attributes;
using EntityDeveloper.Orm.Common;
using System.Drawing.Design;
using EntityDeveloper.Common.Utils;
using Devart.ObjectModel;

namespace EntityDeveloper.NHibernate
{
    internal class AssociationStringConverter : StringConverter
    {
        public AssociationStringConverter()
        {
        }

        /// <summary>
        /// Returns false without a context and for ordinary associations, so the value stays
        /// read-only text. Otherwise the normal string rules apply.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (context != null)
            {
                var assoc = (Association)context.Instance;
                if ((assoc.Parent.Multiplicity == Multiplicity.Many && assoc.Child.Multiplicity == Multiplicity.Many) ||
                    (assoc.Parent.RelationClass is ComplexType || assoc.Child.RelationClass is ComplexType))
                    return base.CanConvertFrom(context, sourceType);
            }

            return false;
        }
    }
    internal class AssociationTypeConverter : TypeConverter
    {
        public AssociationTypeConverter()
            : base()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (context != null)
            {
                var assoc = (Association)context.Instance;
                // For many-to-many associations, conversion is allowed only from a HibernateClass
                // value; no string source is accepted.
                if ((assoc.Parent.Multiplicity == Multiplicity.Many && assoc.Child.Multiplicity == Multiplicity.Many))
                    return sourceType == typeof(HibernateClass);
            }

            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // An empty string or "(None)" becomes null; other values go to the base converter.
            if (value is string)
                if (string.IsNullOrEmpty((string)value) || string.Equals((string)value, "(None)"))
                    return null;
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Null shows as "(None)", which ConvertFrom turns back into null.
                if (value == null)
                    return "(None)";

                return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    internal class ComplexTypeSelectorEditor : ObjectSelectorEditor
    {
        public ComplexTypeSelectorEditor()
            : base()
        {
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                HibernateAssociation assoc = context.Instance as HibernateAssociation;
                // Only many-to-many associations get the drop-down; other associations get no
                // editor.
                if ((assoc.Parent.Multiplicity == Multiplicity.Many && assoc.Child.Multiplicity == Multiplicity.Many))
                    return UITypeEditorEditStyle.DropDown;

                return UITypeEditorEditStyle.None;
            }
            return base.GetEditStyle(context);
        }

        protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
        {
            base.FillTreeWithData(selector, context, provider);

            HibernateAssociation assoc = context.Instance as HibernateAssociation;
            
            // The list starts with "(None)" carrying null, then each of the model's complex types
            // by name, then an unnamed empty node.
            selector.AddNode("(None)", null, null);

            // Show ComplexTypes only
            foreach (ModelObjectBase item in assoc.Model.ComplexTypes)
            {
            		selector.AddNode(item.Name, item, null);
            }

            selector.AddNode(string.Empty, null, null);
        }

        /// <summary>
        /// Lets the user resize the drop-down list.
        /// </summary>
        public override bool IsDropDownResizable
        {
            get
            {
                return true;
            }
        }
    }
}
